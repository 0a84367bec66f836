/*
 * Marks the game main singleton initialized in Start, then fires the GameInitArgs event.
 */
using UnityEngine;

namespace TorroNia
{
  /// <summary>
  /// 游戏主体逻辑
  /// </summary>
  public class GameMain : MaMono<GameMain>
  {
    protected GameMain()
    {
    }

    protected void Start()
    {
      isInit = true;
      EventMa.Notify(GameInitArgs.EventId);
    }
  }
}
