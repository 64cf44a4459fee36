/*
 * A connection point on a piece. OutputController fills assignedInput with nearby points, and
 * AssignNext pushes the signal into them, passing on the speed factor and the starter.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Output : MonoBehaviour
{

    public int id;
    public bool isAssigned;
    public bool isInput;

    public Output[] assignedInput;

    public bool deadend;
    public bool unique;

    public Output boundPoint;

    public float speedFactor = 1;

    public NodeStarter starter;

    public bool isWorkOut;

    public virtual void Start()
    {
        speedFactor = 1;
        isWorkOut = false;
    }

    public virtual void Update()
    {
    }
    public virtual void StartAssigned()
    {
        isAssigned = true;
        isInput = true;
    }

    public virtual void AssignNext()
    {
        bool hasEnd = true;

        isWorkOut = true;

        if (assignedInput != null)
        {
            bool canAssign;

            foreach (Output o in assignedInput)
            {
                canAssign = true;
                // A neighbor whose bound point already carries input is skipped, but it still does
                // not count as an end.
                if (o.boundPoint) if (o.boundPoint.isInput) canAssign = false;

                if (!o.deadend && canAssign)
                {
                    hasEnd = false;

                    o.speedFactor = speedFactor;

                    o.isAssigned = true;
                    o.isInput = true;

                    o.starter = starter;
                    // starter must be set before AssignNext runs whenever any neighbor can be
                    // assigned.
                    starter.outputTree.Push(o);
                }
                else if (!canAssign) hasEnd = false;
            }
        }

        // During play, if no neighbor was assigned or blocked, a dead-end marker is spawned at
        // this position.
        if (hasEnd && Globals.gameState == State.game) Deadend.Create(transform.position);
    }

    public virtual void Clear()
    {
        // Clears the links and assignment state; speedFactor and isWorkOut keep their values.
        assignedInput = null;

        starter = null;

        isAssigned = false;
        isInput = false;
    }

}
