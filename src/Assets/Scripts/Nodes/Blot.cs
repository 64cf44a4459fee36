using UnityEngine;

// A small ink blot spawned round a game-over node: it grows to scale while moving out from center.
public class Blot : MonoBehaviour
{
    public float scale;
    public Vector3 center;

    private Vector3 direction;
    private float startTime;

    public virtual void Start()
    {
        startTime = Time.time;
        direction = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized;
    }

    public virtual void Update()
    {
        float s = Sys.SmoothLerp(0, scale, Time.time - startTime);
        transform.localScale = new Vector3(s, s, 1);
        transform.position = center + direction * s;
    }
}
