/*
 * Receives collision notifications as one untyped argument array and unpacks it into source and
 * destination crash types, the two GameObjects and a player type.
 */
using JetBrains.Annotations;
using UnityEngine;
using TorroNia.PD;

namespace TorroNia
{
    /// <summary>
    /// 碰撞mb
    /// </summary>
    public sealed class CrashMa : Singleton<CrashMa>
    {
        private CrashMa()
        {
        }

        public void Init()
        {

        }

        public void Realse()
        {
        }

        /// <summary>
        /// 当2个对象碰撞时
        /// </summary>
        /// <param name="o">原碰撞类型，目的碰撞类型，原对象，目的对象，玩家类型</param>
        public void OnCrash(params object[] o)
        {
            // Arguments are read by position and cast directly, so callers must pass these five in
            // this order. A wrong type throws InvalidCastException, and too few arguments throw
            // IndexOutOfRangeException.
            ECrashType srcC = (ECrashType)o[0];
            ECrashType dstC = (ECrashType)o[1];
            GameObject srcGo = (GameObject)o[2];
            GameObject dstGo = (GameObject)o[3];
            EPlayerType eType = (EPlayerType)o[4];
        }

        public static void GetCrashParameter(ECrashType srcC, ECrashType dstC, GameObject srcGo, GameObject dstGo)
        {
        }
    }

    public class CrashData
    {
        public ECrashType[] CrashTypeAry { get; set; }
        public GameObject[] GoAry { get; set; }

    }
}
