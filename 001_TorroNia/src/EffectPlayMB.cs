/*
 * Plays a particle and animator effect as one unit and reports when it is done. Awake collects
 * every ParticleSystem, Animator and Renderer in the children, estimates playMaxTime from their
 * settings, and applies layerName as the sorting layer. AllPlay starts the particles, enables the
 * animators, resets playTime and raises OnPlayStart. AllStop stops them and raises OnPlayPause.
 * While playing, each FixedUpdate adds the fixed step to playTime and reports it through
 * OnPlayTime. When playTime reaches playMaxTime, OnPlayComplete fires and playing ends.
 */
using System;
using UnityEngine;

namespace TorroNia
{
    public class EffectPlayMB : MonoBehaviour
    {
        ParticleSystem[] systemList;
        Animator[] animatorList;
        public event System.Action OnPlayComplete;
        public event System.Action OnPlayStart;
        public event System.Action OnPlayPause;
        public event System.Action<float> OnPlayTime;

        private Renderer[] mRendererList;
        [SortingLayer]
        public string layerName;
        public float playTime;
        public float playMaxTime;
        private bool isPlay;

        void Awake()
        {
            systemList = GetComponentsInChildren<ParticleSystem>();
            animatorList = GetComponentsInChildren<Animator>();
            // This must follow the two lookups above, because the estimate reads both arrays.
            // playMaxTime only grows, so a value already set on the field acts as a minimum.
            CalMaxPlayTime();

            mRendererList = GetComponentsInChildren<Renderer>();
            // mRendererList is filled only here, so SetSortingLayer and SetLayer need Awake to
            // have run first.
            SetSortingLayer(layerName);
        }

        public void SetSortingLayer(string layerName)
        {
            foreach (var item in mRendererList)
            {
                item.sortingLayerName = layerName;
            }
        }
        public void SetLayer(int layer)
        {
            foreach (var item in mRendererList)
            {
                // This sets the sorting layer by its unique ID rather than by name; it is not the
                // GameObject layer.
                item.sortingLayerID = (layer);
            }
        }

        public void AllPlay()
        {
            foreach (var item in systemList)
            {
                item.Play();
            }

            foreach (var item in animatorList)
            {
                item.enabled = true;
            }
            // Resetting playTime restarts the completion countdown, even when the effect was
            // already playing.
            playTime = 0;
            isPlay = true;
            if (OnPlayStart != null)
                OnPlayStart();
        }

        public void AllStop()
        {
            foreach (var item in systemList)
            {
                item.Stop();
            }

            foreach (var item in animatorList)
            {
                item.enabled = false;
            }
            playTime = 0;
            isPlay = false;

            if (OnPlayPause != null)
                OnPlayPause();
        }

        public void IsLoop(bool loop)
        {
            foreach (var item in systemList)
            {
                var main = item.main;
                // main is a module struct, but in Unity assigning through it still writes to the
                // particle system.
                main.loop = (loop);
            }
        }

        protected void FixedUpdate()
        {
            // Completion is judged by elapsed time only.
            CheckCompleteByTime();
        }

        /// <summary>
        /// 不准确
        /// </summary>
        void CheckCompleteByStop()
        {
            // Completion fires when every particle system reports stopped. With no particle
            // systems, f stays true and completion fires on the first step.
            if (isPlay)
            {
                playTime += Time.fixedDeltaTime;
                bool f = true;

                for (int i = 0; i < systemList.Length; i++)
                {
                    if (!systemList[i].isStopped)
                    {
                        f = false;
                        break;
                    }
                }

                if (f)
                {
                    if (OnPlayComplete != null)
                        OnPlayComplete();
                    isPlay = false;
                }

                if (OnPlayTime != null)
                    OnPlayTime(playTime);
            }
            
        }

        void CheckCompleteByTime()
        {
            if (isPlay)
            {
                playTime += Time.fixedDeltaTime;

                // Example: with playMaxTime 3 and fixedDeltaTime 0.02, completion comes after
                // about 150 steps. OnPlayTime still fires on that step, after OnPlayComplete.
                if (playTime >= playMaxTime)
                {
                    if (OnPlayComplete != null)
                        OnPlayComplete();
                    isPlay = false;
                }

                if (OnPlayTime != null)
                    OnPlayTime(playTime);
            }

        }

        private void CalMaxPlayTime()
        {
            foreach (var item in systemList)
            {
                // Only systems with emission enabled count toward the estimate. Each estimate
                // includes one extra second as a margin.
                if (item.emission.enabled)//排除了结束特效在0时刻会自动加载
                {//排除非人工调节的文件
                    //1秒为冗余时间 特效状态判断存在误差
                    if (item.emission.rateOverTimeMultiplier <= 0)
                    {
                        // A system with no continuous emission lasts start delay plus lifetime
                        // plus 1. For example, delay 0.5 and lifetime 2 give 3.5.
                        playMaxTime = Mathf.Max(playMaxTime, item.main.startDelayMultiplier + item.main.startLifetimeMultiplier + 1);
                    }
                    else
                    {
                        // A continuously emitting system uses the longer of duration and lifetime.
                        // For example, delay 0, duration 5 and lifetime 2 give 6.
                        playMaxTime = Mathf.Max(playMaxTime, item.main.startDelayMultiplier + Mathf.Max(item.main.duration, item.main.startLifetimeMultiplier) + 1);
                    }

                }
            }

            foreach (var item in animatorList)
            {
                var s = item.runtimeAnimatorController;
                if (s == null)
                {
                    continue;
                }
                foreach (var item1 in s.animationClips)
                {
                    // Animator clip lengths are used without the extra second. playMaxTime ends as
                    // the largest of all the estimates.
                    playMaxTime = playMaxTime > item1.length ? playMaxTime : item1.length;
                }
            }

        }
    }
}
