// A stand-in for UnityScript's runtime library: the dynamic Array that the scripts use.
using System;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array
    {
        private readonly List<object> items = new List<object>();

        public int length => items.Count;

        public void Push(object value) => items.Add(value);

        // A typed array of the items: ToBuiltin(typeof(Output)) gives an Output[].
        public System.Array ToBuiltin(Type type)
        {
            System.Array typed = System.Array.CreateInstance(type, items.Count);
            System.Array.Copy(items.ToArray(), typed, items.Count);
            return typed;
        }
    }
}
