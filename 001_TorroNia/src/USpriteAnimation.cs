/*
 * Plays an endlessly looping flipbook on a SpriteRenderer. It advances one sprite from mSpriteAry
 * each time mTimer seconds of Time.time pass and wraps to the first sprite until StopPlay is
 * called. It has none of the stop, hide or loop-count options of UImageAnimation.
 */
using UnityEngine;

namespace TorroNia
{
    public class USpriteAnimation : MonoBehaviour
    {
        public bool mStartPlay = true;
        public SpriteRenderer mSR;
        public float mTimer;
        public Sprite[] mSpriteAry;

        int mIndex;
        float mStarTimer;
        bool mIsPlay;

        // Use this for initialization
        void Start()
        {
            // Falls back to the SpriteRenderer on the same object.
            if (mSR == null)
                mSR = GetComponent<SpriteRenderer>();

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

                // Advances at most one sprite per Update, whatever the interval.
                if (mStarTimer <= Time.time)
                {
                    SetTime();
                    // The first change shows index 1, so index 0 appears only after a wrap. With 3
                    // sprites and mTimer 0.2, indexes 1, 2 and 0 appear at 0.2, 0.4 and 0.6 s.
                    ++mIndex;
                    if (mIndex >= mSpriteAry.Length)
                    {
                        mIndex = 0;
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
            // mIndex is never reset, so Play after StopPlay resumes from the current sprite.
            mIsPlay = true;
            SetTime();
        }

        public void StopPlay()
        {
            mIsPlay = false;
        }
    }
}
