using UnityEngine;

/// <summary>
/// Shared battle effects (hit, heal, been hit, born, skill intro, hero form), the sweat and the
/// waiting-trigger marks. Prefabs come from Resources "FX/CommonEffect/", named as CommonEffectType.
/// </summary>
public class CommonEffectMgr : MonoBehaviour
{
    const string effectPath = "FX/CommonEffect/";
    const string sweatingName = "Sweating";
    const string waitTargetName = "WaitTarget";

    /// <summary>
    /// Seconds a shown effect stays before it is destroyed.
    /// </summary>
    public float effectLifeTime = 2f;

    static CommonEffectMgr instance;

    public static CommonEffectMgr Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject("CommonEffectMgr");
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<CommonEffectMgr>();
            }
            return instance;
        }
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    GameObject CreateEffect(string effectName)
    {
        Object prefab = Resources.Load(effectPath + effectName);
        GameObject effectObj = prefab != null ? Instantiate(prefab) as GameObject : null;
        if (effectObj == null)
            effectObj = new GameObject(effectName);
        effectObj.name = effectName;
        return effectObj;
    }

    /// <summary>
    /// Shows the effect at pos, under parent when one is given.
    /// </summary>
    public GameObject Show(CommonEffectType effectType, Vector3 pos, Transform parent)
    {
        GameObject effectObj = CreateEffect(effectType.ToString());
        effectObj.transform.position = pos;
        if (parent != null)
            effectObj.transform.parent = parent;
        Destroy(effectObj, effectLifeTime);
        return effectObj;
    }

    public void ShowUseSkillEffect(Vector3 pos, string skillName)
    {
        GameObject effectObj = CreateEffect(CommonEffectType.UseSkill.ToString());
        effectObj.transform.position = pos;
        effectObj.AddComponent<UseSkillEffect>().Show(skillName);
    }

    /// <summary>
    /// The caller owns the sweat mark and destroys it.
    /// </summary>
    public Transform GetSweatingEffect()
    {
        return CreateEffect(sweatingName).transform;
    }

    /// <summary>
    /// The caller owns the mark and destroys it.
    /// </summary>
    public GameObject GetWaitTargetEffect()
    {
        return CreateEffect(waitTargetName);
    }

    /// <summary>
    /// UFXObjectLoader's pre-play: every common effect is shown once at the pre-play position.
    /// </summary>
    public void PrePlayEffect(Vector3 prePlayWorldPos)
    {
        foreach (CommonEffectType effectType in System.Enum.GetValues(typeof(CommonEffectType)))
        {
            if (effectType != CommonEffectType.UseSkill)
                Show(effectType, prePlayWorldPos, null);
        }
    }
}
