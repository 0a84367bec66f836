/*
 * Level component that subscribes to the asset-bundle, scene-end and frame-init events in Start
 * and unsubscribes the same method groups in OnDestroy. When a scene finishes loading, it starts a
 * coroutine that waits one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
  public class LevelMaMono : MaMono<LevelMaMono>
  {
    public Transform playerCreatePos;
    public Transform bossCreatePos;

    protected void Start()
    {
      EventMa.Register(ABLoadCompleteArgs.EventId, OnLoadSceneAB);
      EventMa.Register(EndLoadEndSceneArgs.EventId, OnLoadSceneEnd);
      EventMa.Register(TorroNiaInitArgs.EventId, OnInitFrame);
      isInit = true;
    }
    public void OnInitFrame()
    {

    }
    public void OnLoadSceneAB()
    {

    }

    public void OnLoadSceneEnd()
    {
      StartCoroutine(StartCreateEntity());
    }

    public IEnumerator StartCreateEntity()
    {
     yield return new WaitForSeconds(1);
      

    }


    public GameObject InstanceObj(GameObject go)
    {
      GameObject result = Instantiate(go);
      // Passing false keeps the clone's local position, rotation and scale relative to the new
      // parent.
      result.transform.SetParent(SingletonMono<GameFrameWorkMa>.I.entity, false);
      return result;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      // Method groups on the same instance and method compare equal, so these calls remove exactly
      // what Start added.
      EventMa.Unregister(ABLoadCompleteArgs.EventId, OnLoadSceneAB);
      EventMa.Unregister(EndLoadEndSceneArgs.EventId, OnLoadSceneEnd);
      EventMa.Unregister(TorroNiaInitArgs.EventId, OnInitFrame);
    }
  }
}
