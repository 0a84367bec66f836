/*
 * Plays a flipbook on a UI Image, showing the next sprite in mSpriteAry each time mTimer seconds
 * of Time.time pass. When the sequence wraps, options can stop playback, hide the object, or hide
 * it after a set number of loops. Play, StopPlay and Reset control the state from outside.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class UImageAnimation : MonoBehaviour
    {
        public UnityEngine.UI.Image mSR;
        public float mTimer;
        public Sprite[] mSpriteAry;

        int mIndex;
        float mStarTimer;
        bool mIsPlay;
        public bool mPlayOne;
        public bool mPlayOneInactive;
        public bool mStartPlay = true;
        public int mPlayCount = -1;
        int mPlayCountSign;

        // Use this for initialization
        void Start()
        {
            // Falls back to the Image on the same object.
            if (mSR == null)
                mSR = GetComponent<UnityEngine.UI.Image>();

            if (mStartPlay)
                Play();
        }

        // Update is called once per frame
        void Update()
        {
            if (mIsPlay)
            {
                if (mSpriteAry.Length == 0)
                    return;

                if (mSR == null)
                    return;

                // mStarTimer holds the time of the next frame. At most one frame advances per
                // Update, so an interval shorter than the frame time runs at the frame rate.
                if (mStarTimer <= Time.time)
                {
                    SetTime();
                    // Play sets no sprite right away, so the first change shows index 1. With 4
                    // sprites and mTimer 0.1, sprites 1, 2 and 3 appear at 0.1, 0.2 and 0.3 s, and
                    // the sequence wraps to 0 at 0.4 s.
                    ++mIndex;
                    if (mIndex >= mSpriteAry.Length)
                    {
                        mIndex = 0;
                        if (mPlayOne)
                        {
                            // Playback stops, but the sprite assignment below still runs, so the
                            // image rests on the first frame.
                            mIsPlay = false;
                        }

                        if (mPlayOneInactive)
                        {
                            // Deactivating the object also stops further Update calls. Play does
                            // not reactivate it.
                            gameObject.SetActive(false);
                            mIsPlay = false;
                        }

                        // mPlayCount 0 or below loops forever. Each wrap is counted first, so with
                        // mPlayCount 2 the object is hidden on the second wrap.
                        ++mPlayCountSign;
                        if (mPlayCount > 0)
                        {
                            if (mPlayCountSign >= mPlayCount)
                            {
                                gameObject.SetActive(false);
                                mIsPlay = false;
                                // The loop count is cleared, so a later Play counts its loops from
                                // zero again.
                                mPlayCountSign = 0;
                            }
                        }
                    }

                    mSR.sprite = mSpriteAry[mIndex];
                }
            }
        }

        void SetTime()
        {
            mStarTimer = Time.time + mTimer;
        }

        public void Play()
        {
            // Re-enables the component in case it was disabled, but does not reactivate a hidden
            // GameObject.
            enabled = true;
            mIsPlay = true;
            SetTime();
        }

        public void StopPlay()
        {
            mIsPlay = false;
        }

        /// <summary>
        /// Unity also calls a method named Reset when the component is added or reset in the
        /// editor. It stops playback and rewinds the counters, but leaves the current sprite on
        /// screen.
        /// </summary>
        public void Reset()
        {
            mPlayCountSign = 0;
            mIndex = 0;
            mIsPlay = false;
        }
    }
}
