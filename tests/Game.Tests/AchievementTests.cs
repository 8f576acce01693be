/*
 * Plays from login to the achievement list with canned answers for 906 (the list) and 904 (the
 * claim), then checks three things: the list's progress labels, the claim request and its reward
 * row, and the two completion toasts that the claim answer's pair of 903 messages produce, shown
 * one per second.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class AchievementTests
	{

		[Fact]
		public void ListShowsProgress_ClaimSendsRequest_CompletionsToastInTurn()
		{
			var run = new PlayRun();
			run.Replies["906"] = "[{\"cmd\":901,\"data\":{\"0\":{\"0\":{\"0\":1,\"1\":10,\"2\":1,\"3\":0,\"4\":{}},\"1\":{\"0\":2,\"1\":3,\"2\":0,\"3\":0,\"4\":{}}},\"1\":false}}]";
			run.Replies["904"] = "[{\"cmd\":905,\"data\":{\"0\":100,\"1\":1,\"2\":1,\"3\":false}},{\"cmd\":903,\"data\":{\"0\":2}},{\"cmd\":903,\"data\":{\"0\":3}}]";
			run.Run(PlayRun.StartToHome +
				"click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/UIAchievementBtn(Clone)\nwait 1\n" +
				"click " + PlayRun.Right + "UIAchievement(Clone)/Toggle_Personal\nwait 1\nscreen\n" +
				"click " + PlayRun.Right + "UIAchievementList(Clone)/svi00\nwait 0.3\nscreen\nwait 1\nscreen\nwait 1\nscreen");
			// The text before the first marker lands in screens[0], so screens[1] holds the first
			// capture, taken after the Personal tab opens.
			string[] screens = run.Output.Split("--- screen\n");

			Assert.Contains("svi00/Label_itemName = First Steps", screens[1]);
			Assert.DoesNotContain("svi00/Label_ProgressNum", screens[1]);
			Assert.Contains("svi01/Label_ProgressNum = 3/5", screens[1]);

			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":904,") && r.EndsWith("\"data\":{\"0\":1,\"1\":false}}"));
			Assert.Contains("svi02/Label_itemName = First Steps", screens[2]);
			Assert.Contains("rewardItem0/Label_Number = x100", screens[2]);

			// The toasts show one at a time in answer order: Collector is on the screen taken 0.3
			// s after the click, Explorer one second later, and by the next second neither is
			// left.
			Assert.Contains("UI_AchievementShow(Clone)/Label = Achievement complete: Collector", screens[2]);
			Assert.Contains("UI_AchievementShow(Clone)/Label = Achievement complete: Explorer", screens[3]);
			Assert.DoesNotContain("UI_AchievementShow", screens[4]);
		}
	}
}
