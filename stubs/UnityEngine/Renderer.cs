// Stand-in for UnityEngine's rendering assets and components: Texture/Texture2D, Sprite, Shader (with the global
// values), Material, MaterialPropertyBlock, Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer.
// Nothing is drawn; every value set is kept and can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    public class Texture : Object
    {
        internal int m_width = 2, m_height = 2;
        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        internal Sprite m_sprite;
        public Texture2D(int width, int height) { m_width = width; m_height = height; }
        /// Takes the image size from PNG/JPEG data; the pixels are not kept (nothing is drawn).
        public bool LoadImage(byte[] data) { AssetDecoderImage.ReadSize(data, this); return data != null && data.Length > 0; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        /// A shader by name (a blank one of that name: no renderer here).
        public static Shader Find(string name)
        {
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name, out Shader s) || !s) s_shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { s_globals[name] = value; }
        public static void SetGlobalFloat(string name, float value) { s_globals[name] = value; }
        public static Matrix4x4 GetGlobalMatrix(string name) { return s_globals.TryGetValue(name, out object v) && v is Matrix4x4 m ? m : Matrix4x4.identity; }
        public static Vector4 GetGlobalVector(string name) { return s_globals.TryGetValue(name, out object v) && v is Vector4 m ? m : Vector4.zero; }
        public static Color GetGlobalColor(string name) { return s_globals.TryGetValue(name, out object v) && v is Color m ? m : Color.clear; }
        public static float GetGlobalFloat(string name) { return s_globals.TryGetValue(name, out object v) && v is float m ? m : 0f; }
    }

    /// Named values of a material or property block.
    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> m_values = new Dictionary<string, object>();
        public void Clear() { m_values.Clear(); }
        public void SetFloat(string name, float value) { m_values[name] = value; }
        public void SetColor(string name, Color value) { m_values[name] = value; }
        public void SetVector(string name, Vector4 value) { m_values[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { m_values[name] = value; }
        public void SetTexture(string name, Texture value) { m_values[name] = value; }
        T Get<T>(string name, T fallback) { return m_values.TryGetValue(name, out object v) && v is T t ? t : fallback; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public Color GetColor(string name) { return Get(name, Color.clear); }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        internal void CopyFrom(MaterialPropertyBlock other) { m_values = new Dictionary<string, object>(other.m_values); }
    }

    public class Material : Object
    {
        readonly MaterialPropertyBlock m_block = new MaterialPropertyBlock();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; m_block.CopyFrom(source.m_block); name = source.name; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetFloat(string name, float value) { m_block.SetFloat(name, value); }
        public void SetColor(string name, Color value) { m_block.SetColor(name, value); }
        public void SetVector(string name, Vector4 value) { m_block.SetVector(name, value); }
        public void SetMatrix(string name, Matrix4x4 value) { m_block.SetMatrix(name, value); }
        public void SetTexture(string name, Texture value) { m_block.SetTexture(name, value); }
        public float GetFloat(string name) { return m_block.GetFloat(name); }
        public Color GetColor(string name) { return m_block.m_values.ContainsKey(name) ? m_block.GetColor(name) : Color.white; }
        public Vector4 GetVector(string name) { return m_block.GetVector(name); }
        public Matrix4x4 GetMatrix(string name) { return m_block.GetMatrix(name); }
        public Texture GetTexture(string name) { return m_block.GetTexture(name); }
        internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_materials = new Material[0];
        [SerializeField] bool m_enabled = true;
        MaterialPropertyBlock m_block;
        bool m_instanced;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        /// <summary>
        /// This is a box centred on the transform position, sized by lossyScale, that ignores any
        /// mesh, sprite or rotation. Unity's Renderer.bounds is the world-space box around what the
        /// renderer draws.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one)); } }

        public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { if (m_materials.Length == 0) m_materials = new Material[1]; m_materials[0] = value; } }
        public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = (Material[])value.Clone(); } }
        /// As Unity: the first access gives this renderer its own copies of its materials.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; m_instanced = true; }
        }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; m_instanced = true; } }
        void Instance()
        {
            if (m_instanced) return;
            m_instanced = true;
            for (int i = 0; i < m_materials.Length; i++)
                if (m_materials[i] != null) m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_block = null; return; }
            (m_block ??= new MaterialPropertyBlock()).CopyFrom(properties);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { if (m_block != null) dest.CopyFrom(m_block); else dest.Clear(); }
    }

    /// <summary>
    /// These three classes add nothing to Renderer here. Unity's versions have members of their
    /// own, such as sharedMesh and bones on SkinnedMeshRenderer.
    /// </summary>
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_sprite;
        [SerializeField] Color m_color = Color.white;
        static Material s_default;
        /// As Unity: a new sprite renderer draws with the shared default sprite material.
        public SpriteRenderer() { sharedMaterial = s_default ? s_default : (s_default = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }); }
        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
        public Color color { get { return m_color; } set { m_color = value; } }
    }
}
