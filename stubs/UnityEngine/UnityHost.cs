// Stand-in for the Unity engine, written for this project: the host's part, what Unity's player does for a game.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// <summary>Runs every static [RuntimeInitializeOnLoadMethod] method of the assembly, as the player does at load.</summary>
        public static void RunStartupMethods(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethod), false)) m.Invoke(null, null);
        }

        /// <summary>Runs frames of dt seconds each.</summary>
        public static void Step(int frames = 1, float dt = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) World.Step(dt);
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float dt = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                World.Step(dt);
            }
            return condition();
        }

        /// <summary>Empties the world: objects (destroyed), coroutines, time, resources, preferences, input, scenes.</summary>
        public static void Reset()
        {
            World.Reset();
            Time.Reset();
            Resources.Reset();
            AssetBundle.sLoadedNames.Clear();
            PlayerPrefs.Reset();
            Input.Reset();
            sScenes.Clear();
            SceneManagement.SceneManager.Reset();
            AI.NavMesh.ClearWalkableAreas();
        }

        /// <summary>A new prefab asset: outside the scene, it gets no messages until it is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name, true);
            go.transform.mIsAssetRoot = true;
            return go;
        }

        /// <summary>Makes an asset loadable by Resources under a path (no extension).</summary>
        public static void Provide(string path, Object asset)
        {
            Resources.sProvided[path] = asset;
        }

        internal static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();

        /// <summary>Registers the code that builds a scene when it is loaded by name.</summary>
        public static void RegisterScene(string name, Action builder) => sScenes[name] = builder;

        /// <summary>
        /// Builds a scene the way Unity loads one: the root is built inactive, build adds objects and
        /// sets their fields, then the root is activated so every Awake and OnEnable runs before Start.
        /// </summary>
        public static GameObject BuildScene(string rootName, Action<GameObject> build)
        {
            var root = new GameObject(rootName);
            root.SetActive(false);
            build(root);
            root.SetActive(true);
            return root;
        }
    }
}
