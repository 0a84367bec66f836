/*
 * Log output that sends each line to Unity's Debug.Log.
 */
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 日志输出方式之一
    /// 将日志内容输出到Unity的Debug.Log中
    /// </summary>
    public class UnityPrintLog : PrintLog
    {
        public void WriteLine(string text)
        {
            // Logged at info level.
            Debug.Log(text);
        }
    }
}
