/*
 * Base for component singletons with the same IsInit, Init and Release shape. Awake runs the
 * singleton setup and then marks the instance initialized, while Init here does nothing.
 */
using UnityEngine;

namespace TorroNia
{
  public abstract class MaMono<T> : SingletonMono<T>, IMa where T : class
  {

    protected bool isInit = false;
    public bool IsInit
    {
      get
      {
        return isInit;
      }
    }

    public virtual void Release()
    {

    }

    public virtual void Init()
    {

    }

    protected new virtual void Awake()
    {
      base.Awake();
      isInit = true;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
    }


  }
}
