// Plain stand-in of Unity's assets Mesh, Material, Shader, Texture, Texture2D and Sprite: they hold what is set and give it back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Vertex data; arrays go in and come out as copies, as in Unity.</summary>
    public sealed class Mesh : Object
    {
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        Vector2[] uv0 = new Vector2[0], uv1 = new Vector2[0];
        Color[] c = new Color[0];
        int[] t = new int[0];
        List<Tuple<string, float, Vector3[], Vector3[], Vector3[]>> frames = new List<Tuple<string, float, Vector3[], Vector3[], Vector3[]>>();

        public Mesh() { name = ""; }

        static T[] Dup<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Dup(v); } set { v = Dup(value); } }
        public Vector3[] normals { get { return Dup(n); } set { n = Dup(value); } }
        public Vector2[] uv { get { return Dup(uv0); } set { uv0 = Dup(value); } }
        public Vector2[] uv2 { get { return Dup(uv1); } set { uv1 = Dup(value); } }
        public Color[] colors { get { return Dup(c); } set { c = Dup(value); } }
        public int vertexCount { get { return v.Length; } }
        public Bounds bounds { get; set; }

        /// <summary>Setting the triangles recalculates the bounds, as in Unity.</summary>
        public int[] triangles
        {
            get { return Dup(t); }
            set
            {
                t = Dup(value);
                RecalculateBounds();
            }
        }

        public void RecalculateBounds()
        {
            Bounds b = v.Length == 0 ? new Bounds() : new Bounds(v[0], Vector3.zero);
            foreach (Vector3 p in v) b.Encapsulate(p);
            bounds = b;
        }

        /// <summary>Each vertex gets the normalised sum of its triangles' area-weighted face normals (clockwise front faces).</summary>
        public void RecalculateNormals()
        {
            Vector3[] r = new Vector3[v.Length];
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                r[t[i]] += f;
                r[t[i + 1]] += f;
                r[t[i + 2]] += f;
            }
            for (int i = 0; i < r.Length; i++) r[i].Normalize();
            n = r;
        }

        public int blendShapeCount { get { return frames.Select(f => f.Item1).Distinct().Count(); } }

        /// <summary>Index of the named blend shape, -1 when there is none.</summary>
        public int GetBlendShapeIndex(string shapeName)
        {
            return frames.Select(f => f.Item1).Distinct().ToList().IndexOf(shapeName);
        }

        /// <summary>Adds a frame to the named shape, creating the shape when new.</summary>
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            frames.Add(Tuple.Create(shapeName, frameWeight, Dup(deltaVertices), Dup(deltaNormals), Dup(deltaTangents)));
        }

        internal override Object CloneObject()
        {
            Mesh m = (Mesh)base.CloneObject();
            m.frames = new List<Tuple<string, float, Vector3[], Vector3[], Vector3[]>>(frames);
            return m;
        }
    }

    /// <summary>A shader reference and the property values set on it, by property name.</summary>
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            props = new Dictionary<string, object>(source.props);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        /// <summary>True once the property holds a value (set here or on the material this was copied from).</summary>
        public bool HasProperty(string propertyName) { return props.ContainsKey(propertyName); }

        T Get<T>(string key) { object o; return props.TryGetValue(key, out o) && o is T ? (T)o : default(T); }

        public Color GetColor(string propertyName) { return Get<Color>(propertyName); }
        public void SetColor(string propertyName, Color value) { props[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get<float>(propertyName); }
        public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
        public void SetTexture(string propertyName, Texture value) { props[propertyName] = value; }

        internal override Object CloneObject()
        {
            Material m = (Material)base.CloneObject();
            m.props = new Dictionary<string, object>(props);
            return m;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader() { }

        /// <summary>The shader of that name; the same object for the same name.</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            name = "";
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        /// <summary>A sprite showing the given area of a texture.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = "", texture = texture, rect = rect };
        }
    }
}
