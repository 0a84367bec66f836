/*
 * Shows a non-negative integer as a row of digit sprites, one digit per slot, on UI Images when
 * mNumberAry has entries or else on SpriteRenderers. Each digit character is mapped to an index
 * into mNumberSpAry, so that array is read in order from 0 to 9. OnEnable redraws the stored
 * mNumber, and mChangeValue is called with Target before each redraw. When mIsReversal is set, the
 * lowest digit goes into the last slot and digits fill backward, which right-aligns the number.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace TorroNia
{
    public class UINumberImg : MonoBehaviour
    {
        public int mNumber;
        public Sprite[] mNumberSpAry;
        public SpriteRenderer[] mSpAry;
        public Image[] mNumberAry;

        public bool mIsReversal = false; //是否倒立
        public bool mIsNumberFull = false;

        /// <summary>
        /// Added to a digit's character code to get its sprite index: '0' is 48, so '7' (55) gives
        /// index 7.
        /// </summary>
        public const int ascillOffect = -48;

        public GameObject Target = null;
        public Action<GameObject> mChangeValue;

        // Use this for initialization
        void Awake()
        {
        }

        public void OnEnable()
        {
            SetNumber(mNumber);
        }

        void Start()
        {
        }

        public void SetNumber(int number)
        {
            // Negative numbers are clamped to 0, so a minus sign never reaches the digit lookup.
            if (number <= 0)
                number = 0;

            mNumber = number;

            // Images win when both slot arrays are filled. If neither has entries, nothing is
            // redrawn and mChangeValue is not called.
            if (mNumberAry != null && mNumberAry.Length > 0)
            {
                SetNumberImage(number.ToString());
            }
            else if (mSpAry != null && mSpAry.Length > 0)
            {
                SetNumberSprite(number.ToString());
            }
        }

        void SetNumberImage(string number)
        {
            if (mChangeValue != null)
                mChangeValue(Target);

            if (mNumberSpAry == null || mNumberSpAry.Length <= 0)
                return;

            // Every slot is blanked first, so when the number gets shorter, the unused slots turn
            // transparent instead of keeping old digits.
            foreach (var item in mNumberAry)
            {
                item.sprite = null;
                item.color = Color.clear;
            }

            Sprite s = null;
            int n = 0;
            Image _sr = null;
            for (int i = 0; i < number.Length; i++)
            {
                // Without mIsNumberFull, digits beyond the slot count are dropped. With 3 slots,
                // 12345 shows 123 in normal order, while reversed order keeps the last three
                // digits, 345.
                if (i >= mNumberAry.Length && !mIsNumberFull)
                    break;

                // With 3 slots and the number 42 reversed, i=0 puts 2 in slot 2, i=1 puts 4 in
                // slot 1, and slot 0 stays clear.
                if (mIsReversal)
                {
                    n = Convert.ToInt32(number[number.Length - 1 - i]) + ascillOffect;
                    _sr = mNumberAry[mNumberAry.Length - 1 - i];
                }
                else
                {
                    n = Convert.ToInt32(number[i]) + ascillOffect;
                    _sr = mNumberAry[i];
                }

                s = mNumberSpAry[n];

                if (i >= mNumberAry.Length && mIsNumberFull)
                {
                    _sr.sprite = mNumberSpAry[0];
                    _sr.color = Color.white;
                }
                else
                {
                    _sr.sprite = s;
                    _sr.color = Color.white;
                }
            }
        }

        /// <summary>
        /// Uses the same digit mapping and slot layout as SetNumberImage, but draws onto
        /// SpriteRenderers.
        /// </summary>
        private void SetNumberSprite(string number)
        {
            if (mChangeValue != null)
                mChangeValue(Target);

            foreach (var item in mSpAry)
            {
                item.sprite = null;
                item.color = Color.clear;
            }

            Sprite s = null;
            int n = 0;
            SpriteRenderer _sr = null;
            for (int i = 0; i < number.Length; i++)
            {
                if (i >= mSpAry.Length && !mIsNumberFull)
                    break;

                if (mIsReversal)
                {
                    n = Convert.ToInt32(number[number.Length - 1 - i]) + ascillOffect;
                    _sr = mSpAry[mSpAry.Length - 1 - i];
                }
                else
                {
                    n = Convert.ToInt32(number[i]) + ascillOffect;
                    _sr = mSpAry[i];
                }

                s = mNumberSpAry[n];

                if (i >= mSpAry.Length && mIsNumberFull)
                {
                    _sr.sprite = mNumberSpAry[0];
                    _sr.color = Color.white;
                }
                else
                {
                    _sr.sprite = s;
                    _sr.color = Color.white;
                }
            }
        }
    }
}
