/*
 * Keeps the most recently awoken instance in a static field so other code can set its label's text
 * through Instance.
 */
using UnityEngine;

public class AntiLackTextControl : MonoBehaviour {
    static AntiLackTextControl instance;

    public UILabel uiLabel;

    public static AntiLackTextControl Instance
    {
        get { return AntiLackTextControl.instance; }
    }

    void Awake()
    {
        instance = this;
    }

    public void SetText(string text)
    {
        uiLabel.text = text;
    }
}
