/*
 * Drives a legacy Animation component found on this object or a child. It plays clips by name with
 * a given wrap mode and speed, either right away with a cross-fade or queued, and resolves enum
 * values to clips through AnimationContainer. A coroutine fires a one-shot callback after a given
 * time and a completion callback once playback stops. If an Animator sits on the same object,
 * initialization returns early and _animComponent stays null, so every play method logs an error
 * and returns null. _animState holds the last state started by PlayAnimation, and its name is what
 * both callbacks receive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public class AnimationProperties : MonoBehaviour
    {
        #region End
        public float _entitySpeed = 1.0f;
        /// <summary>
        /// Called by SyncAnimationEnd with the state name once no clip is playing any more.
        /// </summary>
        public System.Action<string> _callback;
        /// <summary>
        /// Called once with the state name after the delay passed to SetEventAnimationKey, then
        /// cleared to null so it cannot fire again.
        /// </summary>
        public System.Action<string> _callbackOnce;
        #endregion

        protected Animation _animComponent;
        protected Animator _animator;
        public AnimationState _animState;

        public string _curName = "";
        public bool _curLoop = true;

        void Start()
        {
            InitAnimation();
        }

        public void InitAnimation()
        {
            _animator = this.gameObject.GetComponent<Animator>();
            // An Animator takes priority, so the Animation lookup below is skipped entirely.
            if (_animator != null)
                return;

            _animComponent = gameObject.GetComponent<Animation>();
            if (_animComponent == null)
            {
                // Checked only after the object itself has none, so a child's Animation is used
                // only as a fallback.
                _animComponent = gameObject.GetComponentInChildren<Animation>();
            }
            if (_animComponent == null)
            {
                PLDebug.LogError("[Error] Cant find animation component");
            }
            else
            {
                if (_animComponent.GetClipCount() < 1)
                {
                    PLDebug.LogWarning("[Warning] Cant fine animationClip");
                }
            }

            if (_animComponent != null)
            {
                // Stops evaluating the animation while its renderers are not visible. Play() then
                // starts the component's default clip.
                _animComponent.cullingType = AnimationCullingType.BasedOnRenderers;
                _animComponent.Play();
            }
        }


        public AnimationState PlayAnimation(string animName, WrapMode wrapMode, float speed)
        {
            if (_animComponent == null)
            {
                PLDebug.LogError("[Error] PlayAnimation: animComponent is null");
                return null;
            }

            // The indexer returns null when no clip has this name, which is caught below.
            AnimationState state = _animComponent[animName];
            if (state == null)
            {
                PLDebug.LogError("[Error] can't find the animation by name: " + animName);
                return null;
            }

            state.wrapMode = wrapMode;
            state.speed = speed;
            // _animState changes only when the clip exists, so a failed call leaves the earlier
            // state in place for the callbacks.
            _animComponent.CrossFade(animName);
            _animState = state;

            return _animState;
        }

        public AnimationState PlayQueuedAnimation(string animName, WrapMode wrapMode, float speed)
        {
            if (_animComponent == null)
            {
                PLDebug.LogError("[Error] PlayQueuedAnimation: animComponent is null");
                return null;
            }

            AnimationState state = _animComponent[animName];
            if (state == null)
            {
                PLDebug.LogError("[Error] can't find the animation by name: " + animName);
                return null;
            }

            state.wrapMode = wrapMode;
            state.speed = speed;
            // _animState is not updated here, so callbacks keep reporting the name from the last
            // PlayAnimation call.
            return _animComponent.PlayQueued(animName);
        }

        public AnimationState GetAnimState(EAnimEnum animEnum)
        {
            string animName = AnimationContainer.GetAnimName(animEnum);
            // An empty name means the enum value has no entry in the AnimationContainer table.
            if (string.IsNullOrEmpty(animName))
            {
                PLDebug.LogError("[Error]: Can NOT Find Animation [" + animEnum + "]");
                return null;
            }

            if (_animComponent == null)
            {
                PLDebug.LogError("[Error]: animComponent is null ");
                return null;
            }

            AnimationState state = _animComponent[animName];
            if (state == null)
            {
                PLDebug.LogError("[Error]: invalid animation name " + animName);
                return null;
            }

            return state;
        }

        public void SetEventAnimationKey(AnimationState state, float time)
        {
            // Cancels any earlier timer on this component and resets the shared counter, so only
            // one wait runs at a time.
            StopAllCoroutines();
            timeCount = 0;
            StartCoroutine(SyncAnimationEnd(time));
        }

        public void OnEventAnimationKey(AnimationEvent animEvent)
        {
        }

        float timeCount = 0;
        /// <summary>
        /// Runs once per frame while any clip plays. The counter advances only while _callbackOnce
        /// is set, and fires it once the total exceeds time; at 60 fps, time 0.5 fires on roughly
        /// the 31st frame. The loop exits once isPlaying turns false, so a clip set to loop keeps
        /// it going and _callback is never reached.
        /// </summary>
        IEnumerator SyncAnimationEnd(float time)
        {
            while (_animComponent.isPlaying)
            {
                if (_callbackOnce != null)
                {
                    timeCount += Time.deltaTime;
                    if (timeCount > time)
                    {
                        timeCount = 0;
                        _callbackOnce(_animState.name);
                        _callbackOnce = null;
                    }
                }

                yield return null;
            }

            // Runs once after playback ends, and only if this coroutine was not stopped by a newer
            // SetEventAnimationKey call.
            if (_callback != null)
            {
                _callback(_animState.name);
            }
        }
    }
}
