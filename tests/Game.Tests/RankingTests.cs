/*
 * Tests the boss ranking reached from Home through the challenge panel. Each test widens the login
 * reply's deck list to five empty decks and scripts the ranking answer. Some also script the
 * player detail answer. The tests then read the rank list, my rank, the tier reward and the player
 * info panel from printed screens and the request log.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class RankingTests
	{

		[Fact]
		public void TheBossRankingShowsItsEntriesInRankOrderWithMyRankAndTierReward()
		{
			PlayRun run = new PlayRun();
			// The deck list entry of the login reply goes from none to five empty decks, keys 0 to
			// 4.
			run.Replies["101"] = run.Replies["101"].Replace("{\"cmd\": 450, \"data\": {\"0\": {}}}", "{\"cmd\": 450, \"data\": {\"0\": {\"0\": {}, \"1\": {}, \"2\": {}, \"3\": {}, \"4\": {}}}}");
			// Entries are keyed a, b, c in the reverse of their rank field, so the list must order
			// them by rank and not by key: Dan rank 1 with 300, Aria rank 2 with 120, Eve rank 3
			// with 90; my own rank comes back as 2.
			run.Replies["950"] = "[{\"cmd\":951,\"data\":{\"0\":5,\"1\":120,\"2\":2,\"3\":{\"a\":{\"0\":\"Eve\",\"1\":7,\"2\":1,\"3\":3,\"4\":10000300,\"5\":90,\"6\":\"3002\"},\"b\":{\"0\":\"Aria\",\"1\":5,\"2\":1,\"3\":2,\"4\":10000200,\"5\":120,\"6\":\"1001\"},\"c\":{\"0\":\"Dan\",\"1\":9,\"2\":1,\"3\":1,\"4\":10000100,\"5\":300,\"6\":\"3001\"}},\"4\":0}}]";
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/PVPBtn\nwait 1\nclick " + PlayRun.Right
				+ "UI_WarPanel_test(Clone)/War/Grid/04_BOSS\nwait 3\nclick " + PlayRun.Right + "UIBossIndex(Clone)/Button_Rank\nwait 3\nclick " + PlayRun.Right + "UIRank(Clone)/Child/Reward/Texture\nwait 1\nscreen");
			// The first ranking request must end with this data; the 5 matches the first field of
			// the scripted answer.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":950") && r.EndsWith("\"data\":{\"0\":5,\"1\":0,\"2\":0}}"));
			// Keeps only the name and point labels of the list rows, in screen order, and cuts
			// each to the text after " = ".
			string[] rows = run.Screen.Where(l => l.StartsWith(PlayRun.Right + "UIRankList(Clone)/Grid/") && (l.Contains("/Label_Name = ") || l.Contains("/Label_point = "))).Select(l => l.Substring(l.IndexOf(" = ") + 3)).ToArray();
			Assert.Equal(new[] { "Dan", "300 pts", "Aria", "120 pts", "Eve", "90 pts" }, rows);
			Assert.Equal("Rank 2", run.Label("UIRank(Clone)/Child/Name/Label_Rank"));
			// For my rank 2 the tier reward shown covers ranks 2 to 3.
			Assert.Equal("No.2-No.3", run.Label("UIRank(Clone)/Child/Reward/nextPointLabel"));
			// The tap on the reward texture opens the item help for the reward, five BP Potions.
			Assert.Equal("BP Potion", run.Label("UI_ShoppingHehp(Clone)/Main/Label_title"));
			Assert.Equal("x5", run.Label("UI_ShoppingHehp(Clone)/Main/Item_icon0/Label_count"));
		}

		[Fact]
		public void TappingAPlayerShowsTheirDecksFromTheAnswer()
		{
			PlayRun run = new PlayRun();
			run.Replies["101"] = run.Replies["101"].Replace("{\"cmd\": 450, \"data\": {\"0\": {}}}", "{\"cmd\": 450, \"data\": {\"0\": {\"0\": {}, \"1\": {}, \"2\": {}, \"3\": {}, \"4\": {}}}}");
			run.Replies["950"] = "[{\"cmd\":951,\"data\":{\"0\":5,\"1\":0,\"2\":0,\"3\":{\"c\":{\"0\":\"Dan\",\"1\":9,\"2\":1,\"3\":1,\"4\":10000100,\"5\":300,\"6\":\"3001\"}},\"4\":0}}]";
			// Dan's first deck holds two cards at levels 12 and 3, and the other four decks are
			// empty.
			run.Replies["954"] = "[{\"cmd\":955,\"data\":{\"0\":5,\"1\":\"3001\",\"2\":\"Dan\",\"3\":9,\"4\":[[{\"0\":10000100,\"1\":12},{\"0\":10000200,\"1\":3}],[],[],[],[]]}}]";
			string info = PlayRun.Right + "UIRank(Clone)/PlayerInfo/";
			// Taps Dan's row and prints, steps right and prints, steps back left, then taps the
			// second card of the first deck and prints.
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/PVPBtn\nwait 1\nclick " + PlayRun.Right
				+ "UI_WarPanel_test(Clone)/War/Grid/04_BOSS\nwait 3\nclick " + PlayRun.Right + "UIBossIndex(Clone)/Button_Rank\nwait 3\nclick " + PlayRun.Right + "UIRankList(Clone)/Grid/Item_RankList111\nwait 2\nscreen\n"
				+ "click " + info + "Button_Right\nwait 1\nscreen\nclick " + info + "Button_Left\nwait 1\nclick " + info + "HeroView2\nwait 2\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			// The detail request carries Dan's id "3001", taken from his row in the ranking
			// answer.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":954") && r.EndsWith("\"data\":{\"0\":5,\"1\":\"3001\",\"2\":0,\"3\":0}}"));
			Assert.Contains("UIRank(Clone)/PlayerInfo/Label/Name = Dan\n", screens[1]);
			Assert.Contains("UIRank(Clone)/PlayerInfo/HeroView1/levelLabel = 12\n", screens[1]);
			Assert.Contains("UIRank(Clone)/PlayerInfo/HeroView2/levelLabel = 3\n", screens[1]);
			Assert.Contains("UIRank(Clone)/PlayerInfo/Label_Team = Team 2\n", screens[2]);
			// The second deck is empty, so that screen has no level labels at all.
			Assert.DoesNotContain("levelLabel", screens[2]);
			Assert.DoesNotContain("Exception", run.Errors);
			// The tap on HeroView2 opens the level 3 card, so the left step came back to the first
			// deck.
			Assert.Equal("3", run.Label("UIHeroViewInfoPress(Clone)/Main/Item_HeroView/levelLabel"));
		}

		[Fact]
		public void APlayerOpenedAfterClosingAnotherDeckStartsAtTheFirstDeck()
		{
			PlayRun run = new PlayRun();
			run.Replies["101"] = run.Replies["101"].Replace("{\"cmd\": 450, \"data\": {\"0\": {}}}", "{\"cmd\": 450, \"data\": {\"0\": {\"0\": {}, \"1\": {}, \"2\": {}, \"3\": {}, \"4\": {}}}}");
			run.Replies["950"] = "[{\"cmd\":951,\"data\":{\"0\":5,\"1\":0,\"2\":0,\"3\":{\"c\":{\"0\":\"Dan\",\"1\":9,\"2\":1,\"3\":1,\"4\":10000100,\"5\":300,\"6\":\"3001\"}},\"4\":0}}]";
			run.Replies["954"] = "[{\"cmd\":955,\"data\":{\"0\":5,\"1\":\"3001\",\"2\":\"Dan\",\"3\":9,\"4\":[[{\"0\":10000100,\"1\":12}],[],[],[],[]]}}]";
			string info = PlayRun.Right + "UIRank(Clone)/PlayerInfo/", dan = "click " + PlayRun.Right + "UIRankList(Clone)/Grid/Item_RankList111\nwait 2\n";
			// Steps right three times, closes the panel, reopens Dan and steps right once, all
			// without a screen in between.
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/PVPBtn\nwait 1\nclick " + PlayRun.Right
				+ "UI_WarPanel_test(Clone)/War/Grid/04_BOSS\nwait 3\nclick " + PlayRun.Right + "UIBossIndex(Clone)/Button_Rank\nwait 3\n" + dan
				+ "click " + info + "Button_Right\nclick " + info + "Button_Right\nclick " + info + "Button_Right\nclick " + info + "Sprite (Information2)\nwait 1\n" + dan
				+ "click " + info + "Button_Right\nwait 1\nscreen");
			// One step after reopening reads Team 2, so the deck index starts again from the first
			// deck.
			Assert.Equal("Team 2", run.Label("UIRank(Clone)/PlayerInfo/Label_Team"));
		}
	}
}
