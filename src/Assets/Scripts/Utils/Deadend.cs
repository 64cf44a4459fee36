using UnityEngine;

// Marks the point where light met nothing; it lives in the level, so clearing the level removes it.
public static class Deadend
{
    public static GameObject Create(Vector3 position)
    {
        GameObject go = new GameObject("Deadend");
        go.transform.position = position;
        go.transform.parent = Globals.levelContainer;
        return go;
    }
}
