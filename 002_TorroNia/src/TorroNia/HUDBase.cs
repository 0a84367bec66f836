/*
 * Drives a world-space name and health display that turns to match the camera each frame and grows
 * with camera distance. LateUpdate first calls the OnUpdate hook, then lazily finds Camera.main
 * and applies rotation and clamped scaling, each of which can be switched off. ChangeTitle and
 * UpdateBlood forward to virtual hooks that subclasses override, with UpdateBlood guarding against
 * a zero maximum. InstallBaseHUD sets the name text and a color from HUDDefine, and SetColor
 * applies one solid color or a two- or four-color gradient to a text.
 */
using UnityEngine;
using TMPro;

namespace TorroNia
{
    public class HUDBase : MonoBehaviour
    {
        [HideInInspector]
        public long ownerID;

        /// <summary>
        /// Scale is camera distance times scaleRate, clamped to scaleMin..scaleMax: at 5 units the
        /// scale is 0.45, and from about 9.3 units on it stays at 0.84.
        /// </summary>
        public float scaleRate = 0.09f;
        public float scaleMax = 0.84f;

        /// <summary>
        /// With the default 0, the display shrinks to nothing as the camera reaches it.
        /// </summary>
        public float scaleMin = 0.0f;

        public bool dontLookAtCamera = false;

        public bool dontScaleWithCamera = false;

        /// <summary>
        /// Cached after the first lookup; it stays null while no main camera exists, and then only
        /// OnUpdate runs that frame.
        /// </summary>
        Camera hudCamera;

        protected TextMeshPro nameText = null;         // 角色名字
        
        public void Awake()
        {
            // Fills nameText only when nothing has set it yet; InstallBaseHUD later replaces it
            // with the text under a fixed child path.
            if (nameText == null)
            {
                nameText = GetComponent<TextMeshPro>();
            }
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// 刷新基础HUD信息
        /// </summary>
        public virtual void InstallBaseHUD(string name, int nameColor)
        {
            // transform.Find returns null when the BattlePanel/NameMeshPro child is missing, and
            // calling GetComponent on null throws, so the null test below only covers a child that
            // lacks a TextMeshPro.
            nameText = transform.Find("BattlePanel/NameMeshPro").GetComponent<TextMeshPro>();
            if (nameText != null)
            {
                nameText.text = name;
                // Values other than 0, 1 and 2 keep the text's current color; all HUDDefine colors
                // are black, so the three cases currently look alike.
                switch (nameColor)
                {
                    case 0:
                        nameText.color = HUDDefine.COLOR_HUDNAME00;
                        break;
                    case 1:
                        nameText.color = HUDDefine.COLOR_HUDNAME01;
                        break;
                    case 2:
                        nameText.color = HUDDefine.COLOR_HUDNAME02;
                        break;
                }
            }
        }
        /// <summary>
        /// 刷新称号
        /// </summary>
        public void ChangeTitle(string title, string guildName, int nameColor, string guildIcon, int realmLevel, int guildPost)
        {

            OnTitleChanged(title, guildName, nameColor, guildIcon, realmLevel, guildPost);
        }
        /// <summary>
        /// 设置角色血条
        /// </summary>
        /// <param name="curHp"></param>
        /// <param name="maxHp"></param>
        public void UpdateBlood(int curHp, int maxHp, bool immediately = false)
        {
            // A zero maximum becomes 1 so overrides can divide by it; UpdateBlood(0, 0) reaches
            // OnUpdateBlood as (0, 1).
            if (maxHp == 0)
                maxHp = 1;

            OnUpdateBlood(curHp, maxHp, immediately);
        }

        /// <summary>
        /// 更新
        /// </summary>
        protected virtual void OnUpdate() { }

        void LateUpdate()
        {
            // Runs before the camera check, so subclasses still update when there is no camera.
            OnUpdate();

            if (hudCamera == null)
            {
                hudCamera = Camera.main;
                if (hudCamera == null)
                    return;
            }

            // Copies the camera's rotation rather than pointing at its position, so every display
            // stays parallel to the screen plane.
            if (dontLookAtCamera == false)
            {
                // HP 永远朝向摄相机
                transform.rotation = hudCamera.transform.rotation;
            }

            if (dontScaleWithCamera == false)
            {
                // 根据摄像机的距离缩放血条大小
                float dist = Vector3.Distance(transform.position, hudCamera.transform.position) * scaleRate;
                transform.localScale = Vector3.one * Mathf.Clamp(dist, scaleMin, scaleMax);
            }
        }

        // 设置文本颜色
        protected void SetColor(TextMeshPro textMeshPro, Color[] colors)
        {
            // Other array lengths, such as 3, leave the text unchanged.
            if (colors.Length == 1)
            {
                // 单一颜色
                textMeshPro.enableVertexGradient = false;
                textMeshPro.color = colors[0];
            }
            else if (colors.Length == 2)
            {
                // Two colors make a vertical gradient, with the first on the top corners and the
                // second on the bottom corners.
                textMeshPro.enableVertexGradient = true;
                VertexGradient vertexGradient = new VertexGradient();
                vertexGradient.topLeft = colors[0];
                vertexGradient.topRight = colors[0];
                vertexGradient.bottomLeft = colors[1];
                vertexGradient.bottomRight = colors[1];

                textMeshPro.colorGradient = vertexGradient;
                textMeshPro.color = Color.white;
            }
            else if (colors.Length == 4)
            {
                // Four colors fill the corners in top-left, top-right, bottom-left, bottom-right
                // order.
                textMeshPro.enableVertexGradient = true;
                VertexGradient vertexGradient = new VertexGradient();
                vertexGradient.topLeft = colors[0];
                vertexGradient.topRight = colors[1];
                vertexGradient.bottomLeft = colors[2];
                vertexGradient.bottomRight = colors[3];

                textMeshPro.colorGradient = vertexGradient;
                textMeshPro.color = Color.white;
            }
        }


        /// <summary>
        /// 设置角色血条
        /// </summary>
        /// <param name="curHp"></param>
        /// <param name="maxHp"></param>
        protected virtual void OnUpdateBlood(int curHp, int maxHp, bool immediately) { }

        /// <summary>
        /// 属性刷新
        /// </summary>
        protected virtual void OnTitleChanged(string title, string guildName, int nameColor, string guildIcon, int realmLevel, int guildPost) { }
    }
}
