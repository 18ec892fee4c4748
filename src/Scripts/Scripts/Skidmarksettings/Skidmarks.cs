/*
 * Draws tyre skid marks as one dynamic mesh backed by a ring buffer of maxMarks sections. Callers
 * add sections with AddSkidMark and chain them by passing back the index returned for the previous
 * section, or -1 to start a new strip. Each chained section stores left and right edge points
 * across the strip. LateUpdate rebuilds the whole mesh only in frames after a section was added,
 * emitting one quad between each chained section and its predecessor, with vertex alpha taken from
 * intensity.
 */
using UnityEngine;

public class Skidmarks : MonoBehaviour {

    public int maxMarks = 1024;
	public float markWidth = 0.275f;
	public float groundOffset = 0.02f;
	public float minDistance = 0.1f;

	private int shiftID = 0;
	private int markID = 0;

	private class markSection
	{
		public float intensity;
		public Vector3 pos = Vector3.zero;
		public Vector3 normal = Vector3.zero;
		public Vector4 tangent = Vector4.zero;
		public int lastIndex;

		public Vector3 posl = Vector3.zero;
		public Vector3 posr = Vector3.zero; //Cache position on satart and end
	}

	private markSection[] marks;

	private bool meshChanged = false;

	void Start()
	{
		// Vertices are written from the stored positions unchanged, so the object is kept at the
		// origin to stop its position offsetting the marks.
		if (transform.position != Vector3.zero)
			transform.position = Vector3.zero;
	}

	void Awake()
	{
		marks = new markSection[maxMarks];

		for (int i = 0; i < maxMarks; i++)
		{
			marks[i] = new markSection();
		}

		if (GetComponent<MeshFilter>().mesh == null)
		{
			GetComponent<MeshFilter>().mesh = new Mesh();
		}
	}

	/// <summary>
	/// Intensity above 1 is clamped to 1, and a negative intensity rejects the mark with -1. The
	/// returned value is the running mark count, and the buffer slot is that count modulo maxMarks;
	/// for example, mark 1030 with 1024 slots lands in slot 6.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
	{
		if (intensity > 1f)
			intensity = 1f;
		if (intensity < 0f)
			return -1;

		markSection curSection = marks[markID % maxMarks];
		curSection.pos = pos + normal * groundOffset;
		curSection.normal = normal;
		curSection.intensity = intensity;
		curSection.lastIndex = lastIndex;

		if (lastIndex != -1)
		{
			markSection lastSection = marks[lastIndex % maxMarks];
			Vector3 dir = curSection.pos - lastSection.pos;
			// The side vector is perpendicular to both the travel direction and the surface
			// normal, so the edges sit markWidth/2 on either side of the centre.
			Vector3 curSide = Vector3.Cross(dir, normal).normalized;
			curSection.posl = curSection.pos + curSide * markWidth * .5f;
			curSection.posr = curSection.pos - curSide * markWidth * .5f;
			curSection.tangent = new Vector4(curSide.x, curSide.y, curSide.z, 1f);

			// The first section of a strip has no edges of its own, so it takes the tangent and
			// edge points computed here.
			if (lastSection.lastIndex == -1)
			{
				lastSection.tangent = curSection.tangent;
				lastSection.posl = curSection.pos + curSide * markWidth * .5f;
				lastSection.posr = curSection.pos - curSide * markWidth * .5f;
			}
		}
		markID++;

		meshChanged = true;

		return markID - 1;
	}

	void LateUpdate()
	{
		if (!meshChanged)
			return;

		meshChanged = false;
		Mesh mesh = GetComponent<MeshFilter>().mesh;

		mesh.Clear();

		int realMarkCount = 0;
		// A section is drawn only if it has a predecessor whose index is still within the last
		// maxMarks marks, meaning it has not yet been overwritten. This first pass counts such
		// sections to size the arrays.
		for (int i = 0; i < markID && i < maxMarks; i++)
		{
			if (marks[i].lastIndex != -1 && marks[i].lastIndex > markID - maxMarks)
				realMarkCount++;
		}

		Vector3[] newVertices = new Vector3[realMarkCount * 4];
		Vector3[] newNormals = new Vector3[realMarkCount * 4];
		Vector4[] newTangents = new Vector4[realMarkCount * 4];
		Color[] newColors = new Color[realMarkCount * 4];
		Vector2[] newUV = new Vector2[realMarkCount * 4];
		int[] newTriangles = new int[realMarkCount * 6];
		
		realMarkCount = 0;

		for (int i = 0; i < markID && i < maxMarks; i++)
		{
			if (marks[i].lastIndex != -1 && marks[i].lastIndex > markID - maxMarks)
			{
				markSection curSection = marks[i];
				markSection lastSection = marks[curSection.lastIndex % maxMarks];
				newVertices[realMarkCount * 4 + 0] = lastSection.posl;
				newVertices[realMarkCount * 4 + 1] = lastSection.posr;
				newVertices[realMarkCount * 4 + 2] = curSection.posl;
				newVertices[realMarkCount * 4 + 3] = curSection.posr;

				newNormals[realMarkCount * 4 + 0] = lastSection.normal;
				newNormals[realMarkCount * 4 + 1] = lastSection.normal;
				newNormals[realMarkCount * 4 + 2] = curSection.normal;
				newNormals[realMarkCount * 4 + 3] = curSection.normal;

				newTangents[realMarkCount * 4 + 0] = lastSection.tangent;
				newTangents[realMarkCount * 4 + 1] = lastSection.tangent;
				newTangents[realMarkCount * 4 + 2] = curSection.tangent;
				newTangents[realMarkCount * 4 + 3] = curSection.tangent;

				newColors[realMarkCount * 4 + 0] = new Color(0, 0, 0, lastSection.intensity);
				newColors[realMarkCount * 4 + 1] = new Color(0, 0, 0, lastSection.intensity);
				newColors[realMarkCount * 4 + 2] = new Color(0, 0, 0, curSection.intensity);
				newColors[realMarkCount * 4 + 3] = new Color(0, 0, 0, curSection.intensity);

				newUV[realMarkCount * 4 + 0] = new Vector2(0, 0);
				newUV[realMarkCount * 4 + 1] = new Vector2(1, 0);
				newUV[realMarkCount * 4 + 2] = new Vector2(0, 1);
				newUV[realMarkCount * 4 + 3] = new Vector2(1, 1);

				// Each quad becomes triangles (0,2,1) and (2,3,1) relative to its first vertex;
				// this order sets the winding, which decides the visible face.
				newTriangles[realMarkCount * 6 + 0] = realMarkCount * 4 + 0;
				newTriangles[realMarkCount * 6 + 2] = realMarkCount * 4 + 1;
				newTriangles[realMarkCount * 6 + 1] = realMarkCount * 4 + 2;
				newTriangles[realMarkCount * 6 + 3] = realMarkCount * 4 + 2;
				newTriangles[realMarkCount * 6 + 5] = realMarkCount * 4 + 1;
				newTriangles[realMarkCount * 6 + 4] = realMarkCount * 4 + 3;

				realMarkCount++;
			}
		}
		mesh.vertices = newVertices;
		mesh.normals = newNormals;
		mesh.tangents = newTangents;
		mesh.triangles = newTriangles;
		mesh.colors = newColors;
		mesh.uv = newUV;
	}

}
