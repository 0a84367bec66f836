/*
 * Wraps Unity logging and reports errors over HTTP. At load, Init hooks
 * Application.logMessageReceived, so every Error-level log reaches SendError. SendError builds a
 * call stack if none was given and drops any message-and-stack pair already reported this session.
 * It posts the rest as JSON to url, when url is set. The same hook appends log, error or warning
 * text to mLogList when the matching record flag is on. Calls to the sample and timer methods are
 * kept only when PL_Debug or UNITY_EDITOR is defined.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TorroNia;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Profiling;

namespace TorroNia
{
    /// <summary>
    /// 数据报告
    /// </summary>
    [Serializable]
    public class DebugDataEx
    {
        /// <summary>
        /// SendError fills only devices, context and stackTrace; it does not set account or
        /// playerName.
        /// </summary>
        public string account;
        public string playerName;
        public string devices;
        public string context;
        public string stackTrace;
    }

    /// <summary>
    /// unity日志相关输出
    /// </summary>
    public static class PLDebug
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Init()
        {
            // isInit stops a second run. Removing the handler before adding it also keeps it from
            // being registered twice.
            if (isInit)
            {
                return;
            }
            isInit = true;
            // Reporting is switched on only here, so nothing is sent before Init runs.
            mIsSendServer = true;
            errorRepetion.Clear();
            Application.logMessageReceived -= OnLogError;
            Application.logMessageReceived += OnLogError;
        }

        [RuntimeInitializeOnLoadMethod]
        static void HookDebug()
        {
        }

        public static void Log(object s)
        {
            Debug.Log(s);
        }

        public static void LogError(object s)
        {
            Debug.LogError(s);
        }

        public static void LogWarning(object s)
        {
            Debug.LogWarning(s);
        }

        private static float mTimer;
        private static string mTimerStr;
        private static bool mIsSendServer;
        public static string url;
        public static bool recordLog = false;
        public static bool recordError = false;
        public static bool recordWarning = false;
        public static List<string> mLogList = new List<string>();
        static List<int> errorRepetion = new List<int>();
        private static bool isInit = false;

        public static void SendError(string condition, string stackTrace)
        {
            if (mIsSendServer)
            {
                if (string.IsNullOrEmpty(stackTrace))
                {
                    var sb = new StringBuilder();
                    // When no stack was supplied, one is built from the current managed call
                    // stack. It includes SendError's own frames and the logging frames that led to
                    // it.
                    var sft = new System.Diagnostics.StackTrace();
                    var frames = sft.GetFrames();
                    for (int i = 0; i < frames.Length; ++i)
                    {
                        var mb = frames[i].GetMethod();
                        var line = string.Format("[CALL STACK][{0}]: {1}.{2}", i, mb.DeclaringType.FullName, mb.Name);
                        sb.AppendLine(line);
                    }
                    stackTrace = sb.ToString();
                }

                // Duplicates are keyed on the hash of message and stack, so only a repeated report is skipped.
                int hash = (condition + stackTrace).GetHashCode();
                // The list only grows, so each distinct report is sent at most once per session. A
                // different error whose hash happens to match is also skipped.
                foreach (var item in errorRepetion)
                {
                    if (item == hash)
                    {
                        return;
                    }
                }
                DebugDataEx ddx = new DebugDataEx();
                ddx.stackTrace = stackTrace;
                ddx.context = condition;
                ddx.devices = SystemInfo.deviceName;

                // The hash is recorded before sending, so a report that is dropped or fails is not
                // retried.
                errorRepetion.Add(hash);

                SendHttp(JsonUtility.ToJson(ddx));
            }

        }

        static void SendHttp(string json)
        {
            // With an empty url the report is dropped. Its hash is already recorded, so it is not
            // sent even if url is set later.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            UnityWebRequest http = new UnityWebRequest(url, "POST");

            byte[] ss = Encoding.UTF8.GetBytes(json);
            http.uploadHandler = new UploadHandlerRaw(ss);
            http.downloadHandler = new DownloadHandlerBuffer();
            http.SetRequestHeader("Content-Type", "application/json");
            // The request is started and not awaited, and nothing here reads its response.
            http.SendWebRequest();
        }

        public static void OnLogError(string condition, string stackTrace, LogType type)
        {
            // Only LogType.Error is reported; Exception and Assert logs are not sent.
            if (type == LogType.Error)
            {
                SendError(condition, stackTrace);
            }

            if (recordLog && type == LogType.Log)
            {
                // Message and stack are joined with no separator.
                mLogList.Add(condition + stackTrace);
            }
            if (recordError && type == LogType.Error)
            {
                mLogList.Add(condition + stackTrace);
            }
            if (recordWarning && type == LogType.Warning)
            {
                mLogList.Add(condition + stackTrace);
            }
        }

        [System.Diagnostics.Conditional("PL_Debug"), System.Diagnostics.Conditional("UNITY_EDITOR")]
        public static void BeginSample(string s)
        {
            if (Profiler.enabled == false)
                return;

        }

        [System.Diagnostics.Conditional("PL_Debug"), System.Diagnostics.Conditional("UNITY_EDITOR")]
        public static void EndSample()
        {
            if (Profiler.enabled == false)
                return;

        }

        [System.Diagnostics.Conditional("PL_Debug"), System.Diagnostics.Conditional("UNITY_EDITOR")]
        public static void BeginTimer(string s)
        {
            // Only one timer runs at a time; a nested BeginTimer overwrites the label and the
            // start time.
            mTimerStr = s;
            mTimer = Time.realtimeSinceStartup;
        }

        [System.Diagnostics.Conditional("PL_Debug"), System.Diagnostics.Conditional("UNITY_EDITOR")]
        public static void EndTimer()
        {
            // Example: started at 10.0 and ended at 10.25, this logs the label followed by 消耗时间:
            // 0.25.
            Log(string.Format("{0}消耗时间: {1}", mTimerStr, Time.realtimeSinceStartup - mTimer));


        }
    }
}
