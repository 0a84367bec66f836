using UnityEngine;
using UnityEngine.UI;
namespace TorroNia
{
    /// <summary>
    /// Gives a shared pop-up handler, created on first use.
    /// </summary>
    public sealed class IPopUpBoxMa
    {
        private static IDebugPop mI;
        public static IDebugPop I
        {
            get
            {
                if (mI == null)
                {
                    // Falls back to PopUpBox when no handler has been set.
                    mI = new PopUpBox();
                }
                return mI;
            }
        }

        /// <summary>
        /// Private, so only this class can replace the handler.
        /// </summary>
        private static void SetIPopUpBox(IDebugPop i)
        {
            mI = i;
        }

    }

}
