using Xunit;

namespace Game.Tests
{
	public class BattleTests
	{
		const string Helper = "[{\"cmd\":256,\"data\":{\"0\":\"2002\",\"1\":{\"0\":\"Bo\",\"1\":7},\"2\":{\"0\":10000200,\"1\":5}}}]";
		const string Explore = PlayRun.Center + "UIExplore(Clone)/";
		// The enter answer of stage 101, whose one area holds no event, with the stage's reward (10 exp, 100 money, 2 of item 550).
		const string EnterWithReward = "[{\"cmd\":151,\"data\":{\"0\":101,\"1\":0,\"2\":{\"0\":0}}},{\"cmd\":156,\"data\":{\"0\":0,\"1\":10,\"2\":100,\"3\":{\"0\":550},\"4\":{\"0\":2}}}]";

		// The stage's one area holds no event (no monster wave can be described for the placeholder event prefab): the area ends
		// at once, the completion request goes out and the result shows the reward the enter answer brought.
		[Fact]
		public void A_cleared_stage_sends_the_completion_and_shows_its_reward()
		{
			var run = new PlayRun();
			run.Replies["101"] = ZoneTests.Player(30);
			run.Replies["150"] = EnterWithReward;
			run.Replies["255"] = Helper;
			run.Replies["157"] = "[{\"cmd\":158,\"data\":{\"0\":101,\"1\":1,\"2\":102}}]";
			run.Run(ZoneTests.ToStage + ZoneTests.Enter + "wait 10\nscreen");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":157,") && r.Contains("{\"0\":101,\"1\":3}"));
			Assert.Equal("10", run.Label("UIAllClearResult(Clone)/GetPlayerExp/addedExpLabel"));
			Assert.Equal("2", run.Label("UIAllClearResult(Clone)/getItem/itemSlotCenter/blank0/label"));
			Assert.Equal("100", run.Label("UIAllClearResult(Clone)/getMoney/Num"));
		}

		// With no answer to the completion, the result waits for the server: the back key, twice, neither skips the result nor
		// moves on to the damage info.
		[Fact]
		public void The_back_key_does_not_skip_a_result_the_server_has_not_allowed()
		{
			var run = new PlayRun();
			run.Replies["101"] = ZoneTests.Player(30);
			run.Replies["150"] = EnterWithReward;
			run.Replies["255"] = Helper;
			run.Run(ZoneTests.ToStage + ZoneTests.Enter + "wait 10\nkey Escape\nwait 1\nkey Escape\nwait 5\nscreen");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":157,"));
			Assert.DoesNotContain(run.Screen, l => l.Contains("UIDPSShow_new") || l.Contains("UIAllClearResult"));
		}

		// The stage's one area holds event 1101, one wave of one NPC 9000001: the team fights it, the attribute check and then
		// the completion request go out, and the result shows the completion's reward.
		[Fact]
		public void A_stage_with_one_monster_is_fought_and_won()
		{
			var run = new PlayRun();
			run.Replies["101"] = ZoneTests.Player(30);
			run.Replies["150"] = "[{\"cmd\":151,\"data\":{\"0\":101,\"1\":0,\"2\":{\"0\":1101}}},{\"cmd\":156,\"data\":{\"0\":0,\"1\":10,\"2\":100,\"3\":{\"0\":550},\"4\":{\"0\":2}}}]";
			run.Replies["255"] = Helper;
			run.Replies["1551"] = "[{\"cmd\":1551,\"data\":{\"0\":true}}]";
			run.Replies["157"] = "[{\"cmd\":158,\"data\":{\"0\":101,\"1\":1,\"2\":102}}]";
			run.Run(ZoneTests.ToStage + ZoneTests.Enter + "wait 40\nscreen");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1551,") && r.Contains("\"3\":\"1,9000001@300,30,10X\""));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":157,") && r.Contains("{\"0\":101,\"1\":3}"));
			Assert.Equal("10", run.Label("UIAllClearResult(Clone)/GetPlayerExp/addedExpLabel"));
			Assert.Equal("2", run.Label("UIAllClearResult(Clone)/getItem/itemSlotCenter/blank0/label"));
			Assert.Equal("100", run.Label("UIAllClearResult(Clone)/getMoney/Num"));
		}

		// Event 1102 is one wave of the strong NPC 9000003: the team loses; trying again (3 gold, formula row 303) sends the revival
		// command 30 and the battle goes on until lost again; Home then leaves for Home without a completion request.
		[Fact]
		public void A_lost_fight_offers_the_revival_and_home()
		{
			const string Over = PlayRun.Center + "UIGameOver(Clone)/";
			var run = new PlayRun();
			run.Replies["101"] = ZoneTests.Player(30).TrimEnd(']') + ",{\"cmd\":104,\"data\":{\"0\":6,\"1\":10,\"2\":0}}]";
			run.Replies["150"] = "[{\"cmd\":151,\"data\":{\"0\":101,\"1\":0,\"2\":{\"0\":1102}}}]";
			run.Replies["255"] = Helper;
			run.Replies["106_30"] = "[{\"cmd\":104,\"data\":{\"0\":17,\"1\":0,\"2\":0}}]";
			run.Run(ZoneTests.ToStage + ZoneTests.Enter + "wait 40\nscreen\nclick " + Over + "Button_try\nwait 0.2\nscreen\nwait 40\nscreen\nclick " + Over
				+ "Button_home\nwait 5\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains(Over + "Button_try/Label_money = 3\n", screens[1]);
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":106,") && r.Contains("\"data\":{\"0\":30,"));
			Assert.DoesNotContain("UIGameOver", screens[2]);
			Assert.Contains(Over + "Button_try/Label_money = 3\n", screens[3]);
			Assert.Equal("Explore", run.Label("UIHomeBtn(Clone)/Static/ExploreBtn/Label"));
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":157,"));
		}

		[Fact]
		public void Entering_a_stage_loads_the_battle_and_giving_up_from_the_pause_window_leaves_it()
		{
			var run = new PlayRun();
			run.Replies["101"] = ZoneTests.Player(30);
			run.Replies["255"] = Helper;
			run.Replies["150"] = "[{\"cmd\":151,\"data\":{\"0\":101,\"1\":0,\"2\":{\"0\":1001}}}]";
			run.Run(ZoneTests.ToStage + ZoneTests.Enter + "wait 10\nscreen\nclick " + Explore + "Left/PauseBtn\nwait 1\nclick " + PlayRun.Center
				+ "UIPause(Clone)/Buttons/Home/Collider\nwait 1\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/2btn_yes\nwait 5\nscreen");
			// The battle's HUD shows the stage's one area.
			Assert.Contains(Explore + "Left/PauseBtn/progressRate/Label_Limit = /1\n", run.Output);
			// Giving up (the pause window's Home) leaves the battle for Home without a completion request.
			Assert.DoesNotContain(run.Screen, l => l.Contains("UIExplore"));
			Assert.Equal("Explore", run.Label("UIHomeBtn(Clone)/Static/ExploreBtn/Label"));
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":157,"));
		}

		// Event 1101's monster wave is the event's first clip: the fight is still set up, and as the stage's one area is its
		// boss stage, the auto battle calls the friend, whose HP bar shows F.
		[Fact]
		public void A_fight_that_opens_its_event_is_set_up_and_calls_the_friend()
		{
			var run = new PlayRun();
			run.Replies["101"] = ZoneTests.Player(30);
			run.Replies["150"] = "[{\"cmd\":151,\"data\":{\"0\":101,\"1\":0,\"2\":{\"0\":1101}}}]";
			run.Replies["255"] = Helper;
			run.Run(ZoneTests.ToStage + ZoneTests.Enter + "wait 3\nscreen");
			Assert.Contains("HPBarMgr/hpBarPrefab(Clone)/numObj = F", run.Screen);
		}

		// A player at the table's last level (20, 19000 exp) clears a stage: the result keeps showing level 20.
		[Fact]
		public void A_player_at_the_last_level_keeps_that_level_in_the_result()
		{
			var run = new PlayRun();
			run.Replies["101"] = ZoneTests.Player(30).Replace("\"1\":5,\"2\":120,", "\"1\":20,\"2\":19000,");
			run.Replies["150"] = EnterWithReward;
			run.Replies["255"] = Helper;
			run.Replies["157"] = "[{\"cmd\":158,\"data\":{\"0\":101,\"1\":1,\"2\":102}}]";
			run.Run(ZoneTests.ToStage + ZoneTests.Enter + "wait 10\nscreen");
			Assert.Equal("20", run.Label("UIAllClearResult(Clone)/GetPlayerExp/levelLabel"));
		}
	}
}
