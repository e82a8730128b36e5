// Stand-in for the Unity engine's asset types that the game's scripts touch (Material, Shader,
// Texture, Texture2D, RenderTexture, Font, Mesh, AudioClip, AnimationClip with its AnimationEvents,
// RuntimeAnimatorController). There is no renderer, sound or animation engine: assets only keep
// the values that scripts set and read (an Animation that plays a clip fires the clip's events). Each has a public parameterless constructor, because
// Resources.Load and AssetBundle make blank ones by Activator.CreateInstance.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A table that belongs to one object. Instantiate copies components and assets member by
    /// member, so a copy would share its tables with the original: the copy notices that it is not
    /// the owner and takes its own table, filled from the original's.
    /// </summary>
    internal sealed class OwnedTable<T> : Dictionary<string, T>
    {
        readonly object m_Owner;
        OwnedTable(object owner) { m_Owner = owner; }

        internal static OwnedTable<T> Of(object owner, ref OwnedTable<T> table, Func<T, T> copy = null)
        {
            if (table == null || !ReferenceEquals(table.m_Owner, owner))
            {
                var own = new OwnedTable<T>(owner);
                if (table != null)
                    foreach (var kv in table) own[kv.Key] = copy == null ? kv.Value : copy(kv.Value);
                table = own;
            }
            return table;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public Shader() { }

        /// <summary>There are no compiled shaders here: every name finds one shader of that name, the same one each time.</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || s == null)
                s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        OwnedTable<object> m_Props;
        /// <summary>The renderer that made or was given this material as its own (see Renderer.material).</summary>
        internal Renderer m_OwnedBy;
        OwnedTable<object> Props { get { return OwnedTable<object>.Of(this, ref m_Props); } }

        public Material() { renderQueue = 2000; }
        public Material(Shader shader) : this() { this.shader = shader; }
        /// <summary>A copy of source: its shader, render queue and property values.</summary>
        public Material(Material source) : this()
        {
            if ((object)source == null) return;
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (var kv in source.Props) Props[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        /// <summary>2000 is the queue of ordinary opaque geometry, what Unity's default shaders use.</summary>
        public int renderQueue { get; set; }

        public Texture mainTexture
        {
            get { object v; return Props.TryGetValue("_MainTex", out v) ? (Texture)v : null; }
            set { Props["_MainTex"] = value; }
        }
        public void SetColor(string propertyName, Color color) { Props[propertyName] = color; }
        public Color GetColor(string propertyName)
        {
            object v;
            return Props.TryGetValue(propertyName, out v) && v is Color ? (Color)v : new Color(0f, 0f, 0f, 0f);
        }
    }

    public class Texture : Object
    {
        public Texture() { }
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>The encoded image last loaded; there is no decoder, so no pixels.</summary>
        internal byte[] bytes { get; private set; }

        /// <summary>Keeps a PNG or JPEG file's bytes and takes its size from the file's header, as loading resizes the texture.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                bytes = data;
                return true;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                // Walks the JPEG segments to the frame header (SOF0..SOF15 but DHT, JPG and DAC).
                for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + ((data[i + 2] << 8) | data[i + 3]))
                {
                    int m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                }
                bytes = data;
                return true;
            }
            return false;
        }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
    }

    public class Font : Object
    {
        public Font() { }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Color32[] m_Colors32 = new Color32[0];

        public Mesh() { }

        /// <summary>Setting the vertices recomputes the bounds, as Unity does.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (m_Vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
                Vector3 min = m_Vertices[0], max = m_Vertices[0];
                foreach (var v in m_Vertices)
                {
                    min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                    max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
                }
                bounds = new Bounds((min + max) * 0.5f, max - min);
            }
        }
        public Color32[] colors32
        {
            get { return (Color32[])m_Colors32.Clone(); }
            set { m_Colors32 = value == null ? new Color32[0] : (Color32[])value.Clone(); }
        }
        public Bounds bounds { get; set; }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
        /// <summary>Seconds. A blank clip lasts 0, so playing it ends on the next frame.</summary>
        public float length { get; set; }
    }

    public class AnimationClip : Object
    {
        List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public AnimationClip() { }
        /// <summary>Seconds. A blank clip lasts 0, so playing it ends on the next frame.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        /// <summary>A copy of the clip's events; setting it replaces them.</summary>
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
        }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
    }

    /// <summary>
    /// A call that a clip makes at a time of its playback: the method of that name on the scripts of
    /// the playing object, with the parameter its one argument asks for (float, int, string, an
    /// object, or the event itself), or none.
    /// </summary>
    public sealed class AnimationEvent
    {
        public AnimationEvent() { messageOptions = SendMessageOptions.RequireReceiver; }
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { }
    }
}
