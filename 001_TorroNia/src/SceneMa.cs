/*
 * Singleton that loads scenes and maps scene names to level numbers. LoadScene is a coroutine that
 * fires StartLoadSceneArgs, then fires EndLoadEndSceneArgs either at once when the scene is
 * already active or after the async load finishes. GetLevel and GetSceneName are inverse lookups
 * over six names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorroNia
{
  /// <summary>
  /// 场景管理类
  /// </summary>
  public sealed class SceneMa : Singleton<SceneMa>
  {
    private SceneMa()
    {
    }

    public IEnumerator LoadScene(string scene)
    {
      Scene s = SceneManager.GetActiveScene();
      EventMa.Notify(StartLoadSceneArgs.EventId);
      // Asking for the active scene does not reload it, but listeners still get the end event.
      if (s.name.Equals(scene))
        EventMa.Notify(EndLoadEndSceneArgs.EventId);
      else
      {
        AsyncOperation async = SceneManager.LoadSceneAsync(scene);
        async.allowSceneActivation = true;
        yield return async;
        EventMa.Notify(EndLoadEndSceneArgs.EventId);
      }

    }

    public int GetCurLevel()
    {
      Scene s = SceneManager.GetActiveScene();
      return GetLevel(s.name);
    }

    public int GetLevel(string sceneName)
    {
      switch (sceneName)
      {
        case "scenes_01":
          return 0;
        case "scenes_02":
          return 1;
        case "scenes_03":
          return 2;
        case "scenes_04":
          return 3;
        case "scenes_05":
          return 4;
        case "System":
          return 5;
      }
      // Unknown names log an error and fall back to 0, the same value as scenes_01.
      Debug.LogError("传入场景等级错误");
      return 0;
    }

    public string GetSceneName(int lv)
    {
      switch (lv)
      {
        case 0:
          return "scenes_01";
        case 1:
          return "scenes_02";
        case 2:
          return "scenes_03";
        case 3:
          return "scenes_04";
        case 4:
          return "scenes_05";
        case 5:
          return "System";
      }
      Debug.LogError("传入场景错误");
      return string.Empty;
    }

    public static bool HasScene(string levelName)
    {
      // Only scenes currently loaded are checked, by name.
      for (int i = 0; i < SceneManager.sceneCount; i++)
      {
        if (SceneManager.GetSceneAt(i).name == levelName)
        {
          return true;
        }
      }

      return false;
    }

  }
}
