/*
 * Reveals a label's text one character at a time. reset supplies the string and enables the
 * component, and Update appends the next character whenever its due time passes. The component
 * disables itself once the whole string is shown or skip is called.
 */
using UnityEngine;

public class MyTypeWriterEffect : MonoBehaviour
{
    public UILabel mLabel;

    private string mText;

    private int mOffset;

    private float mNextChar;

    public int charsPerSecond = 40;

    private void Awake()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
        }
        // With encoding off, the label shows the text exactly as given and NGUI does not process
        // markup in it.
        mLabel.supportEncoding = false;
        mLabel.text = string.Empty;
        // The component stays off until reset runs, because Update reads mText.
        enabled = false;
    }

    private void Update()
    {
        if (mOffset < mText.Length)
        {
            if (mNextChar <= Time.time)
            {
                charsPerSecond = Mathf.Max(1, charsPerSecond);
                float delay = 1f / (float)charsPerSecond;
                char c = mText[mOffset];
                if (c == '.' || c == '\n' || c == '!' || c == '?')
                {
                    // At 40 characters per second, a normal character waits 0.025 s, while a
                    // period, newline, '!' or '?' waits 0.1 s.
                    delay *= 4f;
                }

                mNextChar = Time.time + delay;
                UILabel label = mLabel;
                mOffset++;
                label.text = mText.Substring(0, mOffset);
            }
        }
        else
        {
            enabled = false;
        }
    }

    public void skip()
    {
        if (enabled)
        {
            mLabel.text = mText;
            enabled = false;
        }
    }

    public void reset(string text)
    {
        if (mText == text)
        {
            return;
        }
        mLabel.text = string.Empty;
        mText = text;
        if (string.IsNullOrEmpty(text))
        {
            enabled = false;
            return;
        }
        mOffset = 0;
        mNextChar = 0f;
        enabled = true;
    }
}
