/*
 * Builds Unity meshes for cubes, smoothed cubes, octahedra and flat planes, mostly as coroutines
 * run on the single MeshBuilder instance so that long builds are spread across frames. Public
 * static entry points either start a private coroutine on the singleton, sometimes after deriving
 * grid sizes from a scale, or build the mesh directly. Cube and plane builders fill vertex,
 * normal, UV and index arrays one face at a time through PlaneDo, which advances running offsets
 * so each face lands after the previous one. Cube and plane vertices are built in a unit box,
 * scaled, centred on the origin and passed to an optional filter before being written to the mesh.
 * Neighbour-averaging passes can then blend normals or positions, and all of them use one scratch
 * neighbour buffer held on the instance.
 */
using System.Collections;
using UnityEngine;

namespace BackgroundEffect
{
	[AddComponentMenu("BackgroundEffect/MeshBuilder")]
	public class MeshBuilder : Singleton<MeshBuilder>
	{
		/// <summary>
		/// Six times PlanePolycount, one plane count per cube face; it does not depend on the sizes
		/// passed to any builder.
		/// </summary>
		public static int CubePolycount
		{
			get
			{
				return PlanePolycount*6;
			}
		}

		/// <summary>
		/// Lets a caller's coroutine wait on CreateCube: the work runs as a coroutine on the
		/// singleton, and yielding the returned Coroutine resumes the caller only when the whole
		/// build, including its final end-of-frame wait, has finished.
		/// </summary>
		public static IEnumerator CreateCubeAsync(Mesh mesh, Vector3 scale, int sizeX, int sizeY, int sizeZ, MeshBuilder.MeshFilter filter = null)
		{
			yield return Singleton<MeshBuilder>.self.StartCoroutine(Singleton<MeshBuilder>.self.CreateCube(mesh, scale, sizeX, sizeY, sizeZ, filter));
		}

		public static IEnumerator CreateChamferCubeAsync(Mesh mesh, Vector3 scale, MeshBuilder.MeshFilter filter = null)
		{
			// The smallest axis, clamped to at least 1, sets the density; e.g. scale (2,4,2) gives
			// actualScale 2, so x and z get (int)PointsPerMeter+1 segments and y gets
			// (int)(2*PointsPerMeter)+1.
			var actualScale = Mathf.Max(Mathf.Min(scale.x, scale.y, scale.z), 1f);
			// The +1 keeps every axis at one segment or more even when the product truncates to 0.
			var sizeX = (int)(scale.x / actualScale * Manager.PointsPerMeter) + 1;
			var sizeY = (int)(scale.y / actualScale * Manager.PointsPerMeter) + 1;
			var sizeZ = (int)(scale.z / actualScale * Manager.PointsPerMeter) + 1;
			yield return Singleton<MeshBuilder>.self.StartCoroutine(Singleton<MeshBuilder>.self.CreateChamferCube(mesh, scale, sizeX, sizeY, sizeZ, filter));
		}

		/// <summary>
		/// Builds the same six-face grid as CreateCube, but writes the flat per-face normals from
		/// PlaneDo straight into the mesh, with no neighbour averaging of normals or positions.
		/// </summary>
		public static IEnumerator CreateChamferCubeAsync(Mesh mesh, Vector3 scale, int sizeX, int sizeY, int sizeZ, MeshBuilder.MeshFilter filter = null)
		{
			// Sizes count segments and points per side are one more; e.g. sizeX 4 gives 5 columns
			// of vertices.
			var pointsA = sizeX + 1;
			var pointsB = sizeY + 1;
			var pointsC = sizeZ + 1;
			// Turns grid steps into unit-box coordinates, so each size must be at least 1; a size
			// of 0 makes the factor infinite.
			var invertedSize = new Vector3(1f/sizeX, 1f/sizeY, 1f/sizeZ);
			mesh.name = "Cube " + pointsA + ("x" + pointsB + "x" + pointsC);
			// Each face keeps its own vertices, so edge and corner positions appear on two or
			// three faces; e.g. sizes 1,1,1 give 4*2+4*2+4*2 = 24 vertices for 8 corners.
			var vertices = new Vector3[pointsA * pointsB * 2 + pointsA * pointsC * 2 + pointsB * pointsC * 2];
			var normals = new Vector3[vertices.Length];
			var uv = new Vector2[vertices.Length];
			// An upper bound of six indices per vertex: a face with a×b points fills only
			// (a-1)(b-1)*6 entries, and unwritten entries stay 0.
			var triangles = new int[vertices.Length * 6];
			var trianglesIndex = 0;
			var verticesIndex = 0;
			// Bottom face: an x by z grid at y=0 with normal -y, laid out x fastest so pointsA is
			// its row width. Opposite faces share a layout but face opposite ways, so they use
			// opposite winding orders.
			Singleton<MeshBuilder>.self.PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsA, pointsC, pointsA, 
			        1, pointsC, Vector3.zero, -Vector3.up, invertedSize, WindingOrder.Clockwise);
			// Each yield defers the next face to a later frame.
			yield return null;
			// Top face: offset by pointsB-1 grid steps in y, which invertedSize.y = 1/sizeY maps
			// to exactly y=1.
			Singleton<MeshBuilder>.self.PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsA, pointsC, pointsA, 
			        1, pointsC, Vector3.up * (pointsB - 1), Vector3.up, invertedSize, WindingOrder.CounterClockwise);
			yield return null;
			// The -x side: a y by z grid at x=0, laid out y fastest, so pointsB is its row width.
			Singleton<MeshBuilder>.self.PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsB, pointsC, 1, 
			        pointsB, pointsC, Vector3.zero, -Vector3.right, invertedSize, WindingOrder.CounterClockwise);
			yield return null;
			Singleton<MeshBuilder>.self.PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsB, pointsC, 1, 
			        pointsB, pointsC, Vector3.right * (pointsA - 1), Vector3.right, invertedSize, WindingOrder.Clockwise);
			yield return null;
			// The z faces are x by y grids with x fastest.
			Singleton<MeshBuilder>.self.PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsA, pointsB, pointsA,
			        pointsB, 1, Vector3.zero, -Vector3.forward, invertedSize, WindingOrder.CounterClockwise);
			yield return null;
			Singleton<MeshBuilder>.self.PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsA, pointsB, pointsA,
			        pointsB, 1, Vector3.forward * (pointsC - 1), Vector3.forward, invertedSize, WindingOrder.Clockwise);
			yield return null;
			// Scale before Move: the unit box [0,1]^3 becomes [0,scale], then the shift by
			// -scale/2 centres it; e.g. scale (2,4,2) sends corner (1,1,1) to (2,4,2), then to
			// (1,2,1).
			Singleton<MeshBuilder>.self.Scale(vertices, scale);
			Singleton<MeshBuilder>.self.Move(vertices, -scale/2);
			// The filter sees centred, scaled positions and edits them in place; normals and UVs
			// are left as they were.
			if (filter != null)
			{
				filter(vertices);
			}
			// Vertices go in before triangles so every index in the new triangle list refers to an
			// existing vertex.
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;
			mesh.uv = uv;
			mesh.RecalculateBounds();
			// Finishes one frame-end later, so a caller yielding on this coroutine resumes after
			// that frame has rendered.
			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// Uses the same face layout as the static overload, but averages normals through
		/// AssignNormals once the mesh has its vertices and triangles. Because neighbours are
		/// matched by position, faces meeting at an edge blend each other's normals there.
		/// </summary>
		private IEnumerator CreateCube(Mesh mesh, Vector3 scale, int sizeX, int sizeY, int sizeZ, MeshBuilder.MeshFilter filter = null)
		{
			var pointsA = sizeX + 1;
			var pointsB = sizeY + 1;
			var pointsC = sizeZ + 1;
			var invertedSize = new Vector3(1f/sizeX, 1f/sizeY, 1f/sizeZ);
			mesh.name = "Cube " + pointsA + ("x" + pointsB + "x" + pointsC);
			var vertices = new Vector3[pointsA * pointsB * 2 + pointsA * pointsC * 2 + pointsB * pointsC * 2];
			var normals = new Vector3[vertices.Length];
			var uv = new Vector2[vertices.Length];
			var triangles = new int[vertices.Length * 6];
			var trianglesIndex = 0;
			var verticesIndex = 0;
			PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsA, pointsC, pointsA, 
			        1, pointsC, Vector3.zero, -Vector3.up, invertedSize, WindingOrder.Clockwise);
			yield return null;
			PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsA, pointsC, pointsA, 
			        1, pointsC, Vector3.up * (pointsB - 1), Vector3.up, invertedSize, WindingOrder.CounterClockwise);
			yield return null;
			PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsB, pointsC, 1, 
			        pointsB, pointsC, Vector3.zero, -Vector3.right, invertedSize, WindingOrder.CounterClockwise);
			yield return null;
			PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsB, pointsC, 1, 
			        pointsB, pointsC, Vector3.right * (pointsA - 1), Vector3.right, invertedSize, WindingOrder.Clockwise);
			yield return null;
			PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsA, pointsB, pointsA,
			        pointsB, 1, Vector3.zero, -Vector3.forward, invertedSize, WindingOrder.CounterClockwise);
			yield return null;
			PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, pointsA, pointsB, pointsA,
			        pointsB, 1, Vector3.forward * (pointsC - 1), Vector3.forward, invertedSize, WindingOrder.Clockwise);
			yield return null;
			Scale(vertices, scale);
			Move(vertices, -scale/2);
			if (filter != null)
			{
				filter(vertices);
			}
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			// Waits for the multi-frame normal pass; UVs and bounds are set only after it ends.
			yield return StartCoroutine(AssignNormals(vertices, normals, triangles, mesh));
			mesh.uv = uv;
			mesh.RecalculateBounds();
			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// Runs two coroutines in sequence: the full CreateCube build, then one smoothing pass over
		/// the positions it produced, read back from the mesh.
		/// </summary>
		private IEnumerator CreateChamferCube(Mesh mesh, Vector3 scale, int sizeX, int sizeY, int sizeZ, MeshBuilder.MeshFilter filter = null)
		{
			yield return StartCoroutine(CreateCubeAsync(mesh, scale, sizeX, sizeY, sizeZ, filter));
			yield return StartCoroutine(AssignSmoothVertices(mesh.vertices, mesh.triangles, mesh));
		}

		/// <summary>
		/// Moves each vertex toward the mean of its distinct neighbour positions. Neighbours are
		/// read from the input array and not from target, so every move uses positions from before
		/// smoothing, whatever the visiting order. Only mesh.vertices is replaced; normals and
		/// bounds stay as they were set earlier.
		/// </summary>
		private IEnumerator AssignSmoothVertices(Vector3[] vertices, int[] triangles, Mesh mesh)
		{
			var delta = Manager.PrecisionLerp;
			var count = vertices.Length;
			var target = new Vector3[vertices.Length];
			for (var i = 0; i < count; i++)
			{
				// Yields every 100 vertices to spread the vertices × triangles neighbour search
				// over several frames, before the search, so that another build cannot overwrite the
				// shared neighbour buffer while it is read.
				if (i % 100 == 0)
				{
					yield return null;
				}
				// GetNeighbors returns the shared scratch array; only its first tempLength entries
				// belong to this search, and both must be read before the next call.
				var neighbors = GetNeighbors(vertices, triangles, vertices[i]);
				var sum = Vector3.zero;
				for (var j = 0; j < tempLength; j++)
				{
					sum = sum + vertices[neighbors[j]];
				}
				// A step of PrecisionLerp toward the neighbour mean; e.g. with 0.5, a vertex at
				// x=0 whose neighbours average x=1 lands at x=0.5.
				target[i] = Vector3.Lerp(vertices[i], sum/tempLength, delta);
			}
			mesh.vertices = target;
		}

		/// <summary>
		/// Blends each vertex's normal toward the normalised sum of its neighbours' normals, by
		/// PrecisionLerp. Inside a face every neighbour has the same flat normal, so nothing
		/// changes; an edge vertex also collects neighbours from the adjacent face by position, so
		/// on a cube a bottom-edge vertex mixes -y and side normals.
		/// </summary>
		private IEnumerator AssignNormals(Vector3[] vertices, Vector3[] normals, int[] triangles, Mesh mesh)
		{
			var delta = Manager.PrecisionLerp;
			var count = vertices.Length;
			var target = new Vector3[normals.Length];
			for (var i = 0; i < count; i++)
			{
				// Same 100-vertex pacing as the smoothing pass; the yield at i=0 means no normal
				// is computed in the first frame.
				if (i % 100 == 0)
				{
					yield return null;
				}
				var neighbors = GetNeighbors(vertices, triangles, vertices[i]);
				var sum = Vector3.zero;
				for (var j = 0; j < tempLength; j++)
				{
					sum = sum + normals[neighbors[j]];
				}
				target[i] = Vector3.Lerp(normals[i], sum.normalized, delta);
			}
			mesh.normals = target;
		}

		/// <summary>
		/// Adds offset to every element in place; nothing is returned.
		/// </summary>
		private void Move(Vector3[] vertices, Vector3 offset)
		{
			for (int i = 0, count = vertices.Length; i < count; i++)
			{
				vertices[i] += offset;
			}
 		}
		
		/// <summary>
		/// Componentwise multiply in place; e.g. (1,0.5,0) scaled by (2,4,2) gives (2,2,0).
		/// </summary>
		private void Scale(Vector3[] vertices, Vector3 scale)
		{
			for (int i = 0, count = vertices.Length; i < count; i++)
			{
				vertices[i] = Vector3.Scale(vertices[i], scale);
			}
 		}
		
		/// <summary>
		/// Scratch positions of the neighbours found by the latest GetNeighbors call, parallel to
		/// tempTriangles. It has a fixed 20 entries, so a position with more than 20 distinct
		/// neighbours throws IndexOutOfRangeException; an interior grid vertex has 6: left, right,
		/// up, down and the two along its cells' diagonal.
		/// </summary>
		private Vector3[] tempVertices = new Vector3[] {
			Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero,
			Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero,
			Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero,
			Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero
		};
		
		/// <summary>
		/// Vertex indices of those neighbours, and the very array GetNeighbors returns; entries
		/// past tempLength hold -1 after each reset.
		/// </summary>
		private int[] tempTriangles = new int[] {
			-1, -1, -1, -1, -1,
			-1, -1, -1, -1, -1,
			-1, -1, -1, -1, -1,
			-1, -1, -1, -1, -1
		};
		
		/// <summary>
		/// Count of valid entries in both scratch arrays, set by GetNeighbors; it stays -1 until
		/// the first call.
		/// </summary>
		private int tempLength = -1;
		
		/// <summary>
		/// Exact componentwise float comparison. Duplicate edge points on different faces still
		/// match because they come from the same grid arithmetic; e.g. the top face's y =
		/// (pointsB-1)+0 and the side face's y = pointsB-1 are both multiplied by the same 1/sizeY.
		/// </summary>
		private bool VerticesEquals(Vector3 a, Vector3 b)
		{
			return a.x == b.x && a.y == b.y && a.z == b.z;
		}
		
		/// <summary>
		/// Collects the distinct positions that share a triangle with any vertex located exactly at
		/// vertex. Each call scans every triangle, so a pass that queries all V vertices costs V×T.
		/// Results overwrite the instance scratch arrays.
		/// </summary>
		private int[] GetNeighbors(Vector3[] vertices, int[] triangles, Vector3 vertex) 
		{
			// Resets both buffers so leftovers from the previous search cannot be read as
			// neighbours.
			for (var i = 0; i < tempVertices.Length; i++) 
			{
				tempVertices[i] = Vector3.zero;
			}
			for (var i = 0; i < tempTriangles.Length; i++) 
			{
				tempTriangles[i] = -1;
			}
			tempLength = 0;
			for (int i = triangles.Length, j = 0; j < i; j += 3) 
			{
				var vertex0 = vertices[triangles[j]];
				var vertex1 = vertices[triangles[j+1]];
				var vertex2 = vertices[triangles[j+2]];
				var add0 = false;
				var add1 = false;
				var add2 = false;
				// Before adding anything, flags which of this triangle's corners are already
				// collected, comparing by position so a point duplicated across faces counts once.
				for (var n = 0; n < tempLength; n++) 
				{
					var neighbor = tempVertices[n];
					if (VerticesEquals(vertex0, neighbor)) 
					{
						add0 = true;
					}
					if (VerticesEquals(vertex1, neighbor))
					{
						add1 = true;
					}
					if (VerticesEquals(vertex2, neighbor)) 
					{
						add2 = true;
					}
				}
				// A corner at the query position contributes the other two corners unless they are
				// flagged. The stored index is the vertex index that first showed that position.
				if (VerticesEquals(vertex0, vertex))
				{
					if (!add1)
					{
						tempTriangles[tempLength] = triangles[j+1];
						tempVertices[tempLength++] = vertex1;
					}
					if (!add2)
					{
						tempTriangles[tempLength] = triangles[j+2];
						tempVertices[tempLength++] = vertex2;
					}
				}
				if (VerticesEquals(vertex1, vertex))
				{
					if (!add0)
					{
						tempTriangles[tempLength] = triangles[j];
						tempVertices[tempLength++] = vertex0;
					}
					if (!add2)
					{
						tempTriangles[tempLength] = triangles[j+2];
						tempVertices[tempLength++] = vertex2;
					}
				}
				if (VerticesEquals(vertex2, vertex))
				{
					if (!add0)
					{
						tempTriangles[tempLength] = triangles[j];
						tempVertices[tempLength++] = vertex0;
					}
					if (!add1)
					{
						tempTriangles[tempLength] = triangles[j+1];
						tempVertices[tempLength++] = vertex1;
					}
				}
			}
			// Returns the shared buffer, not a copy; its count is in tempLength.
			return tempTriangles;
		}

		/// <summary>
		/// Eight faces, matching the eight three-vertex groups CreateOctahedron writes.
		/// </summary>
		public static int OctahedronPolycount
		{
			get
			{
				return 8;
			}
		}

		public static IEnumerator CreateOctahedronAsync(Mesh mesh, Vector3 scale, MeshBuilder.MeshFilter filter = null)
		{
			yield return Singleton<MeshBuilder>.self.StartCoroutine(Singleton<MeshBuilder>.self.CreateOctahedron(mesh, scale, filter));
		}

		/// <summary>
		/// Builds eight separate triangles with no shared vertices, so each face's three corners
		/// get one flat normal and tangent. Apexes sit at ±scale.y/2 and equator corners at
		/// (±scale.x/4, 0, ±scale.z/4); e.g. scale (2,2,2) gives apexes at y=±1 and corners at
		/// x,z=±0.5. Every face uses the same UVs: apex (0.5,0.5), base corners (0,0) and (1,0).
		/// </summary>
		private IEnumerator CreateOctahedron(Mesh mesh, Vector3 scale, MeshBuilder.MeshFilter filter = null)
		{
			mesh.name = "Octahedron" + string.Empty;
			var vertices = new Vector3[24];
			var normals = new Vector3[vertices.Length];
			var tangents = new Vector4[vertices.Length];
			var uv = new Vector2[vertices.Length];
			var triangles = new int[vertices.Length];
			var index = 0;
			// The four upper faces share the +y apex and take the +x, -x, +z and -z sides of the
			// equator square, in that order.
			vertices[index] = new Vector3(0f, scale.y/2, 0f);
			vertices[index + 1] = new Vector3(scale.x/4, 0f, scale.z/4);
			vertices[index + 2] = new Vector3(scale.x/4, 0f, -scale.z/4);
			normals[index] = new Vector3(scale.x/4, scale.y/2, 0f).normalized;
			normals[index + 1] = new Vector3(scale.x/4, scale.y/2, 0f).normalized;
			normals[index + 2] = new Vector3(scale.x/4, scale.y/2, 0f).normalized;
			tangents[index] = new Vector4(0f, 0f, scale.z/4, 1f).normalized;
			tangents[index + 1] = new Vector4(0f, 0f, scale.z/4, 1f).normalized;
			tangents[index + 2] = new Vector4(0f, 0f, scale.z/4, 1f).normalized;
			uv[index] = new Vector2(.5f, .5f);
			uv[index + 1] = new Vector2(0f, 0f);
			uv[index + 2] = new Vector2(1f, 0f);
			index += 3;
			vertices[index] = new Vector3(0f, scale.y/2, 0f);
			vertices[index + 1] = new Vector3(-scale.x/4, 0f, -scale.z/4);
			vertices[index + 2] = new Vector3(-scale.x/4, 0f, scale.z/4);
			normals[index] = new Vector3(-scale.x/4, scale.y/2, 0f).normalized;
			normals[index + 1] = new Vector3(-scale.x/4, scale.y/2, 0f).normalized;
			normals[index + 2] = new Vector3(-scale.x/4, scale.y/2, 0f).normalized;
			tangents[index] = new Vector4(0f, 0f, -scale.z/4, 1f).normalized;
			tangents[index + 1] = new Vector4(0f, 0f, -scale.z/4, 1f).normalized;
			tangents[index + 2] = new Vector4(0f, 0f, -scale.z/4, 1f).normalized;
			uv[index] = new Vector2(.5f, .5f);
			uv[index + 1] = new Vector2(0f, 0f);
			uv[index + 2] = new Vector2(1f, 0f);
			index += 3;
			vertices[index] = new Vector3(0f, scale.y/2, 0f);
			vertices[index + 1] = new Vector3(-scale.x/4, 0f, scale.z/4);
			vertices[index + 2] = new Vector3(scale.x/4, 0f, scale.z/4);
			normals[index] = new Vector3(0f, scale.y/2, scale.z/4).normalized;
			normals[index + 1] = new Vector3(0f, scale.y/2, scale.z/4).normalized;
			normals[index + 2] = new Vector3(0f, scale.y/2, scale.z/4).normalized;
			tangents[index] = new Vector4(-scale.x/4, 0f, 0f, 1f).normalized;
			tangents[index + 1] = new Vector4(-scale.x/4, 0f, 0f, 1f).normalized;
			tangents[index + 2] = new Vector4(-scale.x/4, 0f, 0f, 1f).normalized;
			uv[index] = new Vector2(.5f, .5f);
			uv[index + 1] = new Vector2(0f, 0f);
			uv[index + 2] = new Vector2(1f, 0f);
			index += 3;
			vertices[index] = new Vector3(0f, scale.y/2, 0f);
			vertices[index + 1] = new Vector3(scale.x/4, 0f, -scale.z/4);
			vertices[index + 2] = new Vector3(-scale.x/4, 0f, -scale.z/4);
			normals[index] = new Vector3(0f, scale.y/2, -scale.z/4).normalized;
			normals[index + 1] = new Vector3(0f, scale.y/2, -scale.z/4).normalized;
			normals[index + 2] = new Vector3(0f, scale.y/2, -scale.z/4).normalized;
			tangents[index] = new Vector4(scale.x/4, 0f, 0f, 1f).normalized;
			tangents[index + 1] = new Vector4(scale.x/4, 0f, 0f, 1f).normalized;
			tangents[index + 2] = new Vector4(scale.x/4, 0f, 0f, 1f).normalized;
			uv[index] = new Vector2(.5f, .5f);
			uv[index + 1] = new Vector2(0f, 0f);
			uv[index + 2] = new Vector2(1f, 0f);
			index += 3;
			// The four lower faces repeat those sides around the -y apex, with each pair of base
			// corners in reversed order.
			vertices[index] = new Vector3(0f, -scale.y/2, 0f);
			vertices[index + 1] = new Vector3(scale.x/4, 0f, -scale.z/4);
			vertices[index + 2] = new Vector3(scale.x/4, 0f, scale.z/4);
			normals[index] = new Vector3(scale.x/4, -scale.y/2, 0f).normalized;
			normals[index + 1] = new Vector3(scale.x/4, -scale.y/2, 0f).normalized;
			normals[index + 2] = new Vector3(scale.x/4, -scale.y/2, 0f).normalized;
			tangents[index] = new Vector4(0f, 0f, -scale.z/4, 1f).normalized;
			tangents[index + 1] = new Vector4(0f, 0f, -scale.z/4, 1f).normalized;
			tangents[index + 2] = new Vector4(0f, 0f, -scale.z/4, 1f).normalized;
			uv[index] = new Vector2(.5f, .5f);
			uv[index + 1] = new Vector2(0f, 0f);
			uv[index + 2] = new Vector2(1f, 0f);
			index += 3;
			vertices[index] = new Vector3(0f, -scale.y/2, 0f);
			vertices[index + 1] = new Vector3(-scale.x/4, 0f, scale.z/4);
			vertices[index + 2] = new Vector3(-scale.x/4, 0f, -scale.z/4);
			normals[index] = new Vector3(-scale.x/4, -scale.y/2, 0f).normalized;
			normals[index + 1] = new Vector3(-scale.x/4, -scale.y/2, 0f).normalized;
			normals[index + 2] = new Vector3(-scale.x/4, -scale.y/2, 0f).normalized;
			tangents[index] = new Vector4(0f, 0f, scale.z/4, 1f).normalized;
			tangents[index + 1] = new Vector4(0f, 0f, scale.z/4, 1f).normalized;
			tangents[index + 2] = new Vector4(0f, 0f, scale.z/4, 1f).normalized;
			uv[index] = new Vector2(.5f, .5f);
			uv[index + 1] = new Vector2(0f, 0f);
			uv[index + 2] = new Vector2(1f, 0f);
			index += 3;
			vertices[index] = new Vector3(0f, -scale.y/2, 0f);
			vertices[index + 1] = new Vector3(scale.x/4, 0f, scale.z/4);
			vertices[index + 2] = new Vector3(-scale.x/4, 0f, scale.z/4);
			normals[index] = new Vector3(0f, -scale.y/2, scale.z/4).normalized;
			normals[index + 1] = new Vector3(0f, -scale.y/2, scale.z/4).normalized;
			normals[index + 2] = new Vector3(0f, -scale.y/2, scale.z/4).normalized;
			tangents[index] = new Vector4(scale.x/4, 0f, 0f, 1f).normalized;
			tangents[index + 1] = new Vector4(scale.x/4, 0f, 0f, 1f).normalized;
			tangents[index + 2] = new Vector4(scale.x/4, 0f, 0f, 1f).normalized;
			uv[index] = new Vector2(.5f, .5f);
			uv[index + 1] = new Vector2(0f, 0f);
			uv[index + 2] = new Vector2(1f, 0f);
			index += 3;
			vertices[index] = new Vector3(0f, -scale.y/2, 0f);
			vertices[index + 1] = new Vector3(-scale.x/4, 0f, -scale.z/4);
			vertices[index + 2] = new Vector3(scale.x/4, 0f, -scale.z/4);
			normals[index] = new Vector3(0f, -scale.y/2, -scale.z/4).normalized;
			normals[index + 1] = new Vector3(0f, -scale.y/2, -scale.z/4).normalized;
			normals[index + 2] = new Vector3(0f, -scale.y/2, -scale.z/4).normalized;
			tangents[index] = new Vector4(-scale.x/4, 0f, 0f, 1f).normalized;
			tangents[index + 1] = new Vector4(-scale.x/4, 0f, 0f, 1f).normalized;
			tangents[index + 2] = new Vector4(-scale.x/4, 0f, 0f, 1f).normalized;
			uv[index] = new Vector2(.5f, .5f);
			uv[index + 1] = new Vector2(0f, 0f);
			uv[index + 2] = new Vector2(1f, 0f);
			index += 3;
			// Vertices are unshared, so the index list is 0..23 in order, three per face.
			for (var i = 0; i < vertices.Length; i++)
			{
				triangles[i] = i;
			}
			// The filter runs after normals and tangents are set, so moved positions keep their
			// original normals.
			if (filter != null)
			{
				filter(vertices);
			}
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;
			mesh.tangents = tangents;
			mesh.uv = uv;
			mesh.RecalculateBounds();
			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// Twice Manager.LOD taken as an integer; PointsPerMeter and grid sizes play no part.
		/// </summary>
		public static int PlanePolycount
		{
			get
			{
				return 2 * (int)Manager.LOD;
			}
		}

		/// <summary>
		/// Same density rule as the cube: when the shorter side is 1 or more, it gets
		/// (int)PointsPerMeter+1 segments and the other side proportionally more.
		/// </summary>
		public static IEnumerator CreatePlaneAsync(Mesh mesh, Vector2 scale)
		{
			var actualScale = Mathf.Max(Mathf.Min(scale.x, scale.y), 1f);
			var sizeX = (int)(scale.x / actualScale * Manager.PointsPerMeter) + 1;
			var sizeY = (int)(scale.y / actualScale * Manager.PointsPerMeter) + 1;
			yield return Singleton<MeshBuilder>.self.StartCoroutine(Singleton<MeshBuilder>.self.CreatePlane(mesh, scale, sizeX, sizeY, null));
		}

		/// <summary>
		/// Uses the segment counts as given; each must be at least 1, since CreatePlane divides by
		/// them.
		/// </summary>
		public static IEnumerator CreatePlaneAsync(Mesh mesh, Vector2 scale, int sizeX, int sizeY)
		{
			yield return Singleton<MeshBuilder>.self.StartCoroutine(Singleton<MeshBuilder>.self.CreatePlane(mesh, scale, sizeX, sizeY, null));
		}

		/// <summary>
		/// Runs synchronously and takes point counts rather than segments. With size (1,1,1) as the
		/// step factor, pointsZ 1 and a zero offset, the grid lies in the xy plane at integer
		/// coordinates, so scale sets the size of one cell. The shift by half of scale centres the
		/// grid when both counts are 2; e.g. pointsX 2 puts x at ±scale.x/2.
		/// </summary>
		public static void CreateBillboard(Mesh mesh, Vector3 scale, int pointsX, int pointsY)
		{
			var size = Vector3.one;
			mesh.name = "Plane " + pointsX + ("x" + pointsY);
			var vertices = new Vector3[pointsX * pointsY];
			var normals = new Vector3[vertices.Length];
			var uv = new Vector2[vertices.Length];
			var triangles = new int[vertices.Length * 6];
			var verticesIndex = 0;
			var trianglesIndex = 0;
			Singleton<MeshBuilder>.Instance.PlaneDo(vertices, normals, uv, triangles, ref trianglesIndex, ref verticesIndex, 
			                                        pointsX, pointsY, pointsX, pointsY, 1, Vector3.zero, Vector3.up, 
			                                        size, WindingOrder.CounterClockwise);
			Singleton<MeshBuilder>.Instance.Scale(vertices, scale);
			Singleton<MeshBuilder>.Instance.Move(vertices, -new Vector3(scale.x/2, scale.y/2, 0));
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;
			mesh.uv = uv;
			mesh.RecalculateBounds();
		}

		/// <summary>
		/// A horizontal xz grid: x fastest, z outer, y held at 0, then scaled by (scale.x, 0,
		/// scale.y) and centred so it spans ±scale/2. All normals start at +y, so averaging leaves
		/// them at +y.
		/// </summary>
		private IEnumerator CreatePlane(Mesh mesh, Vector2 scale, int sizeX, int sizeY, MeshBuilder.MeshFilter filter = null)
		{
			var pointsA = sizeX + 1;
			var pointsB = sizeY + 1;
			var invertedSize = new Vector3(1f/sizeX, 0, 1f/sizeY);
			mesh.name = "Plane " + pointsA + ("x" + pointsB);
			var vertices = new Vector3[pointsA * pointsB];
			var normals = new Vector3[vertices.Length];
			var uv = new Vector2[vertices.Length];
			var triangles = new int[vertices.Length * 6];
			var verticesIndex = 0;
			var trianglesIndex = 0;
			PlaneDo(vertices, normals, uv, triangles, ref verticesIndex, ref trianglesIndex, 
			        pointsA, pointsB, pointsA, 1, pointsB, Vector3.zero, Vector3.up, invertedSize, WindingOrder.CounterClockwise);
			Scale(vertices, new Vector3(scale.x, 0, scale.y));
			Move(vertices, -new Vector3(scale.x, 0, scale.y)/2);
			if (filter != null)
			{
				filter(vertices);
			}
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			yield return StartCoroutine(AssignNormals(vertices, normals, triangles, mesh));
			mesh.uv = uv;
			mesh.RecalculateBounds();
			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// Writes one face into the shared arrays at the running offsets. pointsA×pointsB is the
		/// grid, with row width pointsA, for normals, UVs and triangles; pointsX, pointsY and
		/// pointsZ are loop counts per axis with the flat axis at 1, so their product and x-fastest
		/// order must match that grid. Vertices come last because PlaneVertices returns the
		/// advanced offset, while the other three must use the face's starting index.
		/// </summary>
		private void PlaneDo(Vector3[] vertices, Vector3[] normals, Vector2[] uv, int[] triangles, ref int verticesIndex, ref int trianglesIndex, 
		                     int pointsA, int pointsB, int pointsX, int pointsY, int pointsZ, Vector3 offset, Vector3 normal, Vector3 invertedSize, WindingOrder order)
		{
			PlaneNormal(normals, verticesIndex, pointsA, pointsB, normal);
			PlaneUV(uv, verticesIndex, pointsA, pointsB);
			trianglesIndex = PlaneTriangles(triangles, trianglesIndex, verticesIndex, pointsA, pointsB, order);
			verticesIndex = PlaneVertices(vertices, verticesIndex, pointsX, pointsY, pointsZ, offset, invertedSize);
		}

		/// <summary>
		/// Each point is offset + (i,j,k), scaled by invertedSize; e.g. sizeX 4 gives x = 0, 0.25,
		/// 0.5, 0.75, 1. Float counters build the vector without casts. Returns the index after the
		/// last vertex written.
		/// </summary>
		int PlaneVertices(Vector3[] vertices, int verticesIndex, int pointsX, int pointsY, int pointsZ, Vector3 offset, Vector3 invertedSize)
		{
			var newIndex = verticesIndex;
			for (float k = 0f; k < pointsZ; ++k)
			{
				for (float j = 0f; j < pointsY; ++j)
				{
					for (float i = 0f; i < pointsX; ++i)
					{
						vertices[newIndex++] = Vector3.Scale(offset + new Vector3(i, j, k), invertedSize);
					}
				}
			}
			return newIndex;
		}

		/// <summary>
		/// One constant normal for each vertex of the face; it returns nothing, since PlaneDo
		/// advances the index through PlaneVertices.
		/// </summary>
		void PlaneNormal(Vector3[] normals, int verticesIndex, int pointsX, int pointsY, Vector3 normal)
		{
			var newIndex = verticesIndex;
			for (float j = 0f; j < pointsY; ++j)
			{
				for (float i = 0f; i < pointsX; ++i)
				{
					normals[newIndex++] = normal;
				}
			}
		}

		/// <summary>
		/// u and v run from 0 to 1 across the face, and the float counters make the division
		/// fractional; e.g. 5 points give 0, 0.25 … 1. A side with a single point divides 0 by 0
		/// and gives NaN.
		/// </summary>
		void PlaneUV(Vector2[] uv, int verticesIndex, int pointsX, int pointsY)
		{
			var newIndex = verticesIndex;
			for (float j = 0f; j < pointsY; ++j)
			{
				for (float i = 0f; i < pointsX; ++i)
				{
					uv[newIndex++] = new Vector2(i / (pointsX - 1), j / (pointsY - 1));
				}
			}
		}

		/// <summary>
		/// Two triangles per cell, keyed by k, the cell's highest-index corner (row j, column i,
		/// both from 1). With row width 3 and base 0, cell (1,1) has k=4 and emits (3,0,4),(4,0,1)
		/// clockwise or (0,3,4),(0,4,1) counter-clockwise: the same diagonal from k-pointsX-1 to k
		/// with reversed winding. Returns the index after the last entry written.
		/// </summary>
		int PlaneTriangles(int[] triangles, int trianglesIndex, int verticesIndex, int pointsX, int pointsY, WindingOrder order = WindingOrder.Clockwise)
		{
			var newIndex = trianglesIndex;
			if (order == WindingOrder.Clockwise)
			{
				for (int j = 1; j < pointsY; ++j)
				{
					for (int i = 1; i < pointsX; ++i)
					{
						int k = verticesIndex + (j * pointsX) + i;
						triangles[newIndex++] = k - 1;
						triangles[newIndex++] = k - pointsX - 1;
						triangles[newIndex++] = k;
						triangles[newIndex++] = k;
						triangles[newIndex++] = k - pointsX - 1;
						triangles[newIndex++] = k - pointsX;
					}
				}
			}
			if (order == WindingOrder.CounterClockwise)
			{
				for (int j = 1; j < pointsY; ++j)
				{
					for (int i = 1; i < pointsX; ++i)
					{
						int k = verticesIndex + (j * pointsX) + i;
						triangles[newIndex++] = k - pointsX - 1;
						triangles[newIndex++] = k - 1;
						triangles[newIndex++] = k;
						triangles[newIndex++] = k - pointsX - 1;
						triangles[newIndex++] = k;
						triangles[newIndex++] = k - pointsX;
					}
				}
			}
			return newIndex;
		}
		
		/// <summary>
		/// Chooses between the two index orders in PlaneTriangles; switching it on a face reverses
		/// the face's winding, so its other side becomes the front under back-face culling.
		/// </summary>
		public enum WindingOrder
		{
			Clockwise, CounterClockwise
		}
		
		/// <summary>
		/// Callback given the finished positions; it must edit the array in place, since the
		/// builders upload that same array afterwards and the delegate returns nothing.
		/// </summary>
		public delegate void MeshFilter(Vector3[] vertices);
	}
}
