/*
 * Tracks and builds the characters and scene items that game events use in a scene. Static state
 * lasts until cleared and records what must be preloaded. The static Regist methods dedupe
 * character IDs, collect model IDs, register magic and audio, and cache scene item prefabs along
 * with one shared arrow marker. Instance methods then create NPCs, monsters and scene items,
 * keeping NPCs and items in dictionaries keyed by UID and monsters in a list. Release tears down
 * the instance collections, ReleaseStaticResource clears the prefab cache and arrow, and
 * ClearChaRegistData empties the registration lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameEventResource
{
 
	public delegate void StopCreateEnemyDelegate();
	/// <summary>
	/// StopCreateEnemy invokes the subscribers once and then removes them all; Release removes them
	/// without invoking them.
	/// </summary>
	public StopCreateEnemyDelegate stopCreateEnemyEvent;

	/// <summary>
	/// Here this static ID only appears in the error messages of RegistChaWithDataString; it is set
	/// from outside through EventID.
	/// </summary>
	private static int eventID = 0;
	/// <summary>
	/// Model IDs gathered during registration, each stored once.
	/// </summary>
	private static List<int> allChaModelNeedLoadList = new List<int>();
	
	private static List<int> registedBadGuyIDList = new List<int>(); 		//怪物群 不能有相同的ID
	private static List<int> registedGoodGuyIDList = new List<int>();		//player群 不能有相同的ID

	/// <summary>
	/// NPCs keyed by the UID parsed from their data key; both CreateNPC methods return an existing
	/// entry for a known UID instead of building a second one.
	/// </summary>
	private Dictionary<int,NPCControl> createdNPCDic = new Dictionary<int, NPCControl>();
	/// <summary>
	/// Scene items keyed by the UID given to CreateSItem; Dictionary.Add throws if that UID is
	/// already stored.
	/// </summary>
	private Dictionary<int,GameObject> createdSItemDic = new Dictionary<int, GameObject>();
	
	/// <summary>
	/// Prefabs loaded by RegistSItem, keyed by file name; CreateSItem can only create names cached
	/// here.
	/// </summary>
	private static Dictionary<string,Object> sItemPrefabDic = new Dictionary<string, Object>();

    private int areaIndex;
	/// <summary>
	/// Monsters made by CreateMonster, held apart from createdNPCDic and not keyed, so each call
	/// adds a new entry.
	/// </summary>
	private List<NPCControl> monsterList = new List<NPCControl>();
	/// <summary>
	/// One arrow marker shared by every instance, built on the first RegistSItem call and destroyed
	/// by ReleaseStaticResource.
	/// </summary>
	private static TweenScale sItemArrowTween = null;
	private static GameObject sItemArrowObj = null;
	private static Transform sItemArrowTrans = null;

	/// <summary>
	/// Set false by StopCreateEnemy and never set back to true in this class.
	/// </summary>
	private bool bEnableCreateEnemy = true;

	public int AreaIndex
	{
		get{return areaIndex;}
		set{areaIndex = value;}
	}

	public bool EnableCreateEnemy{get{return bEnableCreateEnemy;}}

	public static int EventID
	{
		get{return eventID;}
		set{eventID = value;}
	}
	
	public static List<int> AllChaModelNeedLoadList
	{
		get{return allChaModelNeedLoadList;}
	}
	
	public static List<int> RegistedBadGuyIDList
	{
		get{return registedBadGuyIDList;}
	}
	
	public static List<int> RegistedGoodGuyIDList
	{
		get{return registedGoodGuyIDList;}
	}
	
	//===============================================================================
	//資源釋放 在GameScene OnDestory呼叫
	public void Release()
	{
		if (stopCreateEnemyEvent != null)
		{
			// Each delegate in the invocation list is removed without being called.
			System.Delegate[] delegateArray = stopCreateEnemyEvent.GetInvocationList();
			for (int i = 0 ; i < delegateArray.Length; ++i)
			{
				stopCreateEnemyEvent -= (StopCreateEnemyDelegate)delegateArray[i];
			}
			stopCreateEnemyEvent = null;
		}
		
		//Destory all npc ======================================
		if (createdNPCDic != null)
		{
			// DeleteNPC removes each NPC from SceneChaMgr and destroys its object; the dictionary
			// itself is only cleared after the loop.
			foreach(KeyValuePair<int,NPCControl> pair  in createdNPCDic)
			{
				//npc Control自己做OnDestroy 處理
				DeleteNPC(pair.Value);
			}	
			createdNPCDic.Clear();
			// These collections become null, so this instance should not be used after Release;
			// methods such as GetNPCs or KillAllEnemy would throw.
			createdNPCDic = null;
		}
		
		if (monsterList != null)
		{
			monsterList.Clear();
			monsterList = null;
		}
		
		//destory all SItems ===================================
		if (createdSItemDic != null)
		{
			foreach(KeyValuePair<int,GameObject> pair  in createdSItemDic)
			{
				Object.Destroy(pair.Value.gameObject);//stem Control自己做OnDestroy 處理
			}	
			createdSItemDic.Clear();
			createdSItemDic = null;
		}
	
	}
	
	//整個State轉換時呼叫
	public static void ReleaseStaticResource()
	{
		//Obj資源都已在整個State轉換時destory
		//只是要保留obj reload的功能 不這麼做下個Scene還是會參照到已destory的資源
		sItemPrefabDic.Clear();
		
		if (sItemArrowObj != null)
		{
			// The finish handler is unhooked from the tween before the static references are
			// dropped and the arrow is destroyed.
			EventDelegate.Remove(sItemArrowTween.onFinished, EndHideEvent);
			sItemArrowTween = null;
			sItemArrowTrans = null;
			
			Object.Destroy(sItemArrowObj);
			sItemArrowObj = null;
		}
	}
	
	//===============================================================================
	
	public void KillAllEnemy()
	{
		// Only NPCs of the Enemy legion are killed from the dictionary, while every live, non-null
		// entry in monsterList is killed whatever its legion.
		foreach(KeyValuePair<int,NPCControl> pair  in createdNPCDic)
		{
            if (pair.Value.Legion == CharacterLegion.Enemy)
            {
                if (!pair.Value.IsDead)
                {
                    pair.Value.ActionDead();
                }
            }
		}
		
		for (int i = 0 ; i < this.monsterList.Count; ++i)
		{
			if (monsterList[i] != null && !monsterList[i].IsDead)
			{
				monsterList[i].ActionDead();
			}
		}
	}
	
	public void StopCreateEnemy()
	{
		if (stopCreateEnemyEvent != null)
		{
			// Subscribers run once before being unsubscribed, so a later call only keeps the flag
			// false.
			stopCreateEnemyEvent();
			
			System.Delegate[] delegateArray = stopCreateEnemyEvent.GetInvocationList();
			for (int i = 0 ; i < delegateArray.Length; ++i)
			{
				stopCreateEnemyEvent -= (StopCreateEnemyDelegate)delegateArray[i];
			}
			stopCreateEnemyEvent = null;
		}
		bEnableCreateEnemy = false;
	}
	//===============================================================================
	
	public CharaControl getCharacterByName (string chaName)
	{
		CharaControl chaControl = null;
		// A name such as "PC2" maps to player index 2 through SceneChaMgr, and an index at or
		// above PcNum gives null. The text after "PC" must be an integer, or int.Parse throws. Any
		// other non-empty name is treated as a data key whose second part is the NPC UID. An empty
		// name logs a warning and returns null.
		if (chaName.StartsWith("PC")) 
		{
			int pc_index = int.Parse(chaName.Substring(2));
            if (pc_index < SceneChaMgr.PcNum)
            {
                chaControl = SceneChaMgr.GetPC(pc_index);
            }
			
		} 
		else if (chaName != string.Empty)
		{
			int uID = GetNPCUID(chaName);
			chaControl = GetNPC(uID);
		}
		else
		{
			Debug.LogWarning("can't  find character with name : "+ chaName);
		}

		return chaControl;
	}
	
	//===============================================================================
	//靜態欄位的清除 只能等Scene轉換時才可執行
	public static void RegistSItem(string fileName)
	{
		// A name that is already cached returns early, so each prefab is loaded and its audio
		// registered only once.
		if (sItemPrefabDic.ContainsKey(fileName))
		{
			return;
		}
		GameObject arrowObj = Resources.Load("GamePrefab/SceneItem/" + fileName) as GameObject;
		sItemPrefabDic.Add(fileName, arrowObj);
		// The prefab is expected to carry an ItemUp component, whose audio clip is queued with the
		// audio loader.
		ItemUp iUp = arrowObj.GetComponent<ItemUp>();
		GameAudioLoader.Instance.register(iUp.audioClipName);

		//箭頭 ===========================
		if (sItemArrowObj == null)
		{
			// The arrow is created with the first registered item and hidden, and its tween finish
			// handler hides it again.
			Object arrorResource = Resources.Load("GamePrefab/SceneItem/Arrow3D"); 		
			sItemArrowObj = Object.Instantiate(arrorResource, Vector3.zero, Quaternion.identity) as GameObject;
			sItemArrowTrans = sItemArrowObj.transform;
			sItemArrowTween = sItemArrowObj.GetComponent<TweenScale>();
			if (sItemArrowTween != null)
			{
				EventDelegate.Add(sItemArrowTween.onFinished, EndHideEvent);
			}
			sItemArrowObj.SetActive(false);
		}
		//==============================
		
	}
	
	public static void RegisterMagic(int magicID)
	{
		MagicPlayer.RegisterMagic(magicID);
	}
	
	public static void RegistMagicWithActiveSkillID(int activeSkillID)
	{
		// Zero means no skill and is skipped.
		if (activeSkillID == 0)
		{
			return;
		}
		
		ActiveSkillRow row = TableManager.GetItem<ActiveSkillTable,ActiveSkillRow>((uint)activeSkillID);
		if (row != null)
		{
			RegisterMagic(row.magicID);
		}
	}
	
	public static void RegistMagicWithPassiveSkillID(int passiveSkillID)
	{
		if (passiveSkillID == 0)
		{
			return;
		}
		
		PassiveSkillRow row = TableManager.GetItem<PassiveSkillTable,PassiveSkillRow>((uint)passiveSkillID);
		if (row != null)
		{
			// A passive skill registers the magic of the active skill it triggers, through the
			// same active-skill lookup.
			RegistMagicWithActiveSkillID(row.triggerActiveSkillID);
		}
	}
	
	public static void RegistMagicWithActiveSkillInfo(ActiveSkillInfo activeSkillinfo)
	{
		if (activeSkillinfo == null)
		{
			return;
		}

		RegisterMagic(activeSkillinfo.MagicID);
	}
	
	public static void RegistMagicWithPassiveSkillInfo(PassiveSkillInfo passiveSkillInfo)
	{
		if (passiveSkillInfo == null)
		{
			return;
		}
		
		// Unlike the ID version, this goes straight to the active skill table with the triggered
		// skill ID and has no zero check.
		ActiveSkillRow skillRow = TableManager.GetItem<ActiveSkillTable,ActiveSkillRow>((uint)passiveSkillInfo.TriggerActiveSkillID);
		if (skillRow != null)
		{
			RegisterMagic(skillRow.magicID);
		}
	}
	
	public static void RegistAudio(string audioClipName)
	{
		GameAudioLoader.Instance.register(audioClipName);
	}
	
	public static void ClearChaRegistData()
	{
		// Empties the registration lists so the next registration pass starts over;
		// ReleaseStaticResource does not do this.
		registedBadGuyIDList.Clear();
		registedGoodGuyIDList.Clear();
		allChaModelNeedLoadList.Clear();
	}
	
	//datastring在parser階段轉換過
	//傳進來的參數TableName沒有包含
	public static void RegistChaWithDataString(string dataString)
	{
		//資料結構已經在MonsterTroopRow.eventParamListDefine轉換過
		//Table_ UID DataID type 
		string[] strArr = dataString.Split("_"[0]);	
		
		// The string is split on underscores into table, UID and data ID; for example
		// "Hero_5_1001" gives table Hero and guy ID 1001, and the UID part is unused here. Any
		// first part other than "Hero" is treated as a bad guy. int.Parse throws when the third
		// part is missing or not numeric.
		bool isHeroChaData = strArr[0] == "Hero";
		int guyID = int.Parse(strArr[2]);
			
		INormalGuyRow chaData = null;

		if (isHeroChaData)
		{
			//good guy------------------
			if (registedGoodGuyIDList.Contains(guyID))
			{
				return;
			}
			
			// The ID is recorded before the table lookup, so an ID with no row is still marked
			// registered and is not tried again.
			registedGoodGuyIDList.Add(guyID);
			
			GoodGuyRow heroChaData = TableManager.GetItem<GoodGuyTable,GoodGuyRow>((uint)guyID);
			if (heroChaData == null)
			{
				Debug.LogError("heroChaData == null in RegistChaWithDataString() GameEventResource.cs " + guyID + " eventID " + eventID);
			}
			// The magic of all three passive and three active skill slots is registered below;
			// slots holding zero are skipped inside the called methods.
			chaData = heroChaData;
			
			//passiveskill---------------
			RegistMagicWithPassiveSkillID(heroChaData.passiveSkill1ID);
			RegistMagicWithPassiveSkillID(heroChaData.passiveSkill2ID);
			RegistMagicWithPassiveSkillID(heroChaData.passiveSkill3ID);
			
			//activeskill---------------
			RegistMagicWithActiveSkillID(heroChaData.activeSkill1ID);
			RegistMagicWithActiveSkillID(heroChaData.activeSkill2ID);
			RegistMagicWithActiveSkillID(heroChaData.activeSkill3ID);
		
		}
		else
		{
			//bad guy------------------
			if (registedBadGuyIDList.Contains(guyID))
			{
				return;
			}
			
			registedBadGuyIDList.Add(guyID);
			
			chaData = TableManager.GetItem<BadGuyTable,BadGuyRow>((uint)guyID);
			if (chaData == null)
			{
				Debug.LogError("chaData == null in BadGuyTable at RegistChaWithDataString() GameEventResource.cs " + guyID + " eventID " + eventID);
			}
			
			//註冊技能
			AIRow aiRow = TableManager.GetItem<AITable,AIRow>((uint)chaData.AIID);
			// RegistMagicWithAIData returns quietly when the AI row is missing.
			RegistMagicWithAIData(aiRow);

			//如果此AI有啟用第二個AI 一樣要註冊技能
			if (aiRow != null && aiRow.aiChangeID>0)
			{
				// An AI that switches to a second AI (aiChangeID above zero) also has that AI's
				// skills registered, but only one level deep; the second AI's own aiChangeID is
				// not followed.
				AIRow aiRow2 = TableManager.GetItem<AITable,AIRow>((uint)aiRow.aiChangeID);
				RegistMagicWithAIData(aiRow2);				
			}
		}
		
		// Both branches meet here, and the model ID is added once even when several characters
		// share a model.
		int modelID = chaData.modelID;
		
		if (!allChaModelNeedLoadList.Contains(modelID))
		{
			allChaModelNeedLoadList.Add(modelID);
		}
	}
	
	public static void RegistChaWithPCData(PC pcData)
	{
		if (pcData == null)
		{
			Debug.LogWarning("pcData == null");
			return;
		}
		
		if (pcData.chaData == null)
		{
			Debug.LogWarning("pcData.chaData == null");
			return;
		}
		
		// This shares the good-guy list with Hero data strings, so a PC and a Hero entry with the
		// same character ID are registered only once.
		if (registedGoodGuyIDList.Contains(pcData.chaData.id))
		{
			return;
		}
		
		registedGoodGuyIDList.Add(pcData.chaData.id);
		
		//modelID
		if (!allChaModelNeedLoadList.Contains(pcData.chaData.modelID))
		{
			allChaModelNeedLoadList.Add(pcData.chaData.modelID);
		}
		
		// Three slots of each kind, indexes 0 to 2; null infos are skipped by the called methods.
		for (int i = 0 ; i < 3; ++i)
		{
			RegistMagicWithPassiveSkillInfo(pcData.GetPassiveSkillInfo(i));
		}
		
		for (int i = 0 ; i < 3; ++i)
		{	
			RegistMagicWithActiveSkillInfo(pcData.GetActiveSkillInfo(i));
		}
		
	}
	
	private static void RegistMagicWithAIData(AIRow aiData)
	{
		if (aiData == null)
		{
			return;
		}
		
		ActiveSkillRow skillData = null;
		// Each of the four AI skill slots with a positive ID is looked up. A missing row is logged
		// and skipped, so one bad slot does not stop the others.
		if (aiData.hpSkill1ID > 0)
		{
			skillData = TableManager.GetItem<ActiveSkillTable,ActiveSkillRow>((uint)aiData.hpSkill1ID);
			
			if (skillData == null)
			{
				Debug.LogWarning("skillData == null aiData.hpSkill1ID "+ aiData.hpSkill1ID);
			}
			else
			{
				RegisterMagic(skillData.magicID);
			}
		}
		
		if (aiData.hpSkill2ID > 0)
		{
			skillData = TableManager.GetItem<ActiveSkillTable,ActiveSkillRow>((uint)aiData.hpSkill2ID);
			
			if (skillData == null)
			{
				Debug.LogWarning("skillData == null aiData.hpSkill2ID "+ aiData.hpSkill2ID);
			}
			else
			{
				RegisterMagic(skillData.magicID);
			}
		}
		
		if (aiData.randomSkill1ID > 0)
		{
			skillData = TableManager.GetItem<ActiveSkillTable,ActiveSkillRow>((uint)aiData.randomSkill1ID);
			
			if (skillData == null)
			{
				Debug.LogWarning("skillData == null aiData.randomSkill1ID "+ aiData.randomSkill1ID);
			}
			else
			{
				RegisterMagic(skillData.magicID);
			}
		}
		
		if (aiData.randomSkill2ID > 0)
		{
			skillData = TableManager.GetItem<ActiveSkillTable,ActiveSkillRow>((uint)aiData.randomSkill2ID);
			
			if (skillData == null)
			{
				Debug.LogWarning("skillData == null aiData.randomSkill2ID "+ aiData.randomSkill2ID);
			}
			else
			{
				RegisterMagic(skillData.magicID);
			}
		}
	}
	
	//=================================================================================
	//CreateFunction
	
	//UID FileName
	public GameObject CreateSItem(int UID, string fileName, Vector3 pos, Quaternion rot)
	{
		// A file name not cached by RegistSItem returns null, and nothing is stored.
		if (!sItemPrefabDic.ContainsKey(fileName))
		{
			Debug.LogWarning("sItemPrefabDic count " + sItemPrefabDic.Count);
			Debug.LogWarning("sItemPrefabDic not contain " + fileName);
			return null;
		}
		
		Object sItemPrefab = sItemPrefabDic[fileName];
		GameObject sItem = Object.Instantiate(sItemPrefab,pos,rot) as GameObject;

		if (sItem == null)
		{
			Debug.LogWarning("sItem = null in CreateSItem(). fileName : " + fileName);
		}
		
		// UIDs must be unique within this instance, because Add throws on a duplicate key.
		createdSItemDic.Add(UID,sItem);
		return sItem;
	}

	public bool CheckSItemExist(int uID)
	{
		return createdSItemDic.ContainsKey(uID);
	}		
		
	public GameObject GetSItem(int uID)
	{
		if (createdSItemDic.ContainsKey(uID))
		{
			return createdSItemDic[uID];
		}
		Debug.LogWarning("createdSItemDic.ContainsKey = false " + uID);
		return null;
	}
	
	public int[] GetAllSItemID()
	{
		// The keys are copied into a new array, so callers can change the dictionary while looping
		// over the result.
		int[] resultArr = new int[createdSItemDic.Count];
		createdSItemDic.Keys.CopyTo(resultArr,0);
		return resultArr;
	}
	
	public static void PrePlaySItem(Vector3 prePlayWorldPos)
	{
		//把存在SItemPrefabDic裡的所有SItem放在prePlayWorldPos上 播放一瞬間 做預載
		//不然遊戲在進場後 會突顯的Load sItem下的子物件 看起來會很突兀
		foreach(KeyValuePair<string,Object> pair  in sItemPrefabDic)
		{
			// Each temporary copy is destroyed after 0.1 seconds and is never stored in
			// createdSItemDic.
			GameObject obj = Object.Instantiate(pair.Value,prePlayWorldPos,Quaternion.identity) as GameObject;
			Object.Destroy(obj,0.1f);
		}	
	}

	public static void ShowArrowOnSItem(Vector3 worldPos)
	{
		if (sItemArrowTrans == null)
		{
			Debug.LogWarning("sItemArrowTrans == null in ShowArrowOnSItem()");
			return;
		}
		
		// The arrow is shown, its tween is rewound to the start, and it is placed over the item at
		// a fixed y of 1.25, keeping the item's x and z.
		sItemArrowObj.SetActive(true);		
		if (sItemArrowTween != null)
		{
			sItemArrowTween.ResetToBeginning();
		}
		sItemArrowTrans.position = new Vector3(worldPos.x, 1.25f, worldPos.z);
	}
	
	//Don't DELETE========================
	static void EndHideEvent()
	{
		// This is the tween finish handler added in RegistSItem and removed in
		// ReleaseStaticResource.
		sItemArrowObj.SetActive(false);
	}
	
	public static void HideArrowOnSItem()
	{
		if (sItemArrowTween == null)
		{
			Debug.LogWarning("sItemArrowTween == null in HideArrowOnSItem()");
		}
		
		// An arrow that is already inactive needs nothing; otherwise the tween replays from the
		// start and EndHideEvent deactivates the arrow when it finishes.
		if (sItemArrowObj != null && !sItemArrowObj.activeSelf)
		{
			return;
		}
		
		sItemArrowTween.ResetToBeginning();
		sItemArrowTween.PlayForward();
	}
	
	//=================================
	
	
	
	private GameObject CreateChaModel(int modelDataID)
	{	
		ChaModelGenerator generator = ChaModelGenerator.CreateWithDataID(modelDataID);
		return generator.Generate();
	}
	
	public NPCControl CreateNPCFromPCData(string dataKey, PC pcData, CharacterLegion legion, int rankID)
	{
		// The UID is the second underscore part of dataKey, and an existing NPC with that UID is
		// returned with the other arguments ignored. A malformed key yields -1, so all such keys
		// map to one NPC.
		int uID = GetNPCUID(dataKey);
		
		if (createdNPCDic.ContainsKey(uID))
		{
            return createdNPCDic[uID];
		}
		
		//----
		
		GoodGuyRow chaData = pcData.chaData;

		GameObject chaModel = CreateChaModel(chaData.modelID);	
		NPCControl chaControl = CharacterBuilder.BuildNPCGuy(chaData,chaModel,legion, areaIndex);
		
		//static set===========================================================================
		PCAtrribute pcAtt = new PCAtrribute();		
		// Stats are built from the PC data and rank and attached together with the card UID before
		// ResetAttribute is called.
		pcAtt.SetPCAtrribute(pcData, rankID);
		chaControl.RangerSys.NormalSetting.StaticAttri = pcAtt;
		chaControl.RangerSys.NormalSetting.CardUID = pcData.UID;
		chaControl.RangerSys.ResetAttribute();
		//End=================================================================================
		
		NPCAI npcAI = chaControl.AiNPC;
		// AI switching is turned off, and the AI row is applied with false, the same flag used for
		// table heroes; table bad guys and monsters pass true.
		npcAI.EnableChangeAI = false;
		
		//good guy 不透過Table時 設定AI等同於怪物
		AIRow aiRow= TableManager.GetItem<AITable,AIRow>((uint)chaData.AIID);
		npcAI.SetAIData(aiRow,false);
		
		chaControl.ApplyPassiveSkillByPCData(pcData);
	
		// Active skills come from the PC's own three slots instead of the good-guy table.
		for (int i = 0 ; i < 3; ++i)
		{
			chaControl.SetActiveSkill(i,pcData.GetActiveSkillInfo(i));
		}
	
		chaControl.UpdateActiveSkillReloadTime(0.2f);
		chaControl.SetAtkEffect();
		
		createdNPCDic.Add(uID,chaControl);
		
		return chaControl;
	}
	
	//仍保留創一個含有固定技能的Method
	public NPCControl CreateNPCFromTable(string dataKey, CharacterLegion legion)
	{
		// The key is split into table, UID and data ID. A first part of "Hero" selects
		// GoodGuyTable, and anything else selects BadGuyTable.
		string[] strArr = dataKey.Split("_"[0]);	
		
		bool isHeroChaData = strArr[0] == "Hero";
		
		// Unlike GetNPCUID, int.Parse here throws when the UID part is missing or not numeric.
		int uID = int.Parse(strArr[1]);
		
		if (createdNPCDic.ContainsKey(uID))
		{
            return createdNPCDic[uID];
		}

		int guyID = int.Parse(strArr[2]);
		INormalGuyRow chaData = null;
		GoodGuyRow goodGuyRow = null;
		
		if (isHeroChaData)
		{
			goodGuyRow = TableManager.GetItem<GoodGuyTable,GoodGuyRow>((uint)guyID);
			chaData = goodGuyRow;
		}
		else
		{
			chaData = TableManager.GetItem<BadGuyTable,BadGuyRow>((uint)guyID);
		}

		int modelID = chaData.modelID;
		
		GameObject chaModel = CreateChaModel(modelID);	
		NPCControl chaControl = CharacterBuilder.BuildNPCGuy(chaData,chaModel,legion, areaIndex);
		
		AIRow aiRow= TableManager.GetItem<AITable,AIRow>((uint)chaData.AIID);
		
		// Only heroes get their table-fixed skills, each only when its ID is positive, and each
		// with 1 as the last argument. Bad guys only get their AI row with the true flag, and get
		// no AI data at all when the row is missing.
		if (goodGuyRow != null)
		{
			//配置的固定技能 直接在NPCCreateEvent選的
			if (goodGuyRow.passiveSkill1ID > 0)
			{
				chaControl.SetPassiveSkill(goodGuyRow.passiveSkill1ID, 1);
			}
			
			if (goodGuyRow.passiveSkill2ID > 0)
			{
				chaControl.SetPassiveSkill(goodGuyRow.passiveSkill2ID, 1);
			}
		
			if (goodGuyRow.passiveSkill3ID > 0)
			{
				chaControl.SetPassiveSkill(goodGuyRow.passiveSkill3ID, 1);
			}
		
			if (goodGuyRow.activeSkill1ID > 0)
			{
				chaControl.SetActiveSkill(0,goodGuyRow.activeSkill1ID, 1);
			}
		
			if (goodGuyRow.activeSkill2ID > 0)
			{
				chaControl.SetActiveSkill(1,goodGuyRow.activeSkill2ID, 1);
			}

			if (goodGuyRow.activeSkill3ID > 0)
			{
				chaControl.SetActiveSkill(2,goodGuyRow.activeSkill3ID, 1);
			}
		
			chaControl.UpdateActiveSkillReloadTime(0.2f);
			chaControl.AiNPC.SetAIData(aiRow,false);
		}
		else if (aiRow != null)
		{
			chaControl.AiNPC.SetAIData(aiRow,true);
		}

        // This runs for heroes and bad guys alike.
        chaControl.ResetReloadSkillTimer(0.2f);
		chaControl.SetAtkEffect();
		
		// The NPC is stored so later calls with the same UID return it.
		createdNPCDic.Add(uID,chaControl);
		
		return chaControl;
	}

	public NPCControl[] GetNPCs(CharacterLegion legion)
	{
		// A new array is built on each call from createdNPCDic only, so monsters made by
		// CreateMonster are not included.
		List<NPCControl> resultArray = new List<NPCControl>();
		foreach(KeyValuePair<int,NPCControl> pair  in createdNPCDic)
		{
			if (pair.Value.Legion == legion)
			{
				resultArray.Add(pair.Value);
			}
		}
		
		return resultArray.ToArray();
	}
	
	//所有角色 包含PC
	public NPCControl[] GetAllNPCs()
	{
		// Only entries of createdNPCDic are gathered; monsterList is not part of the result.
		List<NPCControl> resultArray = new List<NPCControl>();
		foreach(KeyValuePair<int,NPCControl> pair  in createdNPCDic)
		{
			resultArray.Add(pair.Value);
		}
		
		return resultArray.ToArray();
	}

	//仍保留方法 讓actor取得modelName 道具也拿來使用
	public int GetNPCModelID(string dataString)
	{
		INormalGuyRow chaData = GetNPCChaData(dataString);
		
		if (chaData == null)
		{
			Debug.LogError("chaData == null " + dataString);
		}
		
		return chaData.modelID;
	}
	

	
	public INormalGuyRow GetNPCChaData(string dataString)
	{
		INormalGuyRow chaData = null;
		// The data ID is always looked up in BadGuyTable, so a hero key gives whatever bad-guy row
		// has that ID, or null.
		uint modelID = (uint) GetNPCDataID(dataString);
		
		chaData = TableManager.GetItem<BadGuyTable,BadGuyRow>((uint)modelID);
		if (chaData == null)
		{
			Debug.LogWarning("chaData == null " + modelID);
		}
		
		return chaData;
	}
	
	public static int GetNPCUID(string dataString)
	{
		// Returns -1 when the string has no underscore or its second part is not an integer; for
		// example "Hero_7_1001" gives 7.
		int result = -1;
		string[] strArr = dataString.Split("_"[0]);
		if (strArr.Length > 1)
		{
			if (!int.TryParse(strArr[1], out result))
			{
				Debug.LogWarning("int.TryParse fail " + strArr[1]);
			}
		}
		else
		{
			Debug.LogWarning("dataString format worong " + dataString);
		}
		return result;
	}

	public static int GetNPCDataID(string dataString)
	{
		string[] strArr = dataString.Split("_"[0]);	
		// With three or more parts the third is parsed strictly. Otherwise the whole string is
		// tried as a number and gives 0 on failure, so a bare "1001" gives 1001.
		int dataGuyID = 0;
		
		if (strArr.Length > 2)
		{
			dataGuyID = int.Parse(strArr[2]);
		}
		else
		{
			int.TryParse(dataString, out dataGuyID);
		}
		
		return dataGuyID;
	}
	
	public static string GetNPCInfoName(string tableName, int uID, string dataIDStr)
	{
		// Builds the table_UID_dataID key that GetNPCUID and GetNPCDataID take apart.
		return tableName + "_" + uID.ToString() + "_" + dataIDStr;
	}
	
	public void DeleteNPCFromDic(int uID)
	{
		if (createdNPCDic.ContainsKey(uID))
		{
			// The entry is removed even when its NPC is null, so the UID can be used again.
			bool deleteResult = DeleteNPC(createdNPCDic[uID]);
			
			if (!deleteResult)
			{
				Debug.LogWarning("the character you want to delete is null or not exist ! " + uID);
			}
			
			createdNPCDic.Remove(uID);
		}
	}
	
	//做況先用真的Destory 看GC情形再判斷要不要設成隱藏
	private bool DeleteNPC(NPCControl npc)
	{
		if (npc != null)
		{
			// The NPC leaves SceneChaMgr's legion list first; Object.Destroy then removes the
			// object at the end of the frame.
			SceneChaMgr.RemoveNPC(npc.Legion, npc);
			//用 == DestroyImmediate Destroy ===>GC非常大！
			Object.Destroy(npc.gameObject);
			return true;
		}
		
		return false;
	}
	
	public NPCControl GetNPC(int uID)
	{
		// Unknown UIDs give null. A known UID whose object was destroyed is still returned, after
		// a warning.
		if (createdNPCDic.ContainsKey(uID))
		{
            if (createdNPCDic[uID] == null)
            {
                Debug.LogWarning("createdNPCDic[uID] == null " + uID);
            }
			return createdNPCDic[uID];
		}
		
		return null;
	}
	
	//======================================================	
	
	public int GetNPCNum(CharacterLegion legion)
	{
		int numResult = 0;
		foreach(KeyValuePair<int,NPCControl> pair  in createdNPCDic)
		{
			// Counts the living NPCs of the legion in createdNPCDic; GetMonsterNum counts monsters
			// separately.
			if (pair.Value.Legion == legion && !pair.Value.IsDead)
			{
				numResult++;
			}
		}
			
		return numResult;
	}

	public CharaControl CreateMonster(string dataKey)
	{
		//只有怪物才有存在 MonsterTroop的位置
		string[] strArr = dataKey.Split("_"[0]);		//type UID DataID
		// Only the data ID in the third part is used; the UID part is ignored, and monsters are
		// not deduplicated.
		int guyID = int.Parse(strArr[2]);	
		
		BadGuyRow chaData = TableManager.GetItem<BadGuyTable,BadGuyRow>((uint)guyID);
		
		int modelDataID = chaData.modelID;
		GameObject chaModel = CreateChaModel(modelDataID);
		
		// The model is activated before the character is built around it.
		chaModel.SetActive(true);
		
		NPCControl chaControl = null;
		//會自動改layer
		chaControl = CharacterBuilder.BuildNPCGuy(chaData,chaModel,CharacterLegion.Enemy, areaIndex);
		
		AIRow aiRow= TableManager.GetItem<AITable,AIRow>((uint)chaData.AIID);
        // Monsters always get their AI row with the true flag and a visible HP bar.
        chaControl.AiNPC.SetAIData(aiRow,true);

		chaControl.HideHP = false;
		chaControl.SetAtkEffect();
	
		monsterList.Add(chaControl);
		
		return chaControl;
	}
	
	public int GetMonsterNum()
	{
		int numResult = 0;
		
		// This class never removes entries from monsterList except by clearing it, so dead
		// monsters stay in the list and are skipped here.
		for (int i = 0 ; i < monsterList.Count; ++i)
		{
			if (!monsterList[i].IsDead)
			{
				numResult++;
			}
		}
		
		return numResult;
	}
	
	public NPCControl[] GetAllMonsters()
	{
		return monsterList.ToArray();
	}
	
	//=================================================================
	protected void SetNPCStoryMode(CharacterLegion npcLegion, bool modeState)
	{
		// Only the story action is toggled here; unlike SetAllNPCStoryMode, AI and HP bars are
		// left as they are.
		foreach(KeyValuePair<int,NPCControl> pair  in createdNPCDic)
		{
			if (pair.Value.Legion == npcLegion)
			{
				if (pair.Value != null && !pair.Value.IsDead)
				{
					pair.Value.ActionStory(modeState);
				}
			}
		}
	}
	
	public void SetAllNPCStoryMode(bool modeState)
	{
		foreach(KeyValuePair<int,NPCControl> pair  in createdNPCDic)
		{
			if (pair.Value != null && !pair.Value.IsDead)
			{
				// Entering story mode stops the AI and hides the HP bar; leaving it restarts the
				// AI and shows the bar again.
				pair.Value.ActionStory(modeState);
				pair.Value.AI.Go(!modeState);
				pair.Value.HideHP = modeState;
			}		
			
		}
	}

	public void SetAllMonsterStroyMode(bool modeState)
	{
		for (int i = 0 ; i < monsterList.Count; ++i)
		{
			if (monsterList[i] != null && !monsterList[i].IsDead)
			{
				// HP bar visibility of monsters is not changed here.
				monsterList[i].ActionStory(modeState);
				monsterList[i].AI.Go(!modeState);
			}
		}
	}
	
	
	//=============================================
	public void ClearAllChaMagic()
	{
		// Magic is stopped on living NPCs and monsters, then on every player character from
		// SceneChaMgr without a dead check.
		foreach(KeyValuePair<int,NPCControl> pair  in createdNPCDic)
		{
			if (pair.Value != null && !pair.Value.IsDead)
			{
				pair.Value.MyMagicPlayer.StopAllMagic();
			}
		}
		
		for (int i = 0 ; i < monsterList.Count; ++i)
		{
			if (monsterList[i] != null && !monsterList[i].IsDead)
			{
				monsterList[i].MyMagicPlayer.StopAllMagic();
			}
		}	
		
		for (int i = 0 ; i < SceneChaMgr.PcNum; ++i)
		{
			SceneChaMgr.GetPC(i).MyMagicPlayer.StopAllMagic();
		}
	}
}
