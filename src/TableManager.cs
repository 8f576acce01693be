/*
 * Gives the rest of the game one static place to load design tables, look up rows in them and read
 * the text that goes with those rows. loadDesign asks StaticTableManager to load each table and
 * keeps typed references in static fields. It then starts the loading coroutine, which waits for
 * every load to finish and calls parseDesigns to fill dictZone2SubZone, dictZone2Dungeon and
 * dictType2Lottery. The name, description and icon helpers all read rows through GetItem, which
 * fills a table's cached field on first use. GetString falls back to SystemTextTable, which
 * loadSysTable loads separately. changeLanguage reloads only the language-dependent tables and
 * then parses again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 取表工具
/// </summary>
public sealed class TableManager
{
	// 暂时记录所有table
	static AchievementTable	achievementTable	= null;
	static ActiveSkillTable activeSkillTable	= null;
	static ActivityTable	activityTable		= null;
	static AITable			aiTable				= null;
	static AutoName1Table	autoName1Table		= null;
	static AutoName2Table	autoName2Table		= null;
	static AutoName3Table	autoName3Table		= null;
	static BadGuyTable		badGuyTable			= null;
	static BadWordFilterTable badWordFilterTable = null;
	static BossTable		bossTable			= null;
	static DailyMissionTable dailyMissionTable	= null;
	static DropItemTable	dropItemTable		= null;
	static DamageAdvantageTable	damageAdvantageTable	= null;
	static EquipmentAdvanceTable equipmentAdvanceTable	= null;
	static EquipmentTable	equipmentTable		= null;
	static EventTable		eventTable			= null;
	static ExchangeTable	exchangeTable		= null;
	static FormulaTable		formulaTable		= null;
	static GoodGuyTable		goodGuyTable		= null;
	static InlayCostTable	inlayCostTable		= null;
	static ItemTable		itemTable			= null;
	static LegendCardTable	legendCardTable		= null;
	static LevelTable		levelTable			= null;
	static LoginBonusTable	loginBonusTable		= null;
	static LotteryTable		lotteryTable		= null;
	static MagicTable		magicTable			= null;
	static MallTable		mallTable			= null;
	static MallGoldTable	mallGoldTable		= null;
	static ModelTable		modelTable			= null;
	static PassiveSkillTable passiveSkillTable	= null;
	static PointBonusTable	pointBonusTable		= null;
	static RankTable		rankTable			= null;
	static RecommendBonusTable recommendBonusTable	= null;
	static RevolutionTable	revolutionTable		= null;
	static SubZoneTable		subZoneTable		= null;
	static ZoneTable		zoneTable			= null;
	static AnnounceTable	announceTable		= null;
	static SecretShopTable	secretshopTable		= null;

	/// <summary>
	/// Language-dependent tables. loadDesign and changeLanguage load these while
	/// StaticTableManager.langPath holds the current language path, and changeLanguage drops and
	/// reloads them.
	/// </summary>
	static StringTable				stringTable				= null;
	static StringByActivityTable	stringByActivityTable	= null;
	static StringByCardTable		stringByCardTable		= null;
	static StringByItemTable		stringByItemTable		= null;
	static StringBySkillTable		stringBySkillTable		= null;
	static StringByStoryTable		stringByStoryTable		= null;
	static StringByZoneTable		stringByZoneTable		= null;

	/// <summary>
	/// Created by loadSysTable. GetSysString returns empty strings while this is null, and
	/// GetString then skips the system text step.
	/// </summary>
	static SystemTextTable			_systemTextTable		= null;

	/// <summary>
	/// Set once loadDesign has started the full load, so later calls do not start it again. Only
	/// clearAll sets it back to false.
	/// </summary>
	private static bool					bLoadedDesign = false;
	/// <summary>
	/// True only after loading() has run parseDesigns. This is the value loadDesign returns, and
	/// loading() lowers it again at the start of each run.
	/// </summary>
	private static bool					bLoadedFinish = false;

	/// <summary>
	/// Maps a zone ID to its non-dungeon subzone IDs. parseSubZoneTable clears and refills this
	/// same object, so any reference taken earlier sees the new content.
	/// </summary>
	public static Dictionary<int, List<int>>	dictZone2SubZone	= new Dictionary<int, List<int>>();
	/// <summary>
	/// Maps a zone ID to its enabled dungeon subzone IDs, meaning subzone rows with type 5 and
	/// enable 1.
	/// </summary>
	public static Dictionary<int, List<int>>	dictZone2Dungeon	= new Dictionary<int, List<int>>();
	/// <summary>
	/// Lottery IDs grouped under key 1 (rows with type 1) and key 0 (rows with any other type).
	/// Both keys exist only if the lottery table had at least one readable row.
	/// </summary>
	public static Dictionary<int, List<int>>	dictType2Lottery	= new Dictionary<int, List<int>>();
	
	/// <summary>
	/// 设置载入必要的表
	/// </summary>
	public static bool loadDesign(MonoBehaviour mono)
	{
		// Repeated calls start only one load and one coroutine. After the first call, this method
		// only reports bLoadedFinish.
		if (bLoadedDesign == false)
		{
			achievementTable				= CheckAndLoadDesign<AchievementTable>();
			activeSkillTable				= CheckAndLoadDesign<ActiveSkillTable>();
			activityTable					= CheckAndLoadDesign<ActivityTable>();
			aiTable							= CheckAndLoadDesign<AITable>();
			badGuyTable						= CheckAndLoadDesign<BadGuyTable>();
			badWordFilterTable				= CheckAndLoadDesign<BadWordFilterTable>();
			bossTable						= CheckAndLoadDesign<BossTable>();
			dailyMissionTable				= CheckAndLoadDesign<DailyMissionTable>();
			dropItemTable					= CheckAndLoadDesign<DropItemTable>();
			damageAdvantageTable			= CheckAndLoadDesign<DamageAdvantageTable>();
			equipmentAdvanceTable			= CheckAndLoadDesign<EquipmentAdvanceTable>();
			equipmentTable					= CheckAndLoadDesign<EquipmentTable>();
			eventTable						= CheckAndLoadDesign<EventTable>();
			formulaTable					= CheckAndLoadDesign<FormulaTable>();
			goodGuyTable					= CheckAndLoadDesign<GoodGuyTable>();
			inlayCostTable					= CheckAndLoadDesign<InlayCostTable>();
			exchangeTable					= CheckAndLoadDesign<ExchangeTable>();
			itemTable						= CheckAndLoadDesign<ItemTable>();
			legendCardTable					= CheckAndLoadDesign<LegendCardTable>();
			levelTable						= CheckAndLoadDesign<LevelTable>();
			loginBonusTable					= CheckAndLoadDesign<LoginBonusTable>();
			lotteryTable					= CheckAndLoadDesign<LotteryTable>();
			magicTable						= CheckAndLoadDesign<MagicTable>();
			mallTable						= CheckAndLoadDesign<MallTable>();
			mallGoldTable					= CheckAndLoadDesign<MallGoldTable>();
			modelTable						= CheckAndLoadDesign<ModelTable>();
			passiveSkillTable				= CheckAndLoadDesign<PassiveSkillTable>();
			pointBonusTable					= CheckAndLoadDesign<PointBonusTable>();
			rankTable						= CheckAndLoadDesign<RankTable>();
			recommendBonusTable				= CheckAndLoadDesign<RecommendBonusTable>();
			revolutionTable					= CheckAndLoadDesign<RevolutionTable>();
			subZoneTable					= CheckAndLoadDesign<SubZoneTable>();
			zoneTable						= CheckAndLoadDesign<ZoneTable>();
			announceTable					= CheckAndLoadDesign<AnnounceTable>();
			secretshopTable					= CheckAndLoadDesign<SecretShopTable>();

			// 对有分语言的表做修正.
			StaticTableManager.langPath		= LanguageMgr.instance.getLanguagePath();
			// These loads run after langPath has been set to the current language path, so they
			// pick up the localized files. Every table loaded above this point was loaded before
			// langPath was set here.
			autoName1Table					= CheckAndLoadDesign<AutoName1Table>();
			autoName2Table					= CheckAndLoadDesign<AutoName2Table>();
			autoName3Table					= CheckAndLoadDesign<AutoName3Table>();
	
			stringTable						= CheckAndLoadDesign<StringTable>();
			stringByActivityTable			= CheckAndLoadDesign<StringByActivityTable>();
			stringByCardTable				= CheckAndLoadDesign<StringByCardTable>();
			stringByItemTable				= CheckAndLoadDesign<StringByItemTable>();
			stringBySkillTable				= CheckAndLoadDesign<StringBySkillTable>();
			stringByStoryTable				= CheckAndLoadDesign<StringByStoryTable>();
			stringByZoneTable				= CheckAndLoadDesign<StringByZoneTable>();
			// langPath is reset once the localized loads are done, so any load started later sees
			// an empty path unless it sets one itself, as changeLanguage does.
			StaticTableManager.langPath		= string.Empty;

			// Without a MonoBehaviour no coroutine runs, so parseDesigns is never reached from
			// here and bLoadedFinish stays false. bLoadedDesign still becomes true, which blocks a
			// second attempt until clearAll runs.
			if (mono != null)
				mono.StartCoroutine(loading());

			bLoadedDesign					= true;
		}

		// Returns false on the call that starts loading. It returns true only once loading() has
		// finished parsing.
		return bLoadedFinish;
	}
	/// <summary>
	/// Coroutine started by both loadDesign and changeLanguage. It waits frame by frame until
	/// StaticTableManager reports every load done, then builds the derived lookups and raises
	/// bLoadedFinish.
	/// </summary>
	private static IEnumerator loading()
	{
		// Lowering the flag first makes loadDesign report not finished while a changeLanguage
		// reload is still waiting.
		bLoadedFinish						= false;
		
		while (StaticTableManager.LoadDesignAllFinish() == false)
		{
			// Yielding 0 resumes on the next frame. There is no timeout, so a load that never
			// completes keeps this coroutine waiting for good.
			yield return 0;
		}

		// 分析各table
		parseDesigns();

		bLoadedFinish						= true;
		
		yield break;
	}

	/// <summary>
	/// 分析table资料
	/// </summary>
	static void parseDesigns()
	{
		// Each step reads its table through GetTable, so all three rely on the wait in loading()
		// having finished.
		parseSubZoneTable();
		parseLotteryTable();
		parseItemTable();
	}

	/// <summary>
	/// Splits subzone rows by zone into two lookups. Rows with type 5 are dungeons; all other rows
	/// are ordinary subzones.
	/// </summary>
	static void parseSubZoneTable()
	{
		// 必须清干净否则又会引用到原来的list
		dictZone2SubZone.Clear();
		dictZone2Dungeon.Clear();

		// If the table is missing, both dictionaries stay empty after the clears above.
		SubZoneTable subzoneTable			= GetTable<SubZoneTable>();
		
		if (subzoneTable == null)
		{
			return;
		}
		
		List<int> listSubzone				= null;
		List<int> listDungeon				= null;
		SubZoneRow row						= null;
		
		foreach (uint subzoneID in subzoneTable.GetAllID())
		{
			row								= subzoneTable.GetItem(subzoneID);
			
			if (row == null)
			{
				continue;
			}
				
			// A type-5 row never enters dictZone2SubZone. It goes into dictZone2Dungeon only when
			// enable is 1, so a type-5 row with any other enable value ends up in neither
			// dictionary.
			if (row.type != 5)
			{
				if (dictZone2SubZone.ContainsKey((int)row.zoneID) == false)
				{
					listSubzone				= new List<int>();
					dictZone2SubZone.Add((int)row.zoneID, listSubzone);
				}
				
				if (dictZone2SubZone[(int)row.zoneID].Contains((int)subzoneID) == false)
				{
					// Insert(0) puts each new ID at the front, so a zone's list ends up in the
					// reverse of GetAllID order. Example: zone 3 with subzones 101 then 102 gives
					// [102, 101]. The Contains check skips repeated IDs.
					dictZone2SubZone[(int)row.zoneID].Insert(0, (int)subzoneID);
				}
			}
			
			if (row.type == 5 && row.enable == 1)
			{
				if (dictZone2Dungeon.ContainsKey((int)row.zoneID) == false)
				{
					listDungeon				= new List<int>();
					dictZone2Dungeon.Add((int)row.zoneID, listDungeon);
				}

				if (dictZone2Dungeon[(int)row.zoneID].Contains((int)subzoneID) == false)
				{
					// Dungeons are appended, so unlike the subzone lists they keep GetAllID order.
					dictZone2Dungeon[(int)row.zoneID].Add((int)subzoneID);
				}
			}
		}
	}
	
	/// <summary>
	/// Groups lottery IDs by whether the row's type is 1, filling dictType2Lottery.
	/// </summary>
	static void parseLotteryTable()
	{
		// 必须清干净否则又会引用到原来的list
		dictType2Lottery.Clear();
		
		LotteryTable lotteryTable			= GetTable<LotteryTable>();
		
		if (lotteryTable == null)
		{
			return;
		}
		
		List<int> listLottery				= null;
		LotteryRow row						= null;
		
		foreach (uint lotteryID in lotteryTable.GetAllID())
		{
			row								= lotteryTable.GetItem(lotteryID);
			if (row == null)
			{
				continue;
			}
			
			// Both keys are created inside the loop, so they exist only if at least one row was
			// read. With an empty table or all rows null, the dictionary stays empty and indexing
			// [0] or [1] throws KeyNotFoundException.
			if (dictType2Lottery.ContainsKey(1) == false)
			{
				listLottery					= new List<int>();
				dictType2Lottery.Add(1, listLottery);
			}
			
			if (dictType2Lottery.ContainsKey(0) == false)
			{
				listLottery					= new List<int>();
				dictType2Lottery.Add(0, listLottery);
			}
			
			// Type 1 goes under key 1. Every other type value, such as 0 or 2, is grouped under
			// key 0.
			if (row.type == 1)
			{
				if (dictType2Lottery[1].Contains((int)lotteryID) == false)
				{
					dictType2Lottery[1].Add((int)lotteryID);
				}
			}
			else
			{
				if (dictType2Lottery[0].Contains((int)lotteryID) == false)
				{
					dictType2Lottery[0].Add((int)lotteryID);
				}
			}
		}
	}


	/// <summary>
	/// Calls ItemTable.Init once the tables are loaded. Unlike the two parse steps before it there
	/// is no null check, so GetTable must return a loaded ItemTable or this throws
	/// NullReferenceException.
	/// </summary>
	static void parseItemTable()
	{
		ItemTable itemTable					= GetTable<ItemTable>();

		itemTable.Init();
	}

	/// <summary>
	/// Resets both flags and drops every table held by StaticTableManager. The next loadDesign call
	/// therefore reloads every table, reassigns the static fields and starts the coroutine again,
	/// which clears and rebuilds the three dictionaries. This method itself leaves those fields and
	/// dictionaries as they are.
	/// </summary>
	public static void clearAll()
	{
		bLoadedDesign						= false;
		bLoadedFinish						= false;
		
		StaticTableManager.DropAll();
	}



	/// <summary>
	/// 改变语言，让表重新载入
	/// </summary>
	public static void changeLanguage(MonoBehaviour mono)
	{ 	
		// Only the ten language-dependent tables are dropped. Every other table, bLoadedDesign and
		// the other cached fields stay as they are.
		StaticTableManager.DropTable<StringTable>();
		StaticTableManager.DropTable<StringByActivityTable>();
		StaticTableManager.DropTable<StringByCardTable>();
		StaticTableManager.DropTable<StringByItemTable>();
		StaticTableManager.DropTable<StringBySkillTable>();
		StaticTableManager.DropTable<StringByStoryTable>();
		StaticTableManager.DropTable<StringByZoneTable>();
		StaticTableManager.DropTable<AutoName1Table>();
		StaticTableManager.DropTable<AutoName2Table>();
		StaticTableManager.DropTable<AutoName3Table>();

		// The cached fields are nulled so that GetItem cannot keep serving rows from the dropped
		// tables if a reload below returns null. GetItem only refetches a table when its field is
		// null.
		stringTable							= null;
		stringByActivityTable				= null;
		stringByCardTable					= null;
		stringByItemTable					= null;
		stringBySkillTable					= null;
		stringByStoryTable					= null;
		stringByZoneTable					= null;
		autoName1Table						= null;
		autoName2Table						= null;
		autoName3Table						= null;

		// langPath is handled the same way as in loadDesign: set before the localized loads and
		// reset to empty after them.
		StaticTableManager.langPath			= LanguageMgr.instance.getLanguagePath();
		stringTable							= CheckAndLoadDesign<StringTable>();
		stringByActivityTable				= CheckAndLoadDesign<StringByActivityTable>();
		stringByCardTable					= CheckAndLoadDesign<StringByCardTable>();
		stringByItemTable					= CheckAndLoadDesign<StringByItemTable>();
		stringBySkillTable					= CheckAndLoadDesign<StringBySkillTable>();
		stringByStoryTable					= CheckAndLoadDesign<StringByStoryTable>();
		stringByZoneTable					= CheckAndLoadDesign<StringByZoneTable>();
		autoName1Table						= CheckAndLoadDesign<AutoName1Table>();
		autoName2Table						= CheckAndLoadDesign<AutoName2Table>();
		autoName3Table						= CheckAndLoadDesign<AutoName3Table>();
		StaticTableManager.langPath			= string.Empty;

		// Starting loading() again lowers bLoadedFinish until the new tables are ready, then
		// reruns parseDesigns, which rebuilds the zone and lottery dictionaries and re-inits the
		// item table. With a null mono the dictionaries keep their old contents and bLoadedFinish
		// keeps its previous value.
		if (mono != null)
			mono.StartCoroutine(loading());
	}

	/// <summary>
	/// 檢查表格不存在則載入
	/// </summary>
	public static T CheckAndLoadDesign<T>()
	{
		// typeof(T).ToString() gives the full type name, so these string matches only hit if
		// GoodGuyTable and BadGuyTable are in the global namespace. Neither of those two is loaded
		// directly. GoodGuyTable is served once CardTable is loaded, BadGuyTable once NPCTable is,
		// and the result comes from GetTable. Every other type goes straight to
		// StaticTableManager.
		string mystr										= typeof(T).ToString();
		
		if (mystr == "GoodGuyTable")
		{
			CardTable cardTable								= StaticTableManager.CheckAndLoadDesign<CardTable>();
			
			// For either special type, a failed load of the underlying table returns null
			// (default(T)).
			if (cardTable == null)
			{
				return default(T);
			}
			else
			{
				return GetTable<T>();
			}
		}
		else if (mystr == "BadGuyTable")
		{
			NPCTable NPCTable								= StaticTableManager.CheckAndLoadDesign<NPCTable>();
			
			if (NPCTable == null)
			{
				return default(T);
			}
			else
			{
				return GetTable<T>();
			}
		}
		else
		{
			return StaticTableManager.CheckAndLoadDesign<T>();
		}
	}

	/// <summary>
	/// 是否有讀取過全部表單 
	/// </summary>
	public static bool isLoadDesignAllFinish()
	{
		return StaticTableManager.LoadDesignAllFinish();
	}
	
	/// <summary>
	/// 確認 T 表格已完成讀取
	/// </summary>
	public static bool isLoadDesignFinish<T>()
	{
		// The two special tables are looked up under the name of the table they depend on, because
		// that underlying table is the one actually loaded.
		string mystr									= typeof(T).ToString();
		
		if (mystr == "GoodGuyTable")
		{
			mystr										= "CardTable";
		}
		else if (mystr == "BadGuyTable")
		{
			mystr										= "NPCTable";
		}
		
		return StaticTableManager.LoadDesignFinish(mystr);
	}
	
	/// <summary>
	/// 讀取策劃表單
	/// </summary>
	public static void loadDesign<T>()
	{
		// Uses the same redirection as isLoadDesignFinish: GoodGuyTable and BadGuyTable start a
		// load of CardTable and NPCTable instead.
		string mystr									= typeof(T).ToString();
		
		if (mystr == "GoodGuyTable")
		{
			StaticTableManager.LoadDesign<CardTable>();
		}
		else if (mystr == "BadGuyTable")
		{
			StaticTableManager.LoadDesign<NPCTable>();
		}
		else
		{
			StaticTableManager.LoadDesign<T>();
		}
	}
	
	/// <summary>
	/// 取得策劃表單
	/// </summary>
	public static T GetTable<T>()
	{
		// For the two special tables, the cached static field wins if it is set. Otherwise the
		// type's static instance is returned, but only when the underlying CardTable or NPCTable
		// is present in StaticTableManager; if not, the result is null. Every other type comes
		// straight from GetStaticTable.
		string mystr = typeof(T).ToString();
		
		if (mystr == "GoodGuyTable")
		{
			if (goodGuyTable != null)
			{
				return (T)(object)goodGuyTable;
			}
			
			CardTable cardTable							= StaticTableManager.GetStaticTable<CardTable>();
			
			if (cardTable == null)
			{
				return default(T);
			}
			else
			{
				return (T)(object)GoodGuyTable.instance;
			}
		}
		else if (mystr == "BadGuyTable")
		{
			if (badGuyTable != null)
			{
				return (T)(object)badGuyTable;
			}
			
			NPCTable NPCTable							= StaticTableManager.GetStaticTable<NPCTable>();
			
			if (NPCTable == null)
			{
				return default(T);
			}
			else
			{
				return (T)(object)BadGuyTable.instance;
			}
		}
		else
		{
			return (T)(object)StaticTableManager.GetStaticTable<T>();
		}
	}

	/// <summary>
	/// 取出表格中的内容
	/// </summary>
	public static TR GetItem<TT,TR>(uint id)
	{
		// Every branch follows the same pattern. If the static field is null, fetch the table
		// through GetTable, then return that table's row for id cast to TR. A field that is still
		// null is retried on the next call. TR must match the row type the table returns,
		// otherwise the cast throws InvalidCastException.
		if(typeof(TT) == typeof(ActivityTable))
		{
			if (activityTable == null)
			{
				activityTable				= GetTable<ActivityTable>();
			}
			
			if (activityTable != null)
			{
				return (TR)(object)activityTable.GetItem(id);
			}
		}
		else if(typeof(TT) == typeof(GoodGuyTable))
		{
			// Once this field is set, GetTable<GoodGuyTable> also returns it directly without
			// checking CardTable.
			if (goodGuyTable == null)
			{
				goodGuyTable				= GetTable<GoodGuyTable>();
			}
			
			if (goodGuyTable != null)
			{
				return (TR)(object)goodGuyTable.GetItem(id);
			}
		}
		else if(typeof(TT) == typeof(MagicTable))
		{
			if (magicTable == null)
			{
				magicTable					= GetTable<MagicTable>();
			}
			
			if (magicTable != null)
			{
				return (TR)(object)magicTable.GetItem(id);
			}
		}
		else if(typeof(TT) == typeof(ModelTable))
		{
			if (modelTable == null)
			{
				modelTable					= GetTable<ModelTable>();
			}
			
			if (modelTable != null)
			{
				return (TR)(object)modelTable.GetItem(id);
			}
		}
		else if(typeof(TT) == typeof(ActiveSkillTable))
		{
			if (activeSkillTable == null)
			{
				activeSkillTable			= GetTable<ActiveSkillTable>();
			}
			
			if (activeSkillTable != null)
			{
				return (TR)(object)activeSkillTable.GetItem(id);
			}
		}
		else if(typeof(TT) == typeof(PassiveSkillTable))
		{
			if (passiveSkillTable == null)
			{
				passiveSkillTable			= GetTable<PassiveSkillTable>();
			}
			
			if (passiveSkillTable != null)
			{
				return (TR)(object)passiveSkillTable.GetItem(id);
			}
		}
		else if(typeof(TT) == typeof(ItemTable))
		{
			if (itemTable == null)
			{
				itemTable					= GetTable<ItemTable>();
			}
			
			if (itemTable != null)
			{
				return (TR)(object)itemTable.GetItem(id);
			}
		}
		else if(typeof(TT) == typeof(LevelTable))
		{
			if (levelTable == null)
			{
				levelTable					= GetTable<LevelTable>();
			}
			
			if (levelTable != null)
			{
				return (TR)(object)levelTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(AchievementTable))
		{
			if (achievementTable == null)
			{
				achievementTable			= GetTable<AchievementTable>();
			}
			
			if (achievementTable != null)
			{
				return (TR)(object)achievementTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(AITable))
		{
			if (aiTable == null)
			{
				aiTable						= GetTable<AITable>();
			}
			
			if (aiTable != null)
			{
				return (TR)(object)aiTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(BadGuyTable))
		{
			if (badGuyTable == null)
			{
				badGuyTable					= GetTable<BadGuyTable>();
			}
			
			if (badGuyTable != null)
			{
				return (TR)(object)badGuyTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(BadWordFilterTable))
		{
			if (badWordFilterTable == null)
			{
				badWordFilterTable			= GetTable<BadWordFilterTable>();
			}
			
			if (badWordFilterTable != null)
			{
				return (TR)(object)badWordFilterTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(BossTable))
		{
			if (bossTable == null)
			{
				bossTable					= GetTable<BossTable>();
			}
			
			if (bossTable != null)
			{
				return (TR)(object)bossTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(DailyMissionTable))
		{
			if (dailyMissionTable == null)
			{
				dailyMissionTable			= GetTable<DailyMissionTable>();
			}
			
			if (dailyMissionTable != null)
			{
				return (TR)(object)dailyMissionTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(DropItemTable))
		{
			if (dropItemTable == null)
			{
				dropItemTable				= GetTable<DropItemTable>();
			}
			
			if (dropItemTable != null)
			{
				return (TR)(object)dropItemTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(DamageAdvantageTable))
		{
			if (damageAdvantageTable == null)
			{
				damageAdvantageTable		= GetTable<DamageAdvantageTable>();
			}
			
			if (damageAdvantageTable != null)
			{
				return (TR)(object)damageAdvantageTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(EventTable))
		{
			if (eventTable == null)
			{
				eventTable					= GetTable<EventTable>();
			}
			
			if (eventTable != null)
			{
				return (TR)(object)eventTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(FormulaTable))
		{
			if (formulaTable == null)
			{
				formulaTable				= GetTable<FormulaTable>();
			}
			
			if (formulaTable != null)
			{
				return (TR)(object)formulaTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(LotteryTable))
		{
			if (lotteryTable == null)
			{
				lotteryTable				= GetTable<LotteryTable>();
			}
			
			if (lotteryTable != null)
			{
				return (TR)(object)lotteryTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(LoginBonusTable))
		{
			if (loginBonusTable == null)
			{
				loginBonusTable				= GetTable<LoginBonusTable>();
			}
			
			if (loginBonusTable != null)
			{
				return (TR)(object)loginBonusTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(MallTable))
		{
			if (mallTable == null)
			{
				mallTable					= GetTable<MallTable>();
			}
			
			if (mallTable != null)
			{
				return (TR)(object)mallTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(MallGoldTable))
		{
			if (mallGoldTable == null)
			{
				mallGoldTable				= GetTable<MallGoldTable>();
			}
			
			if (mallGoldTable != null)
			{
				return (TR)(object)mallGoldTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(RankTable))
		{
			if (rankTable == null)
			{
				rankTable					= GetTable<RankTable>();
			}
			
			if (rankTable != null)
			{
				return (TR)(object)rankTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(SubZoneTable))
		{
			if (subZoneTable == null)
			{
				subZoneTable				= GetTable<SubZoneTable>();
			}
			
			if (subZoneTable != null)
			{
				return (TR)(object)subZoneTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(ZoneTable))
		{
			if (zoneTable == null)
			{
				zoneTable					= GetTable<ZoneTable>();
			}
			
			if (zoneTable != null)
			{
				return (TR)(object)zoneTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(AutoName1Table))
		{
			if (autoName1Table == null)
			{
				autoName1Table				= GetTable<AutoName1Table>();
			}
			
			if (autoName1Table != null)
			{
				return (TR)(object)autoName1Table.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(AutoName2Table))
		{
			if (autoName2Table == null)
			{
				autoName2Table				= GetTable<AutoName2Table>();
			}
			
			if (autoName2Table != null)
			{
				return (TR)(object)autoName2Table.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(AutoName3Table))
		{
			if (autoName3Table == null)
			{
				autoName3Table				= GetTable<AutoName3Table>();
			}
			
			if (autoName3Table != null)
			{
				return (TR)(object)autoName3Table.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(PointBonusTable))
		{
			if (pointBonusTable == null)
			{
				pointBonusTable				= GetTable<PointBonusTable>();
			}
			
			if (pointBonusTable != null)
			{
				return (TR)(object)pointBonusTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(RecommendBonusTable))
		{
			if (recommendBonusTable == null)
			{
				recommendBonusTable			= GetTable<RecommendBonusTable>();
			}
			
			if (recommendBonusTable != null)
			{
				return (TR)(object)recommendBonusTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(ExchangeTable))
		{
			if (exchangeTable == null)
			{
				exchangeTable           	= GetTable<ExchangeTable>();
			}

			if (exchangeTable != null)
			{
				return (TR)(object)exchangeTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(InlayCostTable))
		{
			if (inlayCostTable == null)
			{
				inlayCostTable           	= GetTable<InlayCostTable>();
			}

			if (inlayCostTable != null)
			{
				return (TR)(object)inlayCostTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(AnnounceTable))
		{
			if (announceTable == null)
			{
				announceTable				= GetTable<AnnounceTable>();
			}

			if (announceTable != null)
			{
				return (TR)(object)announceTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(SecretShopTable))
		{
			if (secretshopTable == null)
			{
				secretshopTable				= GetTable<SecretShopTable>();
			}

			if (secretshopTable != null)
			{
				return (TR)(object)secretshopTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(RevolutionTable))
		{
			if (revolutionTable == null)
			{
				revolutionTable				= GetTable<RevolutionTable>();
			}

			if (revolutionTable != null)
			{
				return (TR)(object)revolutionTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(EquipmentTable))
		{
			if (equipmentTable == null)
			{
				equipmentTable				= GetTable<EquipmentTable>();
			}

			if (equipmentTable != null)
			{
				return (TR)(object)equipmentTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(EquipmentAdvanceTable))
		{
			if (equipmentAdvanceTable == null)
			{
				equipmentAdvanceTable		= GetTable<EquipmentAdvanceTable>();
			}

			if (equipmentAdvanceTable != null)
			{
				return (TR)(object)equipmentAdvanceTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(LegendCardTable))
		{
			if (legendCardTable == null)
			{
				legendCardTable				= GetTable<LegendCardTable>();
			}

			if (legendCardTable != null)
			{
				return (TR)(object)legendCardTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(StringTable))
		{
			// changeLanguage nulls and reloads the string-table fields, so lookups after a
			// language change come from the new tables.
			if (stringTable == null)
			{
				stringTable					= GetTable<StringTable>();
			}

			if (stringTable != null)
			{
				return (TR)(object)stringTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(StringByActivityTable))
		{
			if (stringByActivityTable == null)
			{
				stringByActivityTable		= GetTable<StringByActivityTable>();
			}

			if (stringByActivityTable != null)
			{
				return (TR)(object)stringByActivityTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(StringByCardTable))
		{
			if (stringByCardTable == null)
			{
				stringByCardTable			= GetTable<StringByCardTable>();
			}

			if (stringByCardTable != null)
			{
				return (TR)(object)stringByCardTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(StringByItemTable))
		{
			if (stringByItemTable == null)
			{
				stringByItemTable			= GetTable<StringByItemTable>();
			}

			if (stringByItemTable != null)
			{
				return (TR)(object)stringByItemTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(StringBySkillTable))
		{
			if (stringBySkillTable == null)
			{
				stringBySkillTable			= GetTable<StringBySkillTable>();
			}

			if (stringBySkillTable != null)
			{
				return (TR)(object)stringBySkillTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(StringByZoneTable))
		{
			if (stringByZoneTable == null)
			{
				stringByZoneTable			= GetTable<StringByZoneTable>();
			}

			if (stringByZoneTable != null)
			{
				return (TR)(object)stringByZoneTable.GetItem(id);
			}
		}
		else if (typeof(TT) == typeof(StringByStoryTable))
		{
			if (stringByStoryTable == null)
			{
				stringByStoryTable			= GetTable<StringByStoryTable>();
			}

			if (stringByStoryTable != null)
			{
				return (TR)(object)stringByStoryTable.GetItem(id);
			}
		}

		// Reached for any TT without a branch above, and when the requested table could not be
		// fetched.
		return default(TR);
	}

	/// <summary>
	/// 取出系统字串中的内文
	/// </summary>
	public static string GetString(uint id)
	{
		// Looks up text in three steps: the localized StringTable, then SystemTextTable, then a
		// placeholder. The placeholder appears only in Develop mode, where it returns text like
		// "no string:42" and logs a warning; in any other mode the result is an empty string. A
		// system text entry whose value is empty counts as missing.
		StringRow row							= GetItem<StringTable, StringRow>(id);

		if (row != null)
		{
			return row.str;
		}
		
		// The (int) cast turns ids above int.MaxValue negative in an unchecked context, so such
		// ids never match a system text entry.
		string str								= GetSysString((int)id);

		if (str != string.Empty)
		{
			return str;
		}
		
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			Debug.LogWarning("no string:" + id);
			
			return "no string:" + id;
		}

		return string.Empty;
	}

	/// <summary>
	/// 取出故事字串中的内文
	/// </summary>
	public static string GetStoryString(uint id)
	{
		// Unlike GetString there is no system text fallback. Develop mode logs a warning and
		// returns a placeholder.
		StringByStoryRow row				= GetItem<StringByStoryTable, StringByStoryRow>(id);
		if (row != null)
		{
			return row.str;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			Debug.LogWarning("no story string:" + id);
			return "no story string:" + id;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// 取出卡片字串中的内文
	/// </summary>
	public static string GetCardString(uint id)
	{
		// The card, item, skill, zone and activity text lookups all follow this shape. They return
		// the Develop placeholder without logging anything.
		StringByCardRow row					= GetItem<StringByCardTable, StringByCardRow>(id);
		if (row != null)
		{
			return row.str;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			return "no card string:" + id;
		}
		return string.Empty;
	}

	/// <summary>
	/// 取出道具字串中的内文
	/// </summary>
	static string GetItemString(uint id)
	{
		// This helper is private; callers reach item text through getItemName, getMallName,
		// getItemHelp and getMallDescription.
		StringByItemRow row					= GetItem<StringByItemTable, StringByItemRow>(id);
		if (row != null)
		{
			return row.str;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			return "no item string:" + id;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// 取得技能字串中的内文
	/// </summary>
	static string GetSkillString(uint id)
	{
		// Active and passive skills both read their names and descriptions from this one
		// StringBySkillTable.
		StringBySkillRow row				= GetItem<StringBySkillTable, StringBySkillRow>(id);
		if (row != null)
		{
			return row.str;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			return "no skill string:" + id;
		}
		return string.Empty;
	}

	/// <summary>
	/// 取得区域字串中的内文
	/// </summary>
	static string GetZoneString(uint id)
	{
		// Zones and subzones both resolve their nameStrID through this table.
		StringByZoneRow row					= GetItem<StringByZoneTable, StringByZoneRow>(id);
		if (row != null)
		{
			return row.str;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			return "no zone string:" + id;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// 取得活動字串中的内文
	/// </summary>
	static string GetActivityString(uint id)
	{
		// Serves lottery, recommend-bonus and activity text alike.
		StringByActivityRow row				= GetItem<StringByActivityTable, StringByActivityRow>(id);
		if (row != null)
		{
			return row.str;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			return "no activity string:" + id;
		}
		return string.Empty;
	}

	/// <summary>
	/// 取出卡片名字
	/// </summary>
	public static string getCardName(uint cardID)
	{
		// Takes two lookups: the card's row in GoodGuyTable gives nameID, which is then resolved
		// in StringByCardTable. An unknown card logs a warning in every game mode, not only
		// Develop.
		GoodGuyRow row							= GetItem<GoodGuyTable, GoodGuyRow>(cardID);
		
		if (row == null)
		{
			Debug.LogWarning(cardID + " is not in card table");
			return string.Empty;
		}
		else
		{
			return GetCardString((uint)row.nameID);
		}
	}

	/// <summary>
	/// 取出道具名字
	/// </summary>
	public static string getItemName(uint itemID)
	{
		ItemRow row								= GetItem<ItemTable, ItemRow>(itemID);
		
		if (row == null)
		{
			Debug.LogWarning(itemID + " is not in item table");
			return string.Empty;
		}
		else
		{
			// Items of type1 8 or 9 take the name of the skill whose ID is in param1: 8 reads
			// ActiveSkillTable and 9 reads PassiveSkillTable. Every other type uses nameStrID in
			// StringByItemTable. Example: a type1 8 item with param1 300 shows the name of active
			// skill 300.
			switch (row.type1)
			{
			case 8:
				return getActiveSkillName((uint)row.param1);
			case 9:
				return getPassiveSkillName((uint)row.param1);
			default:
				return GetItemString((uint)row.nameStrID);
			}
		}
	}

	/// <summary>
	/// 取出商城道具名字
	/// </summary>
	public static string getMallName(uint mallID)
	{
		// Mall entries read their names from StringByItemTable, the same table items use.
		MallRow row							= GetItem<MallTable, MallRow>(mallID);
		
		if (row == null)
		{
			Debug.LogWarning(mallID + " is not in mall table");
			return string.Empty;
		}
		else
		{
			return GetItemString((uint)row.nameStrID);
		}
	}
	
	/// <summary>
	/// 取出主动技能名字
	/// </summary>
	public static string getActiveSkillName(uint skillID)
	{
		// An unknown skill returns an empty string with no warning, unlike the card, item and zone
		// name getters.
		ActiveSkillRow row						= GetItem<ActiveSkillTable, ActiveSkillRow>(skillID);
		
		if (row != null)
		{
			return GetSkillString((uint)row.nameID);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// 取出被动技能名字
	/// </summary>
	public static string getPassiveSkillName(uint skillID)
	{
		PassiveSkillRow row						= GetItem<PassiveSkillTable, PassiveSkillRow>(skillID);
		
		if (row != null)
		{
			return GetSkillString((uint)row.nameID);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// 取出区域名字
	/// </summary>
	public static string getZoneName(uint zoneID)
	{
		ZoneRow row								= GetItem<ZoneTable, ZoneRow>(zoneID);
		
		if (row == null)
		{
			Debug.LogWarning(zoneID + " is not in zone table");
			return string.Empty;
		}
		else
		{
			return GetZoneString((uint)row.nameStrID);
		}
	}
	
	/// <summary>
	/// 取出子区域名字
	/// </summary>
	public static string getSubZoneName(uint subZoneID)
	{
		SubZoneRow row							= GetItem<SubZoneTable, SubZoneRow>(subZoneID);
		
		if (row == null)
		{
			Debug.LogWarning(subZoneID + " is not in sub zone table");
			return string.Empty;
		}
		else
		{
			return GetZoneString((uint)row.nameStrID);
		}
	}

	/// <summary>
	/// 取出成就名字
	/// </summary>
	public static string getAchievementName(uint ahievementID)
	{
		// nameID is resolved through GetString, so achievement names read the general StringTable
		// and get the system text fallback.
		AchievementRow row						= GetItem<AchievementTable, AchievementRow>(ahievementID);
		
		if (row == null)
		{
			Debug.LogWarning(ahievementID + " is not in achievement table");
			return string.Empty;
		}
		else
		{
			return GetString(System.Convert.ToUInt32(row.nameID));
		}
	}

	/// <summary>
	/// 取出排名对应的名字
	/// </summary>
	public static string getRankName(uint rankID)
	{
		// Rank names are also resolved through GetString.
		RankRow row								= GetItem<RankTable, RankRow>(rankID);
		
		if (row == null)
		{
			Debug.LogWarning(rankID + " is not in rank table");
			return string.Empty;
		}
		else
		{
			return GetString((uint)row.nameStrID);
		}
	}

	/// <summary>
	/// 取出抽卡活动名字
	/// </summary>
	public static string getLotteryName(uint lotteryID)
	{
		// Lottery names come from StringByActivityTable, looked up by the row's nameID.
		LotteryRow row							= GetItem<LotteryTable, LotteryRow>(lotteryID);
		
		if (row == null)
		{
			Debug.LogWarning(lotteryID + " is not in lottery table");
			return string.Empty;
		}
		else
		{
			return GetActivityString((uint)row.nameID);
		}
	}

	/// <summary>
	/// 取出活动名字
	/// </summary>
	public static string getActivityName(uint activityID)
	{
		// Activity rows keep the name in nameStrID. getActivityDescription reads nameStr2ID from
		// the same row.
		ActivityRow row							= GetItem<ActivityTable, ActivityRow>(activityID);
		
		if (row == null)
		{
			Debug.LogWarning(activityID + " is not in activity table");
			return string.Empty;
		}
		else
		{
			return GetActivityString((uint)row.nameStrID);
		}
	}

	/// <summary>
	/// 取出每日任務名字
	/// </summary>
	public static string getDailyMissionName(uint missionID)
	{
		// Daily missions use nameID for the name here and helpID for getDailyMissionDescription,
		// both resolved through GetString.
		DailyMissionRow row						= GetItem<DailyMissionTable, DailyMissionRow>(missionID);
		
		if (row == null)
		{
            Debug.LogWarning(missionID + " is not in daily mission table");
            return string.Empty;
		}
		else
		{
			return GetString((uint)row.nameID);
		}
	}

	/// <summary>
	/// 取出卡片介紹
	/// </summary>
	public static string getCardDescription(uint cardID)
	{
		// The description comes from the card row's discripID, resolved in StringByCardTable.
		GoodGuyRow row							= GetItem<GoodGuyTable, GoodGuyRow>(cardID);
		
		if (row == null)
		{
			Debug.LogWarning(cardID + " is not in card table");
			return string.Empty;
		}
		else
		{
			return GetCardString((uint)row.discripID);
		}
	}
	
	/// <summary>
	/// 取出道具介紹
	/// </summary>
	public static string getItemHelp(uint itemID)
	{
		ItemRow row								= GetItem<ItemTable, ItemRow>(itemID);
		
		if (row == null)
		{
			Debug.LogWarning(itemID + " is not in item table");
			return string.Empty;
		}
		else
		{
			// Uses the same dispatch as getItemName. Items of type1 8 or 9 show the description of
			// the skill in param1; every other type uses helpStrID.
			switch (row.type1)
			{
			case 8:
				return getASkillDescription((uint)row.param1);
			case 9:
				return getPSkillDescription((uint)row.param1);
			default:
				return GetItemString((uint)row.helpStrID);
			}
		}
	}

	/// <summary>
	/// 取出商城道具介紹
	/// </summary>
	public static string getMallDescription(uint mallID)
	{
		// Mall descriptions use contentStrID, while getMallName uses nameStrID of the same row.
		MallRow row								= GetItem<MallTable, MallRow>(mallID);
		
		if (row == null)
		{
			Debug.LogWarning(mallID + " is not in mall table");
			return string.Empty;
		}
		else
		{
			return GetItemString((uint)row.contentStrID);
		}
	}
	
	/// <summary>
	/// 取出主动技能敘述
	/// </summary>
	public static string getASkillDescription(uint skillID)
	{
		// Reads discriptionID from the skill row and resolves it in StringBySkillTable.
		ActiveSkillRow row						= GetItem<ActiveSkillTable, ActiveSkillRow>(skillID);
		
		if (row != null)
		{
			return GetSkillString((uint)row.discriptionID);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// 取出被动技能敘述
	/// </summary>
	public static string getPSkillDescription(uint skillID)
	{
		PassiveSkillRow row						= GetItem<PassiveSkillTable, PassiveSkillRow>(skillID);
		
		if (row != null)
		{
			return GetSkillString((uint)row.discriptionID);
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// 取出成就介紹
	/// </summary>
	public static string getAhievementDescription(uint ahievementID)
	{
		// The achievement's requirementID, not a separate description ID, is the text shown here.
		// It is resolved through GetString.
		AchievementRow row						= GetItem<AchievementTable, AchievementRow>(ahievementID);
		
		if (row == null)
		{
			Debug.LogWarning(ahievementID + " is not in achievement table");
			return string.Empty;
		}
		else
		{
			return GetString(System.Convert.ToUInt32(row.requirementID));
		}
	}

	/// <summary>
	/// 取出抽卡活動介紹
	/// </summary>
	public static string getLotteryDescription(uint lotteryID)
	{
		// Lottery descriptions use contentID in StringByActivityTable.
		LotteryRow row							= GetItem<LotteryTable, LotteryRow>(lotteryID);
		
		if (row == null)
		{
			Debug.LogWarning(lotteryID + " is not in lottery table");
			return string.Empty;
		}
		else
		{
			return GetActivityString((uint)row.contentID);
		}
	}

	/// <summary>
	/// 取出每日推薦加成介紹
	/// </summary>
	public static string getRecommendBonusDescription(uint bonusID)
	{
		// Recommend-bonus text also comes from StringByActivityTable, through the row's contentID.
		RecommendBonusRow row					= GetItem<RecommendBonusTable, RecommendBonusRow>(bonusID);
		
		if (row == null)
		{
			Debug.LogWarning(bonusID + " is not in lottery table");
			return string.Empty;
		}
		else
		{
			return GetActivityString((uint)row.contentID);
		}
	}
	
	/// <summary>
	/// 取出活動介紹
	/// </summary>
	public static string getActivityDescription(uint activityID)
	{
		ActivityRow row							= GetItem<ActivityTable, ActivityRow>(activityID);
		
		if (row == null)
		{
			Debug.LogWarning(activityID + " is not in activity table");
			return string.Empty;
		}
		else
		{
			return GetActivityString((uint)row.nameStr2ID);
		}
	}
	
	/// <summary>
	/// 取出每日任務介紹
	/// </summary>
	public static string getDailyMissionDescription(uint missionID)
	{
		DailyMissionRow row						= GetItem<DailyMissionTable, DailyMissionRow>(missionID);
		
		if (row == null)
		{
			Debug.LogWarning(missionID + " is not in daily mission table");
			return string.Empty;
		}
		else
		{
			return GetString((uint)row.helpID);
		}
	}

	/// <summary>
	/// 取出魔钻礼包的帮助内容
	/// </summary>
	public static string getMallGoldDescription(uint ID)
	{
		MallGoldRow row = GetItem<MallGoldTable, MallGoldRow>(ID);
		if (row == null)
		{
			Debug.LogWarning(ID + " is not in mall gold table");
			return string.Empty;
		}
		
		// The help text for this table is resolved through GetString, so it also gets the system
		// text fallback.
		return GetString((uint)row.helpStrID);
	}

	/// <summary>
	/// Picks the icon by type1. Type 10 is a card, so the icon comes from getCardIcon(param1).
	/// Types 8 and 9 are skills, handled by getSkillIcon(param1). Types 13, 14 and 15 point through
	/// the ExchangeTable row named by param1 to a reward item. Every other type uses the row's own
	/// iconID. A missing row at any step returns an empty string.
	/// </summary>
	public static string getItemIcon(uint itemID)
	{
		ItemRow row								= GetItem<ItemTable, ItemRow>(itemID);
		
		if (row == null)
		{
			Debug.LogWarning(itemID + " is not in item table");
			return string.Empty;
		}
		else
		{
			switch (row.type1)
			{
			case 10:
				return getCardIcon((uint)row.param1);
			case 8:
			case 9:
				return getSkillIcon((uint)row.param1);
			case 13:
				// exchangeRow and itemRow are declared in this case but are in scope for the whole
				// switch block, which lets cases 14 and 15 reuse them. Each case assigns them
				// before reading, as definite assignment requires.
				ExchangeRow exchangeRow         = GetItem<ExchangeTable, ExchangeRow>((uint)row.param1);
				if (exchangeRow == null)
                {
                    return string.Empty;
				}
				ItemRow itemRow                 = GetItem<ItemTable, ItemRow>((uint)exchangeRow.rewardID);
				if (itemRow == null)
				{
					return string.Empty;
				}
				// Example: a type1 13 item with param1 7 reads exchange row 7. Its rewardID, say
				// 55, names item 55, whose param1 is then taken as a card ID, and that card's
				// model faceIcon is returned.
				return getCardIcon((uint)itemRow.param1);
			case 14:
			case 15:
				exchangeRow         			= GetItem<ExchangeTable, ExchangeRow>((uint)row.param1);
				if (exchangeRow == null)
				{
					return string.Empty;
				}
				itemRow                 		= GetItem<ItemTable, ItemRow>((uint)exchangeRow.rewardID);
				if (itemRow == null)
                {
                    return string.Empty;
				}
				// For 14 and 15 the reward item's own iconID is used, not a card icon.
				return itemRow.iconID;
			default:
				return row.iconID;
			}
		}
	}
	
	/// <summary>
	/// 取得卡片圖片名
	/// </summary>
	public static string getCardIcon(uint cardID)
	{
		// Follows card, then modelID, then the ModelTable row's faceIcon. Returns an empty string
		// with no warning if either row is missing.
		GoodGuyRow goodRow						= GetItem<GoodGuyTable, GoodGuyRow>(cardID);
		if(goodRow != null)
		{
			ModelRow modelRow					= GetItem<ModelTable, ModelRow>((uint)goodRow.modelID);
			if(modelRow != null)
			{
				return modelRow.faceIcon;
			}
		}
		
		return string.Empty;
	}
	
	public static string getSkillIcon(uint skillID)
	{
		// Active skills are checked first, so an ID present in both skill tables returns the
		// active skill's icon.
		ActiveSkillRow ask						= GetItem<ActiveSkillTable, ActiveSkillRow>(skillID);
		if(ask != null)
		{
			return ask.iconIDStr;
		}
		
		PassiveSkillRow psk						= GetItem<PassiveSkillTable, PassiveSkillRow>(skillID);
		if(psk != null)
		{
			return psk.iconIDStr;
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// 载入系统字串档
	/// </summary>
	public static void loadSysTable(MonoBehaviour mono)
	{
		// The SystemTextTable object is created once and reused. Each call with a MonoBehaviour
		// restarts loadTextList, which clears and refills the same dictionary. With a null mono
		// nothing loads, and GetSysString keeps returning empty strings.
		if (_systemTextTable == null)
		{
			_systemTextTable                    = new SystemTextTable();
		}
		
		if (mono != null)
		{
			mono.StartCoroutine(_systemTextTable.loadTextList());
		}
	}

	public static string GetSysString(int id)
	{
		// Before loadSysTable has run, every lookup yields an empty string, which GetString treats
		// as missing.
		if (_systemTextTable == null)
		{
			return string.Empty;
		}

		return _systemTextTable.getString(id);
	}

	/// <summary>
	/// Holds the current language's SystemText.xml entries, keyed by integer ID. _isDone controls
	/// reads: getString answers only after loadTextList has finished parsing.
	/// </summary>
	public sealed class SystemTextTable
	{
		private Dictionary<int, string>			_systemTextDict;
		/// <summary>
		/// Set true only by loadTextList, either after parsing or when the data list is empty. A
		/// missing asset or failed XML read leaves it false.
		/// </summary>
		private bool							_isDone                                     = false;
		
		public bool isDone
		{
			get
			{
				return _isDone;
			}
		}

		public string getString(int ID)
		{
			// Returns empty while a reload runs, because loadTextList lowers _isDone before
			// clearing the dictionary. This check also covers the null dictionary before the first
			// load.
			if (_isDone == false)
			{
				return string.Empty;
			}

			if (_systemTextDict.ContainsKey(ID) == false)
			{
				return string.Empty;
			}
           
            return _systemTextDict[ID];
		}
		
		public IEnumerator loadTextList()
		{
			// Lowered first so getString stops answering until the new data is in. On a reload
			// this also hides the old entries.
			_isDone = false;

			// The language path is joined on directly. If getLanguagePath() returned "en/", the
			// asset path would be "strings/en/SystemText.xml".
			string fullPath                         = "strings/" + LanguageMgr.instance.getLanguagePath() + "SystemText.xml";

			TextAsset oTxtAsset                     = (TextAsset)Resources.Load(fullPath, typeof(TextAsset));
			if (oTxtAsset == null)
			{
				Debug.LogError("Load file fail!:" + fullPath);
				yield break;
			}

			XMLDataMgr.Instance.Purge(oTxtAsset);
			XMLData oXData = XMLDataMgr.Instance.GetXMLData(oTxtAsset);
			if (oXData == null)
			{
				Debug.LogError("XMLDataMgr.Instance.GetXMLData() error !");
				yield break;
			}

			// IsReadyQuantum(100) is polled once per frame until it reports ready. The loop has no
			// limit and logs a warning on every frame it waits.
			while (oXData.IsReadyQuantum(100) == false)
			{
				Debug.LogWarning("yield return 0");
				yield return 0;
			}

			// The dictionary is created on the first load and cleared on later ones, so the same
			// instance is kept.
			if (_systemTextDict != null)
			{
				_systemTextDict.Clear();
			}
			else
			{
				_systemTextDict                     = new Dictionary<int, string>();
			}
			
			List<string> dataList                   = oXData.readStrings("root/data");
			// An empty data list still sets _isDone, so getString then answers every ID with an
			// empty string instead of waiting.
			if (dataList.Count == 0)
			{
				Debug.LogError("parsing file error !:" + fullPath);
				_isDone                             = true;
				yield break;
			}

			int idx                                 = 0;
			string strv                             = string.Empty;
			int strID                               = 0;
			foreach (string str in dataList)
			{
				strv                                = str;
				
				// Only a comma in the last position is stripped. Commas inside the text are left
				// for the split below.
				idx                                 = strv.LastIndexOf(',');
				if (idx >= 0 && idx == strv.Length - 1)         // 去除最後一個分隔符號
				{
					strv                            = strv.Remove(idx, 1);
				}
				
				string[] strvs                      = strv.Split(',');
				if (strvs.Length >= 2)
				{
					// Convert.ToInt32 throws FormatException on a non-numeric first field. The
					// exception ends the coroutine with _isDone still false.
					strID                           = System.Convert.ToInt32(strvs[0]);

					// 合并2个以上的字段
					string msg                      = string.Empty;
					// Fields after the ID are joined back with commas, so the text itself may
					// contain commas. Example: "12,Hello, world," loses its trailing comma, splits
					// into "12", "Hello" and " world", and stores "Hello, world" under 12.
					for (int i = 1; i < strvs.Length; i++)
					{
						if (msg == string.Empty)
						{
							msg                     = strvs[i];
						}
						else
						{
							msg                     = msg + "," + strvs[i];
						}
					}
					
					// Dictionary.Add throws ArgumentException on a repeated ID. Loading then stops
					// the same way, with _isDone still false.
					_systemTextDict.Add(strID, msg);
				}
				else
				{
					// Lines with no comma after trimming are skipped with a warning, and parsing
					// continues.
					Debug.LogWarning("length is error, strv=" + strv);
				}
			}

			_isDone                                 = true;
		}
	}
}
