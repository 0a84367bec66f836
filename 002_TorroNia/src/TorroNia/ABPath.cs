/*
 * Builds the Windows asset bundle folder path from Unity's data folder.
 */
using UnityEngine;

namespace TorroNia
{
    public class ABPath
    {
        public static string windowsPath = Application.dataPath + "/../Assetbundles/StandaloneWindows/";
        public static string GetPath()
        {
            return windowsPath;
        }
    }
}
