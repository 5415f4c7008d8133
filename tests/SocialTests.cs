/*
 * These tests drive events, messages, friends, support, feedback and profile screens through Game
 * scripts, then read the dumps, the captured log, App's static state (userId, chip) and
 * controllers' static self instances. A login sets App.userId, App.chip and the DEVICE_MAC
 * environment variable. AsGuest logs in again with whatever device is currently set, so Request
 * must run before the AsGuest calls that act as its second guest. Some setup goes straight to the
 * server through Game.Server, which returns raw response bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class SocialTests
{
	/// <summary>
	/// Device of the seeded user shown as "Main Tester" with id U0001.
	/// </summary>
	const string MAIN = "02:00:00:00:00:01";

	// A new guest A who asked a new guest B to be friends (add_friend, as at the table: no second
	// player can sit there, so it is posted). Leaves B's device set.
	static (string a, string macA) Request()
	{
		// The next login overwrites App.userId and DEVICE_MAC, so A's values are read right after
		// its own login.
		Game.AsNewGuest();
		string a = App.userId, macA = Environment.GetEnvironmentVariable("DEVICE_MAC");
		Game.AsNewGuest();
		// Posted with A as sender and B, the user logged in last, as the friend.
		Game.Server("api/user/add_friend", "user_id", a, "user_friend_id", App.userId);
		return (a, macA);
	}

	/// <summary>
	/// Single() throws unless the friends list holds exactly one row, so callers must be a user
	/// with a single friend entry.
	/// </summary>
	static FriendItem Row() => InteractController.self.friendsParent.Cast<Transform>().Single().GetComponent<FriendItem>();

	[Fact]
	public void EventListDetailCreateAndBack()
	{
		string screen = null;
		// The second event's toggle opens its detail; CreateUerEvent then runs twice, first
		// joining and then being refused.
		string log = Logged.During(() => screen = Game.AsNewGuest("call MenuController.TapEvent", "wait 1",
			"click EventController/footerParent/EventItem(Clone)#1/toggle", "wait 1", "show",
			"call EventController.CreateUerEvent", "wait 1", "call EventController.CreateUerEvent", "wait 1", "call EventController.Back", "wait 1", "show"));
		Assert.Contains("EventItem(Clone)/text: Weekend Bonus", screen);
		Assert.Contains("EventItem(Clone)/toggle: [ ]", screen);
		Assert.Contains("EventItem(Clone)#1/toggle: [x]", screen);
		Assert.Contains("EventController/contentTitle: Shootout Week", screen);
		Assert.Contains("EventController/contentDate: 2030-06-30 23:59:59", screen);
		Assert.Contains("EventController/contentValue: Win a shootout this week", screen);
		// The shown event is joined once; the second join is refused.
		Assert.Contains("\"return\":true,\"EVENT_ID\":\"E0002\"", log);
		Assert.Contains("\"error\":\"already joined event E0002\"", log);
		// The third piece is the show after Back, which must be the menu.
		Assert.StartsWith("1\n", screen.Split("scene ")[2]);
	}

	[Fact]
	public void EventLotteryWheelSpinsAndHides()
	{
		// Lottery runs twice around LotteryHandle, showing the wheel and then hiding it; the final
		// wait lets the hide finish.
		Game.AsNewGuest("call MenuController.TapEvent", "wait 1", "call EventController.Lottery", "call EventController.LotteryHandle", "wait 1",
			"call EventController.Lottery", "wait 1.1");
		EventController e = EventController.self;
		// A z rotation other than zero means the spin actually turned the board.
		Assert.NotEqual(0f, e.loteryBoard.localRotation.eulerAngles.z);
		Assert.False(e.loteryPanel.activeSelf || e.loteryAnimator.GetBool("isshow"));
	}

	[Fact]
	public void MessagesInTheirTabsOpenTheirDetail()
	{
		string screen = null;
		string log = Logged.During(() => screen = Game.As(MAIN, "call MenuController.TapMessage", "wait 2", "show", "call MessageController.TapSystem",
			"click MessageController/systemParent/MessageItem(Clone)/button", "wait 1", "show", "call MessageController.UpdateMessage", "wait 1"));
		// Piece 1 is the first visit on the default tab and piece 2 follows TapSystem and opening
		// the item.
		string[] shows = screen.Split("scene 10");
		Assert.DoesNotContain("systemParent", shows[1]);
		Assert.Contains("systemParent/MessageItem(Clone)/name: SYSTEM", shows[2]);
		Assert.DoesNotContain("personalParent", shows[2]);
		Assert.Contains("messageDetail/from: From : SYSTEM", shows[2]);
		Assert.Contains("Message : \nWelcome to the tables.", shows[2]);
		// UpdateMessage runs after the last show, so only the log records its result.
		Assert.Contains("\"MESSAGE_ID\":\"M0001\",\"MESSAGE_STATUS\":1", log);
	}

	[Fact]
	public void DeletedMessageIsGoneNextVisit()
	{
		// The second visit reloads the list, so the deleted message must stay gone on the server
		// side.
		string screen = Game.As(MAIN, "call MenuController.TapMessage", "wait 2", "show", "call MessageItem.DeleteMessage", "wait 1",
			"call MessageController.Back", "wait 1", "call MenuController.TapMessage", "wait 2", "show");
		string[] shows = screen.Split("scene 10");
		Assert.Contains("personalParent/MessageItem(Clone)/message: Hi! Invite me", shows[1]);
		Assert.DoesNotContain("Hi! Invite me", shows[2]);
	}

	[Fact]
	public void RequestAcceptedBecomesFriendAndGiftMovesChips()
	{
		var (a, macA) = Request();
		// AsGuest logs in as B, the device Request left set; piece 1 is the News tab and piece 2
		// the Friends tab.
		string[] tabs = Game.AsGuest("call MenuController.TapInteract", "wait 2", "call InteractController.TapNews", "show", "call InteractController.TapFriends", "show").Split("scene 11");
		Assert.Contains("newsPanel/newsParent/NewsItem(Clone)/name: New tables", tabs[1]);
		Assert.Contains("newsParent/NewsItem(Clone)#1/desc: VIP members can create", tabs[1]);
		Assert.DoesNotContain("friendsParent", tabs[1]);
		// A's id has a one-letter prefix and zero padding, and the guest name drops both: "U0042"
		// parses as 42, giving "Guest 42".
		Assert.Contains("friendsPanel/friendsParent/Friend Item(Clone)/username: Guest " + int.Parse(a.Substring(1)), tabs[2]);
		Assert.DoesNotContain("newsParent", tabs[2]);
		// The accept button stays visible while the request is pending.
		Assert.True(Row().acceptGameObject.activeSelf);

		string screen = Game.AsGuest("call MenuController.TapInteract", "wait 2", "call FriendItem.Accept", "wait 1",
			"call FriendItem.Detail", "call InteractController.SendGift", "wait 1", "show");
		Assert.False(Row().acceptGameObject.activeSelf);
		Assert.Contains("FriendDetail/online: Offline", screen);
		Assert.Contains("FriendDetail/asset: 1.000.000", screen);
		// App.chip is B's balance after the gift: 990000 left means 10000 sent, which lies inside
		// the allowed 100 to 99999.
		long sent = 1000000 - App.chip;
		Assert.InRange(sent, 100, 99999);

		// Reopening the list reloads it, so a hidden accept button here shows the acceptance was
		// stored.
		Game.AsGuest("call MenuController.TapInteract", "wait 2");
		Assert.False(Row().acceptGameObject.activeSelf);
		// Logging in on A's device loads A's balance into App.chip, which must have grown by
		// exactly what B sent.
		Game.As(macA, "wait 0");
		Assert.Equal(1000000 + sent, App.chip);

		// A gift the sender's chips don't cover moves nothing.
		Game.Server("api/user/update_chips", "user_id", App.userId, "chips_added", (50 - App.chip) + "");
		screen = Game.AsGuest("call MenuController.TapInteract", "wait 2", "call FriendItem.Detail", "call InteractController.SendGift", "wait 1", "show");
		Assert.Equal(50, App.chip);
		Assert.Contains("Toast/gameObject/text: not enough chips", screen);
	}

	[Fact]
	public void GiftWithNoFriendSelectedOnlyWarns()
	{
		// A new guest has no friend selected, so the gift stops at a warning and the balance keeps
		// its 1000000.
		string screen = Game.AsNewGuest("call MenuController.TapInteract", "wait 1", "call InteractController.SendGift", "wait 1", "show");
		Assert.Contains("Toast/gameObject/text: Please select friend first", screen);
		Assert.Equal(1000000, App.chip);
	}

	[Fact]
	public void FailedAcceptIsLoggedAndLeavesNoError()
	{
		// Only the pending request matters; B's device stays set for the AsGuest call.
		Request();
		// Two taps before the answer: the second accept finds no pending request.
		string log = Logged.During(() => Game.AsGuest("call MenuController.TapInteract", "wait 2", "call FriendItem.Accept", "call FriendItem.Accept", "wait 1"));
		Assert.Contains("no pending friend request from", log);
		Assert.DoesNotContain("Exception", log);
		// The failed second accept still leaves the button hidden from the first one.
		Assert.False(Row().acceptGameObject.activeSelf);
	}

	[Fact]
	public void SupportPanelsOpenAndClose()
	{
		// Both arrays are read by the same index, so their order must match.
		string[] panels = { "Feedback", "GameSupport", "FirstPage", "FAQ", "PrivacyAgreement", "PaymentTutorial" };
		string[] titles = { "FEEDBACK", "GAME SUPPORT", "FIRST PAGE", "FAQ", "PRIVACY AGREEMENT", "PAYMENT TUTORIAL" };
		var script = new List<string> { "call MenuController.Help", "wait 1" };
		// Each panel adds two shows, one opened and one after Back.
		foreach (string p in panels) script.AddRange(new[] { "call SupportController." + p, "show", "call SupportController.Back", "show" });
		script.AddRange(new[] { "call SupportController.Back", "wait 1", "show" });
		// Panel i lands at piece 2i+1 and its Back at 2i+2, so Feedback is 1 and 2 and
		// PaymentTutorial 11 and 12; the last piece follows the final Back.
		string[] shows = Game.AsNewGuest(script.ToArray()).Split("scene ");
		for (int i = 0; i < panels.Length; i++)
		{
			// The newline makes the match whole-line, so a title that only starts with the
			// expected text fails.
			Assert.Contains("SupportController/title: " + titles[i] + "\n", shows[2 * i + 1]);
			Assert.Contains("SupportController/title: SUPPORT\n", shows[2 * i + 2]);
		}
		Assert.StartsWith("1\n", shows[^1]);
	}

	[Fact]
	public void FeedbackIsSentAndAnEmptyOneOnlyWarns()
	{
		// A fresh Guid keeps this run's feedback apart from earlier entries in the shared list.
		string text = "Feedback " + Guid.NewGuid();
		// The first CreateFeedback runs with an empty input and must only warn; the text is set
		// before the second one.
		string screen = Game.AsNewGuest("call MenuController.Help", "wait 1", "call SupportController.Feedback", "call FeedbackController.CreateFeedback", "wait 0.5", "show",
			"set FeedbackController/inputField " + text, "call FeedbackController.CreateFeedback", "wait 1", "show",
			"call SupportController.Back", "wait 1", "call MenuController.AllFeedback", "wait 1", "show");
		string[] shows = screen.Split("scene ");
		Assert.Contains("Toast/gameObject/text: Please fill in the input", shows[1]);
		Assert.Contains("SupportController/title: FEEDBACK", shows[1]);
		Assert.Contains("SupportController/title: SUPPORT", shows[2]);
		Assert.Matches("AllFeedback/allUser: \\[.*\"FEEDBACK_DESC\":\"" + text + "\"", shows[3]);
		// The type chosen is sent.
		Game.AsNewGuest("call MenuController.Help", "wait 1", "call SupportController.Feedback", "click FeedbackController/typeGroup/type[1]",
			"set FeedbackController/inputField Bug " + text, "call FeedbackController.CreateFeedback", "wait 1");
		// The server's list is filtered to the bug type, so finding the text proves that clicking
		// type[1] sent that type.
		Assert.Contains("Bug " + text, System.Text.Encoding.UTF8.GetString(Game.Server("api/user/get_all_feedback", "feedback_type", "bug")));
	}

	[Fact]
	public void ProfileTabShowsTheUsersRecord()
	{
		string[] shows = Game.As(MAIN, "show", "call MenuController.Profile", "wait 2", "show").Split("scene ");
		string menu = shows[1], profile = shows[2];
		Assert.Contains("DetailProfileController/username: Main Tester", profile);
		Assert.Contains("DetailProfileController/id: U0001", profile);
		// The menu's chip text is cut from its label to the end of the line, and the profile must
		// show the same string.
		Assert.Contains("DetailProfileController/chip: " + menu.Split("MenuController/chip: ")[1].Split("\n")[0] + "\n", profile);
		var wl = System.Text.RegularExpressions.Regex.Match(menu, "WIN : (\\d+) , LOSE : (\\d+)");
		// A menu line "WIN : 3 , LOSE : 2" must appear in the profile as "3 win, 2 lose".
		Assert.Contains("DetailProfileController/winLose: " + wl.Groups[1] + " win, " + wl.Groups[2] + " lose", profile);
		Assert.Matches("DetailProfileController/card: [A-Z]", profile);
	}

	[Fact]
	public void ChangePhotoUploadsTheGalleryPicture()
	{
		// A unique temporary file, which GALLERY_PICTURE points the picker at.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
		File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAYAAACddGYaAAAAEUlEQVR4nGP4z8DwH4YZkDkAm34L9XKwuTwAAAAASUVORK5CYII="));
		Environment.SetEnvironmentVariable("GALLERY_PICTURE", file);
		string screen = Game.AsNewGuest("call MenuController.Profile", "wait 1", "call DetailProfileController.ChangePhoto", "wait 2", "show");
		// Cleared right after the run so later logins don't pick up the file.
		Environment.SetEnvironmentVariable("GALLERY_PICTURE", null);
		File.Delete(file);
		Assert.Contains("DetailProfileController/profileImage: (picture 3x2)", screen);
		// The server keeps the upload under the user's id.
		byte[] png = Game.Server("image/" + App.userId + ".png");
		// In a PNG, bytes 16 to 23 hold the width and height as big-endian 32-bit numbers, so the
		// stored copy keeps the 3x2 size.
		Assert.Equal(new byte[] { 0, 0, 0, 3, 0, 0, 0, 2 }, png.Skip(16).Take(8));
	}
}
