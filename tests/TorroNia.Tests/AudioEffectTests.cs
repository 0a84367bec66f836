using System.Collections.Generic;
using System.Linq;
using TorroNia;
using UnityEngine;
using Xunit;

namespace TorroNia.Tests
{
    public class AudioEffectTests : WorldTest
    {
        /// <summary>
        /// Makes a mono clip of seconds × 1000 samples at 1000 Hz, so its length is the given
        /// seconds (0.5 gives 500 samples). It is named after the last path segment, which
        /// Playing() reports, and registered so Resources can load it under the path.
        /// </summary>
        static AudioClip Clip(string path, float seconds)
        {
            var clip = AudioClip.Create(System.IO.Path.GetFileName(path), (int)(seconds * 1000), 1, 1000, false);
            UnityHost.Provide(path, clip);
            return clip;
        }

        /// <summary>
        /// Clip names of every AudioSource that is playing, in the order FindObjectsOfType returns
        /// them, so callers sort where order could vary.
        /// </summary>
        static string[] Playing() => Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

        [Fact]
        public void A1_PlayAudio_PreloadedClipsTypesAndStop()
        {
            var hit = Clip("Music/SFX_hit", 0.5f);
            Clip("Music/Theme_a", 2f);
            // The clip is preloaded before the path is re-provided with a 9 s clip, so the
            // Assert.Same below checks that PlayAudio uses the preloaded clip and not a fresh
            // load.
            AudioMa.Init(new List<string> { "Music/SFX_hit" });
            Clip("Music/SFX_hit", 9f);

            AudioMa.PlayAudio("Music/SFX_hit");
            // Playing the same theme twice with true is expected to give two playing sources, as
            // counted below.
            AudioMa.PlayAudio("Music/Theme_a", true);
            AudioMa.PlayAudio("Music/Theme_a", true);
            Assert.Same(hit, Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name == "SFX_hit").clip);
            Assert.Equal(2, Playing().Count(n => n == "Theme_a"));

            // Stopping EAudioType.Theme is expected to stop both Theme_a sources and keep the
            // effect; stopping by clip name then clears the rest.
            AudioMa.StopAudio(EAudioType.Theme);
            Assert.Equal(new[] { "SFX_hit" }, Playing());
            AudioMa.PlayAudio("Music/SFX_hit");
            AudioMa.StopAudio("SFX_hit");
            Assert.Empty(Playing());

            // 31 frames make about 0.517 s, just past the 0.5 passed here, and by then both clips
            // are expected to be playing.
            AudioMa.PlayAudio("Music/SFX_hit", false, 0.5f);
            AudioMa.PlayAudio("Music/Theme_a");
            UnityHost.Step(31);
            Assert.Equal(new[] { "SFX_hit", "Theme_a" }, Playing().OrderBy(n => n));
            AudioMa.StopAudio(EAudioType.All);

            // With IsAudio off, neither PlayAudio by path nor Play with a clip is expected to
            // start a source.
            AudioMa.IsAudio = false;
            AudioMa.PlayAudio("Music/SFX_hit");
            AudioMa.Play(hit);
            Assert.Empty(Playing());
        }

        [Fact]
        public void A1_Configs_DelayLoopIgnoreAndMutex()
        {
            var sfx = Clip("Music/SFX_a", 0.1f);
            Clip("Music/BGM_b", 5f);
            Clip("Music/BGM_c", 5f);
            AudioMa.Init();
            AudioMa.AddAudioConfig(new AudioConfig { fileName = "SFX_a", isLoop = true, delay = 0.5f, ignoreTime = 1f });
            AudioMa.AddAudioConfig(new AudioConfig { fileName = "BGM_b", mutexAudioPlay = "SFX_a" });
            AudioMa.AddAudioConfig(new AudioConfig { fileName = "BGM_c", mutexAudioNoPlay = "BGM_b" });

            // Nothing plays at once because of the configured 0.5 s delay. After 31 frames (about
            // 0.517 s) the 0.1 s clip is still playing because its config loops it.
            AudioMa.Play(sfx, false, 0);
            Assert.Empty(Playing());
            UnityHost.Step(31);
            Assert.Equal(new[] { "SFX_a" }, Playing());
            // This second request comes about 0.517 s after the first, inside the 1 s ignoreTime,
            // so still only one SFX_a source is expected.
            AudioMa.PlayAudio("Music/SFX_a");
            UnityHost.Step(31);
            Assert.Equal(new[] { "SFX_a" }, Playing());

            // Playing BGM_b is expected to stop SFX_a, its mutexAudioPlay. BGM_c is then refused
            // while BGM_b plays and accepted once the BGM type has been stopped.
            AudioMa.PlayAudio("Music/BGM_b");
            Assert.Equal(new[] { "BGM_b" }, Playing());
            AudioMa.PlayAudio("Music/BGM_c");
            Assert.Equal(new[] { "BGM_b" }, Playing());
            AudioMa.StopAudio(EAudioType.BGM);
            AudioMa.PlayAudio("Music/BGM_c");
            Assert.Equal(new[] { "BGM_c" }, Playing());
        }

        [Fact]
        public void A2_PlayEffect_UnderParentOrAtPosition()
        {
            // As an asset root, the prefab and its SpriteRenderer get no messages until PlayEffect
            // instantiates it.
            var prefab = UnityHost.Prefab("boom");
            prefab.AddComponent<SpriteRenderer>();
            UnityHost.Provide("Effect/boom", prefab);
            var parent = new GameObject("hero").transform;
            parent.position = new Vector3(1, 2, 3);

            // Under a parent, the instance is expected at the parent's world position (1, 2, 3),
            // on the layer named Effect, with sortingOrder 3; the Vector3 overload places it at
            // the given point.
            var onHero = EffectMa.PlayEffect("Effect/boom", parent);
            Assert.Same(parent, onHero.transform.parent);
            Assert.Equal(new Vector3(1, 2, 3), onHero.transform.position);
            Assert.Equal(LayerMask.NameToLayer("Effect"), onHero.layer);
            Assert.Equal(3, onHero.GetComponent<SpriteRenderer>().sortingOrder);
            Assert.Equal(new Vector3(4, 0, 0), EffectMa.PlayEffect("Effect/boom", new Vector3(4, 0, 0)).transform.position);
        }

        /// <summary>
        /// The root stays inactive while the children are set up and EffectPlayMB gets its
        /// layerName, so the component wakes only after both are in place.
        /// </summary>
        static EffectPlayMB Effect(params System.Action<GameObject>[] children) =>
            UnityHost.BuildScene("fx", root =>
            {
                foreach (var add in children)
                {
                    var child = new GameObject("part");
                    child.transform.SetParent(root.transform);
                    add(child);
                }
                root.AddComponent<EffectPlayMB>().layerName = "Effect";
            }).GetComponent<EffectPlayMB>();

        /// <summary>
        /// Gives a child setup with one ParticleSystem whose start delay, duration, start lifetime
        /// and emission rate come from the arguments, plus a MeshRenderer whose sorting layer
        /// EffectPlayMB can change.
        /// </summary>
        static System.Action<GameObject> Particles(float rate, float delay, float duration, float lifetime) => go =>
        {
            var ps = go.AddComponent<ParticleSystem>();
            var main = ps.main;
            main.startDelayMultiplier = delay; main.duration = duration; main.startLifetimeMultiplier = lifetime;
            var emission = ps.emission;
            emission.rateOverTimeMultiplier = rate;
            go.AddComponent<MeshRenderer>();
        };

        [Fact]
        public void A3_EffectPlay_CompletionTimeAndLayers()
        {
            // One emitting and one non-emitting system with the same timings are expected to give
            // 6.5 s, while a non-emitting system alone gives 3.5 s, so the emission rate changes
            // the result.
            var fx = Effect(Particles(10, 0.5f, 5, 2), Particles(0, 0.5f, 5, 2));
            Assert.Equal(6.5f, fx.playMaxTime, 3);
            var renderer = fx.GetComponentInChildren<MeshRenderer>();
            Assert.Equal("Effect", renderer.sortingLayerName);
            // SetLayer takes a sorting layer ID and is expected to move the child renderers from
            // Effect to Terrain.
            fx.SetLayer(SortingLayer.NameToID("Terrain"));
            Assert.Equal("Terrain", renderer.sortingLayerName);

            Assert.Equal(3.5f, Effect(Particles(0, 0.5f, 5, 2)).playMaxTime, 3);
            var clipAnimator = new System.Action<GameObject>(go => go.AddComponent<Animator>().runtimeAnimatorController =
                new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { length = 4 } } });
            // An Animator with no controller is expected to add nothing, while one whose
            // controller holds a 4 s clip makes playMaxTime 4.
            Assert.Equal(4f, Effect(go => go.AddComponent<Animator>(), clipAnimator).playMaxTime);

            // done stays -1 until OnPlayComplete stores Time.time. RunUntil gives up after 1000
            // frames, about 16.7 s, well past the expected 6.5 s.
            float done = -1;
            fx.OnPlayComplete += () => done = Time.time;
            fx.IsLoop(false);
            fx.AllPlay();
            float start = Time.time;
            Assert.False(fx.GetComponentInChildren<ParticleSystem>().isStopped);
            UnityHost.RunUntil(() => done >= 0, 1000);
            Assert.Equal(6.5f, done - start, 1);
            fx.AllStop();
            Assert.True(fx.GetComponentInChildren<ParticleSystem>().isStopped);
        }

        [Fact]
        public void A4_EffectUnit_TrackMotionAndBinding()
        {
            // Both keyframes have tangents of 1, so the curve maps t to t and the move runs at a
            // constant rate.
            var linear = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
            var unit = new GameObject("fx").AddComponent<EffectUnitMB>();
            var target = new GameObject("target").transform;
            target.position = new Vector3(10, 0, 0);
            int arrived = 0;
            unit.SetPosition(Vector3.zero);
            unit.SetMove(target, Vector3.zero, 0.5f, Quaternion.identity, linear, () => arrived++);
            // 15 frames are 0.25 s, half of the 0.5 s move, so x is expected near 5 (checked to
            // whole units). The unit is expected to face along (10, 1, 0), the point where it
            // ends.
            UnityHost.Step(15);
            Assert.Equal(5f, unit.transform.position.x, 0);
            Assert.True(new Vector3(10, 1, 0).normalized == unit.transform.forward);
            // The total is now 31 frames, about 0.517 s, so the move is over: the unit is expected
            // at (10, 1, 0) and the arrival callback to have run exactly once.
            UnityHost.Step(16);
            Assert.Equal(new Vector3(10, 1, 0), unit.transform.position);
            Assert.Equal(1, arrived);

            // The Vector3 overload moves to a fixed point; as with the transform target, the end
            // is expected one unit higher, at (0, 1, 4).
            unit.SetMove(new Vector3(0, 0, 4), Vector3.zero, 0.5f, Quaternion.identity, linear, () => arrived = 10);
            UnityHost.RunUntil(() => arrived == 10, 60);
            Assert.Equal(new Vector3(0, 1, 4), unit.transform.position);

            var bone = new GameObject("bone").transform;
            bone.position = new Vector3(0, 5, 0);
            // Binding to the bone at (0, 5, 0) with 2 is expected to place the unit at (0, 7, 0).
            // After SetOffer and LeaveBone it is unparented at the bone position plus the (1, 0,
            // 0) offset.
            unit.BindBone(bone, 2);
            Assert.Equal(new Vector3(0, 7, 0), unit.transform.position);
            unit.SetOffer(new Vector3(1, 0, 0));
            unit.LeaveBone();
            Assert.Null(unit.transform.parent);
            Assert.Equal(new Vector3(1, 5, 0), unit.transform.position);

            // Euler(0, 90, 0) turns Vector3.forward (0, 0, 1) into (1, 0, 0). After the bone moves
            // to (3, 0, 0) and one frame runs, the unit is expected at x 4, z 0, so it follows the
            // bone each frame.
            unit.SetBindPosition(bone, Vector3.forward, Quaternion.identity, Quaternion.Euler(0, 90, 0));
            bone.position = new Vector3(3, 0, 0);
            UnityHost.Step();
            Assert.Equal(4f, unit.transform.position.x, 3);
            Assert.Equal(0f, unit.transform.position.z, 3);
        }

        [Fact]
        public void A5_Animation_QueuedClipAndEndCallbacks()
        {
            // stand01 lasts 1 s and run01 0.5 s. The Step after building runs one frame before the
            // lookups, so any Start the components have has already run.
            var props = UnityHost.BuildScene("hero", root =>
            {
                var anim = root.AddComponent<Animation>();
                anim.AddClip(new AnimationClip { length = 1f }, "stand01");
                anim.AddClip(new AnimationClip { length = 0.5f }, "run01");
                root.AddComponent<AnimationProperties>();
            }).GetComponent<AnimationProperties>();
            UnityHost.Step();
            Assert.True(props.GetAnimState(EAnimEnum.stand1) != null);
            Assert.Null(props.GetAnimState(EAnimEnum.walk1));
            // A name with no clip gives null.
            Assert.Null(props.PlayAnimation("jump", WrapMode.Once, 1));

            var once = new List<(string, float)>();
            var end = new List<(string, float)>();
            var run = props.PlayAnimation("run01", WrapMode.Once, 1);
            props.PlayQueuedAnimation("stand01", WrapMode.Once, 1);
            props._callbackOnce = n => once.Add((n, Time.time));
            props._callback = n => end.Add((n, Time.time));
            float start = Time.time;
            // The key is set, six frames (0.1 s) pass, and it is set again. The once-callback is
            // expected a single time at 0.3 s, which is the 0.1 s plus the 0.2 of the second call.
            props.SetEventAnimationKey(run, 0.2f);
            UnityHost.Step(6);
            props.SetEventAnimationKey(run, 0.2f);
            UnityHost.Step(120);
            Assert.Equal("run01", once.Single().Item1);
            Assert.Equal(0.3f, once[0].Item2 - start, 1);
            // The end callback is expected once, named run01, at 1.5 s: run01's 0.5 s plus the
            // queued stand01's 1 s.
            Assert.Equal("run01", end.Single().Item1);
            Assert.Equal(1.5f, end[0].Item2 - start, 1);

            // Known clip names map to their EAnimEnum value, and an unknown name gives invalid.
            Assert.Equal(EAnimEnum.run1, AnimationContainer.GetAnimEnum("run01"));
            Assert.Equal(EAnimEnum.invalid, AnimationContainer.GetAnimEnum("fly"));
        }

        [Fact]
        public void A6_ShakeSpeedAndPrefabBinder()
        {
            var cam = new GameObject("cam").AddComponent<GameSpeedMB>();
            var home = new Vector3(0, 0, -10);
            cam.transform.localPosition = home;
            // Over the first 10 frames the camera is expected to stay 0.001 to 0.1 away from home,
            // with the distance shrinking every frame, and to be exactly home after 20 more.
            cam.StartCoroutine(UnityTool.ShakeCamera(cam.transform));
            var offsets = Enumerable.Range(0, 10).Select(_ => { UnityHost.Step(); return Vector3.Distance(home, cam.transform.localPosition); }).ToList();
            Assert.All(offsets, d => Assert.InRange(d, 0.001f, 0.1f));
            Assert.All(offsets.Zip(offsets.Skip(1)), pair => Assert.True(pair.Second < pair.First));
            UnityHost.Step(20);
            Assert.Equal(home, cam.transform.localPosition);

            // ApplySpeed is expected to copy speed into Time.timeScale.
            cam.speed = 2;
            cam.ApplySpeed();
            Assert.Equal(2f, Time.timeScale);

            var part = UnityHost.Prefab("part");
            var holder = new GameObject("holder").transform;
            UnityHost.BuildScene("binder", root =>
            {
                root.transform.position = new Vector3(5, 0, 0);
                var binder = root.AddComponent<PrefabBinder>();
                // The first binding has no Parent, so its instance is expected under the binder
                // root at (5, 0, 0). The second is expected as holder's first child. Both carry
                // Instantiate's (Clone) suffix.
                binder.BindingInfoList.Add(new PrefabBinder.BindingInfo { Prefab = part });
                binder.BindingInfoList.Add(new PrefabBinder.BindingInfo { Prefab = part, Parent = holder });
            });
            Assert.Equal(new Vector3(5, 0, 0), GameObject.FindObjectsOfType<Transform>().Single(t => t.name == "part(Clone)" && t.parent.name == "binder").position);
            Assert.Equal("part(Clone)", holder.GetChild(0).name);
        }
    }
}
