using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void LoginReachesHomeWithThePlayersValues()
		{
			PlayRun run = new PlayRun().Run(PlayRun.StartToHome + "screen");
			Assert.Equal("Aria", run.Label("UISubPlayerInfo(Clone)/NameLabel/Text_title"));
			Assert.Equal("Lv.5", run.Label("UISubPlayerInfo(Clone)/NameLabel/Label_PlayerLevel"));
			Assert.Equal("12345", run.Label("UIHomeInfo(Clone)/Money/MoneyLabel"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":700"));
		}
	}
}
