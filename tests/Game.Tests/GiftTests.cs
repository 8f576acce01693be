/*
 * Drives the gift screens from Home through PlayRun scripts. Each test sets canned server replies
 * keyed by the command number of the request they answer, then runs a script of clicks, waits and
 * screen dumps. It splits the output at each "--- screen" marker, so screens[n] is the nth dump.
 * It then checks labels on the top-up list, the level gifts and the roulette, and which requests
 * went out.
 */
using Xunit;

namespace Game.Tests
{
	public class GiftTests
	{

		[Fact]
		public void PagesShowMilestonesAndLevelGifts_ClaimSendsRequest()
		{
			var run = new PlayRun();
			run.Replies["700"] = "[{\"cmd\":104,\"data\":{\"0\":13,\"1\":0,\"2\":0}}]";
			run.Replies["852"] = "[{\"cmd\":1401,\"data\":{\"0\":{},\"1\":{}}},{\"cmd\":853,\"data\":{\"0\":70,\"1\":500,\"2\":0,\"3\":0}}]";
			run.Replies["1404"] = "[{\"cmd\":1405,\"data\":{\"0\":1,\"1\":{\"0\":101},\"2\":{\"0\":2}}}]";
			run.Run(PlayRun.StartToHome +
				"click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/UICrazymoneyBtn(Clone)\nwait 1\nscreen\n" +
				"click " + PlayRun.Right + "UIGiftToggle(Clone)/Grid/LevelUp\nwait 1\nscreen\n" +
				"click " + PlayRun.Right + "UILevelPackageList(Clone)/SV/svi00\nwait 1\nscreen\n" +
				"click " + PlayRun.Right + "UILevelPackageList(Clone)/SV/svi01\nwait 1\nscreen");
			// Split leaves the text before the first dump in screens[0], so screens[1] is the
			// top-up list, [2] the level gift list, [3] the window after claiming svi00 and [4]
			// the window of svi01.
			string[] screens = run.Output.Split("--- screen\n");

			Assert.Contains("UICrazymoneyList(Clone)/Main/Label_money = 500 diamonds", screens[1]);
			Assert.Contains("SV/svi00/Label_itemName = Top up 1000", screens[1]);
			Assert.Contains("SV/svi01/Label_itemName = Top up 100", screens[1]);

			Assert.Contains("UILevelPackageList(Clone)/SV/svi00/Label_itemName = Lv 3 gift", screens[2]);
			Assert.Contains("UILevelPackageList(Clone)/SV/svi01/Label_itemName = Lv 10 gift", screens[2]);

			// Claiming the first level gift sends 1404 with point 1, and the reward window shows
			// the count of 2 that the canned 1405 reply carries.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1404,") && r.EndsWith("\"data\":{\"0\":1}}"));
			Assert.Contains("rewardItem0/Label_Number = x2", screens[3]);
			// A gift above the player's level shows what it holds under its own title.
			Assert.Contains("UI_ShoppingHehp(Clone)/Main/Label_title = Lv 10 gift", screens[4]);
		}

		[Fact]
		public void LevelGiftBuyAsksFirstThenSendsThePurchase()
		{
			var run = new PlayRun();
			// 100 diamonds; the Lv 3 gift (point 1) is claimed, not bought.
			run.Replies["700"] = "[{\"cmd\":104,\"data\":{\"0\":13,\"1\":0,\"2\":0}},{\"cmd\":104,\"data\":{\"0\":6,\"1\":100,\"2\":0}}]";
			run.Replies["852"] = "[{\"cmd\":1401,\"data\":{\"0\":{\"1\":1},\"1\":{}}},{\"cmd\":853,\"data\":{\"0\":70,\"1\":500,\"2\":0,\"3\":0}}]";
			run.Replies["1406"] = "[{\"cmd\":1407,\"data\":{\"0\":1,\"1\":{\"0\":101},\"2\":{\"0\":3}}}]";
			run.Run(PlayRun.StartToHome +
				"click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/UICrazymoneyBtn(Clone)\nwait 1\nclick " + PlayRun.Right + "UIGiftToggle(Clone)/Grid/LevelUp\nwait 1\n" +
				"click " + PlayRun.Right + "UILevelPackageList(Clone)/SV/svi00/BuyBtn\nwait 1\nscreen\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/2btn_yes\nwait 2\nscreen");
			// screens[1] is taken right after BuyBtn and shows the confirmation; screens[2]
			// follows the yes button.
			string[] screens = run.Output.Split("--- screen\n");

			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/2btn/Button_yes/Label = OK", screens[1]);
			// Assert.Single shows the purchase goes out once, so BuyBtn alone only asks and sends
			// nothing.
			Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":1406,") && r.EndsWith("\"data\":{\"0\":1}}"));
			// The 3 comes from the canned 1407 reply, which differs from the claim's 2, so the
			// reward shown is the purchase's own.
			Assert.Contains("rewardItem0/Label_Number = x3", screens[2]);
		}

		[Fact]
		public void RouletteSpinShowsItemAndSpinsLeft_NoneLeftIsRefused()
		{
			var run = new PlayRun();
			run.Replies["700"] = "[{\"cmd\":104,\"data\":{\"0\":13,\"1\":0,\"2\":0}}]";
			run.Replies["852"] = "[{\"cmd\":853,\"data\":{\"0\":70,\"1\":0,\"2\":0,\"3\":0}}]";
			run.Replies["1803"] = "[{\"cmd\":850,\"data\":{\"0\":1,\"1\":{\"90\":{}}}},{\"cmd\":1804,\"data\":{\"0\":5000,\"1\":1,\"2\":300}}]";
			run.Replies["1801"] = "[{\"cmd\":1802,\"data\":{\"0\":true,\"1\":false,\"2\":1,\"3\":30,\"4\":0}}]";
			// wheel is the roulette's main panel and packages is the package picker that
			// Button_Chose opens.
			string wheel = PlayRun.Right + "LuckyRotaryTable(Clone)/main/", packages = PlayRun.Right + "SV_LuckyRotaryTable(Clone)/";
			run.Run(PlayRun.StartToHome +
				"click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/UICrazymoneyBtn(Clone)\nwait 1\n" +
				"click " + PlayRun.Right + "UIGiftToggle(Clone)/Grid/LuckyRotaryTable\nwait 1\nclick " + wheel + "Button_Chose\nwait 1\n" +
				"click " + packages + "SV/svi00\nclick " + packages + "Main/Button_Chose\nwait 1\nscreen\n" +
				"click " + wheel + "Button_Start\nwait 15\nscreen\nclick " + wheel + "Button_Start\nwait 1\nscreen");
			string[] screens = run.Output.Split("--- screen\n");

			// The spin count and the item count are read before any spin, from the replies to 1803
			// and 852.
			Assert.Contains("main/Label_User = Spins left: 1", screens[1]);
			Assert.Contains("Grid_Item/Item_BagView_11/Label_Num = x110", screens[1]);
			Assert.Contains("rewardItem0/Label_Number = x30", screens[2]);
			Assert.Contains("main/Label_User = Spins left: 0", screens[2]);
			// Exactly one 1801 spin request goes out: the second Button_Start press, with no spins
			// left, asks the server nothing and only shows the refusal below.
			Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":1801,") && r.EndsWith("\"data\":{\"0\":60}}"));
			Assert.Equal("No spins left.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}
	}
}
