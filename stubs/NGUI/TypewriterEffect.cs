// Stand-in for NGUI's TypewriterEffect: shows the text of the label on its object a few characters
// at a time (charsPerSecond), tags whole, and runs its onFinished list once all of it shows.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    /// <summary>
    /// The effect whose onFinished list is running.
    /// </summary>
    public static TypewriterEffect current;

    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    /// <summary>
    /// Set while the label was hidden by its alpha: the next start shows it again.
    /// </summary>
    public bool IsSetAlpha = false;

    [System.NonSerialized] UILabel mLabel;
    [System.NonSerialized] string mFullText = "";
    [System.NonSerialized] int mCurrentOffset = 0;
    [System.NonSerialized] float mShown = 0f;
    [System.NonSerialized] bool mReset = true;
    [System.NonSerialized] bool mActive = false;

    public bool isActive { get { return mActive; } }

    void OnEnable()
    {
        mReset = true;
        mActive = true;
    }

    /// <summary>
    /// Starts again from an empty label with the label's current text.
    /// </summary>
    public void ResetToBeginning()
    {
        // A label still showing part of the text being typed gets it whole back first.
        if (mActive && !mReset && mLabel != null && mLabel.text == mFullText.Substring(0, mCurrentOffset))
        {
            mLabel.text = mFullText;
        }
        mReset = true;
        mActive = true;
        if (IsSetAlpha)
        {
            IsSetAlpha = false;
            if (mLabel != null || (mLabel = GetComponent<UILabel>()) != null) mLabel.alpha = 1f;
        }
    }

    private void Begin()
    {
        mReset = false;
        if (mLabel == null) mLabel = GetComponent<UILabel>();
        mFullText = mLabel != null ? mLabel.text : "";
        mCurrentOffset = 0;
        mShown = 0f;
        if (mLabel != null) mLabel.text = "";
    }

    /// <summary>
    /// Shows the whole text at once and runs the onFinished list.
    /// </summary>
    public void Finish()
    {
        if (!mActive) return;
        if (mReset) Begin();
        mCurrentOffset = mFullText.Length;
        Complete();
    }

    void Update()
    {
        if (!mActive) return;
        if (mReset) Begin();
        mShown += Mathf.Max(charsPerSecond, 1) * Time.deltaTime;
        while (mCurrentOffset < mFullText.Length && mShown >= 1f)
        {
            int offset = mCurrentOffset;
            if (NGUIText.ParseSymbol(mFullText, ref offset))
            {
                mCurrentOffset = offset;
                continue;
            }
            mCurrentOffset++;
            mShown -= 1f;
        }
        if (mCurrentOffset >= mFullText.Length)
        {
            Complete();
        }
        else if (mLabel != null)
        {
            mLabel.text = mFullText.Substring(0, mCurrentOffset);
        }
    }

    private void Complete()
    {
        mActive = false;
        if (mLabel != null) mLabel.text = mFullText;
        TypewriterEffect before = current;
        current = this;
        try
        {
            EventDelegate.Execute(onFinished);
        }
        finally
        {
            current = before;
        }
    }
}
