/*
 * Builds the client's outgoing server requests. Each public method packs its arguments into a
 * fresh LitJson JsonData, keyed either by position strings ("0", "1", ...) or by fixed names. It
 * then passes that object to MainBaseBehaviour.netMgr.sendData with a command code and false; two
 * methods instead fill a BatchCmdDeliver for shared commands. Most methods first call canRequest,
 * so every such call does nothing while Main.Instance.IsClientTesting is set; the rest send
 * unconditionally. List arguments become nested objects keyed by index, and uint ids are widened
 * through ulong to long, so the only shared state is the single instance and calls may come in any
 * order.
 */
using System.Collections.Generic;
using LitJson;
using Mars;
using EldaTor;
using UnityEngine;

/// <summary>
/// Holds no per-request state: every method builds a new JsonData on each call, so nothing from one
/// request leaks into the next.
/// </summary>
public class NetRequest
{
    /// <summary>
    /// Backing field for instance; stays null until instance is first read.
    /// </summary>
    private static NetRequest _netRequest;

    public static NetRequest instance
    {
        // Creates the object on the first read and returns that same object on every later read.
        get
        {
            if (NetRequest._netRequest == null)
            {
                NetRequest._netRequest = new NetRequest();
            }
            return NetRequest._netRequest;
        }
    }

    /// <summary>
    /// Gate used by most request methods. It returns false while Main.Instance.IsClientTesting is
    /// true, and those callers then return before building or sending anything. In that mode the
    /// request is dropped silently, with no error and no callback.
    /// </summary>
    public bool canRequest()
    {
        if (Main.Instance.IsClientTesting)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends a raw command string through BatchCmdDeliver under eNetCmd_Shared.GmInstruction and
    /// does not consult canRequest. The field is set inside the using block, so it is already in
    /// JsonSet when the deliverer is disposed at the closing brace.
    /// </summary>
    public void requestGMCmd(string cmd_)
    {
        using (BatchCmdDeliver batchCmdDeliver = new BatchCmdDeliver(eNetCmd_Shared.GmInstruction, false, false))
        {
            batchCmdDeliver.JsonSet["cmdstr"] = cmd_;
        }
    }

    /// <summary>
    /// Fills a BatchCmdDeliver under SendLogToServer without the canRequest gate. The LogType goes
    /// as its integer value. With only a message given, the trace is the empty string and the type
    /// is LogType.Warning.
    /// </summary>
    public void requestLogToServer(string errorLog, string stackTrace = "", LogType logType = LogType.Warning)
    {
        using (BatchCmdDeliver batchCmdDeliver = new BatchCmdDeliver(eNetCmd_Shared.SendLogToServer))
        {
            batchCmdDeliver.JsonSet["l2s_type"] = (int)logType;
            batchCmdDeliver.JsonSet["l2s_log"] = errorLog;
            batchCmdDeliver.JsonSet["l2s_stackTrace"] = stackTrace;
        }
    }

    /// <summary>
    /// Key 0 is the caller's language, while keys 1 and 2 are read from PackageConfig at call time
    /// rather than taken as parameters.
    /// </summary>
    public void requestLoadInfo(string lang)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = lang;
        jsonData["1"] = PackageConfig.operatorID;
        jsonData["2"] = PackageConfig.packageName;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LOAD_INFO, jsonData, false);
    }

    /// <summary>
    /// Generic command carrying type at key 0 and param at key 1, which defaults to 0. Several
    /// methods below route through it with fixed type codes.
    /// </summary>
    public void requestCommand(int type, int param = 0, bool bBak = true)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = type;
        jsonData["1"] = param;
        // The "nobak" key is added with a null value only when bBak is false; with the default
        // true, only keys 0 and 1 are sent.
        if (!bBak)
        {
            jsonData["nobak"] = null;
        }
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMMAND, jsonData, false);
    }

    /// <summary>
    /// Three-value variant of requestCommand under NC_COMMAND_2; both params are required and it
    /// has no nobak option.
    /// </summary>
    public void requestCommand2(int type, int param, int param2)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = type;
        jsonData["1"] = param;
        jsonData["2"] = param2;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMMAND_2, jsonData, false);
    }

    /// <summary>
    /// The new name goes at key 0 exactly as given, with no length or empty check in this method.
    /// </summary>
    public void requestRename(string name)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = name;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_RENAME, jsonData, false);
    }

    public void requestLanguage(string lang)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = lang;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LANGUAGE, jsonData, false);
    }

    /// <summary>
    /// Reports client versions: the APK version at key 0, a bundle or client version at key 1, and
    /// the package name at key 2. requestLogin builds the identical payload under NC_LOGIN, so
    /// keeping the two layouts in step means editing both.
    /// </summary>
    public void requestCheckVersion()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = AbVersionHolder.Apk_Version;
        // Loading from asset bundles selects AbVersionHolder.VerHolder_Version, and anything else
        // selects ClientBoundleVersion; either way key 1 is always filled.
        if (UjApplicationSetting.IsLoadFromAssetBundle)
        {
            jsonData["1"] = AbVersionHolder.VerHolder_Version;
        }
        else
        {
            jsonData["1"] = AbVersionHolder.ClientBoundleVersion;
        }
        jsonData["2"] = PackageConfig.packageName;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_CHECK_VERSION, jsonData, false);
    }

    public void requestSaveTutorial(int tutorial)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = tutorial;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SAVE_TUTORIAL, jsonData, false);
    }

    /// <summary>
    /// The sub-zone methods from here to requestSweepSubZone share one shape: a canRequest gate,
    /// the sub-zone id at key 0 and sometimes a second int at key 1, each under its own command
    /// code.
    /// </summary>
    public void requestEnterSubZone(int subZoneID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ENTER_SUB_ZONE, jsonData, false);
    }

    public void requestLeaveSubZone(int subZoneID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LEAVE_SUB_ZONE, jsonData, false);
    }

    /// <summary>
    /// Carries both the sub-zone and the area id, in that key order.
    /// </summary>
    public void requestCompleteArea(int subZoneID, int currAreaID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        jsonData["1"] = currAreaID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMPLETE_AREA, jsonData, false);
    }

    /// <summary>
    /// The star count goes at key 1 unchanged; no range check happens on this side.
    /// </summary>
    public void requestCompleteSubZone(int subZoneID, int star)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        jsonData["1"] = star;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMPLETE_SUB_ZONE, jsonData, false);
    }

    public void requestGiveUpSubZone(int subZoneID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GIVE_UP_SUB_ZONE, jsonData, false);
    }

    public void requestSweepSubZone(int subZoneID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SWEEP_SUB_ZONE, jsonData, false);
    }

    /// <summary>
    /// The friend methods from here to requestRecommend each send one player id string at key 0;
    /// only the command code differs.
    /// </summary>
    public void requestInviteFriend(string pid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = pid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_INVITE_FRIEND, jsonData, false);
    }

    public void requestDeleteFriend(string pid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = pid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_DELETE_FRIEND, jsonData, false);
    }

    public void requestSupport(string pid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = pid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SUPPORT, jsonData, false);
    }

    public void requestSearchFriend(string pid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = pid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SEARCH_FRIEND, jsonData, false);
    }

    public void requestSendFriendGift(string pid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = pid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SEND_FRIEND_GIFT, jsonData, false);
    }

    /// <summary>
    /// Sends a JsonData with no keys, so the command code alone carries the request.
    /// </summary>
    public void requestSendAllGift()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SEND_ALL_GIFT, jsonData, false);
    }

    public void requestRecommend(string pid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = pid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_RECOMMEND, jsonData, false);
    }

    /// <summary>
    /// Turns the id list into a nested object keyed by index in list order and places it under key
    /// 0. For example, ["a","b"] becomes {"0":"a","1":"b"}. An empty list returns without sending,
    /// and a null list throws NullReferenceException at IDs.Count after the gate passes.
    /// </summary>
    public void requestInviteSocial(List<string> IDs)
    {
        if (!this.canRequest())
        {
            return;
        }
        int count = IDs.Count;
        if (count <= 0)
        {
            return;
        }
        JsonData idTable = new JsonData();
        for (int i = 0; i < count; i++)
        {
            idTable[i.ToString()] = IDs[i];
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = idTable;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_INVITE_SOCIAL, jsonData, false);
    }

    /// <summary>
    /// count defaults to 1, so a call with just the item id asks for a single use.
    /// </summary>
    public void requestUseItem(int itemID, int count = 1)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = itemID;
        jsonData["1"] = count;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_USE_ITEM, jsonData, false);
    }

    /// <summary>
    /// The flag is sent as an integer rather than a bool: isEvent true gives 1, and false (the
    /// default) gives 0.
    /// </summary>
    public void requestBuyMallItem(int mallID, bool isEvent = false)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = mallID;
        jsonData["1"] = ((!isEvent) ? 0 : 1);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_BUY_MALL_ITEM, jsonData, false);
    }

    /// <summary>
    /// Three ints in parameter order; iCurrency defaults to 0 when omitted.
    /// </summary>
    public void requestBuyShopItem(int shopindex, int iRefreshTime, int iCurrency = 0)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = shopindex;
        jsonData["1"] = iRefreshTime;
        jsonData["2"] = iCurrency;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_BUY_SHOP_ITEM, jsonData, false);
    }

    /// <summary>
    /// Unlike requestBuyMallItem, this bool goes into key 2 as a JSON boolean, not as 0 or 1.
    /// </summary>
    public void requestExchangeChipItem(int itemchipID, int count, bool bUseOmni)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = itemchipID;
        jsonData["1"] = count;
        jsonData["2"] = bUseOmni;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_EXCHANGE_CHIP, jsonData, false);
    }

    public void requestSellItem(int itemID, int count)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = itemID;
        jsonData["1"] = count;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SELL_ITEM, jsonData, false);
    }

    /// <summary>
    /// The card ids here are ints, copied unchanged into an index-keyed table at key 1, with iType
    /// at key 0. The request is sent under NC_EXCHANGE_OMNI, and an empty list returns without
    /// sending.
    /// </summary>
    public void requestExchangeCard(int iType, List<int> exchangeCardUIDs)
    {
        if (!this.canRequest())
        {
            return;
        }
        int count = exchangeCardUIDs.Count;
        if (count <= 0)
        {
            return;
        }
        JsonData cardUIDTable = new JsonData();
        for (int i = 0; i < count; i++)
        {
            cardUIDTable[i.ToString()] = exchangeCardUIDs[i];
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = iType;
        jsonData["1"] = cardUIDTable;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_EXCHANGE_OMNI, jsonData, false);
    }

    /// <summary>
    /// Receiver, title and body go at keys 0 to 2 unchanged.
    /// </summary>
    public void requestMailSend(string receiverPid, string title, string text)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = receiverPid;
        jsonData["1"] = title;
        jsonData["2"] = text;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_MAIL_SEND, jsonData, false);
    }

    /// <summary>
    /// Each uint id is cast through ulong to long, which keeps it non-negative: 4294967295 stays
    /// 4294967295, where an int cast would give -1. An empty list sends nothing.
    /// </summary>
    public void requestSellCard(List<uint> sellCardUIDs)
    {
        if (!this.canRequest())
        {
            return;
        }
        int count = sellCardUIDs.Count;
        if (count <= 0)
        {
            return;
        }
        JsonData cardUIDTable = new JsonData();
        for (int i = 0; i < count; i++)
        {
            cardUIDTable[i.ToString()] = (long)((ulong)sellCardUIDs[i]);
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = cardUIDTable;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SELL_CARD, jsonData, false);
    }

    /// <summary>
    /// The target and every material id are widened the same way. An empty material list returns
    /// early even though a target was given.
    /// </summary>
    public void requestAddCardExp(uint targetCardUID, List<uint> matCardUIDs)
    {
        if (!this.canRequest())
        {
            return;
        }
        int count = matCardUIDs.Count;
        if (count <= 0)
        {
            return;
        }
        JsonData matCardUIDTable = new JsonData();
        for (int i = 0; i < count; i++)
        {
            matCardUIDTable[i.ToString()] = (long)((ulong)matCardUIDs[i]);
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)targetCardUID);
        jsonData["1"] = matCardUIDTable;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ADD_CARD_EXP, jsonData, false);
    }

    /// <summary>
    /// targetCardUID is an int here and is sent without widening. Both arrays must hold at least
    /// six entries.
    /// </summary>
    public void requestAddCardSkillExp(int targetCardUID, bool isActive, int targetSkillIndex, int targetSkillLevel, int[] itemIDs, int[] itemCounts)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData itemIDTable = new JsonData();
        JsonData itemCountTable = new JsonData();
        // Always reads indexes 0 to 5, so a shorter array throws IndexOutOfRangeException after
        // the gate passes, and entries past index 5 are ignored. Both tables use the same keys, so
        // itemIDs[i] pairs with itemCounts[i].
        for (int i = 0; i < 6; i++)
        {
            itemIDTable[i.ToString()] = itemIDs[i];
            itemCountTable[i.ToString()] = itemCounts[i];
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = targetCardUID;
        jsonData["1"] = isActive;
        jsonData["2"] = targetSkillIndex;
        jsonData["3"] = targetSkillLevel;
        jsonData["4"] = itemIDTable;
        jsonData["5"] = itemCountTable;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ADD_CARD_SKILL_EXP, jsonData, false);
    }

    /// <summary>
    /// Both card ids are uint and are widened to long before sending.
    /// </summary>
    public void requestUpgradeCard(uint targetCardUID, uint matCardUID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)targetCardUID);
        jsonData["1"] = (long)((ulong)matCardUID);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPGRADE_CARD, jsonData, false);
    }

    public void requestInlayCard(uint targetCardUID, int inlayType, int times)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)targetCardUID);
        jsonData["1"] = inlayType;
        jsonData["2"] = times;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_INLAY_CARD, jsonData, false);
    }

    /// <summary>
    /// The two ids are widened and isActive goes at key 2 as a JSON boolean.
    /// </summary>
    public void requestRevolution(uint targetCardUID, uint matCardUID, bool isActive)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)targetCardUID);
        jsonData["1"] = (long)((ulong)matCardUID);
        jsonData["2"] = isActive;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_REVOLUTION_CARD, jsonData, false);
    }

    /// <summary>
    /// The lock state travels as whatever int the caller passes, not as a bool.
    /// </summary>
    public void requestLockCard(uint targetCardUID, int isLocked)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)targetCardUID);
        jsonData["1"] = isLocked;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LOCK_CARD, jsonData, false);
    }

    /// <summary>
    /// Only the deck id is uint and widened; the four card ids are ints stored as given at keys 1
    /// to 4.
    /// </summary>
    public void requestUpdateDeck(uint deckUID, int card1UID, int card2UID, int card3UID, int card4UID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)deckUID);
        jsonData["1"] = card1UID;
        jsonData["2"] = card2UID;
        jsonData["3"] = card3UID;
        jsonData["4"] = card4UID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_DECK, jsonData, false);
    }

    /// <summary>
    /// Both ids are widened, and pos is sent as given at key 2.
    /// </summary>
    public void requestSetDeckMember(uint deckUID, uint cardUID, int pos)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)deckUID);
        jsonData["1"] = (long)((ulong)cardUID);
        jsonData["2"] = pos;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SET_DECK_MEMBER, jsonData, false);
    }

    public void requestSetCurrentDeck(uint deckUID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)deckUID);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SET_CURRENT_DECK, jsonData, false);
    }

    /// <summary>
    /// Lottery id, cost type and count, sent in that order.
    /// </summary>
    public void requestBuyLottery(int lotteryID, int costType, int count)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = lotteryID;
        jsonData["1"] = costType;
        jsonData["2"] = count;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_BUY_LOTTERY, jsonData, false);
    }

    /// <summary>
    /// Same payload as requestCheckVersion: the APK version, then the bundle or client version
    /// chosen by IsLoadFromAssetBundle, then the package name, sent under NC_LOGIN.
    /// </summary>
    public void requestLogin()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = AbVersionHolder.Apk_Version;
        if (UjApplicationSetting.IsLoadFromAssetBundle)
        {
            jsonData["1"] = AbVersionHolder.VerHolder_Version;
        }
        else
        {
            jsonData["1"] = AbVersionHolder.ClientBoundleVersion;
        }
        jsonData["2"] = PackageConfig.packageName;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LOGIN, jsonData, false);
    }

    /// <summary>
    /// The opponent's pid string sits at key 1, between the sub-zone id and the fight type.
    /// </summary>
    public void requestEnterPVP(int subZoneID, string pid, int fightType)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        jsonData["1"] = pid;
        jsonData["2"] = fightType;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ENTER_PVP, jsonData, false);
    }

    /// <summary>
    /// This and requestChangePVP send a JsonData with no keys.
    /// </summary>
    public void requestUpdatePVP()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_PVP_INFO, jsonData, false);
    }

    public void requestChangePVP()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_CHANGE_PVP, jsonData, false);
    }

    /// <summary>
    /// resultType is an int passed through unchanged.
    /// </summary>
    public void requestCompletePVP(int resultType)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = resultType;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMPLETE_PVP, jsonData, false);
    }

    public void requestCreateBoss(int subZoneID, int summonType, int activityID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        jsonData["1"] = summonType;
        jsonData["2"] = activityID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_CREATE_BOSS, jsonData, false);
    }

    /// <summary>
    /// Boss ids are strings here, unlike the numeric card ids elsewhere.
    /// </summary>
    public void requestEnterBoss(string bossUID, int fightType)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = bossUID;
        jsonData["1"] = fightType;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ENTER_BOSS, jsonData, false);
    }

    /// <summary>
    /// Damage and result travel as ints beside the boss id and the fight type.
    /// </summary>
    public void requestRecordBoss(string bossUID, int damage, int resultType, int fightType)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = bossUID;
        jsonData["1"] = damage;
        jsonData["2"] = resultType;
        jsonData["3"] = fightType;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_RECORD_BOSS, jsonData, false);
    }

    /// <summary>
    /// bInfoRequest defaults to true and is sent as a JSON boolean at key 1.
    /// </summary>
    public void requestAskBossReward(string bossUID, bool bInfoRequest = true)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = bossUID;
        jsonData["1"] = bInfoRequest;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ASK_BOSS_REWARD, jsonData, false);
    }

    public void requestUpdateAchievement()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_ACHIEVEMENT, jsonData, false);
    }

    public void requestCheckAchievement()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_CHECK_ACHIEVEMENT, jsonData, false);
    }

    public void requestGetAchievementReward(int achievementID, bool isCommunityReward)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = achievementID;
        jsonData["1"] = isCommunityReward;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_ACHIEVEMENT_REWARD, jsonData, false);
    }

    public void requestFinishAchievementSns(int achievementID, int snsType)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = achievementID;
        jsonData["1"] = snsType;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_FINISH_ACHIEVEMENT_SNS, jsonData, false);
    }

    /// <summary>
    /// Each ranking wrapper fixes the type argument of requestUpdateRanking and passes 0 for params
    /// it does not use, so all of them inherit that method's canRequest gate.
    /// </summary>
    public void requestUpdateBossPointRanking()
    {
        this.requestUpdateRanking(5, 0, 0);
    }

    public void requestUpdatePVPPointRanking()
    {
        this.requestUpdateRanking(6, 0, 0);
    }

    /// <summary>
    /// activityID becomes param, so key 1 carries it and key 2 is 0.
    /// </summary>
    public void requestUpdateActivityRanking(int activityID)
    {
        this.requestUpdateRanking(8, activityID, 0);
    }

    public void requestUpdateArenaPointRanking()
    {
        this.requestUpdateRanking(9, 0, 0);
    }

    /// <summary>
    /// Both params are used: dailyWarID lands at key 1 and teamID at key 2.
    /// </summary>
    public void requestUpdateWarRanking(int dailyWarID, int teamID)
    {
        this.requestUpdateRanking(10, dailyWarID, teamID);
    }

    /// <summary>
    /// Shared by the wrappers above. It always sends three keys, with 0 for any param left out.
    /// </summary>
    public void requestUpdateRanking(int type, int param = 0, int param2 = 0)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = type;
        jsonData["1"] = param;
        jsonData["2"] = param2;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_RANKING, jsonData, false);
    }

    /// <summary>
    /// Takes the same type and params as requestUpdateRanking, but inserts the player id at key 1,
    /// so the params move to keys 2 and 3.
    /// </summary>
    public void requestRankingDetail(int type, string pid, int param = 0, int param2 = 0)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = type;
        jsonData["1"] = pid;
        jsonData["2"] = param;
        jsonData["3"] = param2;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_DETAIL_BY_RANKING, jsonData, false);
    }

    /// <summary>
    /// The skill index is sent plus one: a caller index of 0 goes as 1, and 2 goes as 3.
    /// requestLearnSkill shifts it the same way, so callers pass the index before the shift.
    /// </summary>
    public void requestExtractSkill(int targetHeroUID, bool isActive, int skillIndex, int extractType)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = targetHeroUID;
        jsonData["1"] = isActive;
        jsonData["2"] = skillIndex + 1;
        jsonData["3"] = extractType;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_EXTRACT_SKILL, jsonData, false);
    }

    /// <summary>
    /// Shifts the index by one like requestExtractSkill and widens the uint skill item id to long.
    /// </summary>
    public void requestLearnSkill(int targetHeroUID, bool isActive, int skillIndex, uint skillItemUID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = targetHeroUID;
        jsonData["1"] = isActive;
        jsonData["2"] = skillIndex + 1;
        jsonData["3"] = (long)((ulong)skillItemUID);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LEARN_SKILL, jsonData, false);
    }

    public void requestUpdateSkillItem()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_SKILL_ITEM, jsonData, false);
    }

    public void requestSellSkill(uint skillItemUID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)skillItemUID);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SELL_SKILL_ITEM, jsonData, false);
    }

    public void requestPCBookList()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_PCBOOK_LIST, jsonData, false);
    }

    /// <summary>
    /// Builds an entry holding the widened id and two flags turned into 0 or 1, then sends the id
    /// both at the top level and inside that entry. For example, bIsNew true and bHasEvaluated
    /// false give {"0":id,"1":1,"2":0} at key 1.
    /// </summary>
    public void requestSetPCBook(PCBookData pcbookdata)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData bookEntry = new JsonData();
        bookEntry["0"] = (long)((ulong)pcbookdata.uintID);
        bookEntry["1"] = ((!pcbookdata.bIsNew) ? 0 : 1);
        bookEntry["2"] = ((!pcbookdata.bHasEvaluated) ? 0 : 1);
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)pcbookdata.uintID);
        jsonData["1"] = bookEntry;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SET_PCBOOK, jsonData, false);
    }

    /// <summary>
    /// The good, bad and evaluation requests each send only the widened pc id at key 0.
    /// </summary>
    public void requestSetPCBookGood(uint pcID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)pcID);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SEND_PCBOOK_GOOD, jsonData, false);
    }

    public void requestSetPCBookBad(uint pcID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)pcID);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SEND_PCBOOK_BAD, jsonData, false);
    }

    public void requestGetPCBookEva(uint pcID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (long)((ulong)pcID);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_RETRIVE_PCBOOK_EVA, jsonData, false);
    }

    /// <summary>
    /// The dungeon requests mirror the sub-zone ones: the id at key 0, plus the area id when an
    /// area is completed.
    /// </summary>
    public void requestEnterDungeon(int subZoneID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ENTER_DUNGEON, jsonData, false);
    }

    public void requestCompleteDungeonArea(int subZoneID, int currAreaID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        jsonData["1"] = currAreaID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMPLETE_DUNGEON_AREA, jsonData, false);
    }

    public void requestCompleteDungeon(int subZoneID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMPLETE_DUNGEON, jsonData, false);
    }

    public void requestSweepDungeon(int subZoneID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SWEEP_DUNGEON, jsonData, false);
    }

    /// <summary>
    /// Sends the same first three fields as requestEnterPVP, with propertyPosition added at key 3.
    /// </summary>
    public void requestEnterArena(int subZoneID, string pid, int fightType, int propertyPosition)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        jsonData["1"] = pid;
        jsonData["2"] = fightType;
        jsonData["3"] = propertyPosition;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ENTER_ARENA, jsonData, false);
    }

    public void requestUpdateArena()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_ARENA_INFO, jsonData, false);
    }

    /// <summary>
    /// whichProperty goes at key 1 beside the result.
    /// </summary>
    public void requestCompleteArena(int resultType, int whichProperty)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = resultType;
        jsonData["1"] = whichProperty;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMPLETE_ARENA, jsonData, false);
    }

    public void requestLockArenaState(int arenaState, string pid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = arenaState;
        jsonData["1"] = pid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LOCK_ARENA_STATE, jsonData, false);
    }

    public void requestForfeitArena()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_FORFEIT_ARENA, jsonData, false);
    }

    public void requestDetailDeck(string pid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = pid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_DETAIL_DECK, jsonData, false);
    }

    /// <summary>
    /// The notification string is sent as a single value; any structure inside it is left to the
    /// caller.
    /// </summary>
    public void requestSaveLocalNotification(string notification)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = notification;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SAVELOCALNOTIFICATION, jsonData, false);
    }

    public void requestLoadLocalNotification()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LOADLOCALNOTIFICATION, jsonData, false);
    }

    /// <summary>
    /// Both level-up gift methods skip the canRequest gate and send even while client testing is
    /// on.
    /// </summary>
    public void requestGetLvUpGift(int id)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = id;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_LVUPGIFT, jsonData, false);
    }

    public void requestBuyLvUpGift(int id)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = id;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_BUY_LVUPGIFT, jsonData, false);
    }

    /// <summary>
    /// Checks canRequest and then calls requestCommand, which checks it again. It sends the fixed
    /// type code 34 with param 0 and no nobak key.
    /// </summary>
    public void requestGuildDetail()
    {
        if (!this.canRequest())
        {
            return;
        }
        this.requestCommand(34, 0, true);
    }

    /// <summary>
    /// Forwards the message index as the param of requestCommand with the fixed type code 45.
    /// </summary>
    public void requestDeleteGuildMsg(int index)
    {
        if (!this.canRequest())
        {
            return;
        }
        this.requestCommand(45, index, true);
    }

    public void requestGuildSearch(string strGuildID)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = strGuildID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SEARCH_GUILD, jsonData, false);
    }

    /// <summary>
    /// The key order differs from the parameter order: name at 0, message at 1, picture index at 2,
    /// cost type at 3. strMsg defaults to null and is stored under key 1 as it is.
    /// </summary>
    public void requestGuildCreate(int icosttype, string strName, int iPicIndex = 0, string strMsg = null)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = strName;
        jsonData["1"] = strMsg;
        jsonData["2"] = iPicIndex;
        jsonData["3"] = icosttype;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_CREATE_GUILD, jsonData, false);
    }

    public void requestGuildDemolish()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_DEMOLISH_GUILD, jsonData, false);
    }

    /// <summary>
    /// The optional flag is added only when true, so key 4 is either absent or true and never
    /// false.
    /// </summary>
    public void requestGuildDetailUpdate(string strName, int iPicIndex, string strMsg, int iMinLevel, bool bSetMax = false)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = strName;
        jsonData["1"] = iPicIndex;
        jsonData["2"] = strMsg;
        jsonData["3"] = iMinLevel;
        if (bSetMax)
        {
            jsonData["4"] = bSetMax;
        }
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_GUILD_DETAIL, jsonData, false);
    }

    /// <summary>
    /// bapplytype goes as a JSON boolean beside the guild id.
    /// </summary>
    public void requestGuildApply(string strGuildID, bool bapplytype)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = strGuildID;
        jsonData["1"] = bapplytype;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_APPLY_GUILD, jsonData, false);
    }

    public void requestGuildLeave()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LEAVE_GUILD, jsonData, false);
    }

    public void requestGuildKick(string strPid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = strPid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_KICK_GUILD_MEMBER, jsonData, false);
    }

    /// <summary>
    /// Approval or rejection travels as the bool at key 1, after the member's pid.
    /// </summary>
    public void requestGuildAppvoval(string strPid, bool bapprovaltype)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = strPid;
        jsonData["1"] = bapprovaltype;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_APPROVAL_GUILD, jsonData, false);
    }

    public void requestGuildPromote(string strPid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = strPid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_PROMOTE_GUILD_POSITION, jsonData, false);
    }

    public void requestGuildDemote(string strPid)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = strPid;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_DEMOTE_GUILD_POSITION, jsonData, false);
    }

    /// <summary>
    /// Sent without the canRequest gate. Keys 0 to 4 are the caller's values unchanged, including
    /// the checksum, and key 5 adds gDefines.EnableSpeedUp as read at call time.
    /// </summary>
    public void requestVerifyChaAttribute(int subZoneID, int bossBonusFormulaID, string pcAttributeStr, string npcAttributeStr, int checkSum)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        jsonData["1"] = bossBonusFormulaID;
        jsonData["2"] = pcAttributeStr;
        jsonData["3"] = npcAttributeStr;
        jsonData["4"] = checkSum;
        jsonData["5"] = gDefines.EnableSpeedUp;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_VERIFY_CHA_ATTRIBUTE, jsonData, false);
    }

    /// <summary>
    /// The equipment methods from here to requestSellEquipment all skip canRequest, and each sends
    /// ints at positional keys.
    /// </summary>
    public void requestUpdateEquipList()
    {
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_EQUIP_LIST, jsonData, false);
    }

    public void requestUseEquipment(int heroID, int pos, int equipID)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = heroID;
        jsonData["1"] = pos;
        jsonData["2"] = equipID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_USE_EQUIPMENT, jsonData, false);
    }

    public void requestEquipLevelUp(int heroID)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = heroID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_EQUIPMENT_LEVELUP, jsonData, false);
    }

    public void requestTakeOffEquipment(int heroID)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = heroID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_TAKEOFF_EQUIPMENT, jsonData, false);
    }

    public void requestCombineEquipment(int eqID)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = eqID;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMBINE_EQUIPMENT, jsonData, false);
    }

    public void requestSellEquipment(int itemID, int count)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = itemID;
        jsonData["1"] = count;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SELL_EQUIPMENT, jsonData, false);
    }

    /// <summary>
    /// Reads the token and id from LineFunctions.Instance and stops with a log line when either
    /// equals string.Empty. A null value does not equal string.Empty, so it passes this check. This
    /// method has no canRequest gate.
    /// </summary>
    public void requestLineTimeLinePost(int postType, int parameter1)
    {
        string lineAccessToken = LineFunctions.Instance.LineAccessToken;
        string lineMID = LineFunctions.Instance.LineMID;
        if (lineAccessToken == string.Empty || lineMID == string.Empty)
        {
            Debug.Log("[Line] Failed to post timeline, token or mid is null");
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = lineAccessToken;
        // A fixed platform string sits at key 1 between the token and the id; keys 5 and 6 come
        // from PackageConfig.
        jsonData["1"] = "android";
        jsonData["2"] = lineMID;
        jsonData["3"] = postType;
        jsonData["4"] = parameter1;
        jsonData["5"] = PackageConfig.operatorID;
        jsonData["6"] = PackageConfig.packageName;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_LINE_POST_TIMELINE, jsonData, false);
    }

    /// <summary>
    /// The chat requests use named keys beside key 0, which is fixed to 1. The channel is a fixed
    /// string, and nobak is set to null on every call.
    /// </summary>
    public void requestPublicChat(string publicID, string msg, int timestamp)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = 1;
        jsonData["publicID"] = publicID;
        jsonData["channel"] = "public";
        jsonData["time"] = timestamp;
        jsonData["message"] = msg;
        jsonData["nobak"] = null;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_CHAT, jsonData, false);
    }

    /// <summary>
    /// Private chat fixes publicID to the string "1", adds target with the recipient's id, and sets
    /// the channel to "private".
    /// </summary>
    public void requestPrivateChat(string target_playerId, string msg, int timestamp)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = 1;
        jsonData["publicID"] = "1";
        jsonData["channel"] = "private";
        jsonData["target"] = target_playerId;
        jsonData["time"] = timestamp;
        jsonData["message"] = msg;
        jsonData["nobak"] = null;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_CHAT, jsonData, false);
    }

    /// <summary>
    /// Guild chat is the public layout plus a guildID key; the channel stays "public", so guildID
    /// is the only field that sets it apart.
    /// </summary>
    public void requestGuildChat(string publicID, string guildID, string msg, int timestamp)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = 1;
        jsonData["publicID"] = publicID;
        jsonData["guildID"] = guildID;
        jsonData["channel"] = "public";
        jsonData["time"] = timestamp;
        jsonData["message"] = msg;
        jsonData["nobak"] = null;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_CHAT, jsonData, false);
    }

    public void requestUpdateRoulette()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_UPDATE_ROULETTE_INFO, jsonData, false);
    }

    /// <summary>
    /// packageNum is sent at key 0.
    /// </summary>
    public void requestStartRoulette(int packageNum)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = packageNum;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_START_ROULETTE, jsonData, false);
    }

    /// <summary>
    /// This method and the three sacrifice and reward methods after it send without the canRequest
    /// gate.
    /// </summary>
    public void requestLegendCardData()
    {
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_LEGENDCARD_DATA, jsonData, false);
    }

    /// <summary>
    /// Unlike the other list methods, this one has no empty check: an empty cardList still sends,
    /// with key 2 holding a JsonData that has no keys. Cards keep their list order under "0", "1"
    /// and so on.
    /// </summary>
    public void requestSetSacrifice(int designID, int pos, List<int> cardList)
    {
        JsonData jsonData = new JsonData();
        JsonData cardTable = new JsonData();
        for (int i = 0; i < cardList.Count; i++)
        {
            cardTable[i.ToString()] = cardList[i];
        }
        jsonData["0"] = designID;
        jsonData["1"] = pos;
        jsonData["2"] = cardTable;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_SET_SACRIFICE, jsonData, false);
    }

    public void requestGetStepReward(int designID, int index)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = designID;
        jsonData["1"] = index;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_STEP_REWARD, jsonData, false);
    }

    public void requestGetFinalReward(int designID, int costType)
    {
        JsonData jsonData = new JsonData();
        jsonData["0"] = designID;
        jsonData["1"] = costType;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_FINAL_REWARD, jsonData, false);
    }

    public void requestWarData()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_WAR_DATA, jsonData, false);
    }

    public void requestWarRivalData()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_WAR_RIVAL_DATA, jsonData, false);
    }

    /// <summary>
    /// property goes at key 2, after the sub-zone and the opponent's pid.
    /// </summary>
    public void requestEnterWar(int subZoneID, string pid, int property)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = subZoneID;
        jsonData["1"] = pid;
        jsonData["2"] = property;
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_ENTER_WAR, jsonData, false);
    }

    /// <summary>
    /// The enum result becomes an int: BattleResult.Win gives 1, and every other value gives 0.
    /// </summary>
    public void requestCompleteWar(BattleResult result)
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        jsonData["0"] = (int)((result != BattleResult.Win) ? 0 : 1);
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_COMPLETE_WAR, jsonData, false);
    }

    /// <summary>
    /// Sends a JsonData with no keys; the command code alone carries the purchase.
    /// </summary>
    public void requestBuyWarEnergy()
    {
        if (!this.canRequest())
        {
            return;
        }
        JsonData jsonData = new JsonData();
        MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_BUY_WAR_ENERGY, jsonData, false);
    }
}
