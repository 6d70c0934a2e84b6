// Stand-in for the PsoftBody soft-body plug-in: dents the object's own mesh where it is pressed.
using UnityEngine;

public class PsoftBody : MonoBehaviour
{
    // World units that one unit of force (times the multiplier) moves the vertex at the pressed point.
    private const float PushPerForce = 0.0005f;

    // How far, in mesh units, a vertex can be pushed from where it started.
    private const float MaxDent = 0.25f;

    // The body whose mesh NormalSolver's static cache was last built for.
    private static PsoftBody normalSolverBody;

    public bool dynamicMeshCollision;

    public Mesh mesh { get; set; }

    private Vector3[] originalVertices;
    private MeshCollider meshCollider;

    private void Awake()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        originalVertices = mesh.vertices;
        meshCollider = GetComponent<MeshCollider>();
        if (meshCollider)
        {
            meshCollider.sharedMesh = mesh;
        }
    }

    /// <summary>
    /// Pushes the vertices within scale mesh units of the point along -normal (along normal when
    /// inverse), fully at the point and fading smoothly to nothing at the radius.
    /// </summary>
    public void DeformAtPoint(Vector3 worldPoint, Vector3 normal, float force, float scale, bool inverse, float forceMultiplier)
    {
        float push = force * forceMultiplier * PushPerForce * (inverse ? 1f : -1f);
        Vector3 localPoint = transform.InverseTransformPoint(worldPoint);
        // The world-space push expressed in local space, whatever the object's scale.
        Vector3 localPush = transform.InverseTransformPoint(worldPoint + normal * push) - localPoint;

        Vector3[] vertices = mesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {
            float distance = Vector3.Distance(vertices[i], localPoint);
            if (distance < scale)
            {
                float falloff = 1f - distance / scale;
                vertices[i] += localPush * (falloff * falloff * (3f - 2f * falloff));
                // The body gives way only so far from its original shape.
                Vector3 dent = vertices[i] - originalVertices[i];
                if (dent.magnitude > MaxDent)
                {
                    vertices[i] = originalVertices[i] + dent.normalized * MaxDent;
                }
            }
        }
        mesh.vertices = vertices;

        if (dynamicMeshCollision && meshCollider)
        {
            meshCollider.sharedMesh = mesh;
        }
    }

    public void LerpTowardsOriginal(float t)
    {
        Vector3[] vertices = mesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = Vector3.Lerp(vertices[i], originalVertices[i], t);
        }
        mesh.vertices = vertices;
    }

    public void ResetMesh()
    {
        mesh.vertices = (Vector3[])originalVertices.Clone();
        mesh.RecalculateNormals();
    }

    /// <summary>
    /// Regroups the vertices for NormalSolver and smooths the normals; call after a new shape is loaded.
    /// </summary>
    public void RefreshNormals()
    {
        mesh.NewDictionary();
        normalSolverBody = this;
        mesh.BetterRecalculateNormals(60f);
    }

    /// <summary>
    /// Redraws the normals while squishing, reusing NormalSolver's grouping for this body.
    /// </summary>
    public void RecalculateNormals()
    {
        if (normalSolverBody != this)
        {
            mesh.NewDictionary();
            normalSolverBody = this;
        }
        mesh.BetterRecalculateNormals(60f, true);
    }
}
