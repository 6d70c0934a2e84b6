// Stand-in for Unity's meshes, textures, sprites, renderers, cameras and physics queries. Nothing is
// drawn: a RenderTexture keeps its pixels, and rays hit MeshColliders' triangles.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
        /// <summary>
        /// The mesh keeps a single triangle list, so there is always exactly one submesh here,
        /// however the triangles were set.
        /// </summary>
        public int subMeshCount { get { return 1; } }

        /// <summary>
        /// The submesh argument is ignored and every index gives the whole list. Unity keeps a
        /// separate list for each submesh and reports an error for an index out of range.
        /// </summary>
        public int[] GetTriangles(int submesh) { return triangles; }

        /// <summary>Each vertex gets the normalised sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            norms = new Vector3[verts.Length];
            for (int i = 0; i < tris.Length; i += 3)
            {
                Vector3 n = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]).normalized;
                norms[tris[i]] += n; norms[tris[i + 1]] += n; norms[tris[i + 2]] += n;
            }
            for (int i = 0; i < norms.Length; i++) norms[i] = norms[i].normalized;
        }

        internal Mesh Copy()
        {
            return new Mesh { name = name, verts = verts, norms = norms, uvs = uvs, tris = tris };
        }

        internal Vector3 Vertex(int i) { return verts[i]; }
        internal Vector2 UV(int i) { return uvs.Length > i ? uvs[i] : Vector2.zero; }
        internal int[] Tris { get { return tris; } }

        /// <summary>A UV sphere of radius 0.5 with a seam column, so every vertex has its own UV.</summary>
        internal static Mesh Sphere(int segments, int rings)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            List<int> t = new List<int>();
            for (int r = 0; r <= rings; r++)
            {
                float theta = Mathf.PI * r / rings;
                for (int s = 0; s <= segments; s++)
                {
                    float phi = 2 * Mathf.PI * s / segments;
                    v.Add(new Vector3(Mathf.Sin(theta) * Mathf.Cos(phi), Mathf.Cos(theta), Mathf.Sin(theta) * Mathf.Sin(phi)) * 0.5f);
                    uv.Add(new Vector2((float)s / segments, 1f - (float)r / rings));
                }
            }
            for (int r = 0; r < rings; r++)
                for (int s = 0; s < segments; s++)
                {
                    int a = r * (segments + 1) + s, b = a + segments + 1;
                    t.AddRange(new[] { a, a + 1, b, a + 1, b + 1, b });
                }
            Mesh mesh = new Mesh { name = "Sphere", verts = v.ToArray(), uvs = uv.ToArray(), tris = t.ToArray() };
            mesh.RecalculateNormals();
            return mesh;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>Instantiate gives each clone its own copy of the mesh, so this is the object's own.</summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// The pixels already sit in the array and there is no GPU copy to upload, so this does
        /// nothing, unlike Unity, where Apply sends the changes to the graphics card.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies pixels from RenderTexture.active (the screen when none is active, which the
        /// stand-in never draws: black). An area larger than the texture is refused, as in Unity.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            if (destX + (int)source.width > width || destY + (int)source.height > height) { Debug.LogError("Trying to read pixels out of bounds"); return; }
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    pixels[(destY + y) * width + destX + x] = rt != null && sx < rt.width && sy < rt.height
                        ? rt.pixels[sy * rt.width + sx] : Color.black;
                }
        }

        /// <summary>The stand-in's own format for PNG and JPG alike: width, height, then RGBA bytes.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(width);
            w.Write(height);
            foreach (Color c in pixels)
                w.Write(new[] { (byte)(c.r * 255 + 0.5f), (byte)(c.g * 255 + 0.5f), (byte)(c.b * 255 + 0.5f), (byte)(c.a * 255 + 0.5f) });
            return ms.ToArray();
        }

        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

        public bool LoadImage(byte[] data)
        {
            // Only the stub's own width, height and RGBA layout from EncodeToPNG is read. Real PNG
            // or JPG bytes, which Unity decodes, are not understood here. It gives true whenever
            // reading does not throw, where Unity gives false for data it cannot load.
            BinaryReader r = new BinaryReader(new MemoryStream(data));
            width = r.ReadInt32();
            height = r.ReadInt32();
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                byte[] b = r.ReadBytes(4);
                pixels[i] = new Color(b[0] / 255f, b[1] / 255f, b[2] / 255f, b[3] / 255f);
            }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;

        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            // No camera ever renders into it here, unlike Unity, so ReadPixels from it always sees
            // this white fill.
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Every argument is ignored and the sprite holds no texture, rect or pivot, unlike
            // Unity, which builds the sprite from them.
            return new Sprite();
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;

        /// <summary>The first enabled, active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        /// <summary>A perspective ray from the camera's position through the screen point; the camera
        /// looks along its transform's z axis.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 dir = new Vector3((position.x / Screen.width * 2 - 1) * tan * aspect, (position.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.TransformDirection(dir));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Vector2 textureCoord;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>No simulation: the force is kept as velocity and nothing moves.</summary>
        public void AddForce(float x, float y, float z) { velocity += new Vector3(x, y, z); }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

        /// <summary>Nearest triangle of an active MeshCollider's mesh in world space.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Component c in Engine.components)
            {
                // Only MeshColliders take part, so a BoxCollider, which a Unity raycast would hit,
                // is never hit here.
                MeshCollider mc = c as MeshCollider;
                if (mc == null || !mc.enabled || mc.sharedMesh == null || !mc.gameObject.activeInHierarchy) continue;
                Mesh m = mc.sharedMesh;
                int[] tris = m.Tris;
                for (int i = 0; i < tris.Length; i += 3)
                {
                    Vector3 a = mc.transform.TransformPoint(m.Vertex(tris[i]));
                    Vector3 b = mc.transform.TransformPoint(m.Vertex(tris[i + 1]));
                    Vector3 d = mc.transform.TransformPoint(m.Vertex(tris[i + 2]));
                    Vector3 e1 = b - a, e2 = d - a, p = Vector3.Cross(ray.direction, e2);
                    float det = Vector3.Dot(e1, p);
                    if (Mathf.Abs(det) < 1e-9f) continue;
                    Vector3 s = ray.origin - a;
                    float u = Vector3.Dot(s, p) / det;
                    if (u < 0 || u > 1) continue;
                    Vector3 q = Vector3.Cross(s, e1);
                    float v = Vector3.Dot(ray.direction, q) / det;
                    if (v < 0 || u + v > 1) continue;
                    float dist = Vector3.Dot(e2, q) / det;
                    if (dist < 0 || dist > maxDistance || (found && dist >= hitInfo.distance)) continue;
                    found = true;
                    Vector2 uv = m.UV(tris[i]) * (1 - u - v) + m.UV(tris[i + 1]) * u + m.UV(tris[i + 2]) * v;
                    hitInfo = new RaycastHit { point = ray.GetPoint(dist), normal = Vector3.Cross(e1, e2).normalized, distance = dist, textureCoord = uv, collider = mc };
                }
            }
            return found;
        }

        /// <summary>No simulation, so there are no collisions to ignore.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        /// <summary>
        /// It does nothing, as there is no simulation for the pair to be left out of.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
    }
}
