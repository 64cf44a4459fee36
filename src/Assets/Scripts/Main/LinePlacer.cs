using UnityEngine;

public class LinePlacer : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {
        // Without ads the line sits at the origin; otherwise it is lowered by 0.62 units.
        if (Globals.noads) transform.position = Vector3.zero;
        else transform.position = new Vector3(0, -0.62f, 0);
    }

    // Update is called once per frame
    public virtual void Update()
    {

    }
}
