using TorroNia;
using UnityEngine;

namespace TorroNia.Example
{
    /// <summary>
    /// The game's own framework: once every Ma is ready it sets up the UI root, the pop texts and
    /// the framework's system components.
    /// </summary>
    public class ExampleFrameWork : GameFrameWorkMa
    {
        protected override void OnTorroNiaInit()
        {
            // The UI root is a screen-sized canvas, so pop texts can read its size.
            var uiRoot = new GameObject("UI");
            uiRoot.AddComponent<Canvas>();
            uiRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
            uiRoot.transform.SetParent(main);
            UIMa.Init(uiRoot);
            UIPop.Init();
            AddPLMa();
            Debug.Log("OnTorroNiaInit: effect=" + effect.name + ", entity=" + entity.name + ", main=" + main.name);
        }
    }
}
