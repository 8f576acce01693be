using Xunit;

namespace Game.Tests
{
	public class TeamTests
	{
		[Fact]
		public void EditorShowsTheDeckOfTheReplyFolder()
		{
			var run = Heroes.With(Heroes.Card(11, 10000100, 3, 300, 1001, 2001) + ", " + Heroes.Card(12, 10000200, 5, 1000, 1002, 2002),
				"\"0\": {\"0\": 11, \"1\": 12, \"2\": 0, \"3\": 0}, \"1\": {\"0\": 0, \"1\": 0, \"2\": 0, \"3\": 0}");
			run.Run(PlayRun.StartToHome + Heroes.ToTrain + "click " + Heroes.Right + "UITrain_Menu(Clone)/Btn_Team\nwait 5\nscreen");

			Assert.Equal("Lv.3", run.Label("UITeam(Clone)/Char1/StarLevelShow/Label_Lv"));
			Assert.Equal("Lv.5", run.Label("UITeam(Clone)/Char2/StarLevelShow/Label_Lv"));
			Assert.Null(run.Label("UITeam(Clone)/Char3/StarLevelShow/Label_Lv"));
		}
	}
}
