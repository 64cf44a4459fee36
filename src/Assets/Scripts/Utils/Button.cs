using UnityEngine;

// The tappable area of a piece.
public class Button : MonoBehaviour
{
    public static bool clickable;

    public float radius = 0.5f;

    public virtual bool Clicked() => clickable && Input.GetMouseButtonDown(0) && Vector2.Distance(Sys.MouseWorldPos(false), transform.position) <= radius;
}
