using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns a grid of density samples into the triangles of the surface where the density crosses
/// 0.5 (solid above, air below). Each cube of eight samples is cut into 24 tetrahedra, each from
/// the cube's centre to one of its faces' centre and an edge of that face. A centre takes the mean
/// density of its corners, sharpened (twice as far from 0.5) so that a step of one sample comes out
/// as an even slope. A cube and its mirror images give mirrored surfaces (a step is a slope
/// whichever way it faces), and a face shared by two cubes is cut the same way in both, so the
/// surface has no cracks. Triangles face the air side.
/// </summary>
public static class MarchingCubes
{
	const float ISO = 0.5f;

	// the cube's corners (bit 1 = +x, 2 = +y, 4 = +z), its faces' centres (8 + face, the faces -x,
	// +x, -y, +y, -z, +z) and its centre (14)
	static readonly Vector3[] corner = new Vector3[15];
	static readonly float[] density = new float[15];
	static readonly List<int> inside = new List<int>(4);
	static readonly List<int> outside = new List<int>(4);

	/// <summary>
	/// Sample [x,y,z] sits at offset + (x,y,z) * voxelSize. The lists are cleared first, so the
	/// caller can reuse them for every mesh.
	/// </summary>
	public static void CreateMesh(float[,,] voxels, float voxelSize, Vector3 offset, List<Vector3> verts, List<int> index)
	{
		verts.Clear();
		index.Clear();

		int sx = voxels.GetLength(0), sy = voxels.GetLength(1), sz = voxels.GetLength(2);
		for (int x = 0; x < sx - 1; x++) {
			for (int y = 0; y < sy - 1; y++) {
				for (int z = 0; z < sz - 1; z++) {
					corner[14] = Vector3.zero;
					density[14] = 0f;
					for (int c = 0; c < 8; c++) {
						int cx = x + (c & 1), cy = y + ((c >> 1) & 1), cz = z + ((c >> 2) & 1);
						density[c] = voxels[cx, cy, cz];
						corner[c] = offset + new Vector3(cx, cy, cz) * voxelSize;
						corner[14] += corner[c] / 8f;
						density[14] += density[c] / 8f;
					}
					density[14] = Mathf.Clamp01(density[14] * 2f - 0.5f);
					for (int f = 0; f < 6; f++) {
						int axis = 1 << (f / 2), side = f % 2 == 0 ? 0 : axis;
						corner[8 + f] = Vector3.zero;
						density[8 + f] = 0f;
						for (int c = 0; c < 8; c++) {
							if ((c & axis) != side) continue;
							corner[8 + f] += corner[c] / 4f;
							density[8 + f] += density[c] / 4f;
						}
						density[8 + f] = Mathf.Clamp01(density[8 + f] * 2f - 0.5f);
						for (int c = 0; c < 8; c++) {
							for (int e = 1; e < 8; e <<= 1) {
								if ((c & axis) == side && e != axis && (c & e) == 0)
									PolygonizeTetrahedron(14, 8 + f, c, c | e, verts, index);
							}
						}
					}
				}
			}
		}
	}

	static void PolygonizeTetrahedron(int a, int b, int c, int d, List<Vector3> verts, List<int> index)
	{
		inside.Clear();
		outside.Clear();
		foreach (int i in new int[] { a, b, c, d }) {
			(density[i] > ISO ? inside : outside).Add(i);
		}
		if (inside.Count == 0 || outside.Count == 0)
			return;

		// direction from the solid part toward the air, to face the triangles
		Vector3 toAir = Centroid(outside) - Centroid(inside);

		if (inside.Count == 2) {
			// the four crossing edges form a quad: in0-out0, in0-out1, in1-out1, in1-out0
			Vector3 p0 = Crossing(inside[0], outside[0]);
			Vector3 p1 = Crossing(inside[0], outside[1]);
			Vector3 p2 = Crossing(inside[1], outside[1]);
			Vector3 p3 = Crossing(inside[1], outside[0]);
			AddTriangle(p0, p1, p2, toAir, verts, index);
			AddTriangle(p0, p2, p3, toAir, verts, index);
		} else {
			// one corner alone on its side: a triangle across its three edges
			List<int> lone = inside.Count == 1 ? inside : outside;
			List<int> rest = inside.Count == 1 ? outside : inside;
			AddTriangle(Crossing(lone[0], rest[0]), Crossing(lone[0], rest[1]), Crossing(lone[0], rest[2]), toAir, verts, index);
		}
	}

	static Vector3 Crossing(int i, int j)
	{
		float t = (ISO - density[i]) / (density[j] - density[i]);
		return Vector3.Lerp(corner[i], corner[j], t);
	}

	static Vector3 Centroid(List<int> corners)
	{
		Vector3 sum = Vector3.zero;
		foreach (int i in corners)
			sum += corner[i];
		return sum / corners.Count;
	}

	static void AddTriangle(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 toAir, List<Vector3> verts, List<int> index)
	{
		// a crossing at a centre of density 0.5 can fold a triangle flat
		if (Vector3.Cross(p1 - p0, p2 - p0).sqrMagnitude < 1e-12f)
			return;
		int first = verts.Count;
		verts.Add(p0);
		// clockwise seen from the air side, as the engine faces triangles (its face normal is
		// Cross(p1 - p0, p2 - p0))
		if (Vector3.Dot(Vector3.Cross(p1 - p0, p2 - p0), toAir) < 0f) {
			verts.Add(p2);
			verts.Add(p1);
		} else {
			verts.Add(p1);
			verts.Add(p2);
		}
		index.Add(first);
		index.Add(first + 1);
		index.Add(first + 2);
	}
}
