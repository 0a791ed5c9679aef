/*
 * Builds a flat ring mesh in the XZ plane, also in edit mode, and then removes itself unless
 * Updatable is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RingMeshCreator : MonoBehaviour
{
    public int VertexCount;
    public float OuterSize;
    public float InnerSize;
    public Vector2 UvSize;
    public Color OuterColor;
    public Color InnerColor;
    public bool rebuild;
    public bool Updatable;
    public MeshFilter MeshFilter;

    // Use this for initialization
    void Start ()
    {
        if (VertexCount > 2 && MeshFilter != null)
            MeshFilter.mesh = CreateMesh();

        if(!Updatable) Destroy(this);
    }

    private Mesh CreateMesh()
    {
        float turnSize = 2 * Mathf.PI / VertexCount;
        Mesh mesh = new Mesh();
        // Vertices interleave by angle step: even indices lie on the outer circle and odd ones on
        // the inner, so each step adds two vertices and two triangles.
        Vector3[] v = new Vector3[VertexCount * 2];
        Vector3[] n = new Vector3[VertexCount * 2];
        Vector2[] uv = new Vector2[VertexCount * 2];
        Color[] c = new Color[VertexCount * 2];
        int[] t = new int[VertexCount * 2 * 3];
        for (int i = 0; i < VertexCount; i++)
        {
            float aS = Mathf.Sin(i * turnSize);
            float aC = Mathf.Cos(i * turnSize);
            v[2 * i] = new Vector3(aS * OuterSize, 0, aC * OuterSize);
            v[2 * i + 1] = new Vector3(aS * InnerSize, 0, aC * InnerSize);
            // U rises by UvSize.x per step, so the texture repeats around the ring; V is UvSize.y
            // on the outside and 0 on the inside.
            uv[2 * i] = new Vector2(i * UvSize.x, UvSize.y);
            uv[2 * i + 1] = new Vector2(i * UvSize.x, 0);
            c[2 * i] = OuterColor;
            c[2 * i + 1] = InnerColor;
            n[2 * i] = Vector3.up;
            n[2 * i + 1] = Vector3.up;
            t[6 * i + 0] = 2 * i + 1;
            t[6 * i + 1] = 2 * i + 0;
            t[6 * i + 2] = 2 * i + 2;
            t[6 * i + 3] = 2 * i + 1;
            t[6 * i + 4] = 2 * i + 2;
            t[6 * i + 5] = 2 * i + 3;
        }
        // The last segment's triangles point at indices 2n and 2n+1, past the end, and are rewired
        // to 0 and 1 to close the ring; with 4 steps, 7,6,8 becomes 7,6,0 and 7,8,9 becomes 7,0,1.
        t[(VertexCount - 1) * 6 + 2] = 0;
        t[(VertexCount - 1) * 6 + 4] = 0;
        t[(VertexCount - 1) * 6 + 5] = 1;
        mesh.vertices = v;
        mesh.normals = n;
        mesh.colors = c;
        mesh.uv = uv;
        mesh.triangles = t;
        return mesh;
    }
}
