using TorroNia;
using TorroNia.Example;
using UnityEngine;

/// <summary>
/// Plays Unity's part: runs the start-up methods, builds the start scene and runs frames until the
/// framework reports that it is initialised.
/// </summary>
public static class Program
{
    public static void Main()
    {
        bool initialised = false;
        EventMa.Register(GameInitArgs.EventId, () => Debug.Log("event: GameInitArgs"));
        EventMa.Register(TorroNiaInitArgs.EventId, () => { Debug.Log("event: TorroNiaInitArgs"); initialised = true; });

        UnityHost.RunStartupMethods(typeof(GameFrameWorkMa).Assembly);
        UnityHost.BuildScene("GameRoot", root =>
        {
            root.AddComponent<GameConfig>().loadType = TorroNia.PD.ELoadType.Resource;
            root.AddComponent<ExampleFrameWork>();
            root.AddComponent<GameMain>();
        });
        Debug.Log("load type: " + ResourcesMa.loadType);

        UnityHost.RunUntil(() => initialised, 600);
        Debug.Log(initialised ? "framework initialised at " + Time.time.ToString("0.00") + " s" : "framework not initialised");
    }
}
