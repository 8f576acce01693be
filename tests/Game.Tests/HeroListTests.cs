/*
 * Checks the hero list's sorting and star filter, level-up feeding and selling, all on cards put
 * in through Heroes.With. The consts hold paths and script pieces. PickTwoFeeds opens the first
 * hero's level-up and picks the next two heroes as feed, and Feed confirms it. The default order
 * is by star, so which card is fed or sold follows from the star counts in each test's cards.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class HeroListTests
	{
		const string List = PlayRun.Right + "SV_HeroList_All(Clone)/";
		const string Sort = PlayRun.Right + "UITrain_Sort_two(Clone)/";
		/// <summary>
		/// Opens the sort and filter panel.
		/// </summary>
		const string Menu = "click " + PlayRun.Right + "UI_Btn_TrainMenu(Clone)/MenuBtn\nwait 1\n";
		const string Half = PlayRun.Right + "SV_HeroList_New(Clone)/";
		// The first hero of the list opens its level-up, where the two heroes after it are picked as feed.
		const string PickTwoFeeds = Heroes.ToList + "click " + List + "svi00\nwait 5\nclick " + PlayRun.Right + "UIHeroInfo(Clone)/Down/Button_Lvup\nwait 3\n"
			+ "click " + Half + "svi01\nclick " + Half + "svi02\nwait 1\n";
		const string Feed = "click " + PlayRun.Right + "UIEatHeroInfo(Clone)/Button_yes\nwait 1";

		// 11: 1 star Lv5, 12: 2 stars Lv3, 13: 3 stars Lv1 (locked); 14: 1 star Lv1, 15: 1 star Lv2 as feed.
		static readonly string Cards = Heroes.Card(11, 10000100, 5, 1000, 1001, 2001) + ", " + Heroes.Card(12, 10000200, 3, 300, 1002, 2002) + ", "
			+ Heroes.Card(13, 10000300, 1, 0, 1003, 2003, 1);

		[Fact]
		public void ListSortsByStarAndByLevel()
		{
			var run = Heroes.With(Cards);
			// Sorts by level and applies.
			run.Run(PlayRun.StartToHome + Heroes.ToList + "screen\n" + Menu + "click " + Sort + "Sequence/Grid/Btn3_Level\nclick " + Sort + "Btn_check\nwait 1\nscreen");

			// The text before the first "---" line is the first screen, sorted by star: 13 (3
			// stars) first and 11 (1 star) last.
			string byStar = run.Output.Substring(0, run.Output.IndexOf("---\n"));
			Assert.Contains(List + "svi00/starBG [star3]", byStar);
			Assert.Contains(List + "svi02/starBG [star1]", byStar);
			// Sorted by level, the rows read 5, 3, 1, for heroes 11, 12 and 13.
			Assert.Equal(new[] { "5", "3", "1" }, new[] { "svi00", "svi01", "svi02" }.Select(i => run.Label(i + "/levelLabel")));
		}

		[Fact]
		public void StarFilterSetToNoneListsEveryHeroAgain()
		{
			var run = Heroes.With(Cards);
			run.Run(PlayRun.StartToHome + Heroes.ToList + Menu + "click " + Sort + "Filter/Sort_star/Toggle_star1\nclick " + Sort + "Btn_check\nwait 1\nscreen\n"
				+ Menu + "click " + Sort + "Filter/Sort_star/Toggle_star_none\nclick " + Sort + "Btn_check\nwait 1\nscreen");

			string starOne = run.Output.Substring(0, run.Output.IndexOf("---\n"));
			// Only one hero has one star, so the 1-star filter leaves no second row.
			Assert.DoesNotContain(List + "svi01/levelLabel = ", starOne);
			// With no star filter the star order is back: 13, 12, 11, at levels 1, 3 and 5.
			Assert.Equal(new[] { "1", "3", "5" }, new[] { "svi00", "svi01", "svi02" }.Select(i => run.Label(i + "/levelLabel")));
		}

		[Fact]
		public void FeedingTwoHeroesShowsExpPreviewAndSends()
		{
			// Hero 12 (first by star) is fed with 14 and 15, listed after it.
			var run = Heroes.With(Heroes.Card(12, 10000200, 3, 300, 1002, 2002) + ", " + Heroes.Card(14, 10000400, 1, 0, 1004, 2004) + ", " + Heroes.Card(15, 10000100, 2, 100, 1001, 2001));
			run.Run(PlayRun.StartToHome + PickTwoFeeds + "screen\n" + Feed);

			// 14 gives 100 + 10 a level, 15 gives 100 + 20: 230 exp and 230 money on 300 of 600 to Lv4.
			Assert.Equal("2 / 20", run.Label("Eat/Chose/Label_Chose_Num"));
			Assert.Equal("[36B8D2]230[-]", run.Label("Eat/ShowMoney/ShowMoney_label"));
			// The feed request carries card 12 first and then the fed cards.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":407,") && r.Contains("\"data\":{\"0\":12,\"1\":{"));
		}

		[Fact]
		public void FeedingARareHeroBeforeAPlainOneWarnsFirst()
		{
			// Hero 13 is fed with 16 (3 stars) and then 14 (1 star), listed after it by star.
			var run = Heroes.With(Heroes.Card(13, 10000300, 3, 300, 1003, 2003) + ", " + Heroes.Card(16, 10000300, 1, 0, 1003, 2003) + ", " + Heroes.Card(14, 10000400, 1, 0, 1004, 2004));
			run.Run(PlayRun.StartToHome + PickTwoFeeds + Feed + "\nscreen");

			// Feeding the 3-star hero 16 asks first and sends no 407 yet.
			Assert.Equal("This includes a rare hero. Continue?", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":407,"));
		}

		[Fact]
		public void SellingALockedHeroIsRefused()
		{
			var run = Heroes.With(Cards);
			string sell = PlayRun.Right + "SV_HeroList_New(Clone)/";
			// By star: 13 (locked) first, then 12.
			run.Run(PlayRun.StartToHome + Heroes.ToTrain + "click " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_SellHero\nwait 3\nclick " + sell + "svi00\nwait 1\nscreen");
			// Row svi00 is the locked hero 13, so clicking it picks nothing.
			Assert.Equal("0", run.Label("Chose/Label_Chose_Num"));
			run.Run(PlayRun.StartToHome + Heroes.ToTrain + "click " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_SellHero\nwait 3\nclick " + sell + "svi01\nwait 1\nscreen");
			Assert.Equal("1", run.Label("Chose/Label_Chose_Num"));
			// Row svi01 is hero 12; picking it counts 1 and prices the sale at 100.
			Assert.Equal("100", run.Label("Price/Label_LevelUp_Num"));
		}
	}
}
