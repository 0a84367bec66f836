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
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int samples => (int)(length * frequency);

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };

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
            return new AudioClip { channels = channels, frequency = rate, length = (float)dataSize / (rate * channels * Math.Max(1, bits / 8)) };
        }
    }

    public class AudioSource : Behaviour
    {
        float mStartTime = -1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time => isPlaying ? Time.time - mStartTime : 0f;
        public bool isPlaying => mStartTime >= 0 && clip != null && (loop || Time.time - mStartTime < clip.length);
        public void Play() { mStartTime = Time.time; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { mStartTime = Time.time + delay; }
        public void PlayOneShot(AudioClip c) { clip = c; Play(); }
        public void Stop() { mStartTime = -1; }
        public void Pause() { mStartTime = -1; }
    }

    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float frameRate { get; set; } = 30f;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) => events = events.Append(evt).ToArray();
    }

    public class AnimationState
    {
        internal float mStart = -1;
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public bool enabled { get; set; }
        public float length => clip.length;
        public float time { get => mStart < 0 ? 0 : (Time.time - mStart) * speed; set => mStart = Time.time - value / (speed == 0 ? 1 : speed); }
        public float normalizedTime { get => length == 0 ? 0 : time / length; set => time = value * length; }
        internal bool Playing => mStart >= 0 && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length);
    }

    /// <summary>The legacy animation component: clips by name, playing by time.</summary>
    public class Animation : Behaviour, IEnumerable<AnimationState>
    {
        readonly List<AnimationState> mStates = new List<AnimationState>();
        readonly List<string> mQueue = new List<string>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }

        public AnimationState this[string name] => mStates.FirstOrDefault(s => s.name == name);
        public void AddClip(AnimationClip c, string newName)
        {
            mStates.RemoveAll(s => s.name == newName);
            mStates.Add(new AnimationState { clip = c, name = newName, wrapMode = c.wrapMode });
            if (clip == null) clip = c;
        }
        public void RemoveClip(string clipName) => mStates.RemoveAll(s => s.name == clipName);
        public int GetClipCount() => mStates.Count;
        public IEnumerator<AnimationState> GetEnumerator() => mStates.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        void Advance()
        {
            while (mQueue.Count > 0 && !mStates.Any(s => s.Playing)) { string n = mQueue[0]; mQueue.RemoveAt(0); Start(n); }
        }
        bool Start(string name)
        {
            var st = this[name];
            if (st == null) return false;
            foreach (var s in mStates) { s.mStart = -1; s.enabled = false; }
            st.mStart = Time.time; st.enabled = true;
            return true;
        }
        public bool isPlaying { get { Advance(); return mStates.Any(s => s.Playing); } }
        public bool IsPlaying(string name) { Advance(); return this[name]?.Playing ?? false; }
        public bool Play() => clip != null && Play(mStates.FirstOrDefault(s => s.clip == clip)?.name ?? clip.name);
        public bool Play(string animation) { mQueue.Clear(); return Start(animation); }
        public bool Play(string animation, PlayMode mode) => Play(animation);
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation);
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) Start(animation); else mQueue.Add(animation);
            return this[animation];
        }
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers) => PlayQueued(animation, queue);
        public void Stop() { mQueue.Clear(); foreach (var s in mStates) { s.mStart = -1; s.enabled = false; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.mStart = -1; s.enabled = false; } }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> mParams = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public string playing { get; private set; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => playing = stateName;
        public void CrossFade(string stateName, float duration) => playing = stateName;
        public void SetTrigger(string name) => mParams[name] = true;
        public void SetBool(string name, bool value) => mParams[name] = value;
        public bool GetBool(string name) => mParams.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => mParams[name] = value;
        public void SetInteger(string name, int value) => mParams[name] = value;
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length => keys.Length;
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, t), new Keyframe(timeEnd, valueEnd, t, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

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
            public float simulationSpeed { get => mSystem.mSpeed; set => mSystem.mSpeed = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem mSystem;
            public bool enabled { get => mSystem.mEmission; set => mSystem.mEmission = value; }
            public float rateOverTimeMultiplier { get => mSystem.mRate; set => mSystem.mRate = value; }
        }
        internal bool mLoop = true, mEmission = true;
        internal float mDuration = 5f, mStartDelay, mStartLifetime = 5f, mRate = 10f, mSpeed = 1f;

        public MainModule main => new MainModule { mSystem = this };
        public EmissionModule emission => new EmissionModule { mSystem = this };
        public bool isPlaying => mStart >= 0 && (mLoop || Time.time - mStart < mStartDelay + mDuration + mStartLifetime);
        public bool isStopped => !isPlaying;
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            mStart = Time.time;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) p.mStart = Time.time;
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            mStart = -1;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.mStart = -1;
        }
        public void Clear() { }
        public void Simulate(float t) { }
    }

    public class Shader : Object
    {
        internal readonly HashSet<string> mProperties = new HashSet<string>();
        public static Shader Find(string name)
        {
            var s = new Shader { name = name };
            if (name.Contains("Clip")) s.mProperties.UnionWith(new[] { "_MainTex", "_ClipRect", "_MinX", "_MinY", "_MaxX", "_MaxY" });
            else s.mProperties.Add("_MainTex");
            return s;
        }
        public static int PropertyToID(string name) => name.GetHashCode();
        /// <summary>Declares a property that materials on this shader then have.</summary>
        public void AddProperty(string property) => mProperties.Add(property);
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var p in source.mValues) mValues[p.Key] = p.Value;
            renderQueue = source.renderQueue;
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public int renderQueue { get; set; } = 3000;
        public bool HasProperty(string name) => shader != null && shader.mProperties.Contains(name);
        public void SetFloat(string name, float value) => mValues[name] = value;
        public float GetFloat(string name) => mValues.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => mValues[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetVector(string name, Vector4 value) => mValues[name] = value;
        public Vector4 GetVector(string name) => mValues.TryGetValue(name, out var v) && v is Vector4 f ? f : Vector4.zero;
        public void SetColor(string name, Color value) => mValues[name] = value;
        public Color GetColor(string name) => mValues.TryGetValue(name, out var v) && v is Color f ? f : Color.white;
        public void SetTexture(string name, Texture value) => mValues[name] = value;
        public bool SetPass(int pass) => true;
        public Texture GetTexture(string name) => mValues.TryGetValue(name, out var v) ? v as Texture : null;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public class RenderTexture : Texture
    {
        internal static readonly List<RenderTexture> sTemporary = new List<RenderTexture>();
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool released { get; private set; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            var rt = new RenderTexture(width, height, depthBuffer, format);
            sTemporary.Add(rt);
            return rt;
        }
        public static void ReleaseTemporary(RenderTexture temp) { temp.released = true; sTemporary.Remove(temp); }
        public bool Create() { released = false; return true; }
        public void Release() { released = true; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public Texture2D texture { get; set; }
        public Vector2 pivot { get; set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
    }
    public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }

    public class Renderer : Component
    {
        Material[] mMaterials = new Material[0];
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID) ?? "Default"; set => sortingLayerID = SortingLayer.NameToID(value); }
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public Bounds bounds => new Bounds(transform.position, Vector3.one);
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material[] sharedMaterials { get => mMaterials; set => mMaterials = value ?? new Material[0]; }
        public Material sharedMaterial { get => mMaterials.FirstOrDefault(); set => mMaterials = new[] { value }; }
        public Material[] materials
        {
            get { mMaterials = mMaterials.Select(m => m == null ? null : new Material(m)).ToArray(); return mMaterials; }
            set => mMaterials = value ?? new Material[0];
        }
        public Material material { get => materials.FirstOrDefault(); set => mMaterials = new[] { value }; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Transform[] bones { get; set; } = new Transform[0]; }
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time { get; set; } public void Clear() { } }
    public class LineRenderer : Renderer { public int positionCount { get; set; } public void SetPosition(int index, Vector3 position) { } }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")) ?? FindObjectOfType<Camera>();
        public RenderTexture targetTexture { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>A perspective ray through a screen point, from the camera's position.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float nx = (pos.x / Screen.width * 2f - 1f) * h * aspect, ny = (pos.y / Screen.height * 2f - 1f) * h;
            return new Ray(transform.position, transform.rotation * new Vector3(nx, ny, 1f));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = transform.InverseTransformPoint(p);
            float h = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            if (v.z == 0) return new Vector3(0, 0, 0);
            return new Vector3((v.x / (v.z * h * aspect) + 1f) * 0.5f * Screen.width, (v.y / (v.z * h) + 1f) * 0.5f * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ScreenPointToRay(p).GetPoint(p.z);
        public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    public static class Graphics
    {
        /// <summary>The last blit, so a caller's hand-over can be read back.</summary>
        public static (Texture source, RenderTexture dest, Material mat) lastBlit;
        public static void Blit(Texture source, RenderTexture dest) => lastBlit = (source, dest, null);
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) => lastBlit = (source, dest, mat);
    }

    public static class GL
    {
        public const int LINES = 1, TRIANGLES = 4, QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadPixelMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Caching
    {
        public static bool ClearCache() => true;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}
