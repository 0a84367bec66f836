using UnityEngine;

namespace TorroNia
{
    public class InitTorroNia
    {
        [RuntimeInitializeOnLoadMethod]
        /// <summary>
        /// 项目初始化时间，在场景加载之前
        /// </summary>
        /// <returns></returns>
        public static void InitTorroNiaAsset()
        {
            TextAsset asset = Resources.Load<TextAsset>("TorroNiaAsset");
            // If TorroNiaAsset is missing from Resources, nothing is read.
            if (null == asset)
            {
                return;
            }
            // Splits on '\n' only, so lines from files with CRLF endings keep a trailing '\r'.
            string[] textAry = asset.text.Split('\n');

            string path = StringTool.LineByKeyPair("UIDefineClass", textAry, '=');

            Debug.Log("InitTorroNiaAsset");
        }
    }
}
