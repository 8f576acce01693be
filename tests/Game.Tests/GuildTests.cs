using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class GuildTests
	{
		const string Right = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Right/";
		const string Msg = PlayRun.Center + "UI_MessageBox2(Clone)/";
		// The guild opens from the second announcement's Go button.
		const string Open = PlayRun.StartToHome + "click " + PlayRun.Center + "UIAnnounce(Clone)/SV_AnnounceList/svi01\nwait 1\nclick " + PlayRun.Center + "UIAnnounce(Clone)/MainFrame/OptionPan/GoBtn\nwait 3\n";

		[Fact]
		public void PlayerWithoutGuildSearchesAppliesAndCreates()
		{
			var run = new PlayRun();
			run.Replies["106_34"] = "[{\"cmd\": 1458, \"data\": {\"0\": {\"0\": \"\"}}}, {\"cmd\": 1452, \"data\": {\"reply\": 1452, \"0\": {\"g1\": {\"1\": \"Knights\", \"2\": 3, \"3\": 20}}}}]";
			run.Replies["1450"] = "[{\"cmd\": 1451, \"data\": {\"reply\": 1451}}]";
			run.Replies["1460"] = "[{\"cmd\": 1461, \"data\": {\"0\": 1}}]";
			run.Replies["1453"] = "[{\"cmd\": 1454, \"data\": {\"0\": 1}}]";
			string guild = Right + "UIGuild(Clone)/", build = Right + "UIGuild_Build(Clone)/";
			run.Run(Open + "type " + guild + "Search/Input_search 777\nclick " + guild + "Search/Button_search\nwait 2\nscreen\n"
				+ "click " + Msg + "Colliders/1btn_yes\nclick " + guild + "Btn_Fresh\nwait 2\nclick " + Right + "UIGuildList(Clone)/svi00/Button_give\nwait 1\n"
				+ "click " + Msg + "Colliders/2btn_yes\nwait 2\nscreen\nclick " + Msg + "Colliders/1btn_yes\nclick " + guild + "ToggleList/Toggle_Build\nwait 1\n"
				+ "click " + build + "Button_build\nwait 1\ntype " + build + "Input_search Wolves\nclick " + build + "Button_build\nwait 2\nscreen");
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UI_MessageBox2(Clone)/UI/Main/Label_content = No guild found."));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1450,") && r.Contains("\"777\""));
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UIGuildList(Clone)/svi00/Label_GuildName = Knights"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1460,") && r.Contains("{\"0\":\"g1\",\"1\":true}"));
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UI_MessageBox2(Clone)/UI/Main/Label_content = Application sent."));
			Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":1453,") && r.Contains("\"Wolves\""));
			Assert.Equal("Guild created.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}

		[Fact]
		public void MemberSeesGuildPage()
		{
			var run = new PlayRun();
			run.Replies["106_34"] = "[{\"cmd\": 1458, \"data\": {\"0\": {\"0\": \"G1\", \"1\": \"Lions\", \"3\": 20, \"10\": {\"1001\": {\"0\": \"Aria\", \"7\": 128}, \"2002\": {\"0\": \"Bob\", \"7\": 1}}}}}]";
			run.Run(Open + "screen\nclick " + Right + "UIGuild_View(Clone)/SV/Grid/Item2_Member\nwait 1\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains("UIGuild_View(Clone)/Main/Name/Label = Lions", screens[1]);
			Assert.Contains("UIGuild_View(Clone)/Main/Info/Label_Number = Members 2/20", screens[1]);
			Assert.DoesNotContain("UIGuild(Clone)/", screens[1]);
			Assert.Equal("Members 2/20", run.Label("UIGuild_Member(Clone)/Main/Label_Number"));
		}
	}
}
