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
            UIMa.Init(null);
            UIPop.Init();
            AddPLMa();
            Debug.Log("OnTorroNiaInit: effect=" + effect.name + ", entity=" + entity.name + ", main=" + main.name);
        }
    }
}
