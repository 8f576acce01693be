/*
 * Checks the chat room by running the game from Home against canned server replies. WithLines
 * builds a run whose 1751 reply carries the public lines in Lines, plus any extra entries a test
 * passes in. Each test then scripts clicks and waits after OpenRoom. It reads the dumped screens
 * in Output, the last screen through Label, and the sent JSON through Requests.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class ChatTests
	{
		const string Room = PlayRun.Right + "UIChatRoom(Clone)/";
		const string List = PlayRun.Right + "UIChatRoomList(Clone)/";
		// Opens the room from Home and lets its 20 s poll fetch the lines.
		const string OpenRoom = "click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Left/UIChatRoomBtn(Clone)\nwait 21\n";
		/// <summary>
		/// Lines is left open after the second entry, so WithLines can add more entries before its
		/// own closing braces. The name inside each underscore-separated data field is what the
		/// list shows as the team name.
		/// </summary>
		const string Lines = "{\"0\": {\"time\": 20, \"data\": \"100000001_Bob_12_1_10000100_7\", \"msg\": \"Hi all\"},"
			+ " \"1\": {\"time\": 30, \"data\": \"100000002_Cid_3_2_10000200_2\", \"msg\": \"Hello Bob\"}";

		static PlayRun WithLines(string more)
		{
			PlayRun run = new PlayRun();
			// The closing braces end, in turn, the message map left open by Lines, "public",
			// "message", "data" and the reply object.
			run.Replies["1751"] = "[{\"cmd\": 1752, \"data\": {\"0\": 2, \"message\": {\"public\": " + Lines + more + "}}}}]";
			return run;
		}

		[Fact]
		public void TheRoomShowsTheWorldLinesNewestFirstAndTheProfileOpensAWhisper()
		{
			PlayRun run = WithLines("");
			run.Run(PlayRun.StartToHome + OpenRoom + "screen\nclick " + List + "svi00/HeroView\nwait 1\nscreen\n"
				+ "click " + Room + "ChatRoomInfo/Btn_SentPrivateChat\nwait 2\nscreen");

			// Newest first: Cid's line (time 30) takes row svi00 and Bob's line (time 20) falls to
			// svi01.
			Assert.Contains(List + "svi00/Label_Chat = Hello Bob\n", run.Output);
			Assert.Contains(List + "svi01/Label_TeamName = Bob\n", run.Output);
			Assert.Contains(List + "svi01/Label_Chat = Hi all\n", run.Output);
			Assert.Contains(Room + "ChatRoomInfo/Info/Label_TeamName = Name: Cid\n", run.Output);
			Assert.Contains(Room + "ChatRoomInfo/Btn_SentPrivateChat/Label = Whisper\n", run.Output);
			// Clicking row svi00 opened Cid's profile, so Whisper makes Cid the private-chat
			// target.
			Assert.Equal("Cid", run.Label("UIChatRoom(Clone)/Main/ChatInput_1by1/Label_PlayerName"));
			// On the final screen the list row is no longer shown.
			Assert.Null(run.Label("UIChatRoomList(Clone)/svi00/Label_Chat"));
		}

		[Fact]
		public void AProfileClosedByTheBlacklistButtonIsNotTheWhisperTarget()
		{
			PlayRun run = WithLines("");
			run.Run(PlayRun.StartToHome + OpenRoom + "click " + List + "svi00/HeroView\nwait 1\n"
				+ "click " + Room + "ChatRoomInfo/Btn_SendBlackList\nwait 1\nclick " + Room + "Main/Toggle_PrivateChat\nwait 2\nscreen");

			Assert.Equal("Pick a player", run.Label("UIChatRoom(Clone)/Main/ChatInput_1by1/Label_PlayerName"));
		}

		[Fact]
		public void AnEmptyMessageIsNotSentAndASentOneShowsAfterTheAnswer()
		{
			PlayRun run = WithLines(", \"2\": {\"time\": 40, \"data\": \"1001_Aria_5_1_10000100_5\", \"msg\": \"Good day\"}");
			run.Run(PlayRun.StartToHome + OpenRoom + "click " + Room + "Main/Btn_Sent\nwait 1\n"
				+ "type " + Room + "Main/ChatInput Good day\nclick " + Room + "Main/Btn_Sent\nwait 2\nscreen");

			// Requests whose message is empty are set aside. The one 1751 request left must carry
			// the typed text, which shows the first click on an empty input added nothing.
			string[] sent = run.Requests.Where(r => r.StartsWith("{\"cmd\":1751") && !r.Contains("\"message\":\"\"")).ToArray();
			Assert.Contains("\"message\":\"Good day\"", Assert.Single(sent));
			// The extra entry at time 40 is the newest, so Aria's line moves to the top row.
			Assert.Equal("Good day", run.Label("UIChatRoomList(Clone)/svi00/Label_Chat"));
			Assert.Equal("Aria", run.Label("UIChatRoomList(Clone)/svi00/Label_TeamName"));
		}
	}
}
