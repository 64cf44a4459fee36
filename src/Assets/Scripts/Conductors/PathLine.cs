using UnityEngine;

// A line drawn with the editor tool: light entering one end leaves by its bound end.
public class PathLine : MonoBehaviour
{
    public float length;

    // p0 and p1, bound to each other; none while the line is still being drawn.
    public Output[] outputs;

    private Output assignedOut;
    private float startTime;

    public virtual void Update()
    {
        if (!assignedOut)
        {
            foreach (Output o in outputs) if (o.isInput)
            {
                assignedOut = o;
                startTime = Time.time;
            }
        }
        else if (!assignedOut.isWorkOut && Time.time - startTime >= length / (Globals.lightSpeed * assignedOut.speedFactor))
        {
            assignedOut.isWorkOut = true;

            Output next = assignedOut.boundPoint;
            next.starter = assignedOut.starter;
            next.speedFactor = assignedOut.speedFactor;
            next.isAssigned = true;
            next.AssignNext();
        }
    }
}
