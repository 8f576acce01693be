/*
 * Opens the summon door list and checks drawing from the first door. Door sets the door list
 * answer (106) and the draw answer (550). The first test draws twice, dismissing the result screen
 * between the draws, and checks the door row, the shown card and the two identical draw requests.
 * The second test empties the free space so the draw is refused before any request.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class HeroDoorTests
	{
		const string Open = PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/CapsuleToyBtn\nwait 3\n";
		const string Draw = "click " + PlayRun.Right + "UIHerodoorList(Clone)/svi00\nwait 1\nclick " + PlayRun.Right + "UI_Herodoor_Msg(Clone)/Main/x1btn/Button_x1\nwait 1\n";

		static PlayRun Door()
		{
			var run = new PlayRun();
			// The 552 answer lists two doors, keyed 1 and 2.
			run.Replies["106"] = "[{\"cmd\":552,\"data\":{\"0\":{\"1\":{\"0\":0,\"1\":0,\"2\":0,\"3\":-1},\"2\":{\"0\":0,\"1\":0,\"2\":1,\"3\":-1}}}}]";
			// Every draw gets the same 551 answer, so both draws show the same result.
			run.Replies["550"] = "[{\"cmd\":551,\"data\":{\"0\":1,\"1\":2,\"2\":{\"0\":201},\"3\":{\"0\":1},\"4\":{},\"5\":{},\"6\":0,\"7\":0}}]";
			return run;
		}

		[Fact]
		public void DoorListAndTwoDraws()
		{
			var run = Door().Run(Open + "screen\n" + Draw + "screen\nwait 5\nscreen\nclick " + PlayRun.Right + "UI_Herodoor_Gethero(Clone)/BGSprite\nwait 2\n" + Draw + "wait 5\nscreen");
			// screens[1] is the door list dumped before the first draw.
			string first = run.Output.Split("--- screen\n")[1];
			Assert.Contains("UIHerodoorList(Clone)/svi00/Label_itemName = Coin Summon", first);
			Assert.Contains("UIHerodoorList(Clone)/svi00/price/Label_price = 100", first);
			Assert.Contains("UIHerodoor_Show(Clone)/name/Label = Guardian Card", run.Output.Split("--- screen\n")[2]);
			// Both draws send the same data, so exactly two such requests are counted.
			Assert.Equal(2, run.Requests.Count(r => r.StartsWith("{\"cmd\":550") && r.Contains("\"data\":{\"0\":1,\"1\":3,\"2\":1}")));
			Assert.Equal("1", run.Label("UI_Herodoor_Gethero(Clone)/Main/ItemView(Clone)/Label_Num"));
			Assert.DoesNotContain("Exception", run.Errors);
		}

		[Fact]
		public void FullBagShowsItsReasons()
		{
			var run = Door();
			// Sets to 0 the login value the refusal box reports as hero slots left.
			run.Replies["101"] = run.Replies["101"].Replace("\"14\": 100", "\"14\": 0");
			run.Run(Open + Draw + "screen");
			// The expected text holds a backslash and n, not a line break.
			Assert.Equal("Hero slots left: 0\\nThe bag is full.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":550"));
		}
	}
}
