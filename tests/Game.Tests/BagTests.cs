/*
 * Checks the bag against a login reply that puts items into the player's cmd 300 item table: which
 * items are listed and counted, where the chips go, how an item without a table row is handled,
 * the sell stepper and the sale request, and the "where to get" links that are barred by level.
 * The Player helper edits the shared login reply before each run.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class BagTests
	{
		/// <summary>
		/// Opens Strength on Home, then the training menu's Bag button, waiting 2 seconds after
		/// each so that the panels finish opening.
		/// </summary>
		const string ToBag = "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 2\nclick " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_Bag\nwait 2\n";
		const string Info = PlayRun.Right + "UIBagItemInfo_all(Clone)/";

		// EP Potion x5, Iron Ore x3 (its sources: Friends, PVP), Knight Chip x4.
		static PlayRun Player(int level = 5)
		{
			var run = new PlayRun();
			// Swaps the empty item table for three stacks, then rewrites the text "\"1\": 5," into
			// the requested level; level 5 leaves the reply as it was.
			run.Replies["101"] = run.Replies["101"].Replace("\"cmd\": 300, \"data\": {\"0\": {}}", "\"cmd\": 300, \"data\": {\"0\": {\"101\": {\"0\": 5}, \"150\": {\"0\": 3}, \"351\": {\"0\": 4}}}")
				.Replace("\"1\": 5,", "\"1\": " + level + ",");
			return run;
		}

		[Fact]
		public void BagListsItemsWithCountsAndChipTabItsChips()
		{
			// Takes one screen of the bag and then switches to the chip tab through the shortcut
			// menu's Button_4.
			PlayRun run = Player().Run(PlayRun.StartToHome + ToBag + "screen\nclick " + PlayRun.Right + "UI_ShortCut(Clone)/Anchor/Menu/Buttons/Button_4\nwait 2\nscreen");
			Assert.Contains(PlayRun.Right + "SV_BagList(Clone)/svi00/Label_Num = 5\n", run.Output);
			Assert.Contains(PlayRun.Right + "SV_BagList(Clone)/svi01/Label_Num = 3\n", run.Output);
			// The main list counts two stacks, 2 / 100: the potion and the ore. The chip stack is
			// shown only on the chip tab.
			Assert.Contains(PlayRun.Right + "UIBagList(Clone)/CountLabel/Label = 2 / 100\n", run.Output);
			Assert.Equal("Chips", run.Label("UIBagList(Clone)/Title/Label_title"));
			// Label reads the chip tab here (svi00 is 4, not the bag's 5), so it reflects the
			// state after the last step, not the first screen.
			Assert.Equal("4", run.Label("SV_BagList(Clone)/svi00/Label_Num"));
			Assert.Null(run.Label("SV_BagList(Clone)/svi01/Label_Num"));
		}

		// An item the item table has no row for (999999) sorts after the known ones: the login still reaches Home and the bag
		// lists the EP Potion.
		[Fact]
		public void AnItemWithoutATableRowLeavesTheLoginAndTheBagWorking()
		{
			var run = new PlayRun();
			run.Replies["101"] = run.Replies["101"].Replace("\"cmd\": 300, \"data\": {\"0\": {}}", "\"cmd\": 300, \"data\": {\"0\": {\"101\": {\"0\": 5}, \"999999\": {\"0\": 2}}}");
			run.Run(PlayRun.StartToHome + ToBag + "screen");
			Assert.Equal("5", run.Label("SV_BagList(Clone)/svi00/Label_Num"));
			// The item without a row is neither listed nor counted, which leaves 1 / 100.
			Assert.Equal("1 / 100", run.Label("UIBagList(Clone)/CountLabel/Label"));
		}

		[Fact]
		public void SellingTwoSendsTheSaleAndTheCountFollowsTheAnswer()
		{
			PlayRun run = Player();
			// The sale answer sets item 101 to 3 and the money to 12365. The asserted labels can
			// only come from this reply, since the player's starting money is not 12365.
			run.Replies["308"] = "[{\"cmd\": 105, \"data\": {\"0\": 1, \"1\": 101, \"2\": 3}}, {\"cmd\": 104, \"data\": {\"0\": 1, \"1\": 12365, \"2\": 0}}]";
			string stepper = Info + "Sell/Amount/Button_";
			// MAX selects the whole stack of 5 and Plus cannot go past it. Three Minus clicks then
			// bring the amount to 2, which the cmd 308 request carries as "1":2.
			run.Run(PlayRun.StartToHome + ToBag + "click " + PlayRun.Right + "SV_BagList(Clone)/svi00\nwait 1\nclick " + stepper + "MAX\nclick " + stepper + "Plus\nwait 1\nscreen\n"
				+ "click " + stepper + "Minus\nclick " + stepper + "Minus\nclick " + stepper + "Minus\nwait 1\nclick " + Info + "Sell/Button_sell\nwait 2\nscreen");
			Assert.Contains(Info + "Sell/Amount/Label_Num = 5\n", run.Output);
			Assert.DoesNotContain("Label_Num = 6", run.Output);
			Assert.Contains("{\"cmd\":308,\"key\":3,\"data\":{\"0\":101,\"1\":2}}", run.Requests);
			Assert.Equal("3", run.Label("SV_BagList(Clone)/svi00/Label_Num"));
			Assert.Equal("Sold.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.Equal("12365", run.Label("UIHomeInfo(Clone)/Money/MoneyLabel"));
		}

		[Fact]
		public void WhereToGetRefusesAScreenAboveTheLevelAndSwitchesToAListedOne()
		{
			string source = "click " + PlayRun.Right + "SV_BagList(Clone)/svi01\nwait 1\nclick " + Info + "Main/1btn/Button_info\nwait 1\nclick " + PlayRun.Right + "UIBagItemInfo_From(Clone)/Main/Go_Info/";
			// At level 3, Go_Info2 is refused with a level-5 message and the bag stays open.
			// Go_Info1, which is within reach, leaves the bag for the Friends screen.
			PlayRun run = Player(3).Run(PlayRun.StartToHome + ToBag + source + "Go_Info2/Btn_Go2\nwait 1\nscreen\n" + source + "Go_Info1/Btn_Go1\nwait 3\nscreen");
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = Opens at level 5.\n", run.Output);
			Assert.Equal("Friends", run.Label("UIFriends(Clone)/Title/Label"));
			Assert.Null(run.Label("UIBagList(Clone)/CountLabel/Label"));
		}
	}
}
