// Stand-in for the engine's materials and shaders: a material is a named shader plus a table of
// properties (colours, floats, textures) by property id; nothing is compiled or drawn.
// Stand-in: HasProperty is true for the properties that were set (a new material has "_Color" white).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        Shader() { }

        // Every name gives a shader; the same name gives the same one.
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        // Ids are handed out in order of first use and stay the same for the process.
        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        static Material s_SpritesDefault;
        internal static Material SpritesDefault
        {
            get { return s_SpritesDefault ?? (s_SpritesDefault = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }); }
        }

        static readonly int ColorId = Shader.PropertyToID("_Color");

        Shader m_Shader;
        readonly Dictionary<int, object> m_Props = new Dictionary<int, object>();
        internal Renderer owner;   // the renderer whose instance this is (Renderer.material)

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = "";
            m_Props[ColorId] = Color.white;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            foreach (KeyValuePair<int, object> kv in source.m_Props) m_Props[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor(ColorId); } set { SetColor(ColorId, value); } }

        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return MaterialPropertyBlock.Get(m_Props, nameID, new Color(0f, 0f, 0f, 0f)); }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_Props[nameID] = value; }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_Props[nameID] = value; }
    }

    public sealed class MaterialPropertyBlock
    {
        Dictionary<int, object> m_Props = new Dictionary<int, object>();

        internal static T Get<T>(Dictionary<int, object> props, int id, T fallback)
        {
            object v;
            return props.TryGetValue(id, out v) && v is T ? (T)v : fallback;
        }

        internal MaterialPropertyBlock Copy()
        {
            MaterialPropertyBlock b = new MaterialPropertyBlock();
            b.CopyFrom(this);
            return b;
        }

        internal void CopyFrom(MaterialPropertyBlock src)
        {
            foreach (KeyValuePair<int, object> kv in src.m_Props) m_Props[kv.Key] = kv.Value;
        }

        public void Clear() { m_Props.Clear(); }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_Props[nameID] = value; }
    }
}
