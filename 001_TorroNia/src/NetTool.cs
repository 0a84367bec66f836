using UnityEngine;

namespace TorroNia
{
    public class NetTool
    {
        public static void Log(object message)
        {
            PLDebug.Log("LBNet - " + message);
        }

        public static void LogWarning(object message)
        {
#if SHOW_MESSAGE_NET
            Debug.LogWarning("LBNet - " + message);
#endif
        }

        public static void LogError(object message)
        {
            PLDebug.LogError("LBNet - " + message);
        }
    }
}
