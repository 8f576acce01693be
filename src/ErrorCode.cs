/*
 * Maps the negative error codes from ErrorCodeType to a string-table message ID and, for a subset,
 * to a message-box button callback. Both dictionaries are filled once in the static constructor,
 * before any member is used. getMsg looks up the message ID, reads the text from TableManager only
 * after the StringTable design data has loaded, and formats it with the given arguments. getFunc
 * returns the callback, or null. The callbacks open shop or add-resource windows through
 * MainBaseBehaviour.procMgr, or send a network request and show the waiting indicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using EldaTor;

/*
 * エラーコード
 */
public class ErrorCode
{
	/// <summary>
	/// Every member below is static; this public constructor creates an object with no state.
	/// </summary>
	public ErrorCode ()
	{
	}

	/// <summary>
	/// Maps an error code to a string-table ID. Several codes share an ID: the three overtime codes
	/// all map to 90, and EC_GUILD_DISMISS and EC_GUILDCLIENT_DISMISS both map to 3042.
	/// </summary>
	private static Dictionary<int, uint> _errorCodeDic;
	/// <summary>
	/// Maps an error code to a button callback; only the codes added below have one.
	/// </summary>
	private static Dictionary<int, ProcMsgBox.CB_messageBoxBtn> _cbDic;
	/// <summary>
	/// Runs once, before the first access to ErrorCode. Dictionary.Add throws on a repeated key, so
	/// adding a code twice makes the type fail to initialise and every later call throw.
	/// </summary>
	static ErrorCode() {
		_errorCodeDic = new Dictionary<int, uint>();
		_errorCodeDic.Add(ErrorCodeType.EC_EP_NOT_ENOUGH, 1023);
		_errorCodeDic.Add(ErrorCodeType.EC_MALLITEM_OUTOFDATE, 606);
		_errorCodeDic.Add(ErrorCodeType.EC_MALLITEM_HITLIMIT, 607);
		_errorCodeDic.Add(ErrorCodeType.EC_BP_NOT_ENOUGH, 1024);
		_errorCodeDic.Add(ErrorCodeType.EC_MONEY_NOT_ENOUGH, 1025);
		_errorCodeDic.Add(ErrorCodeType.EC_GOLD_NOT_ENOUGH, 1026);
		_errorCodeDic.Add(ErrorCodeType.EC_BOSS_RUN_AWAY, 441);
		_errorCodeDic.Add(ErrorCodeType.EC_BOSS_ALREADY_DEAD, 442);
		_errorCodeDic.Add(ErrorCodeType.EC_REWARD_OUT_OF_DATE, 443);
		_errorCodeDic.Add(ErrorCodeType.EC_DAILY_EP_GOT, 1053);
		_errorCodeDic.Add(ErrorCodeType.EC_DAILY_EP_TIME_ERROR, 1054);
		_errorCodeDic.Add(ErrorCodeType.EC_CHIP_NOT_ENOUGH, 739);
		_errorCodeDic.Add(ErrorCodeType.EC_MY_FRIEND_IS_MAX, 742);
		_errorCodeDic.Add(ErrorCodeType.EC_FRIEND_IS_MAX, 741);
		_errorCodeDic.Add(ErrorCodeType.EC_PRESENTEE_IS_MAX, 61);
		_errorCodeDic.Add(ErrorCodeType.EC_RECOMMENDER_IS_PRESENTEE, 23);
		_errorCodeDic.Add(ErrorCodeType.EC_TEMPORARY_IS_MAX, 520);
		_errorCodeDic.Add(ErrorCodeType.EC_EXIST_FRIEND, 726);
		_errorCodeDic.Add(ErrorCodeType.EC_SECRETSHOP_TIMEEXPIRED, 633);
		_errorCodeDic.Add(ErrorCodeType.EC_SHOP_ITEM_BOUGHT, 634);
		_errorCodeDic.Add(ErrorCodeType.EC_TEMPORARY_OVERTIME, 90);
		_errorCodeDic.Add(ErrorCodeType.EC_NOTICE_OVERTIME, 90);
		_errorCodeDic.Add(ErrorCodeType.EC_GIFT_OVERTIME, 90);
		_errorCodeDic.Add(ErrorCodeType.EC_AP_NOT_ENOUGH, 1204);	 // AP不足
		_errorCodeDic.Add(ErrorCodeType.EC_NEED_VIP, 92); // needVIP
		_errorCodeDic.Add(ErrorCodeType.EC_HONOR_NOT_ENOUGH, 639); // 名誉不足
		_errorCodeDic.Add(ErrorCodeType.EC_CP_NOT_ENOUGH, 1210);	 // CP不足
		_errorCodeDic.Add(ErrorCodeType.EC_NOT_HAVE_ACTIVITY, 2047);	 // 存在しないイベント
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCOIN_NOT_ENOUGH, 3048); //ギルドコイン不足
		_errorCodeDic.Add(ErrorCodeType.EC_ALREADYAPPLYGUILD, 3039); //既にギルドリクエスト
		_errorCodeDic.Add(ErrorCodeType.EC_ALREADYGUILDMEMBER, 3049); //既にギルドメンバー
		_errorCodeDic.Add(ErrorCodeType.EC_INVALIDGUILD, 3050); //ギルド解体されたもの
		_errorCodeDic.Add(ErrorCodeType.EC_NOAUTORITY, 3043); //ギルドを実行する権限がない
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_DISMISS, 3042); //ギルド解体
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_MAXLIMIT_HIT, 3044); //ギルドメンバー超過
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_LOWLEVEL, 3040); //ギルド加入レベルより低い
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_CHAIRMANNOLEAVE, 3051); //ギルド会長はギルドを脱退できない
		_errorCodeDic.Add(ErrorCodeType.EC_NOTGUILDMEMBER, 3070); //ギルドメンバーではない
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDVICEFULL, 3059); //ギルド場は既に満席だ
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCONTRIBUTION_NOT_ENOUGH, 3072); //ギルド活動度不足
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_MAXSETLIMIT_HIT, 3073); //ギルドメンバー最大値制限
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_WHENDISMISS_MEMBERTOOMANY, 3081); //ギルド解体時メンバー過多
		_errorCodeDic.Add(ErrorCodeType.EC_ALREADYOTHERGUILDMEMBER, 3067); //既に他のギルドメンバー
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_NOTEXIST, 3063); //ギルド存在しない
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_LOWACCESSLEVEL, 471); //アクセス可能レベルより低い
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDDETAIL_UPDATED_SUCCESS, 3082); //設定修正
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDDETAIL_MAXMEMCOUNT_UPDATED, 3089); //最大メンバー数超過
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCLIENT_DISMISS, 3042); //ギルド解体されてギルドへの適用取り消し
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCLIENT_DENIED, 3065); //ギルド加入不許可
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCLIENT_APPROVALED, 3066); //ギルド加入許可
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCLIENT_PROMOTED_CHAIRMAN, 3078); //回長に昇進
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCLIENT_PROMOTED_VICE, 3079); //任命で副回長
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCLIENT_DEMOTED, 3080); //ギルドメンバー脱退
		_errorCodeDic.Add(ErrorCodeType.EC_GUILDCLIENT_AUTODISMISS, 3090); //キルドの会の成功期間が終わり、ギルドが解散
		_errorCodeDic.Add(ErrorCodeType.EC_ALREADYAPPLYGUILDNOCREATE, 3091); //既にギルドリクエスト
		_errorCodeDic.Add(ErrorCodeType.EC_GUILD_MAXLIMIT_HIT_APPLY, 3093); //ギルド応募者数の超過
		_errorCodeDic.Add(ErrorCodeType.EC_PVP_TIME_OUT, 2053); // PVP時間過ぎた
		_errorCodeDic.Add(ErrorCodeType.EC_BOSS_TIME_OUT, 2054); // ボス時間過ぎた
		_errorCodeDic.Add(ErrorCodeType.EC_ARENA_TIME_OUT, 2055); // アリーナシーズン終了

		// Twelve codes get callbacks; getFunc returns null for all others.
		_cbDic = new Dictionary<int, ProcMsgBox.CB_messageBoxBtn>();
		_cbDic.Add(ErrorCodeType.EC_EP_NOT_ENOUGH, new ProcMsgBox.CB_messageBoxBtn(func_EC_EP_NOT_ENOUGH));
		_cbDic.Add(ErrorCodeType.EC_BP_NOT_ENOUGH, new ProcMsgBox.CB_messageBoxBtn(func_EC_BP_NOT_ENOUGH));
		_cbDic.Add(ErrorCodeType.EC_GOLD_NOT_ENOUGH, new ProcMsgBox.CB_messageBoxBtn(func_EC_GOLD_NOT_ENOUGH));
		_cbDic.Add(ErrorCodeType.EC_EXIST_FRIEND, new ProcMsgBox.CB_messageBoxBtn(func_EC_EXIST_FRIEND));
		_cbDic.Add(ErrorCodeType.EC_TEMPORARY_OVERTIME, new ProcMsgBox.CB_messageBoxBtn(func_EC_TEMPORARY_OVERTIME));
		_cbDic.Add(ErrorCodeType.EC_NOTICE_OVERTIME, new ProcMsgBox.CB_messageBoxBtn(func_EC_NOTICE_OVERTIME));
		_cbDic.Add(ErrorCodeType.EC_MONEY_NOT_ENOUGH, new ProcMsgBox.CB_messageBoxBtn(func_EC_MONEY_NOT_ENOUGH));
		_cbDic.Add(ErrorCodeType.EC_AP_NOT_ENOUGH, new ProcMsgBox.CB_messageBoxBtn(func_EC_AP_NOT_ENOUGH));
		_cbDic.Add(ErrorCodeType.EC_NEED_VIP, new ProcMsgBox.CB_messageBoxBtn(func_EC_GOLD_NOT_ENOUGH));
		_cbDic.Add(ErrorCodeType.EC_CP_NOT_ENOUGH, new ProcMsgBox.CB_messageBoxBtn(func_EC_CP_NOT_ENOUGH));
		_cbDic.Add(ErrorCodeType.EC_NOT_HAVE_ACTIVITY, new ProcMsgBox.CB_messageBoxBtn(func_EC_NOT_HAVE_ACTIVITY));
		_cbDic.Add(ErrorCodeType.EC_GIFT_OVERTIME, new ProcMsgBox.CB_messageBoxBtn(func_EC_GIFT_OVERTIME));
		
	}
	
	/// <summary>
	/// エラーコードの文を返却する
	/// </summary>
	/// <param name='errCodeType'>
	/// Error code type.
	/// </param>
	/// <param name='args'>
	/// Arguments.
	/// </param>
	public static string getMsg(int errCodeType, object[] args) {
		// An unknown code yields an empty string rather than an exception.
		if (!_errorCodeDic.ContainsKey(errCodeType)) {
			return string.Empty;
		}
		
		// Until the StringTable design data finishes loading, known codes also return empty, so an
		// early call gets no text.
		if(!TableManager.isLoadDesignFinish<StringTable>())
		{
			return string.Empty;
		}
		
		string msg = TableManager.GetString(_errorCodeDic[errCodeType]);
		// With no arguments the text is returned untouched, so braces in it are not treated as
		// format placeholders.
		if(args == null || args.Length <= 0)
			return msg;
		// String.Format substitutes {0}, {1} and so on, and a placeholder index not covered by
		// args throws FormatException. For example, the text "Need {0}" with args {5} gives "Need
		// 5".
		return System.String.Format(msg, args);
	}
	
	/// <summary>
	/// エラーコードに従うとき、実行するコールパックを呼び出す
	/// </summary>
	/// <param name='errCodeType'>
	/// Error code type.
	/// </param>
	public static ProcMsgBox.CB_messageBoxBtn getFunc(int errCodeType) {
		// Returns null rather than throwing for a code without a callback, so callers must check
		// the result for null.
		if (!_cbDic.ContainsKey(errCodeType)) {
			return null;
		}
		return _cbDic[errCodeType];
	}
	
	/// <summary>
	/// Each handler matches the CB_messageBoxBtn signature, taking an ArrayList.
	/// </summary>
	private static void func_EC_EP_NOT_ENOUGH(ArrayList args){
		MainBaseBehaviour.procMgr.showMallEp(true);
	}
	
	private static void func_EC_BP_NOT_ENOUGH(ArrayList args){
		MainBaseBehaviour.procMgr.showMallBp(true);
	}
	
	private static void func_EC_AP_NOT_ENOUGH(ArrayList args){
		// Depends on the proc registered under eProcID.BOSS being a ProcBOSS. Otherwise the
		// as-cast gives null and showAdd throws NullReferenceException.
		ProcBOSS procBOSS = MainBaseBehaviour.procMgr.getProc(eProcID.BOSS) as ProcBOSS;
		procBOSS.showAdd();
	}


	private static void func_EC_GOLD_NOT_ENOUGH(ArrayList args){
		MainBaseBehaviour.procMgr.showMallGold(true);
	}
	
	private static void func_EC_EXIST_FRIEND(ArrayList args){
		// For an already-registered friend, the handler only hides the waiting indicator.
		MainBaseBehaviour.procMgr.showWaiting(false);
	}
	
	private static void func_EC_MONEY_NOT_ENOUGH(ArrayList args){
		MainBaseBehaviour.procMgr.showAddmoneyWnd(true);
	}
	
	private static void func_EC_TEMPORARY_OVERTIME(ArrayList args){
		// Sends request command 11, then turns the waiting indicator on, the reverse of the false
		// call in the friend and activity handlers.
		NetRequest.instance.requestCommand(11, 0, true);
		MainBaseBehaviour.procMgr.showWaiting(true);
	}
	
	private static void func_EC_NOTICE_OVERTIME(ArrayList args){
		NetRequest.instance.requestCommand(8, 0, true);
		MainBaseBehaviour.procMgr.showWaiting(true);
	}

	private static void func_EC_GIFT_OVERTIME(ArrayList args){
		NetRequest.instance.requestCommand(14, 0, true);
		MainBaseBehaviour.procMgr.showWaiting(true);
	}
	private static void func_EC_CP_NOT_ENOUGH(ArrayList args){
		// Has the same precondition as the AP handler: the proc under eProcID.Arena must be a
		// ProcArena.
		ProcArena procArena = MainBaseBehaviour.procMgr.getProc(eProcID.Arena) as ProcArena;
		procArena.showAdd();
	}
	
	private static void func_EC_NOT_HAVE_ACTIVITY(ArrayList args){
		MainBaseBehaviour.procMgr.showWaiting(false);
	}
}
