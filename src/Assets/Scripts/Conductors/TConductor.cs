using UnityEngine;

// The T-shaped conductor: an LConductor with three ends.
public class TConductor : LConductor
{
    public virtual void UpdateOuts()
    {
        UnityScript.Lang.Array outs = new UnityScript.Lang.Array();
        foreach (Transform child in transform) if (child.GetComponent(typeof(Output))) outs.Push(child.GetComponent(typeof(Output)));
        outputs = (Output[])outs.ToBuiltin(typeof(Output));
    }
}
