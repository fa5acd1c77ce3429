using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A panel of the structure: the closed loop of nodes around it and the load it puts on the
/// profiles of its edges.
/// </summary>
public class PlaneForceController : MonoBehaviour
{
    // Uniform spreads the load to every edge, as All does: it is the same value, so
    // StructureController.GetLoadProfile counts it for both directions.
    public enum loadType { All, OnlyX, OnlyY, Uniform = All }

    public List<Transform> nodes;
    public float load;
    public loadType loadtype;

    /// <summary>
    /// Builds the panel's surface through its nodes, in their order, as a fan of triangles.
    /// </summary>
    public void CreatePlane()
    {
        Vector3[] vertices = new Vector3[nodes.Count];
        for (int i = 0; i < nodes.Count; i++)
        {
            vertices[i] = transform.InverseTransformPoint(nodes[i].position);
        }
        int[] triangles = new int[3 * (nodes.Count - 2)];
        for (int i = 0; i < nodes.Count - 2; i++)
        {
            triangles[3 * i] = 0;
            triangles[3 * i + 1] = i + 1;
            triangles[3 * i + 2] = i + 2;
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        gameObject.AddComponent<MeshFilter>().mesh = mesh;
        gameObject.AddComponent<MeshRenderer>();
    }
}
