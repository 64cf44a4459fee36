// A stand-in for Unity's editor: AssetDatabase.CreateAsset, which the level editor's DrawLine calls to save a mesh.
using System.IO;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        // Writes the mesh's vertices, triangles and uv as text, making the path's folders.
        public static void CreateAsset(Object asset, string path)
        {
            Mesh mesh = (Mesh)asset;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, new[]
            {
                "vertices: " + string.Join(" ", mesh.vertices),
                "triangles: " + string.Join(" ", mesh.triangles),
                "uv: " + string.Join(" ", mesh.uv)
            });
        }
    }
}
