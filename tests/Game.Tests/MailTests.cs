/*
 * Checks the mail list: the login reply gets two notices appended and its bag room cut from 100 to
 * 1, then the first notice is claimed twice. The first claim fills the one free place and removes
 * notice 12, and the second claim is stopped by the full bag.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class MailTests
	{

		[Fact]
		public void TheNoticesAreListedAndAClaimFillsTheBagUntilItIsFull()
		{
			PlayRun run = new PlayRun();
			// Room for one general item; two notices, each a new general item.
			run.Replies["101"] = run.Replies["101"].Replace("\"16\": 100", "\"16\": 1").TrimEnd().TrimEnd(']')
				+ ", {\"cmd\": 600, \"data\": {\"0\": {\"0\": {\"0\": 12, \"1\": \"GM\", \"2\": 101, \"3\": 1, \"4\": \"Welcome\", \"5\": 2000000000},"
				+ " \"1\": {\"0\": 13, \"1\": \"GM\", \"2\": 102, \"3\": 1, \"4\": \"Bonus\", \"5\": 2000000000}}}}]";
			// The claim's reply: an item granted, notice 12 removed and the bag updated, applied
			// in that order.
			run.Replies["106"] = "[{\"cmd\": 603, \"data\": {\"0\": 0, \"1\": {\"0\": 101}, \"2\": {\"0\": 1}}}, {\"cmd\": 602, \"data\": {\"0\": 12}},"
				+ " {\"cmd\": 302, \"data\": {\"0\": 101, \"1\": {\"0\": 1}}}]";
			string claim = "click " + PlayRun.Right + "UIMailList(Clone)/svi00/Button\nwait 2\n";
			run.Run(PlayRun.StartToHome + "click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/UIMailBtn(Clone)\nwait 2\nscreen\n" + claim + claim + "screen");

			Assert.Contains("UIMailList(Clone)/svi00/Label_mailTitle = Welcome\n", run.Output);
			Assert.Contains("UIMailList(Clone)/svi01/Label_itemName = BP Potion x 1\n", run.Output);
			// Only one 106 request goes out, for notice 12; the second claim shows the full bag
			// message without a request.
			Assert.EndsWith("\"data\":{\"0\":9,\"1\":12}}", Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":106")));
			Assert.Equal("EP Potion", run.Label("Main/rewardItem0/Label_title"));
			// The bag count after the first claim is 1 of 100, a different figure from the lowered
			// room in the login reply.
			Assert.Equal("1/100", run.Label("UIMail(Clone)/CountLabel/Label"));
			Assert.Equal("Bonus", run.Label("UIMailList(Clone)/svi00/Label_mailTitle"));
			// After the claim only the Bonus notice is left, so no second row is printed.
			Assert.Null(run.Label("UIMailList(Clone)/svi01/Label_mailTitle"));
			Assert.Equal("The bag is full.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}
	}
}
