/*
 * Turns a network command value into a new, empty reply object of the matching class. make is a
 * single switch: each recognised eNetCmd returns a newly constructed instance typed as
 * Mars.NetReplyBase, and any other value falls through to default and returns null. Several
 * commands share one reply class, so the mapping is many-to-one. StringHolder is a separate
 * ScriptableObject that only carries a string array for serialized assets. NetCmdDic is a static
 * eNetCmd-to-eNetCmd dictionary shared by all callers, and make does not read it.
 */
using System.Collections.Generic;

/// <summary>
/// A ScriptableObject, so instances are created as Unity assets or through
/// ScriptableObject.CreateInstance rather than with new.
/// </summary>
public class StringHolder : UnityEngine.ScriptableObject
{
    public string[] content;
}

/// <summary>
/// 用command去生成回传封包类型
/// </summary>
public static class ReplySubjectMaker
{
    /// <summary>
    /// Static and initialised empty; because it is mutable and global, its contents persist for the
    /// whole process.
    /// </summary>
    public static Dictionary<eNetCmd, eNetCmd> NetCmdDic = new Dictionary<eNetCmd, eNetCmd>();

    /// <summary>
    /// A new object is allocated on every call, so callers never share reply instances. Every class
    /// returned here must be assignable to Mars.NetReplyBase or the switch would not compile.
    /// Callers must handle the null returned for unmapped commands.
    /// </summary>
    public static Mars.NetReplyBase make(eNetCmd cmd)
    {
		switch (cmd)
		{
			// Two commands share one class: a guild search failure and a guild list update both
			// yield UpdateGuildListReply.
			case eNetCmd.NC_SEARCH_GUILD_FAIL_REPLY:
			case eNetCmd.NC_UPDATE_GUILD_LIST_REPLY:
				return new UpdateGuildListReply();
			case eNetCmd.NC_CREATE_GUILD_REPLY:
				return new CreateGuildReply();
			case eNetCmd.NC_DEMOLISH_GUILD_REPLY:
				return new DemolishGuildReply();
			// The member-list and detail commands both produce GuildDetailReply, so that class
			// must cope with either payload.
			case eNetCmd.NC_UPDATE_GUILD_MEMBERLIST_REPLY:
				return new GuildDetailReply ();
			case eNetCmd.NC_UPDATE_GUILD_DETAIL_REPLY :
				return new GuildDetailReply ();
			case eNetCmd.NC_APPLY_GUILD_REPLY:
				return new ApplyGuildReply();
			case eNetCmd.NC_APPROVAL_GUILD_REPLY:
				return new ApprovalGuildReply();
			case eNetCmd.NC_PROMOTE_GUILD_POSITION_REPLY:
				return new PromoteGuildReply();
			case eNetCmd.NC_DEMOTE_GUILD_POSITION_REPLY:
				return new DemoteGuildReply();
			case eNetCmd.NC_KICK_GUILD_MEMBER_REPLY:
				return new KickGuildReply();
			case eNetCmd.NC_CONTRIBUTE_GUILD_REPLY:
				return new ContributeGuildReply();
			case eNetCmd.NC_LEAVE_GUILD_REPLY:
				return new LeaveGuildReply();
            // The friend commands each map to their own class, one class per command.
            case eNetCmd.NC_FRIEND_LIST_REPLY:
                return new FriendListReply();
            case eNetCmd.NC_ADD_FRIEND_REPLY:
                return new AddFriendReply();
            case eNetCmd.NC_DELETE_FRIEND_REPLY:
                return new DeleteFriendReply();

            // The support list and single support commands use separate classes.
            case eNetCmd.NC_SUPPORT_REPLY:
                return new SupportReply();
            case eNetCmd.NC_SUPPORT_LIST_REPLY:
                return new SupportListReply();

            case eNetCmd.NC_SEARCH_FRIEND_REPLY:
                return new SearchFriendReply();
            // Unlike the guild search failure above, a friend search failure gets its own
            // SearchFriendFailReply class.
            case eNetCmd.NC_SEARCH_FRIEND_FAIL_REPLY:
                return new SearchFriendFailReply();

            case eNetCmd.NC_SEND_FRIEND_GIFT_REPLY:
                return new SendFriendGiftReply();

            case eNetCmd.NC_SEND_ALL_GIFT_REPLY:
                return new SendAllGiftReply();

            case eNetCmd.NC_RECOMMEND_REPLY:
                return new RecommendReply();

            // The class name adds List, which the NC_INVITE_SOCIAL_REPLY command name does not
            // have.
            case eNetCmd.NC_INVITE_SOCIAL_REPLY:
                return new InviteSocialListReply();

            // From here the card commands map one to one: NC_DEL_CARD_REPLY gives DeleteCardReply,
            // and NC_DEL_MULTI_CARD_REPLY gives DeleteMultiCardReply.
            case eNetCmd.NC_CARD_LIST_REPLY:
                return new CardListReply();

            case eNetCmd.NC_ADD_CARD_REPLY:
                return new AddCardReply();

            case eNetCmd.NC_DEL_CARD_REPLY:
                return new DeleteCardReply();

			case eNetCmd.NC_DEL_MULTI_CARD_REPLY:
				return new DeleteMultiCardReply();

            case eNetCmd.NC_UPDATE_CARD_REPLY:
                return new UpdateCardReply();

            case eNetCmd.NC_ADD_CARD_EXP_REPLY:
                return new AddCardExpReply();

            case eNetCmd.NC_ADD_CARD_SKILL_EXP_REPLY:
                return new AddCardSkillExpReply();

            case eNetCmd.NC_UPGRADE_CARD_REPLY:
                return new UpgradeCardReply();

            case eNetCmd.NC_INLAY_CARD_REPLY:
                return new InlayCardReply();

            case eNetCmd.NC_REVOLUTION_CARD_REPLY:
                return new RevolutionCardReply();

            case eNetCmd.NC_LOCK_CARD_REPLY:
                return new LockCardReply();

            // Account information and data updates, including the separate UPDATE_DATA_2 variant
            // with its own class.
            case eNetCmd.NC_LOAD_INFO_REPLY:
                return new LoadInfoReply();

            case eNetCmd.NC_UPDATE_INFO_REPLY:
                return new UpdateInfoReply();

            case eNetCmd.NC_UPDATE_DATA_REPLY:
                return new UpdateDataReply();

            case eNetCmd.NC_UPDATE_DATA_2_REPLY:
                return new UpdateData2Reply();

            // Error, version-check and tutorial replies, each a distinct class.
            case eNetCmd.NC_ERROR_CODE_REPLY:
                return new ErrorCodeReply();

            case eNetCmd.NC_CHECK_VERSION_REPLY:
                return new CheckVersionReply();

            case eNetCmd.NC_SAVE_TUTORIAL_REPLY:
                return new SaveTutorialReply();

            // Item and mall commands, one class each.
            case eNetCmd.NC_ITEM_LIST_REPLY:
                return new ItemListReply();

            case eNetCmd.NC_ADD_ITEM_REPLY:
                return new AddItemReply();

            case eNetCmd.NC_MALL_LIST_REPLY:
                return new MallListReply();

            case eNetCmd.NC_ADD_MALL_REPLY:
                return new AddMallReply();

            case eNetCmd.NC_UPDATE_MALL_REPLY:
                return new UpdateMallReply();

            // The shop commands yield classes named SecretShop, so searching by command name will
            // not find them.
            case eNetCmd.NC_SHOP_LIST_REPLY:
                return new SecretShopListReply();

            case eNetCmd.NC_UPDATE_SHOP_REPLY:
                return new UpdateSecretShopReply();

            // Money purchase, and a reply the server uses to control the GUI, as the command name
            // states.
            case eNetCmd.NC_BUY_MONEY_REPLY:
                return new BuyMoneyReply();

            case eNetCmd.NC_CONTROL_GUI_BY_SERVER_REPLY:
                return new ControlGuibyServerReply();

            // Dungeon flow: enter, leave, area completion, reward creation, completion, list,
            // update, event change, give up, sweep and reset of times.
            case eNetCmd.NC_ENTER_DUNGEON_REPLY:
                return new EnterDungeonReply();

            case eNetCmd.NC_LEAVE_DUNGEON_REPLY:
                return new LeaveDungeonReply();

            case eNetCmd.NC_COMPLETE_DUNGEON_AREA_REPLY:
                return new CompleteDungeonAreaReply();

            case eNetCmd.NC_CREATE_DUNGEON_REWARD_REPLY:
                return new CreateDungeonRewardReply();

            case eNetCmd.NC_COMPLETE_DUNGEON_REPLY:
                return new CompleteDungeonReply();

            case eNetCmd.NC_DUNGEON_LIST_REPLY:
                return new DungeonListReply();

            case eNetCmd.NC_UPDATE_DUNGEON_REPLY:
                return new UpdateDungeonReply();

            case eNetCmd.NC_CHANGE_DUNGEONEVENT_REPLY:
                return new ChangeDungeonEventReply();

            case eNetCmd.NC_GIVE_UP_DUNGEON_REPLY:
                return new GiveUpDungeonReply();

            case eNetCmd.NC_SWEEP_DUNGEON_REPLY:
                return new SweepDungeonReply();

            case eNetCmd.NC_RESET_DUNGEON_TIMES_REPLY:
                return new ResetDungeonTimesReply();

            // Event commands each have a dedicated class; the EP and BP variants use the names as
            // written.
            case eNetCmd.NC_EVENT_DEFAULT_REPLY:
                return new EventDefaultReply();

            case eNetCmd.NC_EVENT_INVITE_FRIEND_REPLY:
                return new EventInviteFriendReply();

            case eNetCmd.NC_EVENT_BUY_ITEM_REPLY:
                return new EventBuyItemReply();

            case eNetCmd.NC_EVENT_ADD_MONEY_REPLY:
                return new EventAddMoneyReply();

            case eNetCmd.NC_EVENT_ADD_EP_REPLY:
                return new EventAddEpReply();

            case eNetCmd.NC_EVENT_ADD_BP_REPLY:
                return new EventAddBpReply();

            case eNetCmd.NC_EVENT_BOX_REPLY:
                return new EventBoxReply();

            case eNetCmd.NC_EVENT_ADD_ITEM_REPLY:
                return new EventAddItemReply();

            case eNetCmd.NC_EVENT_PVP_REPLY:
                return new EventPVPReply();

            case eNetCmd.NC_EVENT_BOSS_REPLY:
                return new EventBossReply();

            // The aggregate event reply, distinct from the single-event classes above.
            case eNetCmd.NC_ALL_EVENT_REPLY:
                return new AllEventReply();

            // Sub-zone flow, parallel to the dungeon group above. Here NC_COMPLETE_AREA_REPLY has
            // no SUB_ZONE in its name and yields CompleteAreaReply.
            case eNetCmd.NC_ENTER_SUB_ZONE_REPLY:
                return new EnterSubZoneReply();

            case eNetCmd.NC_LEAVE_SUB_ZONE_REPLY:
                return new LeaveSubZoneReply();

            case eNetCmd.NC_COMPLETE_AREA_REPLY:
                return new CompleteAreaReply();

            case eNetCmd.NC_CREATE_SUB_ZONE_REWARD_REPLY:
                return new CreateSubZoneRewardReply();

            case eNetCmd.NC_COMPLETE_SUB_ZONE_REPLY:
                return new CompleteSubZoneReply();

            case eNetCmd.NC_SUB_ZONE_LIST_REPLY:
                return new SubZoneListReply();

            case eNetCmd.NC_UPDATE_SUB_ZONE_REPLY:
                return new UpdateSubZoneReply();

            // NC_CHANGE_EVENT_REPLY is the sub-zone counterpart of NC_CHANGE_DUNGEONEVENT_REPLY,
            // with a separate class.
            case eNetCmd.NC_CHANGE_EVENT_REPLY:
                return new ChangeEventReply();

            case eNetCmd.NC_GIVE_UP_SUB_ZONE_REPLY:
                return new GiveUpSubZoneReply();

            case eNetCmd.NC_SWEEP_SUB_ZONE_REPLY:
                return new SweepSubZoneReply();

            // Boss commands: create, enter, update, list, delete, reward request, point bonus and
            // completion.
            case eNetCmd.NC_CREATE_BOSS_REPLY:
                return new CreateBossReply();

            case eNetCmd.NC_ENTER_BOSS_REPLY:
                return new EnterBossReply();

            case eNetCmd.NC_UPDATE_BOSS_REPLY:
                return new UpdateBossReply();

            case eNetCmd.NC_BOSS_LIST_REPLY:
                return new BossListReply();

            case eNetCmd.NC_DEL_BOSS_REPLY:
                return new DeleteBossReply();

            case eNetCmd.NC_ASK_BOSS_REWARD_REPLY:
                return new AskBossRewardReply();

            case eNetCmd.NC_SEND_BOSS_POINT_BONUS_REPLY:
                return new SendBossPointBonusReply();

            case eNetCmd.NC_COMPLETE_BOSS_REPLY:
                return new CompleteBossReply();

            // Equipment commands. The GET_EQUIPHERODATA and GET_EQUIPITEMDATA commands drop Data
            // from their class names.
            case eNetCmd.NC_GET_EQUIPHERODATA_REPLY:
                return new GetEquipHeroReply();

            case eNetCmd.NC_GET_EQUIPITEMDATA_REPLY:
                return new GetEquipItemReply();

            case eNetCmd.NC_UPDATE_EQUIP_LIST_REPLY:
                return new UpdateEquipListReply();

            case eNetCmd.NC_USE_EQUIPMENT_REPLY:
                return new UseEquipmentReply();

            case eNetCmd.NC_EQUIPMENT_LEVELUP_REPLY:
                return new EquipmentLevelUpReply();

            case eNetCmd.NC_COMBINE_EQUIPMENT_REPLY:
                return new CombineEquipmentReply();

            case eNetCmd.NC_TAKEOFF_EQUIPMENT_REPLY:
                return new TakeOffEquipmentReply();

            case eNetCmd.NC_SELL_EQUIPMENT_REPLY:
                return new SellEquipmentReply();

            // War commands; NC_GET_WAR_RIVAL_DATA_REPLY yields GetWarRivalReply.
            case eNetCmd.NC_GET_WAR_DATA_REPLY:
                return new GetWarDataReply();

            case eNetCmd.NC_GET_WAR_RIVAL_DATA_REPLY:
                return new GetWarRivalReply();

            case eNetCmd.NC_ENTER_WAR_REPLY:
                return new EnterWarReply();

            case eNetCmd.NC_COMPLETE_WAR_REPLY:
                return new CompleteWarReply();

            case eNetCmd.NC_BUY_WAR_ENERGY_REPLY:
                return new BuyWarEnergyReply();


            // Skill extraction and learning replies.
            case eNetCmd.NC_EXTRACT_SKILL_REPLY:
                return new ExtractSkillReply();

            case eNetCmd.NC_LEARN_SKILL_REPLY:
                return new LearnSkillReply();

            // PVP commands: enter, info update, rival update, point bonus and completion.
            case eNetCmd.NC_ENTER_PVP_REPLY:
                return new EnterPVPReply();

            case eNetCmd.NC_UPDATE_PVP_INFO_REPLY:
                return new UpdatePVPInfoReply();

            case eNetCmd.NC_UPDATE_PVP_RIVAL_REPLY:
                return new UpdatePVPRivalReply();

            case eNetCmd.NC_SEND_PVP_POINT_BONUS_REPLY:
                return new SendPVPPointBonusReply();

            case eNetCmd.NC_COMPLETE_PVP_REPLY:
                return new CompletePVPReply();

            // Skill-item add, remove and update, each a separate class.
            case eNetCmd.NC_ADD_SKILL_ITEM_REPLY:
                return new AddSkillItemReply();

            case eNetCmd.NC_REMOVE_SKILL_ITEM_REPLY:
                return new RemoveSkillItemReply();

            case eNetCmd.NC_UPDATE_SKILL_ITEM_REPLY:
                return new UpdateSkillItemReply();

            // Achievement commands. NC_ACHIEVEMENT_COMPLETE_REPLY yields CompleteAchievementReply,
            // and the update and check commands add Info to their class names.
            case eNetCmd.NC_UPDATE_ACHIEVEMENT_REPLY:
                return new UpdateAchievementInfoReply();

            case eNetCmd.NC_ACHIEVEMENT_COMPLETE_REPLY:
                return new CompleteAchievementReply();

            case eNetCmd.NC_GET_ACHIEVEMENT_REWARD_REPLY:
                return new GetAchievementRewardReply();

            case eNetCmd.NC_CHECK_ACHIEVEMENT_REPLY:
                return new CheckAchievementInfoReply();

            // The PCBook list and single-entry updates drop Update from their class names.
            case eNetCmd.NC_UPDATE_PCBOOK_LIST_REPLY:
                return new PCBookListReply();

            case eNetCmd.NC_UPDATE_PCBOOK_REPLY:
                return new PCBookReply();

            // The GOOD and BAD commands both produce PCBookEvaluationReply, so the class itself
            // cannot tell which command created it.
            case eNetCmd.NC_SEND_PCBOOK_GOOD_REPLY:
                return new PCBookEvaluationReply();

            case eNetCmd.NC_SEND_PCBOOK_BAD_REPLY:
                return new PCBookEvaluationReply();

            // Ranking, ranking bonus and clearing of the bonus.
            case eNetCmd.NC_UPDATE_RANKING_REPLY:
                return new UpdateRankingReply();

            case eNetCmd.NC_UPDATE_RANKING_BONUS_REPLY:
                return new UpdateRankingBonusReply();

            case eNetCmd.NC_CLEAR_RANKING_BONUS_REPLY:
                return new ClearRankingBonusReply();

            // Invite list, read and delete.
            case eNetCmd.NC_INVITE_LIST_REPLY:
                return new InviteListReply();

            case eNetCmd.NC_READ_INVITE_REPLY:
                return new ReadInviteReply();

            case eNetCmd.NC_DEL_INVITE_REPLY:
                return new DeleteInviteReply();

            // Lottery result and ranking-detail replies sit between the lottery commands. The
            // lottery list, add and update commands follow.
            case eNetCmd.NC_LOTTERY_RESULT_REPLY:
                return new LotteryResultReply();

            case eNetCmd.NC_GET_DETAIL_BY_RANKING_REPLY:
                return new GetDetailByRankingReply();

            case eNetCmd.NC_LOTTERY_LIST_REPLY:
                return new LotteryListReply();

            case eNetCmd.NC_ADD_LOTTERY_REPLY:
                return new AddLotteryReply();

            case eNetCmd.NC_UPDATE_LOTTERY_REPLY:
                return new UpdateLotteryReply();

            // Deck list, add and update, then the arena list load.
            case eNetCmd.NC_DECK_LIST_REPLY:
                return new DeckListReply();
            case eNetCmd.NC_ADD_DECK_REPLY:
                return new AddDeckReply();
            case eNetCmd.NC_UPDATE_DECK_REPLY:
                return new UpdateDeckReply();
            case eNetCmd.NC_LOAD_ARENALIST_REPLY:
                return new LoadArenaListReply();

            // Arena commands: info update, enter, lock state, forfeit, forced reset, total
            // completion and single completion.
            case eNetCmd.NC_UPDATE_ARENA_INFO_REPLY:
                return new UpdateArenaInfoReply();

            case eNetCmd.NC_ENTER_ARENA_REPLY:
                return new EnterArenaReply();

            case eNetCmd.NC_LOCK_ARENA_STATE_REPLY:
                return new LockArenaStateReply();

            case eNetCmd.NC_FORFEIT_ARENA_REPLY:
                return new ForfeitArenaReply();

            case eNetCmd.NC_FORCE_RESET_ARENA_REPLY:
                return new ForceResetArenaReply();

            case eNetCmd.NC_TOTAL_COMPLETE_ARENA_REPLY:
                return new TotalCompleteArenaReply();

            case eNetCmd.NC_COMPLETE_ARENA_REPLY:
                return new CompleteArenaReply();

            // Deck detail, followed by the notice list, add, delete and item-fetch commands.
            case eNetCmd.NC_DETAIL_DECK_REPLY:
                return new DetailDeckReply();
            case eNetCmd.NC_NOTICE_LIST_REPLY:
                return new NoticeListReply();

            case eNetCmd.NC_ADD_NOTICE_REPLY:
                return new AddNoticeReply();

            case eNetCmd.NC_DEL_NOTICE_REPLY:
                return new DeleteNoticeReply();

            case eNetCmd.NC_GET_NOTICE_ITEM_REPLY:
                return new GetNoticeItemReply();

            // Temporary list, add, delete and item fetch, mirroring the notice group.
            case eNetCmd.NC_TEMPORARY_LIST_REPLY:
                return new TemporaryListReply();

            case eNetCmd.NC_ADD_TEMPORARY_REPLY:
                return new AddTemporaryReply();

            case eNetCmd.NC_DEL_TEMPORARY_REPLY:
                return new DeleteTemporaryReply();

            case eNetCmd.NC_GET_TEMPORARY_ITEM_REPLY:
                return new GetTemporaryItemReply();

            // Activity, activity update and purchase-activity replies.
            case eNetCmd.NC_ACTIVITY_REPLY:
                return new ActivityReply();

            case eNetCmd.NC_UPDATE_ACTIVITY_REPLY:
                return new UpdateActivityReply();

            case eNetCmd.NC_GET_PURCHASE_ACTIVITY_REPLY:
                return new GetPurchaseActivityReply();

            // Mail list, read and delete.
            case eNetCmd.NC_MAIL_GET_LIST_REPLY:
                return new MailGetListReply();

            case eNetCmd.NC_MAIL_READ_REPLY:
                return new MailReadReply();

            case eNetCmd.NC_MAIL_DELETE_REPLY:
                return new MailDeleteReply();

            // Roulette info update and start, then login bonus list and update; the update yields
            // LoginBonusReply.
            case eNetCmd.NC_UPDATE_ROULETTE_INFO_REPLY:
                return new UpdateRouletteReply();

            case eNetCmd.NC_START_ROULETTE_REPLY:
                return new StartRouletteReply();

            case eNetCmd.NC_LOGIN_BONUS_LIST_REPLY:
                return new LoginBonusListReply();

            case eNetCmd.NC_UPDATE_LOGIN_BONUS_REPLY:
                return new LoginBonusReply();

            // Daily mission list and update.
            case eNetCmd.NC_DAILY_MISSION_LIST_REPLY:
                return new DailyMissionListReply();

            case eNetCmd.NC_UPDATE_DAILY_MISSION_REPLY:
                return new UpdateDailyMissionReply();

            // LvUp commands: all data, gift data, buy data, gift fetch and gift purchase.
            case eNetCmd.NC_GET_LVUPALLDATA_REPLY:
                return new GetLvUpAllDataReply();

            case eNetCmd.NC_GET_LVUPGIFTDATA_REPLY:
                return new GetLvUpGiftDataReply();

            case eNetCmd.NC_GET_LVUPBUYDATA_REPLY:
                return new GetLvUpBuyDataReply();

            case eNetCmd.NC_GET_LVUPGIFT_REPLY:
                return new GetLvUpGiftReply();

            case eNetCmd.NC_BUY_LVUPGIFT_REPLY:
                return new BuyLvUpGiftReply();

            // Legend card data, sacrifice setting, step reward and final reward.
            case eNetCmd.NC_GET_LEGENDCARD_DATA_REPLY:
                return new GetLegendCardDataReply();

            case eNetCmd.NC_SET_SACRIFICE_REPLY:
                return new SetSacrificeReply();

            case eNetCmd.NC_GET_STEP_REWARD_REPLY:
                return new GetStepRewardReply();

            case eNetCmd.NC_GET_FINAL_REWARD_REPLY:
                return new GetFinalRewardReply();

            // Gift list, add, delete and item fetch, the same shape as the notice and temporary
            // groups.
            case eNetCmd.NC_GIFT_LIST_REPLY:
                return new GiftListReply();

            case eNetCmd.NC_ADD_GIFT_REPLY:
                return new AddGiftReply();

            case eNetCmd.NC_DEL_GIFT_REPLY:
                return new DeleteGiftReply();

            case eNetCmd.NC_GET_GIFT_ITEM_REPLY:
                return new GetGiftItemReply();

            // Local notification, bulletin and chat replies.
            case eNetCmd.NC_LOADLOCALNOTIFICATION_REPLY:
                return new LoadLocalNotificationReply();
            case eNetCmd.NC_BULLETIN_REPLY:
                return new BulletinReply();
            case eNetCmd.NC_CHAT_REPLY:
                return new ChatReply();
            // This command lacks the _REPLY suffix but still maps to Reply_Verify.
            case eNetCmd.NC_VERIFY_CHA_ATTRIBUTE:
                return new Reply_Verify();
            // Any command without a case, including request commands, yields null rather than an
            // exception.
            default:
                return null;
        }
    }
}
