/*
 * Exercises the game's visual helpers under a simulated Unity host: vertex gradients, UI clipping
 * and post-processing materials, shared render textures, digit images, frame animations, a sprite
 * flash, a name HUD, floating blood text and sprite atlases. Each test builds objects directly or
 * through UnityHost.BuildScene, advances frames with Step or RunUntil, then asserts on the
 * resulting component state. WorldTest resets the host, the event hub and several static managers
 * before each test, captures log lines, and turns off parallel runs. Some private fields are read
 * by reflection, so renaming them breaks these tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TorroNia.Tests
{
    /// <summary>
    /// Test subclass of HUDBase that records the last values handed to OnUpdateBlood and exposes
    /// the protected SetColor through Paint, so V5 can check both.
    /// </summary>
    public class NameHUD : HUDBase
    {
        /// <summary>
        /// Last (cur, max) pair passed to OnUpdateBlood; stays (0, 0) until the first update.
        /// </summary>
        public (int cur, int max) blood;
        protected override void OnUpdateBlood(int curHp, int maxHp, bool immediately) => blood = (curHp, maxHp);
        public void Paint(TextMeshPro text, params Color[] colors) => SetColor(text, colors);
    }

    public class VisualTests : WorldTest
    {
        /// <summary>
        /// Sprites are named "0" to "n-1", so assertions can tell which one is shown from its name;
        /// for example, Sprites(3) gives "0", "1", "2".
        /// </summary>
        static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = i.ToString() }).ToArray();

        /// <summary>
        /// Six vertices forming two triangles over (0,0)-(width,height): index 0 and 5 are
        /// bottom-left, 1 is top-left, 2 is top-right, 3 is the centre and 4 is bottom-right.
        /// Colours stay default, so every checked colour comes from the modifier alone.
        /// </summary>
        static VertexHelper Quad(float width, float height)
        {
            var vh = new VertexHelper();
            vh.AddUIVertexTriangleStream(new List<UIVertex>
            {
                new UIVertex { position = new Vector3(0, 0, 0) }, new UIVertex { position = new Vector3(0, height, 0) }, new UIVertex { position = new Vector3(width, height, 0) },
                new UIVertex { position = new Vector3(width / 2, height / 2, 0) }, new UIVertex { position = new Vector3(width, 0, 0) }, new UIVertex { position = new Vector3(0, 0, 0) },
            });
            return vh;
        }

        /// <summary>
        /// Reads back the colour of vertex i after a mesh modifier has run.
        /// </summary>
        static Color32 Vertex(VertexHelper vh, int i)
        {
            var v = new UIVertex();
            vh.PopulateUIVertex(ref v, i);
            return v.color;
        }

        [Fact]
        public void V1_Gradients_EndsAndMiddle()
        {
            // The default Gradient is expected to run white at bottom-left (vertex 0) to black at
            // bottom-right (vertex 4), with the centre at x=100 of 200 half-way and stored as 127.
            var gradient = new GameObject("g").AddComponent<TorroNia.Gradient>();
            var vh = Quad(200, 100);
            gradient.ModifyMesh(vh);
            Assert.Equal(new Color32(255, 255, 255, 255), Vertex(vh, 0));
            Assert.Equal(new Color32(127, 127, 127, 255), Vertex(vh, 3));
            Assert.Equal(new Color32(0, 0, 0, 255), Vertex(vh, 4));

            // A fresh quad keeps the second modifier from starting on colours the first one wrote.
            // GradientTopToBottom is expected to go from black at the bottom (vertex 0) to white
            // at the top (vertex 1), again 127 at mid-height.
            vh = Quad(200, 100);
            gradient.gameObject.AddComponent<GradientTopToBottom>().ModifyMesh(vh);
            Assert.Equal(new Color32(0, 0, 0, 255), Vertex(vh, 0));
            Assert.Equal(new Color32(127, 127, 127, 255), Vertex(vh, 3));
            Assert.Equal(new Color32(255, 255, 255, 255), Vertex(vh, 1));
        }

        [Fact]
        public void V2_ClipPostProcessingAndRenderTextures()
        {
            // Three cases: a UI/Default material whose shader should be replaced, one already on a
            // clip shader, and one on an unrelated shader that should be left alone.
            var swapped = new Material(Shader.Find("UI/Default"));
            var clipping = new Material(Shader.Find("UI/Sprite_Clip"));
            var plain = new Material(Shader.Find("UI/Other"));
            var clipShader = Shader.Find("UI/Default_Clip");
            // A root centred at (100,50) with size 200x100 gives the expected bounds: 100-100=0 to
            // 100+100=200 on x, 50-50=0 to 50+50=100 on y.
            UnityHost.BuildScene("clip", root =>
            {
                var rt = root.AddComponent<RectTransform>();
                rt.position = new Vector3(100, 50, 0);
                rt.sizeDelta = new Vector2(200, 100);
                root.AddComponent<UGUIClip>().replaceShader = new[] { clipShader };
                var child = new GameObject("fx");
                child.transform.SetParent(root.transform);
                child.AddComponent<MeshRenderer>().sharedMaterials = new[] { swapped, clipping, plain };
            });
            // Only the UI/Default material takes the replacement shader, but both clipping-capable
            // materials receive the four bound values.
            Assert.Same(clipShader, swapped.shader);
            foreach (var m in new[] { swapped, clipping })
                Assert.Equal(new[] { 0f, 0f, 200f, 100f }, new[] { "_MinX", "_MinY", "_MaxX", "_MaxY" }.Select(m.GetFloat));
            Assert.Equal("UI/Other", plain.shader.name);

            var effect = new Material(clipShader);
            // The valList entries are expected on a private copy of effect, which the test reads
            // through the instanceEffect field.
            var post = UnityHost.BuildScene("cam", root =>
            {
                var p = root.AddComponent<UGUIPostProcessing>();
                p.effect = effect;
                p.valList.Add(new MaterialProcessData { name = "_MinX", type = EMaterialProcessData.Int, intValue = 3 });
                p.valList.Add(new MaterialProcessData { name = "_ClipRect", type = EMaterialProcessData.Vector2, v4 = new Vector4(1, 2, 0, 0) });
                p.valList.Add(new MaterialProcessData { name = "_Nothing", type = EMaterialProcessData.Float, f1 = 9 });
            }).GetComponent<UGUIPostProcessing>();
            var instance = (Material)typeof(UGUIPostProcessing).GetField("instanceEffect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(post);
            Assert.Equal(3f, instance.GetFloat("_MinX"));
            Assert.Equal(new Vector4(1, 2, 0, 0), instance.GetVector("_ClipRect"));
            // A value written to _Nothing reads back as 0, and effect keeps 0 for _MinX, so the
            // source material is left unmodified.
            Assert.Equal(0f, instance.GetFloat("_Nothing"));
            Assert.Equal(0f, effect.GetFloat("_MinX"));

            // Render textures are keyed by textureName. Disposing "a" should release only a's
            // texture and clear the target of the camera it was assigned to.
            var a = new GameObject("a").AddComponent<DynamicRenderTexture>();
            var b = new GameObject("b").AddComponent<DynamicRenderTexture>();
            a.textureName = "a"; b.textureName = "b";
            a._camera = new GameObject("cam").AddComponent<Camera>();
            var texA = a.RenderTextureTemp;
            var texB = b.RenderTextureTemp;
            Assert.Same(texA, a._camera.targetTexture);
            DynamicRenderTexture.DisposeRenderTexture("a");
            Assert.True(texA.released);
            Assert.False(texB.released);
            Assert.Null(a._camera.targetTexture);
        }

        [Fact]
        public void V3_NumberImages_OverflowReversedAndSprites()
        {
            // Three image slots receive a five-digit value. Without reversal, the leading digits
            // "123" are kept. With mIsReversal, the trailing digits "345" are kept. For -4, only
            // the last slot shows "0", and the unused leading slots get no sprite and a clear
            // colour.
            var digits = Sprites(10);
            var number = new GameObject("n").AddComponent<UINumberImg>();
            number.mNumberSpAry = digits;
            number.mNumberAry = Enumerable.Range(0, 3).Select(i => new GameObject("slot").AddComponent<Image>()).ToArray();
            number.SetNumber(12345);
            Assert.Equal("123", string.Concat(number.mNumberAry.Select(i => i.sprite.name)));
            number.mIsReversal = true;
            number.SetNumber(12345);
            Assert.Equal("345", string.Concat(number.mNumberAry.Select(i => i.sprite.name)));
            number.SetNumber(-4);
            Assert.Equal(new[] { null, null, "0" }, number.mNumberAry.Select(i => i.sprite?.name));
            Assert.Equal(Color.clear, number.mNumberAry[0].color);

            // With mNumberAry null, the SpriteRenderer slots are used instead: 7 goes into the
            // first slot and the second stays empty.
            number.mNumberAry = null;
            number.mSpAry = Enumerable.Range(0, 2).Select(i => new GameObject("sr").AddComponent<SpriteRenderer>()).ToArray();
            number.mIsReversal = false;
            number.SetNumber(7);
            Assert.Equal(new[] { "7", null }, number.mSpAry.Select(s => s.sprite?.name));
        }

        [Fact]
        public void V4_FrameAnimationsAndFlash()
        {
            // Three frames at 0.1 s each, played twice, take 0.6 s, hence the 0.55-0.7 window
            // before the object deactivates itself. Calling Play after reactivating it must repeat
            // the same run.
            var frames = Sprites(3);
            var image = UnityHost.BuildScene("img", root =>
            {
                root.AddComponent<Image>();
                var a = root.AddComponent<UImageAnimation>();
                a.mSpriteAry = frames; a.mTimer = 0.1f; a.mPlayCount = 2;
            }).GetComponent<UImageAnimation>();
            var img = image.GetComponent<Image>();
            UnityHost.Step(8);
            Assert.Same(frames[1], img.sprite);
            Assert.True(UnityHost.RunUntil(() => !image.gameObject.activeSelf, 100));
            Assert.InRange(Time.time, 0.55f, 0.7f);
            image.gameObject.SetActive(true);
            float start = Time.time;
            image.Play();
            Assert.True(UnityHost.RunUntil(() => !image.gameObject.activeSelf, 100));
            Assert.InRange(Time.time - start, 0.55f, 0.7f);

            var sprite = UnityHost.BuildScene("sr", root =>
            {
                root.AddComponent<SpriteRenderer>();
                var a = root.AddComponent<USpriteAnimation>();
                a.mSpriteAry = frames; a.mTimer = 0.1f;
            }).GetComponent<SpriteRenderer>();
            // USpriteAnimation has no play count here. The loop records each change of the shown
            // sprite, skipping consecutive repeats, until four are seen. The expected "1", "2",
            // "0", "1" shows that it wraps from the last frame back to the first.
            var seen = new List<string>();
            Assert.True(UnityHost.RunUntil(() =>
            {
                string shown = sprite.sprite?.name;
                if (shown != null && (seen.Count == 0 || seen[^1] != shown)) seen.Add(shown);
                return seen.Count == 4;
            }, 100));
            Assert.Equal(new[] { "1", "2", "0", "1" }, seen);

            // One Step lets the flash component run a frame before the first StartPlay. Playing
            // twice shows that a finished flash can restart: green is near 0.5 part way through
            // the 1 s timer and the colour ends at red.
            var flash = UnityHost.BuildScene("flash", root =>
            {
                var g = root.AddComponent<SpriteAlphaGroup>();
                g.mGroup = new[] { root.AddComponent<SpriteRenderer>() };
                g.mTimer = 1f;
            }).GetComponent<SpriteAlphaGroup>();
            UnityHost.Step();
            for (int play = 0; play < 2; play++)
            {
                flash.StartPlay();
                UnityHost.Step(30);
                Assert.Equal(0.5f, flash.mGroup[0].color.g, 1);
                UnityHost.Step(31);
                Assert.Equal(Color.red, flash.mGroup[0].color);
            }
        }

        [Fact]
        public void V5_HUD_NameBloodColoursAndCamera()
        {
            // The camera is pitched 30 degrees. After a Step, the HUD should copy the camera's
            // rotation, and its scale should grow with distance: 0.45 at z=5 and 0.84 at z=50.
            var cam = new GameObject("cam").AddComponent<Camera>();
            cam.transform.rotation = Quaternion.Euler(30, 0, 0);
            // HUDDefine is not among the types WorldTest resets, so this name colour stays set for
            // later tests.
            HUDDefine.COLOR_HUDNAME01 = new Color(0, 1, 0, 1);
            var hud = UnityHost.BuildScene("hud", root =>
            {
                root.transform.position = new Vector3(0, 0, 5);
                // Builds the BattlePanel/NameMeshPro child holding a TextMeshPro, which
                // InstallBaseHUD fills with the name and colour.
                var panel = new GameObject("BattlePanel");
                panel.transform.SetParent(root.transform);
                var name = new GameObject("NameMeshPro");
                name.transform.SetParent(panel.transform);
                name.AddComponent<TextMeshPro>();
                root.AddComponent<NameHUD>();
            }).GetComponent<NameHUD>();
            hud.InstallBaseHUD("hero", 1);
            var text = hud.GetComponentInChildren<TextMeshPro>();
            Assert.Equal("hero", text.text);
            Assert.Equal(new Color(0, 1, 0, 1), text.color);
            // A max of 0 is expected to reach OnUpdateBlood as 1.
            hud.UpdateBlood(5, 0);
            Assert.Equal((5, 1), hud.blood);

            // Two colours turn on a vertex gradient whose bottom-right is the second colour. A
            // single colour turns the gradient off and sets a flat colour.
            hud.Paint(text, Color.red, new Color(0, 0, 1, 1));
            Assert.True(text.enableVertexGradient);
            Assert.Equal(new Color(0, 0, 1, 1), text.colorGradient.bottomRight);
            hud.Paint(text, Color.red);
            Assert.False(text.enableVertexGradient);
            Assert.Equal(Color.red, text.color);

            UnityHost.Step();
            Assert.True(cam.transform.rotation == hud.transform.rotation);
            Assert.Equal(0.45f, hud.transform.localScale.x, 3);
            hud.transform.position = new Vector3(0, 0, 50);
            UnityHost.Step();
            Assert.Equal(0.84f, hud.transform.localScale.x, 3);
        }

        [Fact]
        public void V6_BloodText_RisesReturnsAndIsReused()
        {
            // A BloodBounceArgs event shows the text near the hero on the "Effect" sorting layer.
            // The text rises, then about 1 s later it is hidden and left at (1, 2.5, 3).
            var frame = StartFramework();
            frame.AddMB<BloodSpriteMa>("blood");
            var hero = new GameObject("hero");
            hero.transform.position = new Vector3(1, 2, 3);
            EventMa.Notify(BloodBounceArgs.EventId, new BloodBounceArgs { go = hero, text = "-10" });
            float start = Time.time;
            var text = Object.FindObjectOfType<TextMeshPro>();
            Assert.Equal("-10", text.text);
            Assert.Equal("Effect", text.GetComponent<MeshRenderer>().sortingLayerName);
            UnityHost.Step(29);
            Assert.Equal(2.25f, text.transform.position.y, 1);
            Assert.True(UnityHost.RunUntil(() => !text.gameObject.activeSelf, 40));
            Assert.InRange(Time.time - start, 0.95f, 1.05f);
            Assert.Equal(new Vector3(1, 2.5f, 3), text.transform.position);

            // After a scene load, the next event should reuse the same hidden text object rather
            // than create another, so exactly one TextMeshPro exists.
            UnityHost.RegisterScene("scenes_02", () => { });
            frame.StartCoroutine(Singleton<SceneMa>.I.LoadScene("scenes_02"));
            UnityHost.Step(2);
            EventMa.Notify(BloodBounceArgs.EventId, new BloodBounceArgs { go = new GameObject("next hero"), text = "+5" });
            Assert.Equal("+5", text.text);
            Assert.Single(Object.FindObjectsOfType<TextMeshPro>());
        }

        [Fact]
        public void V7_SpriteAtlases()
        {
            var sprites = Sprites(2);
            // Sprites are looked up by atlas name, then sprite name. A missing sprite returns null
            // and writes the log line captured by WorldTest, and a missing atlas returns null.
            // GetSprtieAry returns the very array that was added.
            var ma = Singleton<SpriteMa>.I;
            ma.AddSpriteRange("icons", sprites);
            Assert.Same(sprites[1], ma.GetSprite("icons", "1"));
            Assert.Null(ma.GetSprite("icons", "9"));
            Assert.Contains(logs, l => l.text == "没有找到图片:9");
            Assert.Null(ma.GetSprite("none", "1"));
            Assert.Same(sprites, ma.GetSprtieAry("icons"));
            Assert.Equal(2, ma.GetSprtieDic("icons").Count);
            Assert.Null(ma.GetSprtieDic("none"));
        }
    }
}
