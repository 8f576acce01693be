/*
 * Tests the skill-item bag reached from the training menu: learning an item onto a hero, the learn
 * answer, buying slots without funds, and selling. Each test patches the default reply to cmd 101.
 * The empty cmd 400 map gets one card keyed 1 with id 10000100, so the hero list has a first
 * entry. A cmd 1007 entry lists the skill items: two of them, ids 7 and 8, give the "2/100" count.
 * The script walks hero list, hero info, a skill slot, then the bag. Assertions read the full
 * output, the sent requests and the last screen.
 */
using Xunit;

namespace Game.Tests
{
	public class SkillItemTests
	{

		[Fact]
		public void LearnModeListsTheSkillItemsAndSendsTheLearn()
		{
			var run = new PlayRun();
			// First Replace gives the hero list its card. Second adds the cmd 1007 skill items,
			// ids 7 and 8.
			run.Replies["101"] = run.Replies["101"].Replace("\"cmd\": 400, \"data\": {\"0\": {}}", "\"cmd\": 400, \"data\": {\"0\": {\"1\": {\"0\": 10000100, \"1\": 1}}}")
				.Replace("]", ", {\"cmd\": 1007, \"data\": {\"0\": {\"0\": {\"0\": 7, \"1\": 1002, \"2\": true, \"3\": 1, \"4\": 0}, \"1\": {\"0\": 8, \"1\": 2001, \"2\": false, \"3\": 1, \"4\": 0}}}}]");
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 2\nclick " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_HeroList\nwait 2\n"
				+ "click " + PlayRun.Right + "SV_HeroList_All(Clone)/svi00\nwait 3\nclick " + PlayRun.Right + "UIHeroInfo(Clone)/Right/Skill/Active/Skill/SkillIcon_02/SkillIcon\nwait 3\n"
				+ "click " + PlayRun.Right + "SV_BagSkillView(Clone)/svi00\nwait 1\nscreen\n"
				+ "click " + PlayRun.Right + "UIBagSkillViewInfo(Clone)/Main/Button_yes_learn\nwait 3");

			// Two items from the cmd 1007 entry against a capacity of 100.
			Assert.Contains(PlayRun.Right + "UIBagSkillView(Clone)/CountLabel/Label = 2/100\n", run.Output);
			Assert.Contains(PlayRun.Right + "UIBagSkillViewInfo(Clone)/Main/skillNameLabel = Whirlwind\n", run.Output);
			// The learn request carries card key 1 and item id 7 from the first bag row. It also
			// carries 2, the same number as the clicked SkillIcon_02 slot, with key 3.
			Assert.Contains("{\"cmd\":1004,\"key\":3,\"data\":{\"0\":1,\"1\":true,\"2\":2,\"3\":7}}", run.Requests);
		}

		[Fact]
		public void LearnAnswerReturnsToHeroInfoWithTheSkill()
		{
			var run = new PlayRun();
			// Only item 7 is listed here, so the bag holds one skill item.
			run.Replies["101"] = run.Replies["101"].Replace("\"cmd\": 400, \"data\": {\"0\": {}}", "\"cmd\": 400, \"data\": {\"0\": {\"1\": {\"0\": 10000100, \"1\": 1}}}")
				.Replace("]", ", {\"cmd\": 1007, \"data\": {\"0\": {\"0\": {\"0\": 7, \"1\": 1002, \"2\": true, \"3\": 1, \"4\": 0}}}}]");
			// Canned learn answer (cmd 1005) returned for the cmd 1004 request.
			run.Replies["1004"] = "[{\"cmd\": 1005, \"data\": {\"0\": 1, \"1\": 1002, \"2\": true, \"3\": 2, \"4\": 1, \"5\": 0}}]";
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 2\nclick " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_HeroList\nwait 2\n"
				+ "click " + PlayRun.Right + "SV_HeroList_All(Clone)/svi00\nwait 3\nclick " + PlayRun.Right + "UIHeroInfo(Clone)/Right/Skill/Active/Skill/SkillIcon_02/SkillIcon\nwait 3\n"
				+ "click " + PlayRun.Right + "SV_BagSkillView(Clone)/svi00\nwait 1\nclick " + PlayRun.Right + "UIBagSkillViewInfo(Clone)/Main/Button_yes_learn\nwait 10\nscreen");

			// The learn effects have played through: the shortcut bar is back over hero info.
			Assert.Equal("Lv.1", run.Label("UIHeroInfo(Clone)/Right/Skill/Active/Skill/SkillIcon_03/Text"));
			// After the ten-second wait the shortcut bar label shows the screen is back over hero
			// info.
			Assert.Equal("Team", run.Label("UI_ShortCut(Clone)/Anchor/Menu/Buttons/Button_3/Label"));
		}

		[Fact]
		public void BuyingSlotsWithoutTheGoldShowsTheShortage()
		{
			var run = new PlayRun();
			// Only the card is added. With no cmd 1007 entry the bag starts empty and the plus
			// sprite is the buy-slot action.
			run.Replies["101"] = run.Replies["101"].Replace("\"cmd\": 400, \"data\": {\"0\": {}}", "\"cmd\": 400, \"data\": {\"0\": {\"1\": {\"0\": 10000100, \"1\": 1}}}");
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 2\nclick " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_HeroList\nwait 2\n"
				+ "click " + PlayRun.Right + "SV_HeroList_All(Clone)/svi00\nwait 3\nclick " + PlayRun.Right + "UIHeroInfo(Clone)/Right/Skill/Active/Skill/SkillIcon_02/SkillIcon\nwait 3\n"
				+ "click " + PlayRun.Right + "UIBagSkillView(Clone)/CountLabel/Sprite (plus)\nwait 1\nscreen");

			Assert.Equal("Not enough diamonds.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			// The shortage is caught on the client: no cmd 106 purchase is sent.
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":106,"));
		}

		[Fact]
		public void TheSkillBagSellsASkillAndItLeavesTheListAfterTheAnswer()
		{
			var run = new PlayRun();
			// Bag starts with items 7 and 8, no card added since this flow opens the bag straight
			// from the training menu.
			run.Replies["101"] = run.Replies["101"].Replace("]", ", {\"cmd\": 1007, \"data\": {\"0\": {\"0\": {\"0\": 7, \"1\": 1002, \"2\": true, \"3\": 1, \"4\": 0}, \"1\": {\"0\": 8, \"1\": 2001, \"2\": false, \"3\": 1, \"4\": 0}}}}]");
			// The sell answer lists only item 8, so the count drops from 2/100 to 1/100.
			run.Replies["1008"] = "[{\"cmd\": 1007, \"data\": {\"0\": {\"0\": {\"0\": 8, \"1\": 2001, \"2\": false, \"3\": 1, \"4\": 0}}}}]";
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 2\nclick " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_SkillItem\nwait 2\nscreen\n"
				+ "click " + PlayRun.Right + "SV_BagSkillView(Clone)/svi00\nwait 1\nclick " + PlayRun.Right + "UIBagSkillViewInfo(Clone)/Main/Button_yes_sell\nwait 1\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/3btn_yes\nwait 2\nscreen");

			Assert.Contains(PlayRun.Right + "UIBagSkillView(Clone)/CountLabel/Label = 2/100\n", run.Output);
			// The sell request names item 7, the first row that was selected and confirmed through
			// the message box.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1008,") && r.EndsWith("\"data\":{\"0\":7}}"));
			Assert.Equal("1/100", run.Label("UIBagSkillView(Clone)/CountLabel/Label"));
		}
	}
}
