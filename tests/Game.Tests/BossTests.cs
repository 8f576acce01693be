/*
 * Plays the boss event from Home's PVP button through the boss list, the fight, summoning and the
 * AP check. It uses canned answers for the boss list (106_18), entering a fight (802), recording
 * it (804) and summoning (800). The Boss helper builds the shared player, and a test edits those
 * answers before Run where its case needs it.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class BossTests
	{
		const string Fight = PlayRun.Right + "UIBoss_Fight(Clone)/";
		/// <summary>
		/// Opens PVP, picks the war panel's boss entry, then Join, and ends with one screen so that
		/// later screens can be split off from it.
		/// </summary>
		const string Join = PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/PVPBtn\nwait 1\nclick " + PlayRun.Right
			+ "UI_WarPanel_test(Clone)/War/Grid/04_BOSS\nwait 3\nclick " + PlayRun.Right + "UIBossIndex(Clone)/Button_Join\nwait 3\nscreen\n";

		// A player with five decks (each the given one) and the given AP; Bob's boss (250 of 1000 HP) and Cid's (800), Cid's going first.
		static PlayRun Boss(int ap, string deck = "{}")
		{
			// Gives the team five deck slots that all hold the same given deck; a fight test
			// passes cards 1 and 2 while the other tests leave the decks empty.
			PlayRun run = new PlayRun().Team("{\"0\": " + deck + ", \"1\": " + deck + ", \"2\": " + deck + ", \"3\": " + deck + ", \"4\": " + deck + "}");
			// Sets AP by rewriting field 44 of the login reply; Boss(0) is the case where a fight
			// is refused for lack of energy.
			run.Replies["101"] = run.Replies["101"].Replace("\"44\": 5,", "\"44\": " + ap + ",");
			run.Replies["106_18"] = "[{\"cmd\":806,\"data\":{\"1\":{\"B1\":{\"0\":\"2002\",\"1\":\"Bob\",\"2\":1,\"3\":3,\"4\":250,\"5\":7200,\"6\":7200,\"7\":0,\"8\":2},\"B2\":{\"0\":\"2003\",\"1\":\"Cid\",\"2\":1,\"3\":4,\"4\":800,\"5\":3600,\"6\":3600,\"7\":0,\"8\":0}}}}]";
			// The enter answer names boss B2 with event 0; the fight test changes that to 2002 so
			// that a boss is created.
			run.Replies["802"] = "[{\"cmd\":803,\"data\":{\"0\":1001,\"1\":0,\"2\":\"B2\",\"3\":0}}]";
			return run;
		}

		[Fact]
		public void TheListShowsTheBossesWithTheirHPAndAFightStartsAfterTheAnswer()
		{
			PlayRun run = Boss(5).Run(Join + "click " + PlayRun.Right + "SV_BossList(Clone)/Grid/Item_bossList(Clone)\nwait 2\nscreen\nclick " + Fight + "FightBtn\nwait 0.5\nscreen");
			// Everything from the first screen marker on, so the list rows are read from the
			// captures and not from the earlier text of the run.
			string first = run.Output.Substring(run.Output.IndexOf("--- screen"));
			// Keeps, in screen order, the caller and the HP-bar labels of the list rows, reduced
			// to their values, then the first four: two rows of two values.
			string[] rows = first.Split('\n').Where(l => l.Contains("Item_bossList(Clone)/Label_whocall = ") || l.Contains("Item_bossList(Clone)/Progress Bar/Label = ")).Select(l => l.Substring(l.IndexOf(" = ") + 3)).Take(4).ToArray();
			// Cid's boss comes first at 800 of 1000, which is 80.0%, and Bob's follows at 250 of
			// 1000, which is 25.0%.
			Assert.Equal(new[] { "Called by Cid", "80.0%", "Called by Bob", "25.0%" }, rows);
			Assert.Contains(Fight + "Label_BossName = Fire Dragon", run.Output);
			// The fight request names B2, the row that was clicked first, with 0 as the second
			// field.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":802") && r.EndsWith("\"data\":{\"0\":\"B2\",\"1\":0}}"));
			Assert.Contains("dev_Panel_LoadingScreen_bar(Clone)/UI/Static/Label_desc = Loading....", run.Output);
		}

		// The enter answer names event 2002, which creates the boss (BossTable row 1) with Cid's 800 HP left: the team kills it, the
		// record request carries the 800 damage and the result shows the boss row's win money; the boss then stands at 0 HP.
		[Fact]
		public void AFightTakesTheBossHPDownAndShowsTheResult()
		{
			PlayRun run = Boss(5, "{\"0\": 1, \"1\": 2}");
			run.Replies["802"] = run.Replies["802"].Replace("\"1\":0", "\"1\":2002");
			// The record answer puts B2 at 0 HP and adds an empty cmd 811 message.
			run.Replies["804"] = "[{\"cmd\":805,\"data\":{\"0\":\"B2\",\"1\":{\"0\":\"2003\",\"1\":\"Cid\",\"2\":1,\"3\":4,\"4\":0,\"5\":3600,\"6\":3600,\"7\":0,\"8\":1}}},{\"cmd\":811,\"data\":{}}]";
			run.Run(Join + "click " + PlayRun.Right + "SV_BossList(Clone)/Grid/Item_bossList(Clone)\nwait 2\nclick " + Fight + "FightBtn\nwait 60\nscreen");
			// The damage sent is 800, all of the HP Cid's boss had left.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":804") && r.EndsWith("\"data\":{\"0\":\"B2\",\"1\":800,\"2\":1,\"3\":0}}"));
			Assert.Equal("100", run.Label("UIBOSSResult(Clone)/GetMoney/Num"));
		}

		[Fact]
		public void SummoningSendsASubzoneOfTheBossZoneAndShowsTheOwnBoss()
		{
			PlayRun run = Boss(5);
			run.Replies["800"] = "[{\"cmd\":801,\"data\":{\"0\":\"B9\",\"1\":{\"0\":\"1001\",\"1\":\"Aria\",\"2\":1,\"3\":1,\"4\":1000,\"5\":7200,\"6\":7200,\"7\":0,\"8\":0}}}]";
			run.Run(Join + "click " + Fight + "MyBossData/CallBOSS_OFF/Button_call\nwait 1\nclick " + PlayRun.Right + "UIBossChoose(Clone)/MAIN/easy\nwait 2\nscreen");
			// The request may name subzone 1001 or 1002; both are accepted, with the same other
			// fields.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":800") && (r.EndsWith("\"data\":{\"0\":1001,\"1\":1,\"2\":0}}") || r.EndsWith("\"data\":{\"0\":1002,\"1\":1,\"2\":0}}")));
			Assert.Equal("Called by Aria", run.Label("MyBossData/CallBOSS_ON/Label_whocall"));
			// The summoned boss B9 is at full HP, 1000, so the bar reads 100.0%.
			Assert.Equal("100.0%", run.Label("MyBossData/CallBOSS_ON/Progress Bar/Label"));
		}

		[Fact]
		public void AFightWithoutAPShowsTheRefillPanel()
		{
			PlayRun run = Boss(0).Run(Join + "click " + PlayRun.Right + "SV_BossList(Clone)/Grid/Item_bossList(Clone)\nwait 2\nclick " + Fight + "FightBtn\nwait 1\nscreen\nclick "
				+ PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/1btn_yes\nwait 2\nscreen");
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = Not enough energy.", run.Output);
			// With no AP the fight request 802 is never sent; confirming the message opens the
			// refill panel instead.
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":802"));
			Assert.Equal("Use", run.Label("UIAdd(Clone)/MainFrame/Item_1/Btn_use1/Label"));
		}
	}
}
