// Stand-in for the Unity engine's assets and built-in components (Resources, AudioClip, AudioSource,
// textures, meshes, colliders, renderers, Animator, ParticleSystem) and the script attributes: they
// keep their state; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return StubEngine.LoadResource(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return StubEngine.LoadResource(path, typeof(T)) as T; }

        /// <summary>
        /// Does nothing here, unlike Unity, which frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>Objects of type T in scenes (active or not) and loaded prefabs.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            var roots = new List<GameObject>();
            foreach (var go in StubEngine.LiveObjects()) if (go.transform.parent == null) roots.Add(go);
            foreach (var o in StubEngine.LoadedResources()) if (o is GameObject g && !g.m_Destroyed) roots.Add(g); else if (o is T t) list.Add(t);
            foreach (var go in roots)
            {
                if (typeof(T) == typeof(GameObject)) { foreach (var tr in go.GetComponentsInChildren<Transform>(true)) list.Add((T)(Object)tr.gameObject); }
                else list.AddRange(go.GetComponentsInChildren<T>(true));
            }
            return list.ToArray();
        }
    }

    public class AudioClip : Object
    {
        public bool UnloadAudioData() { return true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, since no audio time passes; in Unity it turns false
        /// when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged, while Unity plays the given clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { isPlaying = false; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG or JPEG header; false if the bytes are neither.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }
    }

    public class Material : Object { }
    public class Mesh : Object { }
    public class TextAsset : Object { }
    public class AssetBundle : Object { }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Ignored here; Unity sets the trigger parameter on the animator.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        /// <summary>
        /// A zero-size box at the position here, unlike Unity, which gives the world-space box
        /// around the collider's shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size;
        public override Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.localScale)); } }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
        public override Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.localScale)); } }
    }

    public class Renderer : Component
    {
        public Material material;
        /// <summary>
        /// Zero-size at the position here; Unity's renderer bounds enclose what it draws.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class ParticleSystem : Component
    {
        [SerializeField] private MainModule m_Main = new MainModule { duration = 5, maxParticles = 1000 };
        private Particle[] m_Particles = new Particle[0];

        public MainModule main { get { return m_Main; } }
        /// <summary>
        /// Play and Stop do nothing, so the stored particles change only through SetParticles,
        /// never by simulation.
        /// </summary>
        public void Play() { }
        public void Stop() { }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Length);
            Array.Copy(m_Particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles = new Particle[Math.Max(0, Math.Min(size, particles.Length))];
            Array.Copy(particles, m_Particles, m_Particles.Length);
        }

        public struct MainModule
        {
            public float duration;
            public int maxParticles;
            public ParticleSystemSimulationSpace simulationSpace;
        }

        public struct Particle
        {
            public Vector3 position, velocity;
            public float remainingLifetime, startLifetime;
        }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum SpriteAlignment { Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight, Custom }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Also allowed on properties: the project puts it there (PolyItem.cs, PolyItemView.cs).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    /// <summary>AddComponent adds the required component types first when they are missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }
}
