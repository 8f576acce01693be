/*
 * Tests the shortcut bar, the challenge panel and going back from screens opened at Home. Every
 * script reaches Home and closes the announcement first. The tests then read printed screens,
 * labels and requests. Some first edit the login reply to change the level, the time fields or the
 * player's cards.
 */
using Xunit;

namespace Game.Tests
{
	public class ShortcutTests
	{
		const string Ui = "_GameEntry/2dGUIRoot/2dGUI_Camera/";
		const string Home = PlayRun.Bottom + "UIHomeBtn(Clone)/Static/";
		const string Bar = PlayRun.Right + "UI_ShortCut(Clone)/Anchor/Menu/Buttons/";
		const string War = PlayRun.Right + "UI_WarPanel_test(Clone)/War/Grid/";
		const string Back = Ui + "2dGUI_Anchor-TopLeft/UI_Btn_return(Clone)/Btn_return";
		/// <summary>
		/// The path to Home, ending with the announcement closed.
		/// </summary>
		const string Start = PlayRun.StartToHome + "click " + PlayRun.Center + "UIAnnounce(Clone)/MainFrame/CloseBtn\nwait 1\n";

		[Fact]
		public void BarAndChallengePanelSwitchAndBackReturns()
		{
			// Opens PVP through the challenge panel, then moves by bar buttons 5, 4 and the bar's
			// return, then opens the capsule screen and takes the top left back button, printing
			// after each step.
			var run = new PlayRun().Run(Start + "click " + Home + "PVPBtn\nwait 1\nclick " + War + "01_PVP\nwait 4\nscreen\n"
				+ "click " + Bar + "Button_5\nwait 4\nscreen\nclick " + Bar + "Button_4\nwait 4\nscreen\nclick " + Bar + "Btn_return\nwait 4\nscreen\n"
				+ "click " + Home + "CapsuleToyBtn\nwait 4\nclick " + Back + "\nwait 4\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains("UIPVP_Index(Clone)/Title/Label = PVP Challenge", screens[1]);
			Assert.Contains("UI_ShortCut(Clone)/Anchor/Menu/Buttons/Button_2/Label = Challenge", screens[1]);
			Assert.Contains("UIHerodoor(Clone)/Title/Label_title = Hero Door", screens[2]);
			Assert.Contains("UIBagList(Clone)/Title/Label_title = Chips", screens[3]);
			Assert.Contains("UIDailyQuestBtn(Clone)", screens[4]);
			// Both the bar's return and the back button end at Home, where the daily quest button
			// shows.
			Assert.Contains("UIDailyQuestBtn(Clone)", screens[5]);
			Assert.DoesNotContain("UIHerodoor(Clone)", screens[5]);
		}

		// The device's back key (Escape) on a screen opened from Home goes back as the on-screen back button does.
		[Fact]
		public void BackKeyReturnsFromAScreenOpenedFromHome()
		{
			var run = new PlayRun().Run(Start + "click " + Home + "PVPBtn\nwait 1\nclick " + War + "01_PVP\nwait 4\nkey Escape\nwait 4\nscreen");
			Assert.DoesNotContain(run.Screen, l => l.Contains("UIPVP_Index(Clone)"));
			Assert.Equal("Challenge", run.Label("UIHomeBtn(Clone)/Static/PVPBtn/Label"));
		}

		// Back 1,000 s after the last AP point (one comes each 300 s), the player has the three points that came due meanwhile.
		[Fact]
		public void ApThatCameDueWhileAwayShowsOnThePanel()
		{
			var run = new PlayRun();
			// Puts a 104 entry ahead of the 102 entry and adds field 45 after field 44 (5):
			// 1700000000 minus 1699999000 is 1000 s, and 1000 / 300 rounds down to 3, so 5 + 3
			// gives 8.
			run.Replies["101"] = run.Replies["101"].Replace("[{\"cmd\": 102,", "[{\"cmd\": 104, \"data\": {\"0\": 29, \"1\": 1700000000, \"2\": 0}}, {\"cmd\": 102,")
				.Replace("\"44\": 5,", "\"44\": 5, \"45\": 1699999000,");
			run.Run(Start + "click " + Home + "PVPBtn\nwait 5\nscreen");
			Assert.Equal("8", run.Label("04_BOSS/Showenergy/Label"));
		}

		[Fact]
		public void LockedEntryStaysOnHomeWithItsMessage()
		{
			var run = new PlayRun();
			// Lowers the two login fields from 5 and 1200 to 3 and 320, below the Lv.5 that PVP
			// needs.
			run.Replies["101"] = run.Replies["101"].Replace("\"1\": 5, \"2\": 1200,", "\"1\": 3, \"2\": 320,");
			run.Run(Start + "click " + Home + "PVPBtn\nwait 1\nclick " + War + "01_PVP\nwait 4\nscreen");
			Assert.Equal("Opens at Lv.5", run.Label("01_PVP/close/Label_close"));
			// The PVP screen never opens, and Home's daily quest button is still shown.
			Assert.Null(run.Label("UIPVP_Index(Clone)/Title/Label"));
			Assert.NotNull(run.Label("UIDailyQuestBtn(Clone)/Static/DailyQuest/Label"));
		}

		[Fact]
		public void BarTeamOpensTheEditorAndBackSavesTheChosenDeck()
		{
			// Two cards at levels 3 and 5, uid 11 in deck 0 and uid 12 in deck 1.
			var run = Heroes.With(Heroes.Card(11, 10000100, 3, 300, 1001, 2001) + ", " + Heroes.Card(12, 10000200, 5, 1000, 1002, 2002),
				"\"0\": {\"0\": 11, \"1\": 0, \"2\": 0, \"3\": 0}, \"1\": {\"0\": 12, \"1\": 0, \"2\": 0, \"3\": 0}");
			run.Run(Start + Heroes.ToTrain + "click " + Bar + "Button_3\nwait 5\nscreen\nclick " + PlayRun.Right + "UITeam(Clone)/TeamTab_02\nwait 2\nscreen\n"
				+ "click " + Back + "\nwait 4\nscreen\nclick " + Bar + "Button_1\nwait 5\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains("UITeam(Clone)/Char1/StarLevelShow/Label_Lv = Lv.3", screens[1]);
			Assert.Contains("UITeam(Clone)/Char1/StarLevelShow/Label_Lv = Lv.5", screens[2]);
			// Back from the editor saves deck 1, the tab chosen, with a 456 request.
			Assert.Contains("{\"cmd\":456,\"key\":3,\"data\":{\"0\":1}}", run.Requests);
			// After going back the editor is closed and the bar is shown again.
			Assert.DoesNotContain("UITeam(Clone)", screens[3]);
			Assert.Contains("UI_ShortCut(Clone)/Anchor/Menu/Buttons/Button_3/Label = Team", screens[3]);
			Assert.Contains("UI_Btn_MapMenu(Clone)/MapMenuBtn/Label = Event", screens[4]);
		}
	}
}
