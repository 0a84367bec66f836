/*
 * Shows pop-up text in two ways. ShowPop and ShowBulletPop publish a UIPopTextArgs event through
 * EventMa to whatever handles that event id, with the second setting isBulletPop. SystemPop
 * instead builds a Text object itself under a Canvas found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class UIPopTool
    {
        public static void ShowPop(string text)
        {
            EventMa.Notify<UIPopTextArgs>(UIPopTextArgs.EventId, new UIPopTextArgs() { text = text });
        }

        public static void ShowBulletPop(string text)
        {
            EventMa.Notify<UIPopTextArgs>(UIPopTextArgs.EventId, new UIPopTextArgs() { text = text, isBulletPop = true });
        }

        public static void SystemPop(string text)
        {

            // FindObjectOfType returns an active Canvas; if the scene has none, canBase is null
            // and the SetParent call below throws.
            var canBase = Object.FindObjectOfType<Canvas>();

            GameObject go = new GameObject();
            var txt = go.AddComponent<Text>();
            txt.text = text;
            go.transform.SetParent(canBase.transform);
            var uiRect = go.GetComponent<RectTransform>();
            go.AddComponent<USystemPop>();
            uiRect.anchoredPosition = Vector3.zero;

            Font ArialFont = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
            txt.font = ArialFont;
            txt.fontSize = 50;

            uiRect.sizeDelta = new Vector2(600, 600);
            //通过.color（颜色）来改变文字颜色
            txt.alignment = TextAnchor.MiddleCenter;
            txt.color = Color.black;
            txt.name = "POP";


        }

    }
}
