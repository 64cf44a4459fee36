using System;
using UnityEngine;

[ExecuteInEditMode]
public class OutputController : MonoBehaviour
{

    public Output[] outputs;
    public bool refresh;

    [NonSerialized] public static bool refreshS;

    public virtual void Start()
    {
        GetAllOutputs();
        RefreshBounds(true);
    }

    public virtual void Update()
    {
        if (refresh || refreshS)
        {
            RefreshBounds(true);
            refresh = false;;
            refreshS = false;
        }
    }

    public virtual void GetAllOutputs() => outputs = (Output[])FindObjectsOfType(typeof(Output));

    public virtual void RefreshBounds(bool clear)
    {
        GetAllOutputs();

        foreach (Output o in outputs)
        {
			if (clear) o.Clear();
			o.assignedInput = null;

            UnityScript.Lang.Array tempAr = new UnityScript.Lang.Array();
            foreach (Output o2 in outputs) if (!o.Equals(o2)) if (!(Vector2.Distance(o.gameObject.transform.position, o2.gameObject.transform.position) >= 0.15f)) tempAr.Push(o2);

            if (tempAr.length > 0)
            {
                Output[] b = (Output[])tempAr.ToBuiltin(typeof(Output));
                bool addedSelf = false;

                bool isPL = false;
                UnityScript.Lang.Array tempAr2 = new UnityScript.Lang.Array();

                foreach (Output o1 in b) if (!o1.unique)
                {

                    if (!(PathLine)(o1.transform.parent).GetComponent(typeof(PathLine)))
                    {
                        tempAr2.Push(o1);
                        addedSelf = true;
                    }
                    if ((PathLine)(o1.transform.parent).GetComponent(typeof(PathLine)))
                    {
                        isPL = true;
                    }
                }

                if (addedSelf)
                {
                    if (isPL) b = (Output[])tempAr2.ToBuiltin(typeof(Output));
                }

                o.assignedInput = b;

			}
		}
	}

	public virtual void RefreshTConductors()
	{
		TConductor[] ts = (TConductor[])FindObjectsOfType(typeof(TConductor));
		foreach (TConductor t in ts) t.UpdateOuts();
	}

	public static void Refresh() => refreshS = true;
}
