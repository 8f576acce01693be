/*
 * Exercises the secret shop and the mall reached from it. ShopRun scripts a shop list with two
 * slots and a purchase reply that also updates a slot nobody bought, and the tests add or change
 * replies before Run. They check each slot's name, price and currency icon, the purchase request,
 * a reward popup that shows once and closes, the mall tabs and a buy refused for want of currency.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class SecretShopTests
	{
		const string Shop = PlayRun.Right + "UIShoppingsecret(Clone)/Grid/";
		const string Open = PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/ShopBtn\nwait 3\n";
		const string Reward = PlayRun.Right + "UIAchievementReward_1(Clone)/";

		static PlayRun ShopRun()
		{
			var run = new PlayRun();
			// The shop list reply: two slots, 0 and 1, which the first screen shows as EP Potion
			// and BP Potion.
			run.Replies["106"] = "[{\"cmd\":310,\"data\":{\"0\":{\"0\":2000000000,\"1\":50,\"2\":{\"0\":{\"0\":1,\"1\":0},\"1\":{\"0\":2,\"1\":0}}}}}]";
			// The purchase's update, then an update of another slot that no purchase asked for.
			run.Replies["311"] = "[{\"cmd\":312,\"data\":{\"0\":0,\"1\":{\"0\":1,\"1\":1}}},{\"cmd\":312,\"data\":{\"0\":1,\"1\":{\"0\":2,\"1\":0}}}]";
			return run;
		}

		[Fact]
		public void SlotsAndABuyWithItsRewardOnce()
		{
			// Opens the shop and prints, buys the first slot and confirms, prints the reward
			// popup, closes it with Button_no and prints again.
			var run = ShopRun().Run(Open + "screen\nclick " + Shop + "Item_Shoppingsecret1\nwait 1\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/2btn_yes\nwait 2\nscreen\nclick " + Reward + "Main/btn/Button_no\nwait 2\nscreen");
			string first = run.Output.Split("--- screen\n")[1];
			Assert.Contains("Item_Shoppingsecret1/Label_itemName = EP Potion", first);
			Assert.Contains("Item_Shoppingsecret1/Label_price = 500", first);
			Assert.Contains("Item_Shoppingsecret1/money/Sprite_money [gamemoney]", first);
			Assert.Contains("Item_Shoppingsecret2/Label_itemName = BP Potion", first);
			Assert.Contains("Item_Shoppingsecret2/money/Sprite_money [mall]", first);
			// Opening the shop sends this 106 request.
			Assert.Contains("{\"cmd\":106,\"key\":3,\"data\":{\"0\":40,\"1\":0}}", run.Requests);
			// The purchase names slot 0 and carries the 2000000000 value that the list reply gave.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":311,") && r.Contains("\"data\":{\"0\":0,\"1\":2000000000,\"2\":0}"));
			Assert.Contains(Reward + "Main/rewardItem0/Label_title = EP Potion", run.Output.Split("--- screen\n")[2]);
			// After the close the popup is gone from the last screen, although the second 312
			// update came in the same reply.
			Assert.DoesNotContain(run.Screen, l => l.Contains("UIAchievementReward_1(Clone)"));
			Assert.DoesNotContain("Exception", run.Errors);
		}

		[Fact]
		public void MallListedAtLoginShowsItsTabsAndBuysAnEntry()
		{
			var run = ShopRun();
			// The mall list, entries 1 and 31, which is sent both at login and in the 106_21
			// reply.
			const string Mall = "{\"cmd\":303,\"data\":{\"0\":{\"1\":{\"0\":0,\"1\":-1},\"31\":{\"0\":0,\"1\":-1}}}}";
			// Appends the mall list and a 104 entry to the login reply, inside its closing
			// bracket.
			run.Replies["101"] = run.Replies["101"].TrimEnd().TrimEnd(']') + "," + Mall + ",{\"cmd\":104,\"data\":{\"0\":6,\"1\":100,\"2\":0}}]";
			run.Replies["106_21"] = "[" + Mall + "]";
			// The buy reply updates entry 31.
			run.Replies["304"] = "[{\"cmd\":306,\"data\":{\"0\":31,\"1\":{\"0\":1,\"1\":-1}}}]";
			const string Right = PlayRun.Right, list = Right + "UIShoppingList(Clone)/Grid/";
			run.Run(Open + "click " + Right + "UIShoppingsecret(Clone)/Main/ShoppingBtn\nwait 3\nscreen\nclick " + Right + "UIShopping(Clone)/Toggle_discount\nwait 1\nclick " + list
				+ "Item_Shopping114\nwait 1\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/2btn_yes\nwait 2\nscreen");
			string normal = run.Output.Split("--- screen\n")[1];
			Assert.Contains("Label_itemName = Used to buy and train.", normal);
			// Gold Pack is not on the normal tab and shows only after the discount toggle.
			Assert.DoesNotContain("Gold Pack", normal);
			Assert.Contains(run.Screen, l => l.StartsWith(list) && l.EndsWith("Label_itemName = Gold Pack"));
			// The buy request names entry 31.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":304,") && r.Contains("\"data\":{\"0\":31,\"1\":0}"));
			Assert.Equal("EP Potion", run.Label(Reward + "Main/rewardItem0/Label_title"));
		}

		[Fact]
		public void BuyingWithoutTheCurrencyShowsTheShortage()
		{
			// Slot 2 is priced in the mall currency, and this run's player lacks it.
			var run = ShopRun().Run(Open + "click " + Shop + "Item_Shoppingsecret2\nwait 1\nscreen");
			Assert.Equal("Not enough diamonds.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			// The refused buy sends no 311 request.
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":311,"));
		}
	}
}
