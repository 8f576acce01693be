/*
 * Walks the hero book: it opens the book from the training menu, switches the class filter, opens
 * one entry's detail, votes it good and opens a skill. The scripted replies make one card known,
 * with a good count of 3 in the detail and 4 after the vote. Each state is read from its own
 * printed screen.
 */
using Xunit;

namespace Game.Tests
{
	public class PCBookTests
	{
		const string Info = PlayRun.Right + "UIPCBOOKViewInfo(Clone)/Main/";

		[Fact]
		public void ClassFilterDetailSkillsAndVote()
		{
			var run = new PlayRun();
			// The book list reply: card 10000100 is the only known entry.
			run.Replies["1100"] = "[{\"cmd\":1101,\"data\":{\"0\":{\"0\":{\"0\":10000100,\"1\":0,\"2\":0}}}}]";
			// The detail's reply gives the card a good count of 3 along with a second answer.
			run.Replies["1108"] = "[{\"cmd\":1105,\"data\":{\"reply\":1105,\"0\":10000100,\"1\":3}},{\"cmd\":1107,\"data\":{\"reply\":1107,\"0\":10000100,\"1\":1}}]";
			// The vote's reply raises the good count to 4.
			run.Replies["1104"] = "[{\"cmd\":1105,\"data\":{\"reply\":1105,\"0\":10000100,\"1\":4}}]";
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/StrengthBtn\nwait 2\n"
				+ "click " + PlayRun.Right + "UITrain_Menu(Clone)/Btn_PCBook\nwait 3\nscreen\nclick " + PlayRun.Right + "UIPCBOOKList(Clone)/Sort/Toggle_job2\nwait 1\nscreen\n"
				+ "click " + PlayRun.Right + "UIPCBOOKList(Clone)/Sort/Toggle_job1\nwait 1\nclick " + PlayRun.Right + "SV_PCBOOK(Clone)/svi00\nwait 3\nscreen\n"
				+ "click " + Info + "Rating/Button_Good\nwait 1\nclick " + Info + "Skill/Active/Skill/SkillIcon_01\nwait 1\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains("UIPCBOOKList(Clone)/CountLabel/Label = 1 / 1", screens[1]);
			Assert.Contains("SV_PCBOOK(Clone)/svi00/Sprite_star [star1]", screens[1]);
			// In the second class filter none of its three entries is known, so it reads 0 of 3.
			Assert.Contains("UIPCBOOKList(Clone)/CountLabel/Label = 0 / 3", screens[2]);
			Assert.Contains("SV_PCBOOK(Clone)/svi00/Sprite_star [star2]", screens[2]);
			Assert.Contains("UIPCBOOKViewInfo(Clone)/Main/Label_title = Guardian", screens[3]);
			Assert.Contains("Main/Skill/Active/Skill/SkillIcon_01/Text = Lv. 10", screens[3]);
			Assert.Contains("Main/Rating/Label_Rating_Good = 3", screens[3]);
			// The good vote sends request 1104 with the card's id.
			Assert.Contains("{\"cmd\":1104,\"key\":5,\"data\":{\"0\":10000100}}", run.Requests);
			// The last screen shows the count from the 1105 answer to the vote.
			Assert.Equal("4", run.Label("Main/Rating/Label_Rating_Good"));
			Assert.Equal("Shield Bash", run.Label("UIPCBOOKViewInfo_Skill(Clone)/Main/Skill/skillNameLabel"));
		}
	}
}
