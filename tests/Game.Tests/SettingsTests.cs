/*
 * Checks settings that outlive a screen. The first test switches the language on the start page
 * and again in the settings panel. The second writes the music and big head toggles to the prefs
 * file and checks them after a restart. That test shares one prefs folder across its two runs and
 * deletes it in finally.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class SettingsTests
	{
		const string Ui = "_GameEntry/2dGUIRoot/2dGUI_Camera/";
		const string OpenSettings = "click " + Ui + "2dGUI_Anchor-Top/UISubPlayerInfo(Clone)/NameLabel\nwait 1\n"
			+ "click " + PlayRun.Right + "UISeeMyInfo-t(Clone)/Main/Toggle_Setting\nwait 1\n";
		const string Setting = PlayRun.Right + "UISeeMyInfo-t(Clone)/Setting_SV/Setting/";

		[Fact]
		public void TheLanguageSwitchesOnTheStartPageAndInTheSettings()
		{
			var run = new PlayRun();
			// StartToHome minus its first 7 characters, which drops its leading "wait 5" line,
			// since this script has already waited.
			run.Run("wait 5\nscreen\nclick " + PlayRun.Center + "UIStartPage(Clone)/Btn_LanguageSwitch\nwait 1\n"
				+ "click " + PlayRun.Center + "UIStartPage(Clone)/Panel_LanguageSwitch/Grid/Btn_Language_2\nwait 2\nscreen\n"
				+ PlayRun.StartToHome.Substring(7) + OpenSettings + "screen\nclick " + Setting + "languageBtn\nwait 2\nscreen");

			Assert.Contains("UIStartPage(Clone)/Btn_LanguageSwitch/Label = Language\n", run.Output);
			// After Btn_Language_2 the start page label reads 語言.
			Assert.Contains("UIStartPage(Clone)/Btn_LanguageSwitch/Label = 語言\n", run.Output);
			Assert.Contains("Setting/Toggle_BGM/Label_BG = 音樂\n", run.Output);
			// The settings panel first shows the start page's choice, and languageBtn switches it
			// back to English.
			Assert.Equal("Music", run.Label("Setting/Toggle_BGM/Label_BG"));
			// Only the switch in the settings sends a 110 request, and it ends with "US".
			Assert.EndsWith("\"data\":{\"0\":\"US\"}}", Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":110,")));
		}

		[Fact]
		public void MusicOffAndBigHeadsAreKeptAfterARestart()
		{
			// A unique folder, so the two runs share prefs with each other but with no other test.
			string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
			try
			{
				// A tap flips a toggle from what the screen shows: off/on first, then back after the restart.
				string taps = OpenSettings + "click " + Setting + "bgmBtn\nclick " + Setting + "toggleBigheadBtn\nwait 1";
				new PlayRun { PrefsFolder = prefs }.Run(PlayRun.StartToHome + taps);
				string file = File.ReadAllText(Path.Combine(prefs, "playerprefs.json"));
				Assert.Contains("\"toggleBGM\": \"s:False\"", file);
				Assert.Contains("\"toggleBighead\": \"s:True\"", file);

				// The second run taps the start page and then waits, with no server list tap,
				// unlike StartToHome.
				new PlayRun { PrefsFolder = prefs }.Run("wait 5\nclick " + PlayRun.Center + "UIStartPage(Clone)/Sprite_startpage\nwait 6\n" + taps);
				file = File.ReadAllText(Path.Combine(prefs, "playerprefs.json"));
				// The same taps now flip the saved values back, since each tap starts from what
				// the screen shows.
				Assert.Contains("\"toggleBGM\": \"s:True\"", file);
				Assert.Contains("\"toggleBighead\": \"s:False\"", file);
			}
			finally
			{
				Directory.Delete(prefs, true);
			}
		}
	}
}
