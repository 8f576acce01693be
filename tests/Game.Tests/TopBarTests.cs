/*
 * Tests the top bar's refill and buy buttons. Player patches the login data so item 522 is held
 * twice. Its cmd 700 reply sets shop money to 50 through a cmd 104 entry. In the replies the cmd
 * 104 kind 6 is shown as shop money, kind 2 as EP and kind 1 as money. Start closes the
 * announcement window so the bar can be clicked. Screens are cut from the output on the screen
 * marker, index 1 being the first dump.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class TopBarTests
	{
		const string Ui = PlayRun.Right;
		const string Bar = Ui + "UIHomeInfo(Clone)/";
		/// <summary>
		/// The announcement window has to be closed before the top bar can be clicked.
		/// </summary>
		const string Start = PlayRun.StartToHome + "click " + PlayRun.Center + "UIAnnounce(Clone)/MainFrame/CloseBtn\nwait 1\n";

		static PlayRun Player()
		{
			var run = new PlayRun();
			// Item 522 count 2 is what the refill window offers to use.
			run.Replies["101"] = run.Replies["101"].Replace("{\"cmd\": 300, \"data\": {\"0\": {}}}", "{\"cmd\": 300, \"data\": {\"0\": {\"522\": {\"0\": 2}}}}");
			run.Replies["700"] = "[{\"cmd\": 104, \"data\": {\"0\": 6, \"1\": 50, \"2\": 0}}]";
			return run;
		}

		[Fact]
		public void RefillAndAddMoneyUpdateTheTopBar()
		{
			var run = Player();
			// Using item 522 sends cmd 301. The reply sets EP to 40 and updates the item and the
			// player.
			run.Replies["301"] = "[{\"cmd\": 104, \"data\": {\"0\": 2, \"1\": 40, \"2\": 0}}, {\"cmd\": 105, \"data\": {\"0\": 1, \"1\": 522, \"2\": 1}},"
				+ "{\"cmd\": 103, \"data\": {\"0\": \"1001\", \"1\": {\"1\": 6, \"2\": 1500, \"4\": 40, \"6\": 10, \"10\": 62, \"11\": 20, \"16\": 100}}}]";
			// Reply to the cmd 106 request whose data starts with 42. Its cmd 104 kind 1 sets
			// money to 12845.
			run.Replies["106_42"] = "[{\"cmd\": 115, \"data\": {\"0\": 500, \"1\": 2, \"2\": 1}}, {\"cmd\": 104, \"data\": {\"0\": 1, \"1\": 12845, \"2\": 0}}]";
			run.Run(Start + "screen\nclick " + Bar + "EP/EP_Plus\nwait 1\nclick " + Ui + "UIAdd(Clone)/MainFrame/Item_1/Btn_use1\nwait 2\nscreen\n"
				+ "click " + Ui + "UIAdd(Clone)/MainFrame/Btn_cancel\nwait 1\nclick " + Bar + "Money/Money_Plus\nwait 1\n"
				+ "click " + Ui + "UIAddmoney(Clone)/Main/Btn_Change\nwait 3\nscreen");
			// screens[1] is the bar before any click, screens[2] after using the item.
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains("Money/MoneyLabel = 12345\n", screens[1]);
			Assert.Contains("ShopMoney/ShopMoneyLabel = 50\n", screens[1]);
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":301,") && r.Contains("{\"0\":522,\"1\":1}"));
			Assert.Contains("EP/EPLabel = 40\n", screens[2]);
			Assert.Contains("UIAdd(Clone)/MainFrame/Item_1/Label = x1\n", screens[2]);
			Assert.Contains("UITeamLevelUp(Clone)/Get/title0/num = +2\n", screens[2]);
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":106,") && r.Contains("{\"0\":42,\"1\":0}"));
			Assert.Equal("12845", run.Label("Money/MoneyLabel"));
			// Reads the gem cost shown on the exchange button after the money exchange.
			Assert.Equal("x 10", run.Label("Btn_Change/Label_gem/Label"));
		}

		[Fact]
		public void GoldPurchaseIsRefusedUnpaid()
		{
			var run = Player();
			// Shop list with one 100-diamond item, priced "0.99".
			run.Replies["8"] = "[{\"cmd\": 9, \"data\": {\"status\": 0, \"goods\": {\"0\": {\"id\": 1, \"amount\": 100, \"icon\": \"gold1\", \"productId\": \"gold100\", \"itemId\": 2, \"itemAmount\": 100, \"itemParam1\": 0, \"itemParam2\": 0, \"price\": \"0.99\"}}}}]";
			// Reply to the cmd 12 action 1 order request, giving order id "o1".
			run.Replies["12_1"] = "[{\"cmd\": 13, \"data\": {\"status\": 0, \"action\": 1, \"productId\": \"gold100\", \"ujOrderId\": \"o1\"}}]";
			// The server refuses the unpaid order's update: the shop shows its billing error once and buys no more.
			run.Replies["12_3"] = "[{\"cmd\": 13, \"data\": {\"status\": 5, \"action\": 3}}]";
			run.Run(Start + "click " + Bar + "ShopMoney/ShopMoney_Plus\nwait 2\nscreen\nclick " + Ui + "UIBuyGold(Clone)/MainFrame_Android/Item_1\nwait 3\nscreen");
			Assert.Contains("MainFrame_Android/Item_1/Label = 100 Diamonds\n", run.Output.Split("--- screen\n")[1]);
			// Exactly one order is created for item id 1.
			Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":12,") && r.Contains("\"action\":1") && r.Contains("\"itemId\":1"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":12,") && r.Contains("\"action\":3,\"statusMsg\":\"unpaid\""));
			// No action 2 request is sent after the refusal.
			Assert.DoesNotContain(run.Requests, r => r.Contains("\"action\":2"));
			// Shop money stays at 50, the value set by cmd 700.
			Assert.Equal("50", run.Label("ShopMoney/ShopMoneyLabel"));
			Assert.Equal("billing error:5", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}
	}
}
