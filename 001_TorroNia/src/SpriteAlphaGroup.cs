/*
 * Tints every sprite renderer in mGroup with a timed color fade. When started, mTimer counts down
 * to zero, and each frame the color is blended between the end and start colors by the remaining
 * time. It then restores the timer and leaves the end color. Start copies the colors and duration,
 * so later inspector edits to them do not change playback.
 */
using UnityEngine;

namespace TorroNia
{
    public class SpriteAlphaGroup : MonoBehaviour
    {
        public SpriteRenderer[] mGroup;
        public Color mStartColor = Color.white;
        public Color mEndColor = Color.red;
        public float mTimer;

        float mLerpTime = 0f;
        bool mIsPlayerAnima = false;
        Color mAC;
        Color mEC;

        [SerializeField]
        public bool mIsTestPlayerAnima = false;

        // Use this for initialization
        void Start()
        {
            mAC = mStartColor;
            mEC = mEndColor;
            mLerpTime = mTimer;
        }

        private void Update()
        {
            if (mIsPlayerAnima)
            {
                mTimer -= Time.deltaTime;
                // Because mTimer falls from mLerpTime to 0, v falls from 1 to 0, and the color
                // moves from mAC to mEC. For example, with a 2 s duration, after 0.5 s v is 0.75,
                // giving a color three quarters of the way toward the start color.
                var v = Mathf.PingPong(mTimer, mLerpTime) / mLerpTime;
                var c = Color.Lerp(mEC, mAC, v);
                SetColor(c);
                if (mTimer <= 0)
                {
                    mIsPlayerAnima = false;
                    // Restored for the next play.
                    mTimer = mLerpTime;
                    SetColor(mEC);
                }
            }

            // An inspector toggle that starts one play on the next frame and then switches itself
            // off.
            if (mIsTestPlayerAnima)
            {
                StartPlay();
                mIsTestPlayerAnima = false;
            }
        }

        public void StartPlay()
        {
            mIsPlayerAnima = true;
        }

        public void SetColor(Color color)
        {
            // A group that was never assigned is ignored.
            if (mGroup == null)
                return;

            for (int i = 0; i < mGroup.Length; i++)
            {
                mGroup[i].color = color;
            }
        }
    }

}
