using Xunit;

namespace Game.Tests
{
	public class OpeningTests
	{
		const string Opening = PlayRun.Right + "UIOpening(Clone)/Sprite";
		const string Save = "{\"cmd\":113,\"key\":2,\"data\":{\"0\":1}}";

		// A new account: no tutorial section done yet.
		static PlayRun NewAccount()
		{
			var run = new PlayRun();
			run.Replies["101"] = run.Replies["101"].Replace("\"27\": 4194303, \"28\": 4194303", "\"27\": 0, \"28\": 0");
			return run;
		}

		// The opening comes instead of Home; a tap on it ends it: the opening section is saved and the first chapter starts.
		[Fact]
		public void A_new_account_gets_the_opening_and_a_tap_skips_it()
		{
			PlayRun run = NewAccount().Run(PlayRun.StartToHome + "screen\nclick " + Opening + "\nwait 2");
			Assert.DoesNotContain("no object at", run.Errors);
			Assert.Contains("UICamera/Text01/scale/seqLabel01 = Long ago, the kingdom lived in peace.\n", run.Output);
			Assert.DoesNotContain("UIHomeBtn", run.Output);
			Assert.Contains(Save, run.Requests);
		}

		// Untouched, the opening ends by itself after its 50 seconds, and not before.
		[Fact]
		public void The_opening_ends_by_itself_after_its_timer()
		{
			PlayRun run = NewAccount().Run(PlayRun.StartToHome + "wait 40");
			Assert.DoesNotContain(Save, run.Requests);
			run = NewAccount().Run(PlayRun.StartToHome + "wait 50\nscreen");
			Assert.Contains(Save, run.Requests);
			Assert.DoesNotContain("UIHomeBtn", run.Output);
		}

		// After the opening the first chapter runs its tutorial: the welcome dialog, the kill lesson taken by a drag from the
		// hero to the monster, the chest that opens, the farewell dialog; then it is won and its section (2) is saved.
		[Fact]
		public void The_first_chapter_is_won_by_a_drag_from_the_hero_to_the_monster()
		{
			const string Dialog = PlayRun.Center + "UITutorial(Clone)/Dialog";
			PlayRun run = NewAccount().Run(PlayRun.StartToHome + "click " + Opening + "\nwait 8\nclick " + Dialog + "\nwait 3\n"
				+ "drag players/10000700 NPCs/cha\nwait 20\nscreen\nclick " + Dialog + "\nwait 8\nscreen");
			Assert.Contains("Dialog/textWriter/mLabel = Well done! The road ahead is open.", run.Output);
			Assert.Contains("{\"cmd\":113,\"key\":3,\"data\":{\"0\":2}}", run.Requests);
			Assert.Contains(run.Screen, l => l.Contains("UIAllClearResult(Clone)/"));
		}

		// Opening and first chapter done: at Home the next section's script shows its dialog; a tap turns its page,
		// the next tap ends the step and the section (bit 4) is saved.
		[Fact]
		public void At_home_the_first_tutorial_dialog_is_tapped_through_and_saved()
		{
			const string Dialog = PlayRun.Center + "UITutorial(Clone)/Dialog";
			var run = new PlayRun();
			run.Replies["101"] = run.Replies["101"].Replace("\"27\": 4194303", "\"27\": 3");
			run.Run(PlayRun.StartToHome + "wait 1\nscreen\nclick " + Dialog + "\nwait 1\nscreen\nclick " + Dialog + "\nwait 1");
			Assert.Contains("Dialog/textWriter/mLabel = Welcome home, commander!", run.Output);
			Assert.Equal("Every team needs a name. Give yours one.", run.Label("Dialog/textWriter/mLabel"));
			Assert.Contains("{\"cmd\":113,\"key\":3,\"data\":{\"0\":4}}", run.Requests);
		}
	}
}
