// Stand-in for the Unity engine, written for this project: audio, animation, particles, rendering values (bookkeeping only, no sound or pixels).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };

        /// <summary>Reads a RIFF/WAVE header for the clip's length.</summary>
        internal static AudioClip FromWav(string file) => FromWavBytes(File.ReadAllBytes(file));
        internal static AudioClip FromWavBytes(byte[] b)
        {
            int channels = BitConverter.ToInt16(b, 22), rate = BitConverter.ToInt32(b, 24), bits = BitConverter.ToInt16(b, 34);
            int pos = 12, dataSize = 0;
            while (pos + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "data") { dataSize = Math.Min(size, b.Length - pos - 8); break; }
                pos += 8 + size;
            }
            return new AudioClip { length = (float)dataSize / (rate * channels * Math.Max(1, bits / 8)) };
        }
    }

    public class AudioSource : Behaviour
    {
        float mStartTime = -1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => mStartTime >= 0 && clip != null && (loop || Time.time - mStartTime < clip.length);
        public void Play() { mStartTime = Time.time; }
        public void Stop() { mStartTime = -1; }
    }


    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }


    public class AnimationEvent { }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AnimationState
    {
        internal float mStart = -1;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip.length;
        internal bool Playing => mStart >= 0 && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || (Time.time - mStart) * speed < length);
    }

    /// <summary>The legacy animation component: clips by name, playing by time.</summary>
    public class Animation : Behaviour
    {
        readonly List<AnimationState> mStates = new List<AnimationState>();
        readonly List<string> mQueue = new List<string>();
        public AnimationCullingType cullingType { get; set; }

        public AnimationState this[string name] => mStates.FirstOrDefault(s => s.name == name);
        /// <summary>The one way clips get onto the component (Unity's own call for it).</summary>
        public void AddClip(AnimationClip c, string newName)
        {
            mStates.RemoveAll(s => s.name == newName);
            mStates.Add(new AnimationState { clip = c, name = newName });
        }
        public int GetClipCount() => mStates.Count;

        void Advance()
        {
            while (mQueue.Count > 0 && !mStates.Any(s => s.Playing)) { string n = mQueue[0]; mQueue.RemoveAt(0); Start(n); }
        }
        bool Start(string name)
        {
            var st = this[name];
            if (st == null) return false;
            foreach (var s in mStates) s.mStart = -1;
            st.mStart = Time.time;
            return true;
        }
        public bool isPlaying { get { Advance(); return mStates.Any(s => s.Playing); } }
        public bool Play() => mStates.Count > 0 && Play(mStates[0].name);
        public bool Play(string animation) { mQueue.Clear(); return Start(animation); }
        /// <summary>
        /// In this stub, CrossFade switches at once, as Play does, stopping every other state and
        /// clearing the queue, unlike Unity, which blends the new animation in and the others out
        /// over a fade length.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public AnimationState PlayQueued(string animation)
        {
            if (!isPlaying) Start(animation); else mQueue.Add(animation);
            return this[animation];
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        /// <summary>Hermite interpolation between the keys, clamped at both ends.</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 0;
            while (time > keys[i + 1].time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    public class ParticleSystem : Component
    {
        float mStart = -1;
        public struct MainModule
        {
            internal ParticleSystem mSystem;
            public bool loop { get => mSystem.mLoop; set => mSystem.mLoop = value; }
            public float duration { get => mSystem.mDuration; set => mSystem.mDuration = value; }
            public float startDelayMultiplier { get => mSystem.mStartDelay; set => mSystem.mStartDelay = value; }
            public float startLifetimeMultiplier { get => mSystem.mStartLifetime; set => mSystem.mStartLifetime = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem mSystem;
            public bool enabled { get => mSystem.mEmission; set => mSystem.mEmission = value; }
            public float rateOverTimeMultiplier { get => mSystem.mRate; set => mSystem.mRate = value; }
        }
        internal bool mLoop = true, mEmission = true;
        internal float mDuration = 5f, mStartDelay, mStartLifetime = 5f, mRate = 10f;

        public MainModule main => new MainModule { mSystem = this };
        public EmissionModule emission => new EmissionModule { mSystem = this };
        public bool isStopped => !(mStart >= 0 && (mLoop || Time.time - mStart < mStartDelay + mDuration + mStartLifetime));
        public void Play() { mStart = Time.time; }
        public void Stop() { mStart = -1; }
    }

    public class Shader : Object
    {
        internal readonly HashSet<string> mProperties = new HashSet<string>();
        /// <summary>A shader whose name contains "Clip" has the clip bounds; every shader has _MainTex.</summary>
        public static Shader Find(string name)
        {
            var s = new Shader { name = name };
            if (name.Contains("Clip")) s.mProperties.UnionWith(new[] { "_MainTex", "_ClipRect", "_MinX", "_MinY", "_MaxX", "_MaxY" });
            else s.mProperties.Add("_MainTex");
            return s;
        }
    }

    /// <summary>Keeps the values the project sets, by property name.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var p in source.mValues) mValues[p.Key] = p.Value;
        }
        public bool HasProperty(string name) => shader != null && shader.mProperties.Contains(name);
        public void SetFloat(string name, float value) => mValues[name] = value;
        public void SetInt(string name, int value) => mValues[name] = (float)value;
        public void SetVector(string name, Vector4 value) => mValues[name] = value;
        public void SetColor(string name, Color value) => mValues[name] = value;
        public float GetFloat(string name) => mValues.TryGetValue(name, out var v) ? (float)v : 0f;
        public Vector4 GetVector(string name) => mValues.TryGetValue(name, out var v) ? (Vector4)v : default;
        /// <summary>
        /// In this stub, SetPass renders nothing and always returns true, unlike Unity, which
        /// activates the pass for immediate drawing and can return false when the pass should not
        /// be rendered.
        /// </summary>
        public bool SetPass(int pass) => true;
    }

    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public bool released { get; private set; }
        /// <summary>
        /// In this stub, width, height and depthBuffer are ignored and a new texture is made on
        /// every call, unlike Unity, which allocates one of the requested size and may reuse a
        /// pooled one.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture();
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.released = true; }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        Material[] mMaterials = new Material[0];
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID) ?? "Default"; set => sortingLayerID = SortingLayer.NameToID(value); }
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public Material[] sharedMaterials { get => mMaterials; set => mMaterials = value ?? new Material[0]; }
    }
    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// In this stub, any active camera found first is main, with no tag checked, unlike Unity,
        /// which returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        public RenderTexture targetTexture { get; set; }
        public float fieldOfView { get; set; } = 60f;

        /// <summary>A perspective ray through a screen point, from the camera's position.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float nx = (pos.x / Screen.width * 2f - 1f) * h * aspect, ny = (pos.y / Screen.height * 2f - 1f) * h;
            return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1f));
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GL
    {
        public const int LINES = 1;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadPixelMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Caching
    {
        public static bool ClearCache() => true;
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
    }
}
