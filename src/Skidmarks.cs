using UnityEngine;

/// <summary>
/// Skid marks are kept in a fixed ring of maxMarks sections and drawn as one mesh. The mesh is
/// rebuilt at most once per frame, and only after a mark was added.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Skidmarks : MonoBehaviour
{
	/// <summary>
	/// Sets the ring size. The array is allocated once in Awake, so this must not change
	/// afterwards, or the modulo indexing would leave the array's bounds.
	/// </summary>
	public int maxMarks = 1024;			// Max mark sections
	public float groundOffset = 0.02f;	// The height over the terrain or ground
	public float minDistance = 0.1f;	// Min distance power slip must travel to create new section

	// Private members
	private int indexShift;			// To shift indices when the first custom marks has shifted out
	/// <summary>
	/// This count keeps growing. Mark numbers returned to callers are absolute, and the ring slot
	/// is number % maxMarks.
	/// </summary>
	private int numMarks;			// The total number of marks created excluding removed one since the beginning
	private markSection[] skidmarks;	// The custom skidmarks array
	private bool updated;			// True if the mesh must be updated

	void Awake()
	{
		// Create and init skidmarks array
		skidmarks = new markSection[maxMarks];
		for(int i = 0; i < maxMarks; i++)
			skidmarks[i] = new markSection();

		// Get mesh of MeshFilter
		MeshFilter filter = GetComponent<MeshFilter>();
		
		// Create new mesh if not yet set
		if(filter.mesh == null)
			filter.mesh = new Mesh();
	}

	// Function to add a new mark section ending at pos with normal and power
	// intensity parameter between 0 and 1. Using normal, one can compute the direction of the road.
	// lastIndex alows to link the previously added mark to the current one so that
	// the road continuity is maintened. Returns the index of the current segment or -1 if nothing added
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex)
	{
		// Clamp intensity
		if(intensity > 1)
			intensity = 1;
		// A negative intensity adds nothing and uses no slot. The caller gets -1 back and should
		// pass it as lastIndex to start a new strip.
		if(intensity < 0)
			return -1;

		// Create new intermediate mark section
		markSection newMark = skidmarks[numMarks % maxMarks];
		// The mark is lifted along the surface normal so it sits above the ground instead of
		// inside it.
		newMark.pos = pos + normal * groundOffset;
		newMark.normal = normal;
		newMark.intensity = intensity;
		// A lastIndex of -1 marks the start of a strip. Such a section draws no quad of its own
		// and only serves as the far end of the next one.
		newMark.lastIndex = lastIndex;

		// If previously added mark
		if(lastIndex != -1)
		{
			// Get last mark
			markSection last = skidmarks[lastIndex % maxMarks];

			// Compute vector from last to current
			Vector3 lastToCurr = newMark.pos - last.pos;

			// Compute right normalized vector
			Vector3 right = Vector3.Cross(lastToCurr, normal).normalized;

			// Compute pos left and right using normal * groundOffset offset and width
			newMark.posl = newMark.pos + right * width * 0.5f;
			// If the step from the last mark is zero or parallel to the normal, normalized gives a
			// zero vector and both edges collapse onto pos.
			newMark.posr = newMark.pos - right * width * 0.5f;

			// Assign tangents
			newMark.tangent = new Vector4(right.x, right.y, right.z, 1);
			
			// If first link then update first as well
			if(last.lastIndex == -1)
			{
				// Add tangents
				last.tangent = newMark.tangent;

				// Set position left and right of first link
				last.posl = last.pos + right * width * 0.5f;
				// A strip's first section has no predecessor to take an edge direction from, so it
				// borrows the tangent and edge direction of its first link.
				last.posr = last.pos - right * width * 0.5f;
			}						
		}

		// Increment number of marks created
		numMarks++;

		// Update it
		updated = true;

		// Return index
		return (numMarks-1);
	}

	/// <summary>
	/// lastIndex holds the absolute number of the previous section in the same strip, or -1 at a
	/// strip start.
	/// </summary>
	private class markSection
	{
		public Vector3 pos = Vector3.zero;
	    public Vector3 normal = Vector3.zero;
		public Vector4 tangent = Vector4.zero;
		public Vector3 posr = Vector3.zero;
		public Vector3 posl = Vector3.zero;
		public float intensity = 0;
		/// <summary>
		/// This defaults to 0, but slots at or beyond numMarks are never read, because both loops
		/// in LateUpdate stop at numMarks.
		/// </summary>
		public int lastIndex;
	}

	// LateUpdate is called once per frame
	void LateUpdate()
	{
		// Update marks mesh if necessary
		if(!updated)
			return;
		updated = false;

		// Get mesh of MeshFilter
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter.mesh;
		// The mesh is cleared first so old triangles never index past a new vertex array that may
		// be shorter.
		mesh.Clear();

		// Count number of custom marks
		int numCustomMarks = 0;
		// First pass only counts, so the arrays can be sized exactly. A link counts only while its
		// predecessor is still in the ring. With numMarks 1500 and maxMarks 1024, lastIndex 476 is
		// dropped because slot 476 now holds mark 1500.
		for (int i = 0; i < numMarks && i < maxMarks; i++)
		{
			// Check if custom mark (having lastIndex field) and it has not been removed from the scene. only the last 'maxMarks' are still alive
			if(skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)			
				numCustomMarks++;			
		}
		
		// For all link marks, create mesh vertices positions, normal and uvs
		Vector3[] vertices = new Vector3[numCustomMarks*4]; 
		Vector3[] normals = new Vector3[numCustomMarks*4]; 
		Vector4[] tangents = new Vector4[numCustomMarks*4];
      	Color[] colors = new Color[numCustomMarks*4];
		Vector2[] uvs = new Vector2[numCustomMarks*4];
		int[] triangles = new int[numCustomMarks*6];
	
		// Loop over all custom marks
		numCustomMarks = 0;
		// This must use the same test as the counting pass, or the arrays would be the wrong size.
		for (int i = 0; i < numMarks && i < maxMarks; i++)
		{
			// Check if custom mark (having lastIndex field) and it has not been removed from the scene. only the last 'maxMarks' are still alive
			if(skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
			{
				markSection curr = skidmarks[i];
				// Each quad spans from the predecessor's edges to the current section's edges.
				markSection last = skidmarks[curr.lastIndex % maxMarks];

				// four vertices of the current quad

				//  /\ vr
				// /  \
				//	  \
				//     /
				//    /
				//   / vl
				//curr    last            
				
				vertices[numCustomMarks*4+0] = last.posl;
				vertices[numCustomMarks*4+1] = last.posr;
				
				vertices[numCustomMarks*4+2] = curr.posl;
				vertices[numCustomMarks*4+3] = curr.posr;
				
				normals[numCustomMarks*4+0] = last.normal;
				normals[numCustomMarks*4+1] = last.normal;
				normals[numCustomMarks*4+2] = curr.normal;
				normals[numCustomMarks*4+3] = curr.normal;
				
				tangents[numCustomMarks*4+0] = last.tangent;
				tangents[numCustomMarks*4+1] = last.tangent;
				tangents[numCustomMarks*4+2] = curr.tangent;
				tangents[numCustomMarks*4+3] = curr.tangent;
				
				// Older links fade out, and InverseLerp clamps the result to 0..1. With maxMarks
				// 1024 and numMarks 2000, lastIndex 976 gives 0, 1232 gives 0.5 and 1488 or newer
				// gives 1.
				float weight = Mathf.InverseLerp(numMarks-maxMarks,numMarks-maxMarks/2, curr.lastIndex);
				// The colour stays black; alpha carries intensity times the age fade.
				colors[numCustomMarks*4+0] = new Color(0,0,0,(last.intensity)*weight);
				colors[numCustomMarks*4+1] = new Color(0,0,0,(last.intensity)*weight);
				colors[numCustomMarks*4+2] = new Color(0,0,0,(curr.intensity)*weight);
				colors[numCustomMarks*4+3] = new Color(0,0,0,(curr.intensity)*weight);
				
				// U runs across the width and V along the length, so every quad shows the whole
				// texture.
				uvs[numCustomMarks*4+0] = new Vector2(0, 0);
				uvs[numCustomMarks*4+1] = new Vector2(1, 0);
				uvs[numCustomMarks*4+2] = new Vector2(0, 1);
				uvs[numCustomMarks*4+3] = new Vector2(1, 1);
				
				// Indices are written out of order, making the triangles (0,2,1) and (2,3,1). This
				// winding decides which side of the quad faces up.
				triangles[numCustomMarks*6  ] = numCustomMarks*4+0;
				triangles[numCustomMarks*6+2] = numCustomMarks*4+1;
				triangles[numCustomMarks*6+1] = numCustomMarks*4+2;
				
				triangles[numCustomMarks*6+3] = numCustomMarks*4+2;
				triangles[numCustomMarks*6+5] = numCustomMarks*4+1;
				triangles[numCustomMarks*6+4] = numCustomMarks*4+3;
				
				// Increment number of custom marks
				numCustomMarks++;
			}
		}
		
		// Update mesh
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		// Triangles are assigned after vertices, because Unity checks each index against the
		// current vertex count.
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.uv = uvs;		
	}
}
