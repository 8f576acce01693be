/*
 * Checks the team editor against deck data built by the Heroes helper. Heroes.With takes card
 * entries and the deck folder. The cards' third argument, 3, 5 or 2, is what the matching slots
 * show as Lv.3, Lv.5 or Lv.2. The second test fills the empty third slot from the hero list and
 * leaves the screen. It then checks that the slot change is sent and that the server's answer is
 * what reopening shows.
 */
using Xunit;

namespace Game.Tests
{
	public class TeamTests
	{
		[Fact]
		public void EditorShowsTheDeckOfTheReplyFolder()
		{
			// Deck 0 holds cards 11 and 12 in its first two slots. Zero marks an empty slot, so
			// Char3 shows no level.
			var run = Heroes.With(Heroes.Card(11, 10000100, 3, 300, 1001, 2001) + ", " + Heroes.Card(12, 10000200, 5, 1000, 1002, 2002),
				"\"0\": {\"0\": 11, \"1\": 12, \"2\": 0, \"3\": 0}, \"1\": {\"0\": 0, \"1\": 0, \"2\": 0, \"3\": 0}");
			run.Run(PlayRun.StartToHome + Heroes.ToTrain + "click " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_Team\nwait 5\nscreen");

			Assert.Equal("Lv.3", run.Label("UITeam(Clone)/Char1/StarLevelShow/Label_Lv"));
			Assert.Equal("Lv.5", run.Label("UITeam(Clone)/Char2/StarLevelShow/Label_Lv"));
			Assert.Null(run.Label("UITeam(Clone)/Char3/StarLevelShow/Label_Lv"));
		}

		[Fact]
		public void HeroPutIntoSlotIsSentOnLeavingAndTheAnswerShows()
		{
			var run = Heroes.With(Heroes.Card(11, 10000100, 3, 300, 1001, 2001) + ", " + Heroes.Card(12, 10000200, 5, 1000, 1002, 2002) + ", " + Heroes.Card(13, 10000100, 2, 100, 1001, 2001),
				"\"0\": {\"0\": 11, \"1\": 12, \"2\": 0, \"3\": 0}");
			// The answer to cmd 452 puts card 13 in the third slot.
			run.Replies["452"] = "[{\"cmd\": 453, \"data\": {\"0\": 0, \"1\": {\"0\": 11, \"1\": 12, \"2\": 13, \"3\": 0}}}]";
			// open is reused at the end to reopen the editor after leaving it.
			string open = "click " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_Team\nwait 5\n", list = PlayRun.Right + "SV_HeroList_All(Clone)/";
			run.Run(PlayRun.StartToHome + Heroes.ToTrain + open + "click " + PlayRun.Right + "UITeam(Clone)/Char3/Char_Collider\nwait 2\n"
				+ "click " + list + "svi00\nwait 1\nscreen\nclick " + list + "svi02\nwait 1\nscreen\nclick " + PlayRun.Right + "UICardReplace_single(Clone)/Main/Btn_check\nwait 5\n"
				+ "click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-TopLeft/UI_Btn_return(Clone)/Btn_return\nwait 4\n" + open + "screen");

			// svi00 is hero 12, already in the deck: no window opens for it.
			string first = run.Output.Substring(0, run.Output.IndexOf("---\n"));
			Assert.Contains("svi00/teamTagPrefab(Clone) = In team", first);
			Assert.DoesNotContain("UICardReplace_single(Clone)", first);
			// The replace box names the slot (card string 4 for the third).
			Assert.Contains("UICardReplace_single(Clone)/Main/Label_title/Label = Replace Slot 3\n", run.Output);
			// Data holds deck index 0 and then the four slot card keys, with 13 now third.
			Assert.Contains("{\"cmd\":452,\"key\":3,\"data\":{\"0\":0,\"1\":11,\"2\":12,\"3\":13,\"4\":0}}", run.Requests);
			Assert.Equal("Lv.3", run.Label("UITeam(Clone)/Char1/StarLevelShow/Label_Lv"));
			Assert.Equal("Lv.5", run.Label("UITeam(Clone)/Char2/StarLevelShow/Label_Lv"));
			// Card 13's level shows only if the reopened editor reads the slots from the cmd 453
			// answer.
			Assert.Equal("Lv.2", run.Label("UITeam(Clone)/Char3/StarLevelShow/Label_Lv"));
		}
	}
}
