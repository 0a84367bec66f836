/*
 * Holds a shared random generator, a camera-shake coroutine and two empty profiling hooks. The
 * compiler keeps calls to the hooks only in builds that define PL_Debug or UNITY_EDITOR.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System;

namespace TorroNia
{
    public class UnityTool
    {
        public static System.Random mRandom = new System.Random();

        private static bool mCancelShake = false;

        /// <summary>
        /// 摇晃镜头
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="shakeStrength"></param>
        /// <param name="rate"></param>
        /// <param name="shakeTime"></param>
        /// <returns></returns>
        public static IEnumerator ShakeCamera(Transform transform, float shakeStrength = 0.1f, float rate = 8, float shakeTime = 0.3f)
        {
            float t = 0;

            // t runs from 0 to 1 over shakeTime seconds, so the 0.3 default finishes after about
            // 0.3 s.
            float speed = 1 / shakeTime;

            Vector3 orgPosition = transform.localPosition;

            while (t < 1 && mCancelShake == false)
            {
                t += Time.deltaTime * speed;

                // The offset circles at rate radians per unit of t while its radius shrinks
                // linearly from shakeStrength to 0. A rate of 8 gives about 1.3 turns.
                transform.localPosition = orgPosition + new Vector3(Mathf.Sin(rate * t), Mathf.Cos(rate * t), 0) * Mathf.Lerp(shakeStrength, 0, t);

                yield return null;
            }

            // The flag is cleared and the start position is restored so the next shake begins from
            // the same place.
            mCancelShake = false;

            transform.localPosition = orgPosition;
        }

        [Conditional("PL_Debug")]
        [Conditional("UNITY_EDITOR")]
        public static void BeginSample(string s)
        {
        }

        [Conditional("PL_Debug")]
        [Conditional("UNITY_EDITOR")]
        public static void EndSample()
        {
        }
    }
}
