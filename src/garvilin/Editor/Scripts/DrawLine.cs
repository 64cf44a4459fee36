/*
 * Builds a strip mesh that follows the mouse in world space, one straight segment at a time, and
 * can save the finished mesh as an editor asset. StartDrawing creates the line object with a
 * placeholder quad. While isDrawing is set, Update calls UpdateDrawing every frame to rebuild the
 * last four vertices around the segment from startPos to the mouse. ContinueDrawing fixes the
 * current segment, adds two vertices and keeps the previous segment's edges, so UpdateDrawing can
 * join the next segment to it at their crossing point. StopDrawing or StopAndCancel end the line
 * and recompute its normals and UVs; S saves the mesh that StopDrawing returned, and Q destroys
 * the current line object.
 */
using System;
using UnityEngine;
[Serializable]
public class DrawLine : MonoBehaviour
{
	/// <summary>
	/// Entered as the full line width; Start halves it, so afterwards each vertex sits this far
	/// from the centre line on either side.
	/// </summary>
	public float width;
	public Material mat;
	public UnityEngine.UI.Text levelName;
	public UnityEngine.UI.Text labAngle;
	/// <summary>
	/// Line object being built; every mesh method reads its MeshFilter, so StartDrawing must run
	/// before the others.
	/// </summary>
	private GameObject go;
	private bool isDrawing;
	/// <summary>
	/// Set by the first ContinueDrawing; only then does UpdateDrawing join the segment's start pair
	/// to the previous segment.
	/// </summary>
	private bool isContinue;
	/// <summary>
	/// Start of the segment being dragged; srcLinePoint keeps the start of the whole line.
	/// </summary>
	private Vector2 startPos;
	private Vector2 srcLinePoint;
	private Vector2 destLinePoint;
	/// <summary>
	/// Left and right edge lines of the last fixed segment, taken in ContinueDrawing and
	/// intersected in UpdateDrawing. The right edge is stored end to start, which GetCross ignores
	/// because it works with infinite lines.
	/// </summary>
	private Vector2 oldLine0Src;
	private Vector2 oldLine0Dest;
	private Vector2 oldLine1Src;
	private Vector2 oldLine1Dest;
	private Vector2 mouseOldPos;
	private bool mouseIsMoved;
	/// <summary>
	/// Its length grows by each fixed segment and is the divisor for the V texture coordinates.
	/// </summary>
	private PathLine pathLine;
	/// <summary>
	/// Mesh returned by the last StopDrawing; SaveMesh writes this one.
	/// </summary>
	private Mesh tempMesh;
	public virtual void Start()
	{
		width /= 2;
		// Prints where the segment (0,0)-(10,0) crosses (5,5)-(5,-5), which is (5,0).
		print(GetCross(new Vector2(0, 0), new Vector2(10, 0), new Vector2(5, 5), new Vector2(5, -5)));
	}
	public virtual void Update()
	{
		if (isDrawing)
		{
			UpdateDrawing();
		}
		if (Input.GetKeyDown(KeyCode.S))
		{
			SaveMesh();
		}
		if (Input.GetKeyDown(KeyCode.Q))
		{
			DeletLastLine();
		}
	}
	public virtual void Drawing()
	{
		// GetMouseButton is true on every held frame, so the first held frame starts a line and
		// each later one fixes another segment at the mouse.
		if (Input.GetMouseButton(0))
		{
			if (!isDrawing)
			{
				StartDrawing();
			}
			else
			{
				ContinueDrawing();
			}
		}
		if (Input.GetMouseButtonDown(1))
		{
			tempMesh = StopDrawing();
		}
	}
	public virtual void EndDrawing()
	{
		tempMesh = StopDrawing();
	}
	public virtual void UpadateDrawing()
	{
		if (isDrawing)
		{
			UpdateDrawing();
		}
	}
	public virtual void StartDrawing()
	{
		isDrawing = true;
		isContinue = false;
		startPos = Sys.MouseWorldPos(true);
		srcLinePoint = startPos;
		go = new GameObject();
		go.name = "Drawing Line";
		go.AddComponent(typeof(MeshRenderer));
		pathLine = (PathLine)go.AddComponent(typeof(PathLine));
		go.GetComponent<Renderer>().material = mat;
		go.AddComponent(typeof(LinePlacer));
		GammaSwitcher gammaSwitcher = (GammaSwitcher)go.AddComponent(typeof(GammaSwitcher));
		gammaSwitcher.colorID = "null";
		MeshFilter meshFilter = (MeshFilter)go.AddComponent(typeof(MeshFilter));
		Mesh mesh = new Mesh();
		meshFilter.mesh = mesh;
		// Placeholder quad whose four vertices UpdateDrawing overwrites on the next frame; the
		// winding 0,2,1 and 2,3,1 matches the strip pattern ContinueDrawing uses.
		Vector3[] vertices = new Vector3[4];
		vertices[0] = new Vector3(0, 0, 0);
		vertices[1] = new Vector3(width, 0, 0);
		vertices[2] = new Vector3(0, 1, 0);
		vertices[3] = new Vector3(width, 1, 0);
		mesh.vertices = vertices;
		int[] triangles = new int[6];
		triangles[0] = 0;
		triangles[1] = 2;
		triangles[2] = 1;
		triangles[3] = 2;
		triangles[4] = 3;
		triangles[5] = 1;
		mesh.triangles = triangles;
		Vector3[] normals = new Vector3[4];
		normals[0] = -Vector3.forward;
		normals[1] = -Vector3.forward;
		normals[2] = -Vector3.forward;
		normals[3] = -Vector3.forward;
		mesh.normals = normals;
		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(0, 0);
		uv[1] = new Vector2(1, 0);
		uv[2] = new Vector2(0, 1);
		uv[3] = new Vector2(1, 1);
		mesh.uv = uv;
	}
	public virtual void ContinueDrawing()
	{
		isContinue = true;
		Vector2 position = Sys.MouseWorldPos(true);
		// Adds the length of the segment being fixed, from its start to the mouse, before startPos
		// moves to the mouse to begin the next one.
		pathLine.length = pathLine.length + Vector2.Distance(position, startPos);
		startPos = Sys.MouseWorldPos(true);
		mouseOldPos = position;
		mouseIsMoved = false;
		int sign = (int)Mathf.Sign(position.x - startPos.x);
		Vector2 normalized = (position - startPos).normalized;
		float angle = Vector2.Angle(Vector2.up, normalized) * sign;
		MeshFilter meshFilter = go.GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		// The two extra vertices stay at the origin until UpdateDrawing moves them to the new
		// segment's end, while the old end pair becomes the joint.
		Vector3[] vertices = new Vector3[mesh.vertices.Length + 2];
		var i = 0;
		for (; i < mesh.vertices.Length; i++)
		{
			vertices[i] = mesh.vertices[i];
		}
		// With i equal to the old vertex count, i-4 and i-2 are the last segment's left start and
		// end, and i-3 and i-1 are its right start and end.
		oldLine0Src = new Vector2(vertices[i - 4].x, vertices[i - 4].y);
		oldLine0Dest = new Vector2(vertices[i - 2].x, vertices[i - 2].y);
		oldLine1Src = new Vector2(vertices[i - 1].x, vertices[i - 1].y);
		oldLine1Dest = new Vector2(vertices[i - 3].x, vertices[i - 3].y);
		mesh.vertices = vertices;
		int[] triangles = new int[(vertices.Length - 2) * 3];
		var triIndex = 0;
		i = 0;
		// Each vertex below the last pair starts one triangle, with the winding alternating so all
		// triangles face the same way; six vertices give 0,2,1 then 2,3,1 then 2,4,3 then 4,5,3.
		for (; i < vertices.Length - 2; i++)
		{
			if (i % 2 == 0)
			{
				triangles[triIndex] = i;
				triangles[triIndex + 1] = i + 2;
				triangles[triIndex + 2] = i + 1;
			}
			else
			{
				triangles[triIndex] = i + 1;
				triangles[triIndex + 1] = i + 2;
				triangles[triIndex + 2] = i;
			}
			triIndex += 3;
		}
		mesh.triangles = triangles;
		Vector3[] normals = new Vector3[mesh.vertices.Length];
		i = 0;
		for (; i < vertices.Length; i++)
		{
			normals[i] = -Vector3.forward;
		}
		mesh.normals = normals;
		Vector2[] uvs = new Vector2[mesh.vertices.Length];
		var prevV = 0f;
		i = 0;
		float curU;
		float curV;
		// U is 0 on even (left) vertices and 1 on odd (right) ones. Both vertices of a pair get
		// the same V: the previous V plus the distance from the previous pair's right vertex to
		// this pair's left vertex, divided by the path length. The last pair is forced to 1.
		for (; i < mesh.vertices.Length; i++)
		{
			if (i % 2 == 0)
			{
				curU = 0;
				curV = 0;
				if (i > 0)
				{
					curV = prevV + (Vector2.Distance(mesh.vertices[i], mesh.vertices[i - 1]) / pathLine.length);
				}
				if (i == mesh.vertices.Length - 2)
				{
					curV = 1;
				}
			}
			else
			{
				curU = 1;
				curV = 0;
				if ((i - 1) > 0)
				{
					curV = prevV + (Vector2.Distance(mesh.vertices[i - 1], mesh.vertices[i - 2]) / pathLine.length);
					// Only the odd vertex advances prevV, so the next pair builds on this pair's
					// value.
					prevV = curV;
				}
				if (i == mesh.vertices.Length - 1)
				{
					curV = 1;
				}
			}
			uvs[i] = new Vector2(curU, curV);
		}
		mesh.uv = uvs;
	}
	public virtual Mesh StopDrawing()
	{
		isDrawing = false;
		Vector2 position = Sys.MouseWorldPos(true);
		// Adds the final segment so the V coordinates below span the whole path.
		pathLine.length = pathLine.length + Vector2.Distance(position, startPos);
		destLinePoint = position;
		// Two child endpoints, p0 at the line's start and p1 at the mouse, are each bound to the
		// other and listed in pathLine.outputs by their ids.
		GameObject p0Object = new GameObject();
		p0Object.name = "p0";
		p0Object.transform.position = srcLinePoint;
		p0Object.transform.parent = go.transform;
		Output p0Output = (Output)p0Object.AddComponent(typeof(Output));
		p0Output.id = 0;
		GameObject p1Object = new GameObject();
		p1Object.name = "p1";
		p1Object.transform.position = destLinePoint;
		p1Object.transform.parent = go.transform;
		Output p1Output = (Output)p1Object.AddComponent(typeof(Output));
		p1Output.id = 1;
		p0Output.boundPoint = p1Output;
		p1Output.boundPoint = p0Output;
		pathLine.outputs = new Output[2];
		pathLine.outputs[0] = p0Output;
		pathLine.outputs[1] = p1Output;
		MeshFilter meshFilter = go.GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;
		Vector3[] normals = new Vector3[mesh.vertices.Length];
		var i = 0;
		for (; i < vertices.Length; i++)
		{
			normals[i] = -Vector3.forward;
		}
		mesh.normals = normals;
		// Recomputed here because UpdateDrawing moves vertices without touching the UVs.
		Vector2[] uvs = new Vector2[mesh.vertices.Length];
		var prevV = 0f;
		i = 0;
		for (; i < mesh.vertices.Length; i++)
		{
			float curU;
			float curV;
			if (i % 2 == 0)
			{
				curU = 0;
				curV = 0;
				if (i > 0)
				{
					curV = prevV + (Vector2.Distance(mesh.vertices[i], mesh.vertices[i - 1]) / pathLine.length);
				}
				if (i == mesh.vertices.Length - 2)
				{
					curV = 1;
				}
			}
			else
			{
				curU = 1;
				curV = 0;
				if ((i - 1) > 0)
				{
					curV = prevV + (Vector2.Distance(mesh.vertices[i - 1], mesh.vertices[i - 2]) / pathLine.length);
					prevV = curV;
				}
				if (i == mesh.vertices.Length - 1)
				{
					curV = 1;
				}
			}
			uvs[i] = new Vector2(curU, curV);
		}
		mesh.uv = uvs;
		return mesh;
	}
	public virtual void StopAndCancel()
	{
		isDrawing = false;
		Vector2 position = Sys.MouseWorldPos(true);
		MeshFilter meshFilter = go.GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		// Drops the newest pair, so the line ends at the last fixed joint; triangles, normals and
		// UVs are then rebuilt for the shorter vertex list.
		Vector3[] vertices = new Vector3[mesh.vertices.Length - 2];
		var i = 0;
		for (; i < vertices.Length; i++)
		{
			vertices[i] = mesh.vertices[i];
		}
		mesh.vertices = vertices;
		int[] triangles = new int[(vertices.Length - 2) * 3];
		var triIndex = 0;
		i = 0;
		for (; i < vertices.Length - 2; i++)
		{
			if (i % 2 == 0)
			{
				triangles[triIndex] = i;
				triangles[triIndex + 1] = i + 2;
				triangles[triIndex + 2] = i + 1;
			}
			else
			{
				triangles[triIndex] = i + 1;
				triangles[triIndex + 1] = i + 2;
				triangles[triIndex + 2] = i;
			}
			triIndex += 3;
		}
		mesh.triangles = triangles;
		Vector3[] normals = new Vector3[mesh.vertices.Length];
		i = 0;
		for (; i < vertices.Length; i++)
		{
			normals[i] = -Vector3.forward;
		}
		mesh.normals = normals;
		Vector2[] uvs = new Vector2[mesh.vertices.Length];
		var prevV = 0f;
		i = 0;
		for (; i < mesh.vertices.Length; i++)
		{
			float curU;
			float curV;
			if (i % 2 == 0)
			{
				curU = 0;
				curV = 0;
				if (i > 0)
				{
					curV = prevV + (Vector2.Distance(mesh.vertices[i], mesh.vertices[i - 1]) / pathLine.length);
				}
				if (i == mesh.vertices.Length - 2)
				{
					curV = 1;
				}
			}
			else
			{
				curU = 1;
				curV = 0;
				if ((i - 1) > 0)
				{
					curV = prevV + (Vector2.Distance(mesh.vertices[i - 1], mesh.vertices[i - 2]) / pathLine.length);
					prevV = curV;
				}
				if (i == mesh.vertices.Length - 1)
				{
					curV = 1;
				}
			}
			uvs[i] = new Vector2(curU, curV);
		}
		mesh.uv = uvs;
	}
	public virtual Vector2 GetCross(Vector2 src0, Vector2 dest0, Vector2 src1, Vector2 dest1)
	{
		// Cross product of the two direction vectors; zero means the lines are parallel or the
		// same, and src1 is then returned as the point.
		float denominator = ((dest1.y - src1.y) * (dest0.x - src0.x) - (dest1.x - src1.x) * (dest0.y - src0.y));
		if (denominator == 0)
		{
			return src1;
		}
		// t0 is the fraction along src0 to dest0 where the lines meet and can fall outside 0 to 1;
		// for the call in Start the denominator is -100, t0 is 0.5 and the point is (5,0).
		float t0 = ((dest1.x - src1.x) * (src0.y - src1.y) - (dest1.y - src1.y) * (src0.x - src1.x)) / denominator;
		float t1 = ((dest0.x - src0.x) * (src0.y - src1.y) - (dest0.y - src0.y) * (src0.x - src1.x)) / denominator;
		float x = src0.x + t0 * (dest0.x - src0.x);
		float y = src0.y + t0 * (dest0.y - src0.y);
		return new Vector2(x, y);
	}
	public virtual void UpdateDrawing()
	{
		Vector2 position = Sys.MouseWorldPos(true);
		int sign = (int)Mathf.Sign(position.x - startPos.x);
		Vector2 normalized = (position - startPos).normalized;
		// Angle from straight up to the mouse direction, positive when the mouse is to the right,
		// so (sin a, cos a) is the direction and a-90 and a+90 give the left and right offsets.
		float angle = Vector2.Angle(Vector2.up, normalized) * sign;
		// For an angle of 30: |(30-90)/45| is 1.33, sector is 0 and the label shows 60.
		float sector = Mathf.Floor(Mathf.Abs((angle - 90) / 45)) - 1;
		labAngle.text = ((Mathf.Abs((angle - 90) / 45) - sector) * 45).ToString();
		MeshFilter meshFilter = go.GetComponent<MeshFilter>();
		if (mouseOldPos != position)
		{
			mouseIsMoved = true;
		}
		Vector3[] vertices = new Vector3[meshFilter.mesh.vertices.Length];
		var i = 0;
		// Copies every vertex except the last four, which are rebuilt below; i ends at the index
		// of the segment's start pair.
		for (; i < (meshFilter.mesh.vertices.Length - 4); i++)
		{
			vertices[i] = meshFilter.mesh.vertices[i];
		}
		Vector2 line0Src = new Vector2(startPos.x + (Mathf.Sin(Mathf.Deg2Rad * (angle - 90)) * width), startPos.y + (Mathf.Cos(Mathf.Deg2Rad * (angle - 90)) * width));
		Vector2 line0Dest = new Vector2(position.x + (Mathf.Sin(Mathf.Deg2Rad * (angle - 90)) * width), position.y + (Mathf.Cos(Mathf.Deg2Rad * (angle - 90)) * width));
		Vector2 line1Src = new Vector2(startPos.x + (Mathf.Sin(Mathf.Deg2Rad * (angle + 90)) * width), startPos.y + (Mathf.Cos(Mathf.Deg2Rad * (angle + 90)) * width));
		Vector2 line1Dest = new Vector2(position.x + (Mathf.Sin(Mathf.Deg2Rad * (angle + 90)) * width), position.y + (Mathf.Cos(Mathf.Deg2Rad * (angle + 90)) * width));
		Vector2 crossLine0 = GetCross(oldLine0Src, oldLine0Dest, line0Src, line0Dest);
		Vector2 crossLine1 = GetCross(oldLine1Src, oldLine1Dest, line1Src, line1Dest);
		// When continuing, the start pair is the joint shared with the previous segment; it moves
		// to where each new edge crosses the matching old edge, so the two quads meet without a
		// gap. Until the mouse leaves the joint the new segment has no length, so plain offsets at
		// startPos are used instead.
		if ((isContinue && mouseIsMoved))
		{
			vertices[i] = new Vector3(crossLine0.x, crossLine0.y, 0);
			vertices[i + 1] = new Vector3(crossLine1.x, crossLine1.y, 0);
		}
		else
		{
			vertices[i] = new Vector3(startPos.x + (Mathf.Sin(Mathf.Deg2Rad * (angle - 90)) * width), startPos.y + (Mathf.Cos(Mathf.Deg2Rad * (angle - 90)) * width), 0);
			vertices[i + 1] = new Vector3(startPos.x + (Mathf.Sin(Mathf.Deg2Rad * (angle + 90)) * width), startPos.y + (Mathf.Cos(Mathf.Deg2Rad * (angle + 90)) * width), 0);
		}
		vertices[i + 2] = new Vector3(position.x + (Mathf.Sin(Mathf.Deg2Rad * (angle - 90)) * width), position.y + (Mathf.Cos(Mathf.Deg2Rad * (angle - 90)) * width), 0);
		vertices[i + 3] = new Vector3(position.x + (Mathf.Sin(Mathf.Deg2Rad * (angle + 90)) * width), position.y + (Mathf.Cos(Mathf.Deg2Rad * (angle + 90)) * width), 0);
		meshFilter.mesh.vertices = vertices;
	}
	public virtual Vector2 MouseWorldPos()
	{
		return Sys.MouseWorldPos(true);
	}
	public virtual Vector2 MouseWorldPos1()
	{
		return Sys.MouseWorldPos(false);
	}
	public virtual void DeletLastLine()
	{
		// Destroys only the object go refers to, the line started most recently.
		Destroy(go);
	}
	public virtual void SaveMesh()
	{
		// Writes the mesh from the last StopDrawing under Assets, named by the level name text;
		// AssetDatabase exists only in the editor.
		UnityEditor.AssetDatabase.CreateAsset(tempMesh, "Assets/" + levelName.text + ".asset");
	}
}
