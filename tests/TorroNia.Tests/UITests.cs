using System.Collections.Generic;
using System.Linq;
using TorroNia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TorroNia.Tests
{
    /// <summary>A screen that records what the managers hand it.</summary>
    public class RecordingUI : BaseUI
    {
        public bool initResult = true;
        public List<object> refreshed = new List<object>();
        public int closed;
        public override bool OnInit(object arg) => initResult;
        public override void OnRefreshUI(object arg) => refreshed.Add(arg);
        public override void OnCloseUI() => closed++;

        /// <summary>Provides a prefab with this screen under "UI/name" and registers it in UIMa.</summary>
        public static RecordingUI Provide(int id, string name, System.Action<RecordingUI> setup = null)
        {
            var prefab = UnityHost.Prefab(name);
            prefab.AddComponent<RectTransform>();
            var ui = prefab.AddComponent<RecordingUI>();
            setup?.Invoke(ui);
            UnityHost.Provide("UI/" + name, prefab);
            UIMa.AddUIInfo(id, "UI/" + name);
            return ui;
        }
    }

    public class UITests : WorldTest
    {
    }
}
