/*
 * Builds a strip mesh of three vertices per cross-section along z and reshapes it each frame to
 * the wave height field. The object slides along z to keep its starting offset from trackObject.
 * Each section samples the height at its first vertex's world position, raising the two inner
 * vertices to the surface and setting the outer one depth below it. U scrolls with the object's z,
 * so the texture stays fixed in the world. CreateMesh runs once in Start, before Update touches
 * the mesh.
 */
using UnityEngine;

public class WaveMeshScript : MonoBehaviour
{
	public GameObject trackObject;

	public int numSegments = 100;
	public float xWidth = 1.0f;
	public float zWidth = 1.0f;
	public float frontWidth = 5.0f;
	public float depth = 10.0f;
	public float uTile = 1.0f;
	public float vCentre = 0.5f;
	public float vTile = 1.0f;
	public float defaultBottomPos = 0.0f;

	private Mesh mesh;
	private MeshFilter meshFilter;
	private Vector3 offsetToSurfer;
	
	void Start()
	{
		// Captured once; only its z part is used to follow the track object.
		offsetToSurfer = trackObject.transform.position - transform.position;
		meshFilter = GetComponent<MeshFilter>();
		CreateMesh();
	}

	// Update is called once per frame
	void Update()
	{
		transform.position = 
				new Vector3(transform.position.x, transform.position.y, trackObject.transform.position.z + offsetToSurfer.z);

		UpdateMeshVertices();
	}

	private void UpdateMeshVertices()
	{
		Vector3[] vertices = mesh.vertices;
		float height = 0.0f;
		
		// Sections are centred on the object: with 100 segments of width 1, z runs from -50 to +50
		// across 101 sections.
		float zz = -(numSegments*zWidth)*0.5f;
		for (int i = 0; i < numSegments + 1; ++i)
		{
			// top
			height = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(vertices[i*3] + transform.position);
			vertices[i*3].Set((xWidth + frontWidth)*0.5f, height - depth, zz);
			
			// middle
			vertices[i*3 + 1].Set(xWidth*0.5f, height, zz);
			
			// front middle
			vertices[i*3 + 2].Set(-xWidth*0.5f, height, zz);
			
			zz += zWidth;
		}
		mesh.vertices = vertices;


		Vector2[] uv = mesh.uv;
		// U is world z divided by the strip length, so the texture scrolls as the object moves; z
		// 101 with 101 sections of width 1 gives u 1.
		float u = transform.position.z/((numSegments + 1)*zWidth);
		for (int i = 0; i < numSegments + 1; ++i)
		{
			// top
			uv[i*3].Set(u, vTile*1.0f);
			
			// middle
			uv[i*3 + 1].Set(u, vTile*vCentre);
			
			// front middle
			uv[i*3 + 2].Set(u, vTile*0.0f);
			
			u += uTile/(numSegments + 1);
		}
		mesh.uv = uv;

		// Normals are recomputed because the surface moved.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}

	public void Reset()
	{

	}

	private void CreateMesh()
	{
		mesh = new Mesh();
		meshFilter.mesh = mesh;

		// Three vertices per section; 100 segments give 303.
		Vector3[] vertices = new Vector3[(numSegments + 1)*3];
		float height = 0.0f;

		// create the verts
		float zz = -(numSegments*zWidth)*0.5f;
		for (int i = 0; i < numSegments + 1; ++i)
		{
			// top
			vertices[i*3].Set((xWidth + frontWidth)*0.5f, height - depth, zz);

			// middle
			vertices[i*3 + 1].Set(xWidth*0.5f, height, zz);

			// front middle
			vertices[i*3 + 2].Set(-xWidth*0.5f, height, zz);

			zz += zWidth;
		}
		mesh.vertices = vertices;

		// create the tris
		// there are exactly 4 quads per 3 verts
		int[] triangles = new int[numSegments*4*3];
		int vStart = 0;
		// Here i counts triangles; vStart advances three per segment, so vStart+3 to +5 are the
		// next section's vertices.
		for (int i = 0; i < numSegments*4; i += 4)
		{
			// top left
			triangles[i*3] = vStart;
			triangles[i*3 + 1] = vStart + 1;
			triangles[i*3 + 2] = vStart + 3;

			// top right
			triangles[(i + 1)*3] = vStart + 1;
			triangles[(i + 1)*3 + 1] = vStart + 4;
			triangles[(i + 1)*3 + 2] = vStart + 3;

			// bottom left
			triangles[(i + 2)*3] = vStart + 1;
			triangles[(i + 2)*3 + 1] = vStart + 2;
			triangles[(i + 2)*3 + 2] = vStart + 4;

			// bottom right
			triangles[(i + 3)*3] = vStart + 2;
			triangles[(i + 3)*3 + 1] = vStart + 5;
			triangles[(i + 3)*3 + 2] = vStart + 4;

			vStart += 3;
		}
		mesh.triangles = triangles;


		// create the normals
		Vector3[] normals = new Vector3[(numSegments + 1)*3];
		for (int i = 0; i < (numSegments + 1)*3; i += 3)
		{
			normals[i].Set(1.0f, 0.0f, 0.0f);
			normals[i + 1].Set(0.0f, 1.0f, 0.0f);
			normals[i + 2].Set(0.0f, 1.0f, 0.0f);
		}
		mesh.normals = normals;


		Vector2[] uv = new Vector2[(numSegments + 1)*3];
		float u = 0.0f;
		for (int i = 0; i < numSegments + 1; ++i)
		{
			// top
			uv[i*3].Set(u, vTile*1.0f);
			
			// middle
			uv[i*3 + 1].Set(u, vTile*vCentre);
			
			// front middle
			uv[i*3 + 2].Set(u, vTile*0.0f);
			
			u += uTile/(numSegments + 1);
		}
		mesh.uv = uv;


		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
}
