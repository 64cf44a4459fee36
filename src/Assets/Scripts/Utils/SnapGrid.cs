/*
 * Keeps an object on a quarter-unit grid and, when snapAngle is positive, keeps its z rotation on
 * multiples of snapAngle. It reacts only when position or angle differ from the values saved at
 * the end of the previous Update. With rotate set, a move also turns it horizontal or vertical
 * toward the nearest qualifying Output.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class SnapGrid : MonoBehaviour
{

    public bool rotate;
    public float snapAngle;

    private Vector2 oldPos;
    private float oldAngle;

    public virtual void Start()
    {

    }

    public virtual void Update()
    {
        if (oldPos != (Vector2)transform.position)
        {
            // Rounds each axis to the nearest 0.25: x 1.13 gives round(4.52) = 5, which becomes
            // 1.25.
            transform.position = new Vector2(Mathf.Round(transform.position.x * 4) / 4, Mathf.Round(transform.position.y * 4) / 4);
            if (rotate) RotateToNearest();
        }

        if (oldAngle != transform.eulerAngles.z && snapAngle > 0)
        {
            Vector3 euler = transform.eulerAngles;
            // With snapAngle 90, z 100 gives round(1.11) = 1, so the angle becomes 90.
            euler.z = Mathf.Round(euler.z / snapAngle) * snapAngle;
            transform.eulerAngles = euler;
        }

        // The values are saved after snapping, so the snapped position and angle do not trigger
        // snapping again next frame.
        oldPos = transform.position;
        oldAngle = transform.eulerAngles.z;
    }

    public virtual Vector2 MouseWorldPos()
    {
        Vector2 mousePos = Input.mousePosition - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        // Screen height counts as 10 world units: at 1000 pixels tall, a point 130 pixels right of
        // center maps to 1.3 and snaps to 1.25.
        float pixelUnit = Screen.height / 10f;

        return new Vector2(Mathf.Round((mousePos.x / pixelUnit) * 4) / 4, Mathf.Round((mousePos.y / pixelUnit) * 4) / 4);
    }

	public virtual void RotateToNearest()
	{
		Output[] outs = (Output[])FindObjectsOfType(typeof(Output));

		float minLen = Mathf.Infinity;
		Output nOut = null;

		foreach (Output o in outs)
		{
			if (Vector2.Distance(o.gameObject.transform.position, transform.position) < minLen)
			{
				// Skips the two outputs under this object's first child, and any output whose
				// grandparent's name starts with Condu.
				if (!o.Equals(transform.GetChild(0).GetChild(0).GetComponent<Output>()))
					if (!o.Equals(transform.GetChild(0).GetChild(1).GetComponent<Output>()))
						if (!o.transform.parent.parent.name.Substring(0, 5).Equals("Condu"))
						{
							minLen = Vector2.Distance(o.gameObject.transform.position, transform.position);
							nOut = o;
						}
			}
		}

		Vector3 vec = Sys.Vector3Abs(transform.position - nOut.transform.position);
		// If the nearest output is offset more vertically than horizontally, the angle becomes
		// -90; otherwise it becomes 0.
		if (vec.y > vec.x)
		{
			Vector3 vec2 = transform.eulerAngles;
			vec2.z = -90;
			transform.eulerAngles = vec2;
		}
		else
		{
			Vector3 vec2 = transform.eulerAngles;
			vec2.z = 0;
			transform.eulerAngles = vec2;
		}

		print("tran: " + transform.position);
		print("nOut: " + nOut.transform.position);
		print("--------");
    }
}
