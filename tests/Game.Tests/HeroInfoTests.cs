/*
 * Heroes builds hero card entries and puts them into the login answer; the three test classes that
 * follow share it. HeroInfoTests opens the first listed hero's info page. It checks the computed
 * stats, the lock and inlay requests, skill level-up without coins, skill removal and awakening,
 * and the long-press info. Each test sets the answers it needs in Replies and reads the dumped
 * screens, the last screen and the sent requests.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	// The player's heroes (card list 400), decks (450), items (300) and power points, put into the shipped load info.
	static class Heroes
	{
		/// <summary>
		/// Opens the trainer menu from Home's bottom bar.
		/// </summary>
		public const string ToTrain = "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 3\n";
		public const string ToList = ToTrain + "click " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_HeroList\nwait 3\n";

		// A card: id, level, exp, active skill, passive skill, locked.
		public static string Card(int uid, int id, int level, int exp, int act, int pas, int locked = 0)
		{
			// Keys 24 and 33 are always 1. Card(11, 10000100, 3, 300, 1001, 2001) gives "11":
			// {"0": 10000100, "1": 3, "2": 300, "23": 1001, "24": 1, "32": 2001, "33": 1, "42":
			// 0}. Callers join several cards with ", ".
			return "\"" + uid + "\": {\"0\": " + id + ", \"1\": " + level + ", \"2\": " + exp + ", \"23\": " + act + ", \"24\": 1, \"32\": " + pas + ", \"33\": 1, \"42\": " + locked + "}";
		}

		/// <summary>
		/// cards and decks are inserted as they stand, so they must already be comma-joined
		/// entries.
		/// </summary>
		public static PlayRun With(string cards, string decks = "")
		{
			var run = new PlayRun();
			// Each Replace needs the exact text with its spaces; text that is not found leaves the
			// reply unchanged. The bag gets item 101 with count 3, and field 37 becomes 5.
			run.Replies["101"] = run.Replies["101"]
				.Replace("{\"cmd\": 400, \"data\": {\"0\": {}}}", "{\"cmd\": 400, \"data\": {\"0\": {" + cards + "}}}")
				.Replace("{\"cmd\": 450, \"data\": {\"0\": {}}}", "{\"cmd\": 450, \"data\": {\"0\": {" + decks + "}}}")
				.Replace("{\"cmd\": 300, \"data\": {\"0\": {}}}", "{\"cmd\": 300, \"data\": {\"0\": {\"101\": {\"0\": 3}}}}")
				.Replace("\"37\": 0", "\"37\": 5");
			return run;
		}
	}

	public class HeroInfoTests
	{
		const string Info = PlayRun.Right + "UIHeroInfo(Clone)/";
		static readonly string Open = PlayRun.StartToHome + Heroes.ToList + "click " + PlayRun.Right + "SV_HeroList_All(Clone)/svi00\nwait 5\n";

		[Fact]
		public void InfoShowsStatsLocksAndInlays()
		{
			// Hero 11: Guardian at level 3 with active 1001 and passive 2001.
			var run = Heroes.With(Heroes.Card(11, 10000100, 3, 300, 1001, 2001));
			// The lock answer 418 confirms card 11 with 1.
			run.Replies["417"] = "[{\"cmd\": 418, \"data\": {\"0\": 11, \"1\": 1}}]";
			// The inlay answer raises HP, seen as 672 turning into 682.
			run.Replies["413"] = "[{\"cmd\": 414, \"data\": {\"0\": 11, \"1\": 0, \"2\": 10, \"3\": 4}}]";
			run.Run(Open + "screen\nclick " + Info + "Up/Lock/Button_UnLock\nwait 2\nclick " + Info + "Left/HeroInfo/TotalHP/Button\nwait 2\nscreen");

			// hp 500 + 50 a level, the passive's 20 + 2; atk 50 + 5 a level; def 20 + 2 a level.
			string first = run.Output.Substring(0, run.Output.IndexOf("---\n"));
			// 500 + 50×3 = 650, plus the passive's 20 + 2 = 672. Attack is 50 + 5×3 = 65 and
			// defence is 20 + 2×3 = 26.
			Assert.Contains("Left/HeroInfo/TotalHP/Number = 672", first);
			Assert.Contains("Left/HeroInfo/TotalAtt/Number = 65", first);
			Assert.Contains("Left/HeroInfo/TotalDef/Number = 26", first);
			Assert.Contains("Up/Heroname/Label_Name = Guardian", first);
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":417,") && r.Contains("\"data\":{\"0\":11,\"1\":1}"));
			// After the 418 answer the lock button reads Locked.
			Assert.Equal("Locked", run.Label("Up/Lock/Button_Lock/Label"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":413,") && r.Contains("\"data\":{\"0\":11,\"1\":0,\"2\":1}"));
			Assert.Equal("682", run.Label("Left/HeroInfo/TotalHP/Number"));
		}

		[Fact]
		public void SkillLevelUpWithoutMoneyShowsShortage()
		{
			var run = Heroes.With(Heroes.Card(11, 10000100, 3, 300, 1001, 2001));
			string skill = PlayRun.Right + "UISkillLevelUp(Clone)/Main/";
			run.Run(Open + "click " + Info + "Right/Skill/Active/Skill/SkillIcon_01/SkillIcon\nwait 1\nclick " + PlayRun.Right + "UISkillInfo(Clone)/Main/Info/1btn/Button_Lvup\nwait 1\n"
				+ "click " + skill + "Item/Item_01/Button_add\nwait 1\nclick " + skill + "Button_yes\nwait 1\nscreen");

			Assert.Equal("Lv.2", run.Label("Main/Exp/Label_LvNext"));
			// The cost of 20000 is wrapped in the red markup [D23636], and no skill level-up
			// request 409 goes out.
			Assert.Equal("[D23636]20000[-]", run.Label("ShowMoney/ShowMoney_label"));
			Assert.Equal("Not enough coins. Get more?", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":" + 409));
		}
			[Fact]
		public void SkillRemovesWithItemsAndAwakensWithASacrifice()
		{
			// 11: active 1002 in slot 2; 12 (same hero) is the sacrifice.
			string skill = PlayRun.Right + "UISkillInfo(Clone)/Main/", awake = PlayRun.Right + "UISkillAwake(Clone)/Main/";
			// Card 11 is written by hand to add the second active skill 1002 under keys 26 and 27,
			// which Card cannot set.
			var cards = "\"11\": {\"0\": 10000100, \"1\": 3, \"23\": 1001, \"24\": 1, \"26\": 1002, \"27\": 1, \"32\": 2001, \"33\": 1}, " + Heroes.Card(12, 10000100, 1, 0, 1001, 2001);
			var run = Heroes.With(cards);
			// The removal answer returns card 11 without keys 26 and 27.
			run.Replies["1002"] = "[{\"cmd\": 1003, \"data\": {\"0\": 11, \"1\": false, \"2\": {\"0\": 10000100, \"1\": 3, \"23\": 1001, \"24\": 1, \"32\": 2001, \"33\": 1}}}]";
			run.Run(Open + "click " + Info + "Right/Skill/Active/Skill/SkillIcon_02/SkillIcon\nwait 1\nclick " + skill + "Info/2btn/Button_Remove\nwait 1\nscreen\n"
				+ "click " + skill + "Remove/Button_money\nclick " + skill + "RemoveAdvance/Item_2/Btn_use\nwait 3\nscreen");
			Assert.Contains(PlayRun.Right + "UISkillInfo(Clone)/Main/Remove/ShowMoney/ShowMoney_label = [36B8D2]100[-]", run.Output);
			// The request carries card 11, true, and 2 and 2 for the item and the skill slot.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1002,") && r.Contains("\"data\":{\"0\":11,\"1\":true,\"2\":2,\"3\":2}"));
			Assert.Equal("The skill was removed.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));

			// The awakening half starts from a new run with the same cards.
			run = Heroes.With(cards);
			// The awakening answer names card 11 and skill 1002.
			run.Replies["415"] = "[{\"cmd\": 416, \"data\": {\"0\": 11, \"1\": true, \"2\": 1002, \"3\": 2, \"4\": 0}}]";
			run.Run(Open + "click " + Info + "Right/Skill/Active/Skill/SkillIcon_01/SkillIcon\nwait 1\nclick " + skill + "Info/1btn/Button_Awake\nwait 1\n"
				+ "click " + awake + "EatZone/Card/Item_HeroView\nwait 3\nclick " + PlayRun.Right + "SV_HeroList_All(Clone)/svi01\nwait 5\nscreen\nclick " + awake + "Button_yes\nwait 3\nscreen");
			Assert.Contains(awake + "ShowMoney/ShowMoney_label = [36B8D2]500[-]", run.Output);
			// Card 12 is sent as the sacrifice of card 11.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":415,") && r.Contains("\"data\":{\"0\":11,\"1\":12,\"2\":true}"));
			// After awakening, the first active skill shows Lv.2.
			Assert.Equal("Lv.2", run.Label("Right/Skill/Active/Skill/SkillIcon_01/Text"));
		}

		[Fact]
		public void LongPressShowsInfoAndPassiveCooldown()
		{
			// Passive 2005 lowers the cooldown by 2.5.
			var run = Heroes.With(Heroes.Card(11, 10000100, 3, 300, 1001, 2005));
			run.Run(PlayRun.StartToHome + Heroes.ToList + "press " + PlayRun.Right + "SV_HeroList_All(Clone)/svi00 1\nwait 1\n"
				+ "click " + PlayRun.Right + "UIHeroViewInfoPress(Clone)/Main/Skill/Passive/Skill/SkillIcon_01/SkillIcon\nwait 1\nscreen");
			// 650 is 500 + 50×3, the hero's level HP, as the long-press panel shows it.
			Assert.Equal("650", run.Label("UIHeroViewInfoPress(Clone)/Main/ability/item_1/Label"));
			Assert.Equal("Toughness", run.Label("UISkillInfo_forPress(Clone)/Main/Skill/skillNameLabel"));
			Assert.Contains(" -2.5 ", run.Label("UISkillInfo_forPress(Clone)/SV_label/svi00"));
		}
	}
}
