// Stand-in for UnityEngine's rendering pieces: renderers, materials, shader property ids, textures,
// line renderers, particle systems and animation curves. Nothing is drawn; each holds its values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Shader
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        /// <summary>The same id for the same name, for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
    }

    public class Texture : Object { }

    /// <summary>Named float and colour properties, the main texture and its offset.</summary>
    public class Material : Object
    {
        static readonly int s_colorId = Shader.PropertyToID("_Color");
        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> m_colors = new Dictionary<int, Color>();

        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material() { name = "Default-Material"; }
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            m_floats = new Dictionary<int, float>(source.m_floats);
            m_colors = new Dictionary<int, Color>(source.m_colors);
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get => m_colors.TryGetValue(s_colorId, out Color c) ? c : Color.white; set => m_colors[s_colorId] = value; }
        public void SetFloat(int id, float value) { m_floats[id] = value; }
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(int id) => m_floats.TryGetValue(id, out float f) ? f : 0f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public void SetColor(int id, Color value) { m_colors[id] = value; }
    }

    /// <summary>One material slot: sharedMaterial is the asset; material makes (once) this renderer's own copy.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material m_material;
        bool m_instanced;

        public Material sharedMaterial => m_material ??= new Material();
        public Material material
        {
            get
            {
                if (!m_instanced) { m_material = new Material(sharedMaterial); m_instanced = true; }
                return m_material;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_positions = new Vector3[0];
        public float startWidth = 1f, endWidth = 1f;

        public int positionCount
        {
            get => m_positions.Length;
            set => Array.Resize(ref m_positions, value);
        }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
    }

    /// <summary>A playing flag over game time: after Play it emits for Duration seconds, and its
    /// particles live Lifetime seconds longer (no looping).</summary>
    public class ParticleSystem : Component
    {
        const float Duration = 1f, Lifetime = 1f;
        bool m_playing;
        float m_emitUntil = float.NegativeInfinity, m_aliveUntil = float.NegativeInfinity;

        public bool isEmitting => m_playing && Time.time < m_emitUntil;
        public bool IsAlive() => Time.time < m_aliveUntil;

        public void Play()
        {
            m_playing = true;
            m_emitUntil = Time.time + Duration;
            m_aliveUntil = m_emitUntil + Lifetime;
        }
        public void Stop()
        {
            m_playing = false;
            m_aliveUntil = Math.Min(m_aliveUntil, Time.time + Lifetime);
        }
        public void Emit(int count)
        {
            if (count > 0) m_aliveUntil = Math.Max(m_aliveUntil, Time.time + Lifetime);
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Keys by time; Evaluate is linear between keys and flat outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time <= b.time)
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
