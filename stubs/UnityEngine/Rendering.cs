// Plain stand-in of Unity's renderers and MeshFilter: nothing is drawn; they hold what is set and give back what the code reads.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static readonly ConditionalWeakTable<Object, Component> owners = new ConditionalWeakTable<Object, Component>();

        [SerializeField] Material[] m_Materials = new Material[0];

        [field: SerializeField] public bool enabled { get; set; } = true;

        /// <summary>The given asset if this component already owns it, else a copy that it owns from now on.</summary>
        internal static T Own<T>(Component owner, T shared, Func<T, T> copy) where T : Object
        {
            Component c;
            if (shared == null || owners.TryGetValue(shared, out c) && c == owner) return shared;
            T o = copy(shared);
            owners.Add(o, owner);
            return o;
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] a = sharedMaterials;
                if (a.Length == 0) a = new Material[1];
                a[0] = value;
                m_Materials = a;
            }
        }

        /// <summary>The first read replaces the shared materials by copies of this renderer's own, as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                Material[] a = sharedMaterials;
                for (int i = 0; i < a.Length; i++) a[i] = Own(this, a[i], m => new Material(m));
                m_Materials = a;
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                sharedMaterial = Own(this, sharedMaterial, m => new Material(m));
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        internal virtual Mesh BoundsMesh { get { return null; } }

        /// <summary>World box of the mesh (a unit cube without one), moved and scaled by the transform; rotation is ignored.</summary>
        public Bounds bounds
        {
            get
            {
                Mesh m = BoundsMesh;
                Bounds b = m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
                Vector3 s = transform.lossyScale;
                Vector3 a = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(s, b.center), Vector3.Scale(a, b.size));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh BoundsMesh
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                return f != null ? f.sharedMesh : null;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }

        internal override Mesh BoundsMesh { get { return sharedMesh; } }

        /// <summary>Nothing is skinned here, so the weight has no effect.</summary>
        public void SetBlendShapeWeight(int index, float value) { }
    }

    public sealed class LineRenderer : Renderer
    {
        /// <summary>Nothing is drawn here, so the line's points and colours are not kept.</summary>
        public void SetPosition(int index, Vector3 position) { }

        public void SetColors(Color start, Color end) { }
    }

    public sealed class TrailRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }

        /// <summary>The first read replaces the shared mesh by a copy this filter owns, as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                sharedMesh = Renderer.Own(this, sharedMesh, m => Instantiate(m));
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }
}
