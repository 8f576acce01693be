using System.Collections;
using UnityEngine;

/// <summary>
/// The intro shown when a hero casts a skill: the skill's name over the caster for showTime
/// seconds. While it shows, no other skill may start.
/// </summary>
public class UseSkillEffect : MonoBehaviour
{
    static bool bIsShowing = false;

    public float showTime = 1.0f;

    public static bool IsShowing
    {
        get { return bIsShowing; }
    }

    public void Show(string skillName)
    {
        UILabel label = GetComponentInChildren<UILabel>();
        if (label != null)
            label.text = skillName;
        bIsShowing = true;
        StartCoroutine(WaitShowEnd());
    }

    IEnumerator WaitShowEnd()
    {
        yield return new WaitForSeconds(showTime);
        bIsShowing = false;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        bIsShowing = false;
    }
}
