/*
 * Three name colors that HUDBase.InstallBaseHUD picks by index; all three are black.
 */
using UnityEngine;
namespace TorroNia
{
    public static class HUDDefine
    {
        public static Color COLOR_HUDNAME00 = Color.black;
        public static Color COLOR_HUDNAME01 = Color.black;
        public static Color COLOR_HUDNAME02 = Color.black;
    }
}
