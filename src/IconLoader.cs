/*
 * Loads UI icon textures from asset bundles on request and hands them to callbacks or UITexture
 * widgets. Icon names are sorted by prefix into kinds, each kind maps a name to a numbered group,
 * and the group is queued as one bundle; when it arrives, ProcessCache loads every icon registered
 * under that group. loadIcon queues the icon and a callback, and a single waiting coroutine polls
 * IsLoadFinish, which also drives the base queue, before answering every pending request at once.
 * A placeholder texture cached under "0" stands in for any icon not in the cache.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IconLoader : DALMEBEXAssetLoaderBase 
{
    /// <summary>
    /// One pending request: the icon name and either a callback with its parameters or, when func
    /// is null, parameters whose first item is the UITexture to fill.
    /// </summary>
    public struct IconLoadCBInfo
    {
        public string iconName;
        public CALL_FUNC func;
        public ArrayList funcParams;

        /// <summary>
        /// Removes each delegate in the invocation list one by one, then nulls all three fields.
        /// </summary>
        public void Dispose()
        {
            iconName = null;
            if(func != null)
            {
                Delegate[] dels = func.GetInvocationList();
                for (int i = 0; i < dels.Length; i++)
                    func -= dels[i] as CALL_FUNC;

                func = null;
            }

            funcParams = null;
        }
    }
    /// <summary>
    /// Receives the icon texture, or the placeholder when it is not cached, plus the caller's
    /// parameter list unchanged.
    /// </summary>
    public delegate void CALL_FUNC(Texture2D texture,ArrayList funcParams); 

    /// <summary>
    /// Each map goes from group name to the icon names waiting on that group's bundle; ProcessCache
    /// removes a group once it has loaded from it.
    /// </summary>
    private Dictionary<string, List<string>> headIconRegistNameDic = new Dictionary<string, List<string>>();
    private Dictionary<string, List<string>> skillIconRegistNameDic = new Dictionary<string, List<string>>();
    private Dictionary<string, List<string>> itemIconRegistNameDic = new Dictionary<string, List<string>>();
    private Dictionary<string, List<string>> activityIconRegistNameDic = new Dictionary<string, List<string>>();
    private Dictionary<string, List<string>> heroDoorIconRegistNameDic = new Dictionary<string, List<string>>();
    private Dictionary<string, List<string>> equipIconRegistNameDic = new Dictionary<string, List<string>>();

    private static IconLoader _instance;
    /// <summary>
    /// Holds the group name computed by the latest register call and is read only within that call.
    /// </summary>
    private string registName = string.Empty;
    /// <summary>
    /// True while WaitIconAndExcuteCB runs, so only one waiting coroutine exists and later loadIcon
    /// calls just add to loadCBInfoList.
    /// </summary>
    private bool bWaitingExcuteCB = false;
    private List<IconLoadCBInfo> loadCBInfoList = new List<IconLoadCBInfo>();

    private Texture2D questionPic;
    public Texture2D QuestionPic
    {
        get
        {
            return questionPic;
        }
    }

    /// <summary>
    /// On first access builds the persistent loader typed for Texture2D, keeping no cache across
    /// disposeResource, and caches the placeholder from Resources under "0".
    /// </summary>
    public static IconLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                string loaderGameobjName = "IconLoader";
                GameObject loaderGameobj = new GameObject(loaderGameobjName);
                DontDestroyOnLoad(loaderGameobj);
                _instance = loaderGameobj.AddComponent<IconLoader>();

                _instance.loaderName = loaderGameobjName;
                _instance.loadType = typeof(Texture2D);
                _instance.keepCacheNum = 0;
                _instance.bIsImportant = false;

                _instance.questionPic = Resources.Load("icons/0") as Texture2D;
                _instance.AddToCache(_instance.questionPic, "0");
            }
            return _instance;
        }
    }
    #region - Name Type -
    /// <summary>
    /// Any name that parses as an int is a head icon; register checks this first, so a numeric name
    /// never reaches the other kinds.
    /// </summary>
    public static bool IsHeadIcon(string iconName)
    {
        int num = -1;
        return int.TryParse(iconName,out num);
    }

    public static bool IsSkillIcon(string iconName)
    {
        return iconName.StartsWith("Skill");
    }

    public static bool IsItemIcon(string iconName)
    {
        return iconName.StartsWith("Item");
    }

    public static bool IsActivityIcon(string iconName)
    {
        return iconName.StartsWith("Activity");
    }

    public static bool IsHeroDoorIcon(string iconName)
    {
        return iconName.StartsWith("HD");
    }
    /// <summary>
    /// Matches any name starting with lowercase e; register tests it last, after the longer
    /// prefixes.
    /// </summary>
    public static bool IsEqupIcon(string iconName)
    {
        return iconName.StartsWith("e");
    }

    /// <summary>
    /// Values below 10000000, negatives included, share "Head_NPC"; others are grouped by integer
    /// division: 123456789 / 10000000 = 12 gives "Head_12". An unparsable name gives an empty
    /// string.
    /// </summary>
    public static string GetHeadGroupName(string iconName)
    {
        int num = -1;
        if (!int.TryParse(iconName, out num))
            return string.Empty;

        if (num < 10000000)
            return "Head_NPC";

        num /= 10000000;
        return "Head_" + num;
    }

    /// <summary>
    /// Strips every "Skill" and groups by hundreds: "Skill1234" becomes 1234, and 1234 / 100 = 12
    /// gives "Skill_12". A non-numeric remainder gives an empty string.
    /// </summary>
    public static string GetSkillGroupName(string iconName)
    {
        iconName = iconName.Replace("Skill",string.Empty);
        int num = -1;
        if (!int.TryParse(iconName, out num))
            return string.Empty;

        num /= 100;
        return "Skill_" + num;
    }

    /// <summary>
    /// Same hundreds grouping: "Item305" gives "Item_3", and values 0 to 99 all fall in "Item_0".
    /// </summary>
    public static string GetItemGroupName(string iconName)
    {
        iconName = iconName.Replace("Item", string.Empty);
        int num = -1;
        if (!int.TryParse(iconName, out num))
            return string.Empty;

        num /= 100;
        return "Item_" + num;
    }

    public static string GetActivityGroupName(string iconName)
    {
        iconName = iconName.Replace("Activity", string.Empty);
        int num = -1;
        if (!int.TryParse(iconName, out num))
            return string.Empty;

        num /= 100;
        return "Activity_" + num;
    }


    public static string GetHeroDoorGroupName(string iconName)
    {
        iconName = iconName.Replace("HD", string.Empty);
        int num = -1;
        if (!int.TryParse(iconName, out num))
            return string.Empty;

        num /= 100;
        return "HeroDoor_" + num;
    }

    public static string GetEquipGroupName(string iconName)
    {
        // Replace removes every lowercase e, not only the first: "e1234" gives 1234 and
        // "Equip_12".
        iconName = iconName.Replace("e", string.Empty);
        int num = -1;
        if (!int.TryParse(iconName, out num))
            return string.Empty;

        num /= 100;
        return "Equip_" + num;
    }

    /// <summary>
    /// ProcessCache tests these prefixes on the bundle name in the same order that register tests
    /// icon kinds, to pick the map that lists the icons.
    /// </summary>
    public static bool IsHeadIconGroupName(string groupName)
    {
        return groupName.StartsWith("Head_");
    }

    public static bool IsSkillIconGroupName(string groupName)
    {
        return groupName.StartsWith("Skill_");
    }

    public static bool IsItemIconGroupName(string groupName)
    {
        return groupName.StartsWith("Item_");
    }

    public static bool IsActivityIconGroupName(string groupName)
    {
        return groupName.StartsWith("Activity_");
    }

    public static bool IsHeroDoorIconGroupName(string groupName)
    {
        return groupName.StartsWith("HeroDoor_");
    }

    public static bool IsEquipIconGroupName(string groupName)
    {
        return groupName.StartsWith("Equip_");
    }

    #endregion

    /// <summary>
    /// Runs after the base has cleared the whole cache (keepCacheNum is 0), so the placeholder is
    /// cached again under "0"; pending callbacks are dropped without being called.
    /// </summary>
    protected override void V_disposeResource()
    {
        ClearLoadCBInfo();

        bWaitingExcuteCB = false;

        headIconRegistNameDic.Clear();
        skillIconRegistNameDic.Clear();
        itemIconRegistNameDic.Clear();
        activityIconRegistNameDic.Clear();
        heroDoorIconRegistNameDic.Clear();
        _instance.AddToCache(_instance.questionPic, "0");
    }

    /// <summary>
    /// Bundles of no known group fall to the base, which loads the asset named like the bundle;
    /// this matches register, where unmatched icons use their own name as bundle name.
    /// </summary>
    protected override void ProcessCache(string fileName, DALMEBEXAbFetcher abFetcher)
    {
        if (IsHeadIconGroupName(fileName))
        {
            // Every icon registered under the group is loaded from this one bundle; one that is
            // missing is skipped, and getIcon keeps returning the placeholder for it.
            if (headIconRegistNameDic.ContainsKey(fileName))
            {
                UnityEngine.Object prefab = null;

                for (int i = 0; i < headIconRegistNameDic[fileName].Count; i++)
                {
                    prefab = abFetcher.assetBundle.Load(headIconRegistNameDic[fileName][i], loadType);
                    if (prefab != null)
                    {
                        AddToCache(prefab, headIconRegistNameDic[fileName][i]);
                    }
                }
                headIconRegistNameDic.Remove(fileName);
            }
            else
            {
                Debug.LogWarning("head group not exist in ProcessCache() " + fileName);
            }
        }
        else if (IsSkillIconGroupName(fileName))
        {
            if (skillIconRegistNameDic.ContainsKey(fileName))
            {
                UnityEngine.Object prefab = null;

                for (int i = 0; i < skillIconRegistNameDic[fileName].Count; i++)
                {
                    prefab = abFetcher.assetBundle.Load(skillIconRegistNameDic[fileName][i], loadType);
                    if (prefab != null)
                    {
                        AddToCache(prefab, skillIconRegistNameDic[fileName][i]);
                    }
                }
                skillIconRegistNameDic.Remove(fileName);
            }
            else
            {
                Debug.LogWarning("skill group not exist in ProcessCache() " + fileName);
            }
        }
        else if (IsItemIconGroupName(fileName))
        {
            if (itemIconRegistNameDic.ContainsKey(fileName))
            {
                UnityEngine.Object prefab = null;

                for (int i = 0; i < itemIconRegistNameDic[fileName].Count; i++)
                {
                    prefab = abFetcher.assetBundle.Load(itemIconRegistNameDic[fileName][i], loadType);
                    if (prefab != null)
                    {
                        AddToCache(prefab, itemIconRegistNameDic[fileName][i]);
                    }
                }
                itemIconRegistNameDic.Remove(fileName);
            }
            else
            {
                Debug.LogWarning("item group not exist in ProcessCache() " + fileName);
            }
        }
        else if (IsActivityIconGroupName(fileName))
        {
            if (activityIconRegistNameDic.ContainsKey(fileName))
            {
                UnityEngine.Object prefab = null;

                for (int i = 0; i < activityIconRegistNameDic[fileName].Count; i++)
                {
                    prefab = abFetcher.assetBundle.Load(activityIconRegistNameDic[fileName][i], loadType);
                    if (prefab != null)
                    {
                        AddToCache(prefab, activityIconRegistNameDic[fileName][i]);
                    }
                }
                activityIconRegistNameDic.Remove(fileName);
            }
            else
            {
                Debug.LogWarning("activity group not exist in ProcessCache() " + fileName);
            }
        }
        else if (IsHeroDoorIconGroupName(fileName))
        {
            if (heroDoorIconRegistNameDic.ContainsKey(fileName))
            {
                UnityEngine.Object prefab = null;

                for (int i = 0; i < heroDoorIconRegistNameDic[fileName].Count; i++)
                {
                    prefab = abFetcher.assetBundle.Load(heroDoorIconRegistNameDic[fileName][i], loadType);
                    if (prefab != null)
                    {
                        AddToCache(prefab, heroDoorIconRegistNameDic[fileName][i]);
                    }
                }
                heroDoorIconRegistNameDic.Remove(fileName);
            }
            else
            {
                Debug.LogWarning("heroDoor group not exist in ProcessCache() " + fileName);
            }
        }
        else if (IsEquipIconGroupName(fileName))
        {
            if (equipIconRegistNameDic.ContainsKey(fileName))
            {
                UnityEngine.Object prefab = null;

                for (int i = 0; i < equipIconRegistNameDic[fileName].Count; i++)
                {
                    prefab = abFetcher.assetBundle.Load(equipIconRegistNameDic[fileName][i], loadType);
                    if (prefab != null)
                    {
                        AddToCache(prefab, equipIconRegistNameDic[fileName][i]);
                    }
                }
                equipIconRegistNameDic.Remove(fileName);
            }
            else
            {
                Debug.LogWarning("heroDoor group not exist in ProcessCache() " + fileName);
            }
        }
        else
        {
            base.ProcessCache(fileName, abFetcher);
        }
    }


    /// <summary>
    /// Files the icon under its group and queues that group as the bundle, with the icon as
    /// resource name. The empty resource path makes loadAsset skip Resources, so icons come only
    /// from bundles. A name whose digits fail to parse is filed under an empty group name.
    /// </summary>
    public bool register(string fileName)
    {
        if (IsHeadIcon(fileName) == true)
        {
            registName = GetHeadGroupName(fileName);
            if (!headIconRegistNameDic.ContainsKey(registName))
            {
                List<string> newList = new List<string>();
                newList.Add(fileName);
                headIconRegistNameDic.Add(registName, newList);
            }
            else if (!headIconRegistNameDic[registName].Contains(fileName))
            {
                headIconRegistNameDic[registName].Add(fileName);
            }
        }
        else if (IsSkillIcon(fileName) == true)
        {
            registName = GetSkillGroupName(fileName);
            if (!skillIconRegistNameDic.ContainsKey(registName))
            {
                List<string> newList = new List<string>();
                newList.Add(fileName);
                skillIconRegistNameDic.Add(registName, newList);
            }
            else if (!skillIconRegistNameDic[registName].Contains(fileName))
            {
                skillIconRegistNameDic[registName].Add(fileName);
            }
        }
        else if (IsItemIcon(fileName) == true)
        {
            registName = GetItemGroupName(fileName);
            if (!itemIconRegistNameDic.ContainsKey(registName))
            {
                List<string> newList = new List<string>();
                newList.Add(fileName);
                itemIconRegistNameDic.Add(registName, newList);
            }
            else if (!itemIconRegistNameDic[registName].Contains(fileName))
            {
                itemIconRegistNameDic[registName].Add(fileName);
            }
        }
        else if (IsActivityIcon(fileName) == true)
        {
            registName = GetActivityGroupName(fileName);
            if (!activityIconRegistNameDic.ContainsKey(registName))
            {
                List<string> newList = new List<string>();
                newList.Add(fileName);
                activityIconRegistNameDic.Add(registName, newList);
            }
            else if (!activityIconRegistNameDic[registName].Contains(fileName))
            {
                activityIconRegistNameDic[registName].Add(fileName);
            }
        }
        else if (IsHeroDoorIcon(fileName) == true)
        {
            registName = GetHeroDoorGroupName(fileName);
            if (!heroDoorIconRegistNameDic.ContainsKey(registName))
            {
                List<string> newList = new List<string>();
                newList.Add(fileName);
                heroDoorIconRegistNameDic.Add(registName, newList);
            }
            else if (!heroDoorIconRegistNameDic[registName].Contains(fileName))
            {
                heroDoorIconRegistNameDic[registName].Add(fileName);
            }
        }
        else if (IsEqupIcon(fileName) == true)
        {
            registName = GetEquipGroupName(fileName);
            if (!equipIconRegistNameDic.ContainsKey(registName))
            {
                List<string> newList = new List<string>();
                newList.Add(fileName);
                equipIconRegistNameDic.Add(registName, newList);
            }
            else if (!equipIconRegistNameDic[registName].Contains(fileName))
            {
                equipIconRegistNameDic[registName].Add(fileName);
            }
        }
        else
        {
            registName = fileName;
        }
        return register(registName, AssetbundlePath.iconPath, fileName, string.Empty);
    }


    /// <summary>
    /// A miss returns the placeholder, so callers compare against questionPic to see whether the
    /// icon is loaded.
    /// </summary>
    public Texture2D getIcon(string iconName)
    {
        UnityEngine.Object iconOb = getCacheData(iconName);
        if (iconOb == null)
        {
            return questionPic;
        }
        return iconOb as Texture2D;
    }

    public void loadIcon(string iconName, CALL_FUNC func, ArrayList funcParams = null)
    {
        // register returns false when the icon is already cached or queued, but the request is
        // still added below, so its callback runs at once if nothing is loading, or else once the
        // queue drains.
        if (Instance.register(iconName) && IsLoadFinish == false)
        {
            startLoad();
        }

        IconLoadCBInfo ilcb;
        ilcb.iconName = iconName;
        ilcb.func = func;
        ilcb.funcParams = funcParams;
        loadCBInfoList.Add(ilcb);

        // Only a request made while no coroutine is waiting starts one; the rest are served by
        // that same run.
        if (bWaitingExcuteCB == false)
            StartCoroutine(WaitIconAndExcuteCB(loadCBInfoList.Count));
    }

    /// <summary>
    /// Shows a cached icon at once; otherwise shows the placeholder and queues a request with no
    /// callback, whose parameter list carries the widget for loadFunc to fill later.
    /// </summary>
    public void loadIcon(string iconName, UITexture uiTexture)
    {
        Texture2D iconTexture = this.getIcon(iconName);

        if (iconTexture != questionPic)
        {
            uiTexture.mainTexture = iconTexture;
        }
        else
        {
            uiTexture.mainTexture =  questionPic;
            this.loadIcon(iconName, null, new ArrayList { uiTexture });
        }
    }

    /// <summary>
    /// Fills the UITexture passed as the first parameter; a missing list or any other first item
    /// leaves nothing changed.
    /// </summary>
    private void loadFunc(Texture2D texture, ArrayList funcParams)
    {
        if (funcParams == null)
        {
            return;
        }
        UITexture uiTexture = funcParams[0] as UITexture;
        if (uiTexture == null)
        {
            return;
        }
        uiTexture.mainTexture = texture;
    }

    /// <summary>
    /// Polling IsLoadFinish each frame also pushes deferred entries into new loads, so this waits
    /// until every queued batch has run, then answers every pending request in order, including
    /// those added while waiting.
    /// </summary>
    IEnumerator WaitIconAndExcuteCB(int processNum)
    {
        bWaitingExcuteCB = true;

        while (IsLoadFinish == false)
        {
            yield return 0;
        }

        Texture2D iconTexture = null;
        for (int i = 0; i < loadCBInfoList.Count; i++)
        {
            if (loadCBInfoList[i].func == null)
            {
                iconTexture = getIcon(loadCBInfoList[i].iconName);
                // A miss is logged unless the name was empty; the widget still receives the
                // placeholder.
                if (iconTexture == questionPic)
                {
                    if (string.IsNullOrEmpty(loadCBInfoList[i].iconName) == false)
                    {
                        Debug.LogWarning("iconTexture == null in WaitIconAndExcuteCB " + loadCBInfoList[i].iconName);
                    }
                }
                loadFunc(iconTexture, loadCBInfoList[i].funcParams);
                loadCBInfoList[i].Dispose();
            }
            else
            {
                loadCBInfoList[i].func(getIcon(loadCBInfoList[i].iconName), loadCBInfoList[i].funcParams);
            }
        }

        // Requests are cleared only after all have run and the flag is dropped last, so a loadIcon
        // call made from inside a callback does not start a second coroutine.
        ClearLoadCBInfo();

        bWaitingExcuteCB = false;
    }

    /// <summary>
    /// Runs Dispose on each entry, then empties the list.
    /// </summary>
    private void ClearLoadCBInfo()
    {
        for (int i = 0; i < loadCBInfoList.Count; i++)
        {
            loadCBInfoList[i].Dispose();
        }
        loadCBInfoList.Clear();
    }
}
