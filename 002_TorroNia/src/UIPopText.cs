/*
 * Animates one pooled text popup. SetInfo starts it, and Update moves it each frame until it
 * deactivates itself and hands itself back through UIPop.ReuseNode. Bullet popups scroll right to
 * left across the UI root, and other popups rise 100 units from the center.
 */
using TorroNia;

using UnityEngine;
using UnityEngine.UI;

public class UIPopText : MonoBehaviour {

    /// <summary>
    /// Both durations are static and shared by every instance, so changing one affects all popups.
    /// </summary>
    public static float popTime = 1.0f;

    public static float bulletTime = 8.0f;

    public Text mText;
    public RectTransform mTransform;

    private bool mIsWorking = false;

    private FloatTimeCounter mTime;
    private Vector2 mStartPos;
    private Vector2 mEndPos;
    private PopText mPop;


    public void Awake() {
        mTime = new FloatTimeCounter();
        if (mTransform == null) {
            mTransform = GetComponent<RectTransform>();
        }

        if (mText == null) {
            mText = GetComponent<Text>();
        }
    }

    public void SetInfo(PopText pop) {
        mPop = pop;
        mText.text = pop.text;
        mIsWorking = true;
        mTime.ResetCounter();
        RectTransform UIRoot = UIMa.UIRoot.GetComponent<RectTransform>();

        float halfWidth = UIRoot.sizeDelta.x / 2;
        float halfHeight = UIRoot.sizeDelta.y / 2;

        if (pop.IsBullet) {
            // A bullet starts one root width right of the anchor and ends one width left of it at
            // a random height. With a 1920-wide root, x runs from 1920 to -1920 and is 0 halfway
            // through bulletTime.
            float tempY = Random.Range(0, halfHeight-30);
            mStartPos = mTransform.anchoredPosition = new Vector2(UIRoot.sizeDelta.x, tempY);
            this.mEndPos = new Vector2(-UIRoot.sizeDelta.x, tempY);
        }
        else {
            mEndPos = mStartPos = new Vector2(0, 0);
            // Vector2 is a struct, so this raises only the end point.
            mEndPos.y += 100;
            mTransform.anchoredPosition = mStartPos;
        }
    }

    public void Update() {
        if (mIsWorking) {

            if (mPop.IsBullet) {
                mTransform.anchoredPosition = Vector2.Lerp(mStartPos, mEndPos, mTime.GetPassTime() / bulletTime);
                // Lerp clamps its fraction at 1, so x reaches mEndPos.x once bulletTime has
                // passed.
                if (mTransform.anchoredPosition.x <= mEndPos.x) {
                    mTransform.gameObject.SetActive(false);
                    mIsWorking = false;
                    UIPop.ReuseNode(this);
                    Debug.Log("弹幕回收完毕");
                }
            }
            else {
                // This is checked before the move, so an expired popup is recycled without a final
                // reposition.
                if (mTime.GetPassTime() > popTime) {
                    mTransform.gameObject.SetActive(false);
                    mIsWorking = false;
                    UIPop.ReuseNode(this);
                    return;
                }
                mTransform.anchoredPosition = Vector2.Lerp(mStartPos, mEndPos, mTime.GetPassTime() / popTime);
            }
        }

    }
}
