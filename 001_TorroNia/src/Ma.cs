/*
 * Base for plain singletons: an isInit flag that is read through IsInit and set by Init, with
 * overridable Init and Release.
 */
namespace TorroNia
{
  public abstract class Ma<T> : Singleton<T>, IMa where T : class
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
      isInit = true;
    }
  }
}
