/*
 * Drives the game through the legend card screens on scripted server replies and checks what the
 * screens print and which requests go out. Each test changes its replies before Run, because Run
 * writes them out when it starts. The output is then split on the screen marker, so screens[1] is
 * the first printed screen and screens[0] is whatever came before it.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class LegendCardTests
	{
		const string Main = PlayRun.Center + "UIHeroExchange_MAIN(Clone)/";
		const string Choose = PlayRun.Right + "UIHeroExchange_CHOOSE(Clone)/";
		const string Open = PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 2\n"
			+ "click " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_LegendCard\nwait 2\n";

		[Fact]
		public void SlotsTiersSacrificeAndAnUnreachedTier()
		{
			var run = new PlayRun();
			// One hero of the card the first two slots ask for; slot 1 holds one of its two already.
			run.Replies["101"] = run.Replies["101"].Replace("{\"cmd\": 400, \"data\": {\"0\": {}}}", "{\"cmd\": 400, \"data\": {\"0\": {\"501\": {\"0\": 10000100, \"1\": 5}}}}");
			run.Replies["1851"] = "[{\"cmd\":1852,\"data\":{\"0\":{\"1\":{\"cooldown\":0,\"data\":{\"1\":1},\"reward\":{}}}}}]";
			run.Replies["1853"] = "[{\"cmd\":1854,\"data\":{\"0\":1,\"1\":0,\"2\":1}}]";
			// Opens the screen and prints it, taps the get button of the tier and prints the
			// refusal, closes it, then fills slot 1 with the first hero of the list and confirms
			// before the last print.
			run.Run(Open + "screen\nclick " + Main + "Gift/4Class/GetBtn\nwait 1\nscreen\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/1btn_yes\nwait 1\n"
				+ "click " + Main + "Material/4Class/Item_1/On\nwait 1\nclick " + Choose + "SV/svi00\nwait 1\nclick " + Choose + "Main/CheckBtn\nwait 1\n"
				+ "click " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/2btn_yes\nwait 2\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains("Material/4Class/Item_1/On/Label_Num = 0/1", screens[1]);
			Assert.Contains("Material/4Class/Item_2/On/Label_Num = 1/2", screens[1]);
			Assert.Contains("Gift/4Class/Reward/Label = x1", screens[1]);
			// The tier is refused on the client: its message shows, and the next assertion checks
			// that no 1855 request goes out.
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = Not enough heroes sacrificed yet.", screens[2]);
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":1855,"));
			// The sacrifice names hero uid 501, the key under which the login reply's card entry
			// was added.
			Assert.Contains("{\"cmd\":1853,\"key\":4,\"data\":{\"0\":1,\"1\":0,\"2\":{\"0\":501}}}", run.Requests);
			// After the 1854 answer, slot 1 reads 1/1 where the first screen showed 0/1.
			Assert.Equal("1/1", run.Label("Material/4Class/Item_1/On/Label_Num"));
		}

		[Fact]
		public void TheGoalOpensTheExchangeForTheLegendHero()
		{
			var run = new PlayRun();
			// An empty data map in the reply, so no slot holds anything, yet the goal tap still
			// opens the exchange.
			run.Replies["1851"] = "[{\"cmd\":1852,\"data\":{\"0\":{\"1\":{\"cooldown\":0,\"data\":{},\"reward\":{}}}}}]";
			run.Run(Open + "click " + Main + "Goal/Item_BagView\nwait 1\nscreen");
			const string Exchange = "UIHeroExchange_Money(Clone)/";
			Assert.Equal("Exchange for Cleric", run.Label(Exchange + "title/Label"));
			Assert.Equal("Lv.1 x1", run.Label(Exchange + "Sprite_bg_1/Label_1"));
			Assert.Equal("x1000", run.Label(Exchange + "Button_Money/Label"));
			Assert.Equal("x100", run.Label(Exchange + "Button_ShopMoney/Label"));
			// Errors also carries the request log, so this checks the whole stderr text for
			// exceptions.
			Assert.DoesNotContain("Exception", run.Errors);
		}
	}
}
