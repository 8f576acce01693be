/*
 * Manages one summoned friend character. RegistResource caches the friend's pid, PC data, rank,
 * nickname and face icon, and preloads the character, icon and transport magic 9052. CallFriend
 * and LetFriendLeave do nothing until that registration completes. After that, they run the
 * arrival and departure as coroutines. The flags isFriendShowing, isFriendLeaving and
 * isFriendLeaved keep those coroutines from overlapping, and a leave that is asked for during the
 * arrival waits for it to finish. InviteFriend opens the invite window and hooks a callback that
 * may send a network invite for the cached pid.
 */
using System.Collections;
using UnityEngine;

public class FriendChaHandler : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened handler wins; Dispose clears it.
	/// </summary>
	private static FriendChaHandler instance = null;
	public static FriendChaHandler Instance { get { return instance; } }
	
	private uint cardID = 0;
	private PC pcData = null;
	private int rankID = 0;
	private string iconName = string.Empty;
	private string nickName = string.Empty;
	private string pid = string.Empty;
	private bool isFriendShowing = false;
	private bool isFriendLeaving = false;
	/// <summary>
	/// Starts true, so LetFriendLeave returns early until a summon has actually begun.
	/// </summary>
	private bool isFriendLeaved = true;
	/// <summary>
	/// Set only after every step below succeeds, so a partial registration never enables CallFriend
	/// or LetFriendLeave.
	/// </summary>
	private bool bHaveRegistResource = false;
	
	private NPCControl friendCha = null;
	private GameEventResource curEventResource = null;

	public string IconName { get { return iconName; } }
	public string NickName { get { return nickName; } }
	public uint CardID { get { return cardID; } }
	public PC PCData { get { return pcData; } }
	public string PID { get { return pid; } }
	public int RankID { get { return rankID; } }
	public bool IsFriendShowing { get { return isFriendShowing; } }
	public bool IsFriendLeaved { get { return isFriendLeaved; } }
	public bool HaveRegistResource { get { return bHaveRegistResource; } }

	public void Dispose()
	{
		instance = null;
		pcData = null;
		friendCha = null;
		curEventResource = null;
		
		GameFacade.Instance.ReleaseInviteFriendEvent();
		
		StopAllCoroutines();
	}
	
	
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// 提前加载好好友在城市中的资源
	/// </summary>
	public void RegistResource(MainSupport friendInfo)
	{
		if (friendInfo == null)
		{
			Debug.LogWarning("friendInfo == null");
			return;
		}
		
		if (friendInfo.pc == null)
		{
			Debug.LogWarning("friendInfo.pc == null");
			return;
		}
		
		// pid and pcData are stored before the chaData check, so a failed registration can still
		// replace them, and CheckFirendInvited reads this pid.
		pid = friendInfo.pid;
		
		pcData = friendInfo.pc;
		
		if (friendInfo.pc.chaData == null)
		{
			Debug.LogWarning("friendInfo.pc.chaData == null");
			return;
		}
		
		rankID = friendInfo.rank;
		GameEventResource.RegistChaWithPCData(friendInfo.pc);

		nickName = friendInfo.nickname;
		if (pcData.modelData == null)
		{
			Debug.LogWarning("friendInfo.pc.modelData == null");
			return;
		}
		ModelRow modelRow = pcData.modelData;
		iconName = modelRow.faceIcon;
		IconLoader.Instance.register(iconName);
		
		// Preloaded because both the arrival and departure coroutines play this magic ID.
		MagicPlayer.RegisterMagic(9052);
		
		bHaveRegistResource = true;
	}
	
	/// <summary>
	/// 创建好友角色实例
	/// </summary>
	private void CreateFriendCha()
	{
		if (!bHaveRegistResource)
		{
			return;
		}
		
		// An existing instance is reused even if it is dead; Co_CallFriend revives it.
		if (friendCha != null)
		{
			//非delete但没有isDead，也已生成
			return;
		}
		
		// The friend is created in the current area's event resource, which is remembered so the
		// departure deletes it from the same resource.
		GameEventProcessor eventProcessor = GameEventMgr.Instance.GetEventProcessor(StateControl.curAreaIndex);
		if (eventProcessor != null)
		{
			curEventResource = eventProcessor.ClipMgr.Resource;
			// This name must match the one passed to GetNPCUID when the friend is deleted.
			friendCha = curEventResource.CreateNPCFromPCData("Hero_999_Friend", pcData, CharacterLegion.Friend, rankID);
			
			friendCha.MyHPBar.SetNumLable("F");
			
			friendCha.ResetReloadSkillTimer(0f);
		}
	}
	
	/// <summary>
	/// 唤出朋友
	/// </summary>
	public void CallFriend()
	{
		if (!bHaveRegistResource)
		{
			return;
		}
		
		
		// A living friend is already on the field, so no second summon is started.
		if (friendCha != null && !friendCha.IsDead)
		{
			//非delete但没有isDead，也已生成
			Debug.LogWarning("friendCha.IsDead " + friendCha.IsDead);
			return;
		}
		
		if (!isFriendShowing)
		{
			StartCoroutine(Co_CallFriend());
		}
	}
	
	/// <summary>
	/// 友情角色弹出的方法
	/// </summary>
	private IEnumerator Co_CallFriend()
	{
		// Clearing isFriendLeaved here lets LetFriendLeave act as soon as the summon begins.
		isFriendShowing = true;
		isFriendLeaved = false;
		
		GameObject transportMagicObj = new GameObject("TransportMagic");
		ItemControl magicPlayerCha = transportMagicObj.AddComponent<ItemControl>();
		// The arrival point is 4 units along the camera spot's local x, 0.05 up and 4 units back
		// on its z axis.
		Vector3 bornPos = StateControl.CameraSpot.TransformPoint(new Vector3(4f, 0.05f, -4f));
		magicPlayerCha.MyTrans.position = bornPos;
		magicPlayerCha.MyMagicPlayer.PlayMagic(9052);
		
		// The transport effect plays for one second before the character appears.
		yield return new WaitForSeconds(1f);
		
		CreateFriendCha();
		
		if (friendCha != null)
		{
			if (friendCha.IsDead)
			{
				friendCha.ActionRelive(false);
			}
			
			friendCha.ActionStory(true);
			friendCha.HideHP = false;
			friendCha.EnableDeleteAfterDead = false;
			
			// The friend enters story mode and the code waits one frame. Then it places the friend
			// at bornPos facing 160 degrees, leaves story mode and hands the friend to its AI.
			yield return 0;
			
			friendCha.MyTrans.position = bornPos;
			friendCha.MyTrans.localRotation = Quaternion.Euler(new Vector3(0f, 160f, 0f));
			friendCha.ActionStory(false);		
			friendCha.AiNPC.Go(true);
		}
		
		yield return new WaitForSeconds(1f);
		
		Destroy(transportMagicObj);
		// Cleared only after the second one-second wait, so a leave requested at any point in this
		// roughly two-second sequence is deferred through WaitShowingThenLeave.
		isFriendShowing = false;
	}
	
	/// <summary>
	/// 让友情角色离开。
	/// </summary>
	public void LetFriendLeave()
	{
		if (!bHaveRegistResource)
		{
			return;
		}
		
		if (isFriendLeaved)
		{
			return;
		}
		
		if (isFriendShowing)
		{
			StartCoroutine(WaitShowingThenLeave());
			return;
		}
		
		// A friend that was never created or is already dead counts as gone at once, with no
		// effect played; a dead instance stays referenced for reuse by CallFriend.
		if (friendCha == null || (friendCha != null && friendCha.IsDead))
		{
			isFriendLeaved = true;
			return;
		}
		
		if (!isFriendLeaving)
		{
			StartCoroutine(Co_LetFriendLeave());
		}
	}
	
	/// <summary>
	/// Polls once per frame until the summon ends, then re-checks isFriendLeaving because another
	/// leave may have started in the meantime.
	/// </summary>
	private IEnumerator WaitShowingThenLeave()
	{
		while (isFriendShowing)
		{
			yield return 0;
		}
		
		if (!isFriendLeaving)
		{
			StartCoroutine(Co_LetFriendLeave());
		}
	}
	
	private IEnumerator Co_LetFriendLeave()
	{
		// Stays true until the coroutine ends or SetFirendLeaded resets it, which blocks duplicate
		// leave coroutines.
		isFriendLeaving = true;
		
		if (friendCha == null)
		{
			SetFirendLeaded();
			yield break;
		}
		
		friendCha.ActionStory(true);
		
		// Waits at most 5 seconds of frame time for the friend's current magic to finish; at 60
		// fps that is about 300 frames.
		float time = 0f;
		while (friendCha != null
			&& friendCha.MyMagicPlayer.IsMagicPlaying()
			&& time < 5f)
		{
			time += Time.deltaTime;
			yield return 0;
		}
		
		// The reference is checked again after each wait because it may have been cleared while
		// the coroutine was suspended.
		if (friendCha == null)
		{
			SetFirendLeaded();
			yield break;
		}
		
		friendCha.Performer.PerformAppearance();
		
		GameObject transportMagicObj = new GameObject("TransportMagic");
		ItemControl magicPlayerCha = transportMagicObj.AddComponent<ItemControl>();
		magicPlayerCha.MyTrans.position = friendCha.MyTrans.position;
		magicPlayerCha.MyMagicPlayer.PlayMagic(9052);
		
		yield return new WaitForSeconds(1f);
		
		if (friendCha == null)
		{
			SetFirendLeaded(transportMagicObj);
			yield break;
		}
		
		if (curEventResource != null)
		{
			int uid = GameEventResource.GetNPCUID("Hero_999_Friend");
			curEventResource.DeleteNPCFromDic(uid);
		}
		friendCha = null;
		curEventResource = null;
		
		// Marked as left before the final one-second wait. A LetFriendLeave call in that window
		// returns early, but CallFriend can already start a new summon.
		isFriendLeaved = true;
		
		yield return new WaitForSeconds(1f);
		
		Destroy(transportMagicObj);
		
		isFriendLeaving = false;
	}
	
	/// <summary>
	/// Fallback cleanup that resets both leave flags. It moves any remaining character 2000 units
	/// up, frees its shadow, removes it from the event resource and destroys the given effect
	/// object.
	/// </summary>
	private void SetFirendLeaded(GameObject leaveMagicObj = null)
	{
		isFriendLeaved = true;
		isFriendLeaving = false;
		
		if (friendCha != null)
		{
			friendCha.MyTrans.position += Vector3.up * 2000f;
			friendCha.FreeShadow();
			
			if (curEventResource != null)
			{
				int uid = GameEventResource.GetNPCUID("Hero_999_Friend");
				curEventResource.DeleteNPCFromDic(uid);
			}
		}
		friendCha = null;
		curEventResource = null;
		
		if (leaveMagicObj != null)
		{
			Destroy(leaveMagicObj);
		}
	}
	
	/// <summary>
	/// 检查当前朋友是否加过好友
	/// </summary>
	public bool CheckFirendInvited()
	{
		// Returns true when the cached pid is in either the friend list or the pending invites.
		if (PlayerData.instance.friendMgr.GetFriend(pid) == null &&
		    PlayerData.instance.friendMgr.GetInvite(pid) == null)
		{
			return false;
		}
		return true;
	}
	
	public void InviteFriend()
	{
		UIFacade.InGameUI.SetInviteFirendPara(nickName ,iconName);
		// Each call adds the handler once more; Dispose calls ReleaseInviteFriendEvent on
		// GameFacade.
		GameFacade.Instance.inviteFriendEvent += InviteFirendEvent;
		UIFacade.InGameUI.SetInviteFriendWinVisible(true);
	}
	
	void InviteFirendEvent(bool enableInvite)
	{
		// No request is sent until the tutorial has passed the FirstExplore section. Client testing
		// also skips the network request.
		if (UITutorialMgr.CurTutorialSection <= TutorialSection.FirstExplore)
		{
			return;
		}
		
		// Sends the request only when the callback reports that the player confirmed the invite.
		if (enableInvite && !Main.Instance.IsClientTesting)
		{
			NetRequest.instance.requestInviteFriend(pid);
		}
	}
}
