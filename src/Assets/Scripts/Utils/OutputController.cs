/*
 * Rebuilds neighbor links among all Outputs in the scene, in the editor as well as in play. Each
 * output is linked to the others within 0.15 units. Update runs a refresh when the inspector flag
 * or the static flag set by Refresh() is raised, then clears both flags.
 */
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
            refresh = false;
            refreshS = false;
        }
    }

    public virtual void GetAllOutputs() => outputs = (Output[])FindObjectsOfType(typeof(Output));

    public virtual void RefreshBounds(bool clear)
    {
        GetAllOutputs();

        foreach (Output o in outputs)
        {
			// assignedInput is reset every time, so an output with no neighbors ends up with null
			// links.
			if (clear) o.Clear();
			o.assignedInput = null;

            UnityScript.Lang.Array near = new UnityScript.Lang.Array();
            // Every pair is compared, so the cost grows with the square of the number of outputs.
            foreach (Output o2 in outputs) if (!o.Equals(o2)) if (Vector2.Distance(o.gameObject.transform.position, o2.gameObject.transform.position) < 0.15f) near.Push(o2);

            if (near.length > 0)
            {
                Output[] nearOutputs = (Output[])near.ToBuiltin(typeof(Output));
                bool nearPiece = false;

                bool nearPathLine = false;
                UnityScript.Lang.Array pieceOutputs = new UnityScript.Lang.Array();

                foreach (Output o1 in nearOutputs) if (!o1.unique)
                {

                    if (!o1.transform.parent.GetComponent<PathLine>())
                    {
                        pieceOutputs.Push(o1);
                        nearPiece = true;
                    }
                    if (o1.transform.parent.GetComponent<PathLine>())
                    {
                        nearPathLine = true;
                    }
                }

                // If the non-unique neighbors include both piece outputs and path-line outputs,
                // only the piece ones are kept, which also drops any unique neighbors; otherwise
                // all neighbors stay.
                if (nearPiece)
                {
                    if (nearPathLine) nearOutputs = (Output[])pieceOutputs.ToBuiltin(typeof(Output));
                }

                o.assignedInput = nearOutputs;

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
