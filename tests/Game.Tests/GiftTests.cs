using Xunit;

namespace Game.Tests
{
	public class GiftTests
	{
		const string Right = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Right/";

		[Fact]
		public void PagesShowMilestonesAndLevelGifts_ClaimSendsRequest()
		{
			var run = new PlayRun();
			run.Replies["700"] = "[{\"cmd\":104,\"data\":{\"0\":13,\"1\":0,\"2\":0}}]";
			run.Replies["852"] = "[{\"cmd\":1401,\"data\":{\"0\":{},\"1\":{}}},{\"cmd\":853,\"data\":{\"0\":70,\"1\":500,\"2\":0,\"3\":0}}]";
			run.Replies["1404"] = "[{\"cmd\":1405,\"data\":{\"0\":1,\"1\":{\"0\":101},\"2\":{\"0\":2}}}]";
			run.Run(PlayRun.StartToHome +
				"click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/UICrazymoneyBtn(Clone)\nwait 1\nscreen\n" +
				"click " + Right + "UIGiftToggle(Clone)/Grid/LevelUp\nwait 1\nscreen\n" +
				"click " + Right + "UILevelPackageList(Clone)/SV/svi00\nwait 1\nscreen");
			string[] screens = run.Output.Split("--- screen\n");

			Assert.Contains("UICrazymoneyList(Clone)/Main/Label_money = Topped up: 500", screens[1]);
			Assert.Contains("SV/svi00/Label_itemName = Top up 1000", screens[1]);
			Assert.Contains("SV/svi01/Label_itemName = Top up 100", screens[1]);

			Assert.Contains("UILevelPackageList(Clone)/SV/svi00/Label_itemName = Lv 3 gift", screens[2]);
			Assert.Contains("UILevelPackageList(Clone)/SV/svi01/Label_itemName = Lv 10 gift", screens[2]);

			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1404,") && r.EndsWith("\"data\":{\"0\":1}}"));
			Assert.Contains("rewardItem0/Label_Number = x2", screens[3]);
		}
	}
}
