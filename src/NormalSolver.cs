using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Smooths normals across vertices that share a position. NewDictionary must run once before
/// BetterRecalculateNormals, which reuses its cached triangles, groups and use counts. All state is
/// static, so only one mesh is served at a time.
/// </summary>
public static class NormalSolver {
  private struct VertexKey {
    private readonly long _x;
    private readonly long _y;
    private readonly long _z;

    // Change this if you require a different precision.
    private const int Tolerance = 100000;

    // Magic FNV values. Do not change these.
    private const long FNV32Init = 0x811c9dc5;
    private const long FNV32Prime = 0x01000193;

    /// <summary>
    /// Quantizes to a 1/100000 grid, e.g. x = 0.123456 becomes 12346. Positions that round to the
    /// same grid point share a key.
    /// </summary>
    public VertexKey(Vector3 position) {
      _x = (long)Mathf.Round(position.x * Tolerance);
      _y = (long)Mathf.Round(position.y * Tolerance);
      _z = (long)Mathf.Round(position.z * Tolerance);
    }
    
    public override bool Equals(object obj) {
      var key = (VertexKey)obj;
      return _x == key._x && _y == key._y && _z == key._z;
    }

    /*
     * Bitwise Fowler-Noll-Vo hash algorithm.
     * https://en.wikipedia.org/wiki/Fowler–Noll–Vo_hash_function
     */
    public override int GetHashCode() {
      // The long multiplications can overflow and wrap in the default unchecked context. The final
      // GetHashCode folds the 64 bits into an int.
      long hash = FNV32Init;

      hash ^= _x;
      hash *= FNV32Prime;
      hash ^= _y;
      hash *= FNV32Prime;
      hash ^= _z;
      hash *= FNV32Prime;

      return hash.GetHashCode();
    }
  }

  private struct VertexEntry {
    public int MeshIndex;
    public int TriangleIndex;
    public int VertexIndex;

    public VertexEntry(int meshIndex, int triIndex, int vertIndex) {
      MeshIndex = meshIndex;
      TriangleIndex = triIndex;
      VertexIndex = vertIndex;
    }
  }

  // Holds all vertex entries and their associated mesh/tri/vert indices.
  // The key is the vertex position, which is what connects them.
  private static Dictionary<VertexKey, List<VertexEntry>> dictionary;

  // Unity-sized array for holding all baked normals.
  private static Vector3[] normals;

  // Cache of all triangle normals, subdivded by submesh.
  private static Vector3[][] triNormals;

  // Triangle indices of the submesh currently being processed.
  private static int[] triangles;

  // Cache of the triangle indices of every submesh.
  private static int[][] subMeshTriangles;

  // Cache of all vertices in the current mesh.
  private static Vector3[] vertices;

  /// <summary>
  /// Counts how many triangle corners use each vertex index, summed over all submeshes.
  /// </summary>
  private static int[] dublicates;

  /// <summary>
  /// Groups are keyed by vertex positions as they are now. Later deformation does not regroup them,
  /// and the mesh's triangles and vertex count must stay the same afterwards.
  /// </summary>
  public static void NewDictionary(this Mesh mesh) {
    vertices = mesh.vertices;
    dictionary = new Dictionary<VertexKey, List<VertexEntry>>(vertices.Length);
    normals = new Vector3[vertices.Length];
    triNormals = new Vector3[mesh.subMeshCount][];
    subMeshTriangles = new int[mesh.subMeshCount][];

    vertices = mesh.vertices;

    /*
     * Build Vertex Dictionary
     */

    // For every submesh (material, really), allocate the triangle normal cache,
    // count how often each vertex is used and fill the dictionary of vertex entries.

    dublicates = new int[vertices.Length];
    for (int i = 0; i < mesh.subMeshCount; ++i) {
      // Store all submesh triangles.
      triangles = mesh.GetTriangles(i);
      // Cached so recalculation does not fetch the triangles from the mesh again.
      subMeshTriangles[i] = triangles;

      // Create an array that will hold every triangle normal.
      triNormals[i] = new Vector3[triangles.Length / 3];

      // Loop through each triangle in the submesh.
      for (int j = 0; j < triangles.Length; j += 3) {
        int indexA = triangles[j + 0];
        int indexB = triangles[j + 1];
        int indexC = triangles[j + 2];

        dublicates[indexA]++;
        dublicates[indexB]++;
        dublicates[indexC]++;

        // Divide by three to get the actual triangle index
        // (a triangle is composed of three indices).
        var triIndex = j / 3;

        // If the vertex dictionary already contains the position, add the new
        // entry. If not, create a new collection first.
        List<VertexEntry> entryList;
        var keyA = new VertexKey(vertices[indexA]);
        if (!dictionary.TryGetValue(keyA, out entryList)) {
          entryList = new List<VertexEntry>(4);
          dictionary.Add(keyA, entryList);
        }
        entryList.Add(new VertexEntry(i, triIndex, indexA));

        // Same as above.
        var keyB = new VertexKey(vertices[indexB]);
        if (!dictionary.TryGetValue(keyB, out entryList)) {
          entryList = new List<VertexEntry>();
          dictionary.Add(keyB, entryList);
        }
        entryList.Add(new VertexEntry(i, triIndex, indexB));

        // Same as above.
        var keyC = new VertexKey(vertices[indexC]);
        if (!dictionary.TryGetValue(keyC, out entryList)) {
          entryList = new List<VertexEntry>();
          dictionary.Add(keyC, entryList);
        }
        entryList.Add(new VertexEntry(i, triIndex, indexC));
      }
    }
  }

  /// <summary>
  /// The angle is in degrees. A face joins a vertex's sum only if its normal is within that angle
  /// of the vertex's own face, e.g. 60 gives cos 0.5.
  /// </summary>
  public static void BetterRecalculateNormals(this Mesh mesh, float angle, bool isRedraw = false) {
    // The threshold between minimum and maximum cosines (in radians).
    var cosineThreshold = Mathf.Cos(angle * Mathf.Deg2Rad);

    vertices = mesh.vertices;

    /*
     * Calculate Triangle Normals
     */

    // For every submesh (material, really), calculate the triangle normals.

    for (int i = 0; i < mesh.subMeshCount; ++i) {
      // Use the cached triangles of this submesh.
      triangles = subMeshTriangles[i];

      // Loop through each triangle in the submesh.
      for (int j = 0; j < triangles.Length; j += 3) {
        int indexA = triangles[j + 0];
        int indexB = triangles[j + 1];
        int indexC = triangles[j + 2];

        Vector3 tangentA = vertices[indexB] - vertices[indexA];
        Vector3 tangentB = vertices[indexC] - vertices[indexA];
        // A degenerate triangle gives a zero cross product, so it adds nothing to any sum.
        Vector3 perp = Vector3.Cross(tangentA, tangentB).normalized;

        // Divide by three to get the actual triangle index
        // (a triangle is composed of three indices).
        var triIndex = j / 3;

        // Store the normalized cross product as the triangle normal.
        triNormals[i][triIndex] = perp;
      }
    }

    // A variable that will store the dot product between any two face normals.
    float dotNormals = 0;

    // Start from Unity's own normals unless this is a redraw.
    if (!isRedraw) {
      // On a first pass Unity's normals are the baseline, and vertices skipped below keep them. On
      // a redraw the array from the previous call is reused.
      mesh.RecalculateNormals();
      normals = mesh.normals;
    }

    // All vertices at one location in space.
    Vector3 sharedNormal;
    VertexEntry entryA, entryB;
    foreach (List<VertexEntry> entryList in dictionary.Values) {
      // Loop through every vertex entry.
      for (int i = 0; i < entryList.Count; ++i) {
        // Store the shared normal.
        sharedNormal = new Vector3();

        // Compare this entry against all others at the same position.
        entryA = entryList[i];
        // Outside a redraw, only vertices used by fewer than 5 triangle corners are smoothed.
        if(dublicates[entryA.VertexIndex] < 5 || isRedraw) {
          for (int j = 0; j < entryList.Count; ++j) {
            entryB = entryList[j];

            // If the indices are the same, skip to the next vertex. Doing a
            // dot product for the current triangle's normal against itself
            // (for smoothing angle) will give it an unfair weight in the mesh.
            if (entryA.VertexIndex == entryB.VertexIndex) {
              // Add the possibly-incorrectly-weighted value to the sum.
              sharedNormal += triNormals[entryB.MeshIndex][entryB.TriangleIndex];
              continue;
            }

            // Get the dot product between the first and second normals.
            dotNormals = Vector3.Dot(
                triNormals[entryA.MeshIndex][entryA.TriangleIndex],
                triNormals[entryB.MeshIndex][entryB.TriangleIndex]);

            // If it is within the threshold, add it to the sum.
            if (dotNormals >= cosineThreshold) {
              // A vertex index appears once per triangle that uses it. Each of those entries
              // writes the same slot, and the last one processed is what remains.
              sharedNormal += triNormals[entryB.MeshIndex][entryB.TriangleIndex];
            }
          }

          // Internal arrays are faster, so store the normal there.
          normals[entryA.VertexIndex] = sharedNormal.normalized;
        }
      }
    }

    // Store the final set of normals.
    mesh.normals = normals;
  }
}
