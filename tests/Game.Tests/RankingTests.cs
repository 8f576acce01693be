using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class RankingTests
	{
		const string Right = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Right/";

		[Fact]
		public void TheBossRankingShowsItsEntriesInRankOrderWithMyRank()
		{
			PlayRun run = new PlayRun();
			run.Replies["101"] = run.Replies["101"].Replace("{\"cmd\": 450, \"data\": {\"0\": {}}}", "{\"cmd\": 450, \"data\": {\"0\": {\"0\": {}, \"1\": {}, \"2\": {}, \"3\": {}, \"4\": {}}}}");
			run.Replies["950"] = "[{\"cmd\":951,\"data\":{\"0\":5,\"1\":120,\"2\":2,\"3\":{\"a\":{\"0\":\"Eve\",\"1\":7,\"2\":1,\"3\":3,\"4\":10000300,\"5\":90,\"6\":\"3002\"},\"b\":{\"0\":\"Aria\",\"1\":5,\"2\":1,\"3\":2,\"4\":10000200,\"5\":120,\"6\":\"1001\"},\"c\":{\"0\":\"Dan\",\"1\":9,\"2\":1,\"3\":1,\"4\":10000100,\"5\":300,\"6\":\"3001\"}},\"4\":0}}]";
			run.Run(PlayRun.StartToHome + "click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Bottom/UIHomeBtn(Clone)/Static/PVPBtn\nwait 1\nclick " + Right
				+ "UI_WarPanel_test(Clone)/War/Grid/04_BOSS\nwait 3\nclick " + Right + "UIBossIndex(Clone)/Button_Rank\nwait 3\nscreen");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":950") && r.EndsWith("\"data\":{\"0\":5,\"1\":0,\"2\":0}}"));
			string[] rows = run.Screen.Where(l => l.StartsWith(Right + "UIRankList(Clone)/Grid/") && (l.Contains("/Label_Name = ") || l.Contains("/Label_point = "))).Select(l => l.Substring(l.IndexOf(" = ") + 3)).ToArray();
			Assert.Equal(new[] { "Dan", "300 pts", "Aria", "120 pts", "Eve", "90 pts" }, rows);
			Assert.Equal("Rank 2", run.Label("UIRank(Clone)/Child/Name/Label_Rank"));
		}
	}
}
