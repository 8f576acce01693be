/*
 * Checks the friend list and the player search against canned answers. WithFriends makes the 106
 * request answer with two friends, Bob and Cid, and their details keyed by player id. The gift
 * test clicks Give on the first row and checks the reordered list. The search test runs the game
 * twice on one PlayRun object. First a short ID is refused and a nine-digit ID gets "No data".
 * Then, with the 258 answer replaced, the found player is invited.
 */
using Xunit;

namespace Game.Tests
{
	public class FriendTests
	{
		const string OpenFriends = "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/FriendBtn\nwait 2\n";

		static PlayRun WithFriends()
		{
			PlayRun run = new PlayRun();
			// In the cmd 250 answer, part "0" lists the friend ids and part "2" maps each id to
			// its details: name under "0", level under "1".
			run.Replies["106"] = "[{\"cmd\": 250, \"data\": {\"0\": {\"100000001\": 1, \"100000002\": 1}, \"1\": {}, \"2\": {"
				+ "\"100000001\": {\"0\": \"Bob\", \"1\": 12, \"2\": 1, \"3\": 10000100, \"4\": 7, \"5\": 0, \"6\": 1, \"7\": \"\"},"
				+ " \"100000002\": {\"0\": \"Cid\", \"1\": 3, \"2\": 2, \"3\": 10000200, \"4\": 2, \"5\": 0, \"6\": 2, \"7\": \"\"}}, \"3\": {}}}]";
			return run;
		}

		[Fact]
		public void TheListShowsTheFriendsAndAGiftMovesTheFriendBehind()
		{
			PlayRun run = WithFriends();
			// The gift answer names Bob's id, which moves Bob behind Cid.
			run.Replies["261"] = "[{\"cmd\": 262, \"data\": {\"0\": \"100000001\"}}]";
			run.Run(PlayRun.StartToHome + OpenFriends + "screen\nclick " + PlayRun.Right + "UIFriendsList(Clone)/svi00/Button_give\nwait 2\nscreen");

			Assert.Contains("UIFriendsList(Clone)/svi00/Label_playerName = Bob\n", run.Output);
			Assert.Contains("UIFriendsList(Clone)/svi00/Label_teamLevel = Lv.12\n", run.Output);
			// Two friends are listed, so the count reads 2 of 30.
			Assert.Equal("Friends: 2/30", run.Label("UIFriends(Clone)/CountLabel/Label"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":261") && r.EndsWith("\"data\":{\"0\":\"100000001\"}}"));
			Assert.Equal("Cid", run.Label("UIFriendsList(Clone)/svi00/Label_playerName"));
			Assert.Equal("Bob", run.Label("UIFriendsList(Clone)/svi01/Label_playerName"));
			Assert.Equal("Gift sent.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}

		[Fact]
		public void ASearchNeedsNineDigitsAndShowsTheServersAnswer()
		{
			PlayRun run = WithFriends();
			run.Replies["258"] = "[{\"cmd\": 260, \"data\": {\"0\": 0}}]";
			// The open and find scripts are shared by both runs below. find types a nine-digit ID
			// and dumps the screen after searching.
			string search = PlayRun.Right + "UIFriends_search(Clone)/", open = OpenFriends + "click " + PlayRun.Right + "UIFriends(Clone)/Toggle_Search\nwait 1\n",
				find = "type " + search + "Input_search 100000009\nclick " + search + "Button_search\nwait 2\nscreen\n";
			// 12345 has five digits, so the search stops at the message box without a request.
			run.Run(PlayRun.StartToHome + open + "type " + search + "Input_search 12345\nclick " + search + "Button_search\nwait 1\nscreen\n" + find);

			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = Enter a 9-digit player ID.\n", run.Output);
			// Only the nine-digit search reached the server.
			Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":258"));
			Assert.Contains(run.Requests, r => r.EndsWith("\"data\":{\"0\":\"100000009\"}}"));
			// A 260 answer with 0 is shown as No data in the search box.
			Assert.Equal("No data", run.Label("UIFriends_search_Msg(Clone)/Main/Label_content"));

			// Found: the box names the player, and Yes invites them (251) and says the request was sent.
			run.Replies["258"] = "[{\"cmd\": 259, \"data\": {\"0\": \"100000009\", \"1\": {\"0\": \"Dan\", \"1\": 8, \"3\": 10000100, \"4\": 3}}}]";
			// The second run reuses the same PlayRun object with the new 258 answer and clicks Yes
			// in the found box.
			run.Run(PlayRun.StartToHome + open + find + "click " + PlayRun.Right + "UIFriends_search_Msg(Clone)/Main/Button_yes\nwait 1\nscreen");
			Assert.Contains("UIFriends_search_Msg(Clone)/Main/Label_content = Player found: Dan\n", run.Output);
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":251") && r.EndsWith("\"data\":{\"0\":\"100000009\"}}"));
			Assert.Equal("Friend request sent.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}
	}
}
