using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("game")]
public class LobbyTests
{
	/// <summary>
	/// The lookahead splits before every line that starts with "scene " and keeps the marker in
	/// each piece, and Skip(1) drops whatever was printed before the first show. For example,
	/// "x\nscene 1\na\nscene 3\nb" gives ["scene 1\na\n", "scene 3\nb"].
	/// </summary>
	static string[] Shows(string output) => Regex.Split(output, "^(?=scene )", RegexOptions.Multiline).Skip(1).ToArray();

	/// <summary>
	/// Captures the rest of the line after "/id: " for each RoomList(Clone) row, in printed order;
	/// [^/]* lets an index suffix such as "#5" stand between the clone name and "/id".
	/// </summary>
	static string[] RoomNames(string show) => Regex.Matches(show, "RoomList\\(Clone\\)[^/]*/id: (.*)").Select(m => m.Groups[1].Value).ToArray();

	[Fact]
	public void MenuShowsTheUsersScoreAndEveryButtonChangesScene()
	{
		Assert.Contains("MenuController/winLose: WIN : 12 , LOSE : 8", Game.As("02:00:00:00:00:01", "show"));
		// Each pair is a Menu button and the scene index its screen must open; Logout goes back to
		// scene 0.
		var buttons = new[] { ("TapTable", 2), ("Setting", 4), ("TapTournament", 5), ("TapHowToPlay", 6), ("Shop", 7), ("TapTool", 8), ("TapEvent", 9), ("TapMessage", 10),
			("TapInteract", 11), ("Help", 12), ("Profile", 13), ("Achievement", 14), ("DailyMission", 15), ("AllUser", 16), ("AllFeedback", 17), ("Logout", 0) };
		// Every Run starts again from scene 1 as the user logged in above, so one button's scene
		// change never carries into the next check.
		foreach (var (button, scene) in buttons)
			Assert.StartsWith("scene " + scene + "\n", Game.Run(1, "call MenuController." + button, "wait 1", "show"));
	}

	[Fact]
	public void DailyBonusIsTakenOnceAndAddedOnTheServer()
	{
		// A new BonusData, saved, so a claim left by another test cannot block this one.
		App.bonusData = new BonusData();
		App.SaveBonus();
		// Snapshots: s[0] shows the open dialog; s[1] comes after the first take; s[2] comes right
		// after the second take; s[3] comes 2.5 s later, still inside that toast's three seconds;
		// s[4] comes 1.5 s after that, at 4 s, once it has hidden.
		string[] s = Shows(Game.AsNewGuest("call MenuController.GetChip", "show", "call DailyBonusItem[0].TakeBonus", "wait 1", "show", "call DailyBonusItem[0].TakeBonus", "show", "wait 2.5", "show", "wait 1.5", "show"));
		Assert.Contains("items[0]/image: Textures/Daily bonus/day 1\n", s[0]);
		Assert.Contains("Toast/gameObject/text: Success take bonus day 1", s[1]);
		Assert.Contains("MenuController/chip: 1.010.000", s[1]);
		Assert.Contains("Toast/gameObject/text: Bonus is already taken", s[2]);
		// A later toast keeps its own three seconds, then hides its text with itself.
		Assert.Contains("Toast/gameObject/text: Bonus is already taken", s[3]);
		Assert.DoesNotContain("Toast", s[4]);
		Assert.True(File.Exists(Application.persistentDataPath + "/bonusData1.dat"));
		Assert.Equal(1010000, (long)Game.ServerUser()["USER_CHIPS"]);
	}

	// Days since the saved claim, less one, pick the tile, and showing again does not open a
	// second one.
	[Fact]
	public void DailyBonusTileFollowsTheDayCount()
	{
		// The claim is moved 3 × 86400 back, so days less one is 3 − 1 = 2, which picks items[2],
		// the "day 3" tile.
		App.bonusData = new BonusData { bonusTime = App.GetCurrentTimeMillis() - 3 * 86400 };
		App.SaveBonus();
		// GetChip runs twice with Cancel between, so a second opening would add a second tile to
		// the one show.
		string screen = Game.AsNewGuest("call MenuController.GetChip", "call DailyBonus.Cancel", "call MenuController.GetChip", "show");
		Assert.Contains("items[2]/image: Textures/Daily bonus/day 3\n", screen);
		Assert.Single(Regex.Matches(screen, "Daily bonus/day \\d\n"));
	}

	[Fact]
	public void LotteryGivesChipsOnceADay()
	{
		// A fresh roulette record, so this guest has not spun today.
		App.rouleteData = new RouleteData();
		App.SaveRoulete();
		// With this seed the wheel stops with the 1M reward under the indicator.
		UnityEngine.Random.InitState(3);
		string[] s = Shows(Game.AsNewGuest("call Lotery.ToggleMiniGame", "call Lotery.LotteryHandle", "wait 5", "show", "call Lotery.ToggleMiniGame", "show"));
		Assert.Contains("Toast/gameObject/text: You get aditional 1M chips", s[0]);
		// The 1,000,000 a new guest starts with, plus the 1M reward.
		Assert.Equal(2000000, App.chip);
		Assert.True(File.Exists(Application.persistentDataPath + "/roulete.dat"));
		Assert.Contains("Toast/gameObject/text: You already do roulete today", s[1]);

		// A win whose chips could not be added says so and gives the spin back.
		App.rouleteData = new RouleteData();
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		// Nothing listens on port 1 of the loopback address, so the chip request fails. The
		// address is set back on the next line after the run.
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1");
		UnityEngine.Random.InitState(3);
		// Continues as the same guest, with the spin record reset in memory.
		s = Shows(Game.Run(1, "call Lotery.ToggleMiniGame", "call Lotery.LotteryHandle", "wait 5", "show", "call Lotery.ToggleMiniGame", "show"));
		Environment.SetEnvironmentVariable("GAME_SERVER", server);
		Assert.Contains("Toast/gameObject/text: Chips could not be added, please spin again", s[0]);
		Assert.DoesNotContain("roulete today", s[1]);
		// Still 2,000,000, because the failed add leaves the chips unchanged.
		Assert.Equal(2000000, App.chip);
	}

	[Fact]
	public void LanguageAndBonusAreSentToTheServer()
	{
		Game.AsNewGuest("call MenuController.SetUserLanguage", "call MenuController.SendBonus", "wait 1");
		// Reads the record by App.userId, which is the guest just logged in.
		JsonNode user = Game.ServerUser();
		Assert.Equal("0", (string)user["LANGUAGE_SETTING"]);
		Assert.Equal(1000000, (long)user["BONUS_CHIPS"]);
	}

	[Fact]
	public void PlayNowOpensTheGameInARoomTheChipsBuyOrShowsTheError()
	{
		Assert.StartsWith("scene 3", Game.AsNewGuest("call PlayNow.TapPlayNow", "wait 2", "show"));
		Assert.Equal("S0002", PhotonNetwork.room.name);
		// Only the local count is lowered; the next run, as the same guest, must be refused.
		App.chip = 1000;
		Assert.Contains("Toast/gameObject/text: Not enough chips", Game.Run(1, "call PlayNow.TapPlayNow", "wait 1", "show"));
	}

	[Fact]
	public void RoomListJoinsARowOrRefusesTooFewChips()
	{
		// s[0] is the list, s[1] comes after clicking the "#5" row, and s[2] comes after clicking
		// the row the path names without an index.
		string[] s = Shows(Game.AsNewGuest("call MenuController.TapTable", "wait 1", "show", "click RoomController/contentParent/RoomList(Clone)#5/button", "show",
			"click RoomController/contentParent/RoomList(Clone)/button", "wait 1", "show"));
		Assert.Equal(new[] { "Beginner 1", "Basic 1", "Advance 1", "Expert 1" }, RoomNames(s[0]));
		Assert.Contains("Toast/gameObject/text: You dont have sufficient chip to join this room", s[1]);
		Assert.StartsWith("scene 3", s[2]);
		Assert.Equal("H0001", PhotonNetwork.room.name);
	}

	[Fact]
	public void RoomFiltersShowAndHideRows()
	{
		// Each filter is set by a click on its control followed by the call that reads it. One
		// snapshot follows each filter, in this order: speed, 9 players, full, empty, then inner
		// level 2.
		string[] s = Shows(Game.AsNewGuest("call MenuController.TapTable", "wait 1", "click RoomController/fast", "call RoomController.ToggleSpeed", "show",
			"click RoomController/settingPlayer9", "call RoomController.Toggle9Players", "show", "click RoomController/settingFull", "call RoomController.ToggleFull", "show",
			"click RoomController/settingEmpty", "call RoomController.ToggleEmpty", "show", "call RoomController.ToggleInnerLevel 2", "show"));
		Assert.Equal(new[] { "Beginner 2", "Beginner 3", "Basic 2", "Advance 2", "Expert 2" }, RoomNames(s[0]));
		Assert.Equal(new[] { "Beginner 2", "Basic 2", "Expert 2" }, RoomNames(s[1]));
		// With the full filter added, no row passes.
		Assert.Empty(RoomNames(s[2]));
		Assert.Equal(5, RoomNames(s[3]).Length);
		// A level keeps the speed chosen.
		Assert.Equal(new[] { "Advance 2" }, RoomNames(s[4]));
		// A fresh Room scene run for the same guest, with level 0 chosen.
		string beginner = Game.Run(2, "wait 1", "call RoomController.ToggleInnerLevel 0", "show");
		Assert.Equal(new[] { "Beginner 1" }, RoomNames(beginner));
	}

	[Fact]
	public void RoomRefreshAddCoinAndBack()
	{
		// Only logs in a new guest, so the Room runs below are made as that user.
		Game.AsNewGuest();
		// The same four rows as the unfiltered list in the join test.
		Assert.Equal(4, RoomNames(Game.Run(2, "call RoomController.Refresh", "wait 1", "show")).Length);
		Assert.StartsWith("scene 7", Game.Run(2, "call RoomController.AddCoin", "wait 1", "show"));
		Assert.StartsWith("scene 1", Game.Run(2, "call RoomController.Back", "wait 1", "show"));
	}

	const string Panel = "RoomController/createRoom/";

	[Fact]
	public void VipRoomInvitesAFriendWhoJoinsFromTheMessageInVipMode()
	{
		// The fields pass every CreateRoom check (1000 < 2000 < 3000), and the one invitee is the
		// VIP user's seeded friend.
		Game.As(ServerFixture.VIP, "call MenuController.TapTable", "wait 2", "call RoomController.Vip", "set " + Panel + "userName Club", "set " + Panel + "little 1000", "set " + Panel + "big 2000",
			"set " + Panel + "min 3000", "set " + Panel + "max 5000", "call CreateRoom.Invite", "wait 2", "click FriendInvitation/parent/InviteFriendItem(Clone)/toggle",
			"call FriendInvitation.Done", "call CreateRoom.Create", "wait 3");
		Assert.Equal(3, Player.sceneIndex);
		Assert.StartsWith("V", PhotonNetwork.room.name);
		// Reads the private static PLAYING_MODE by reflection; 2 is the value this room must
		// leave.
		Assert.Equal(2, typeof(GameController).GetField("PLAYING_MODE", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
		// Clears the room values left by the host's run, so those checked below come from the
		// friend's own join.
		GameController.InitParam("", "", 0, 0, 0, 0);
		// The second device's message list holds the host's invitation, and clicking it joins the
		// room.
		string screen = Game.As("02:00:00:00:00:02", "call MenuController.TapMessage", "wait 2", "show", "click MessageController/personalParent/MessageItem(Clone)/button", "wait 3", "show");
		Assert.Contains("personalParent/MessageItem(Clone)/name: Club Host\n", screen);
		Assert.Contains("personalParent/MessageItem(Clone)/message: Invitation to join VIP room", screen);
		Assert.Contains("scene 3", screen);
		// VIP mode: the room's own size, and no automatic sit or seated bots.
		Assert.StartsWith("V", GameController.ROOM_ID);
		Assert.Equal(2, GameController.MAX_PLAYER);
		Assert.DoesNotContain("InitialChipSetting/min", screen);
		Assert.DoesNotContain("players[0]/coin", screen);
	}

	// A regular user's Room scene hides the create-room panel; a VIP's shows it.
	[Fact]
	public void CreateRoomIsForVipsAndChecksItsFields()
	{
		Game.AsNewGuest("call MenuController.TapTable", "wait 1");
		// A new guest is not VIP, so the panel stays hidden.
		Assert.False(RoomController.self.createRoomGameObject.activeSelf);
		// One show follows each Create, matching the toasts below. Blank fields fail first, then
		// little 0. Little 2000 equal to big 2000 fails, because big must be strictly bigger. Min
		// 1000 fails against big 2000. With min 3000 the numbers pass and only the empty invite
		// list is left.
		string[] s = Shows(Game.As(ServerFixture.VIP, "call MenuController.TapTable", "wait 1", "call RoomController.Vip", "call CreateRoom.Create", "show", "set " + Panel + "userName Club",
			"set " + Panel + "little 0", "set " + Panel + "big 2000", "set " + Panel + "min 1000", "set " + Panel + "max 5000", "call CreateRoom.Create", "show",
			"set " + Panel + "little 2000", "call CreateRoom.Create", "show", "set " + Panel + "little 1000", "call CreateRoom.Create", "show",
			"set " + Panel + "min 3000", "call CreateRoom.Create", "show"));
		Assert.True(RoomController.self.createRoomGameObject.activeSelf);
		string[] toasts = { "Please fill in the blank field", "LITTLE BET cannot be zero", "BIG BET must be bigger than LITTLE BET", "MIN CASH must be bigger than BIG BET", "Please specify invite list" };
		for (int i = 0; i < toasts.Length; i++)
			Assert.Contains("Toast/gameObject/text: " + toasts[i] + "\n", s[i]);
	}

	[Fact]
	public void TournamentRefusesAClosedRoomAndWaitsInAnOpenOne()
	{
		string[] pops = { "call TournamentController.PopSetting", "call TournamentController.PopQuestion", "wait 1" };
		// Each popup is toggled twice, so both end closed.
		Game.AsNewGuest(new[] { "call MenuController.TapTournament", "wait 1" }.Concat(pops).Concat(pops).ToArray());
		Assert.False(TournamentController.self.settingPopup.activeSelf || TournamentController.self.questionPopup.activeSelf);
		// s[0] is the list, s[1] comes after the "#2" click, and s[2] comes after joining the
		// unindexed row, while waiting.
		string[] s = Shows(Game.Run(5, "wait 1", "show",
			"click TournamentController/contentParent/RoomList(Clone)#2/button", "wait 1", "show", "click TournamentController/contentParent/RoomList(Clone)/button", "wait 1.5", "show"));
		Assert.Equal(new[] { "Shootout 3", "Shootout 6", "Shootout Closed" }, RoomNames(s[0]));
		Assert.Contains("Toast/gameObject/text: You cant join this tournament", s[1]);
		Assert.Contains("waitingController/loadingText: .\n", s[2]);
		Assert.Equal("T0001", PhotonNetwork.room.name);
		// After Cancel, another tournament in the same visit is the one joined.
		string log = Logged.During(() => Game.Run(5, "wait 1", "click TournamentController/contentParent/RoomList(Clone)/button", "wait 1",
			"call WaitingController.Cancel", "wait 1", "click TournamentController/contentParent/RoomList(Clone)#1/button", "wait 1"));
		Assert.Equal("T0002", PhotonNetwork.room.name);
		Assert.EndsWith("max player : 6", log.Trim());
		Assert.DoesNotContain("NullReferenceException", log);
		Assert.StartsWith("scene 1", Game.Run(5, "call TournamentController.Back", "wait 1", "show"));
	}

	[Fact]
	public void HowToPlayWalksNinePagesThenPlays()
	{
		// ScreenTap must close the card popup that PopCard opened.
		Game.Run(6, "call HowToPlay.PopCard", "wait 1", "call HowToPlay.ScreenTap");
		Assert.False(Player.Find("HowToPlay").GetComponent<HowToPlay>().popupCardGameObject.activeSelf);
		var script = new List<string>();
		// Eight Next calls, each followed by a show, give s[0] to s[7]. Progress after n Nexts is
		// n/8: s[1] is 2/8 = 0.25, s[7] is 8/8 = 1, and after Back s[8] is 7/8 = 0.875.
		for (int i = 0; i < 8; i++)
			script.AddRange(new[] { "call HowToPlay.Next", "show" });
		// From 0.875 the first Next returns to the last page, and the second, on "Play", starts
		// the game in s[9].
		script.AddRange(new[] { "call HowToPlay.Back", "show", "call HowToPlay.Next", "call HowToPlay.Next", "wait 1", "show" });
		string[] s = Shows(Game.Run(6, script.ToArray()));
		Assert.Contains("progress: 0.25\n", s[1]);
		Assert.Contains("tableCard4: Textures/Card/Diamonds/12", s[1]);
		Assert.Contains("playerCard1: Textures/Card Glow/Diamonds/4", s[3]);
		Assert.Contains("progress: 1\n", s[7]);
		Assert.Contains("nextText: Play", s[7]);
		Assert.Contains("progress: 0.875\n", s[8]);
		Assert.StartsWith("scene 3", s[9]);
		Assert.StartsWith("S", PhotonNetwork.room.name);
	}

	[Fact]
	public void SettingsAreKeptForTheNextLogin()
	{
		string first = Game.AsNewGuest("call MenuController.Setting", "wait 1", "show", "set SettingController/volume 0.5", "call SettingController.VolumeChange",
			"set SettingController/brightnessSlider 0.6", "call SettingController.BrightnessChange", "click SettingController/sitAutomatic", "call SettingController.SitAutomaticChange",
			"click SettingController/news", "call SettingController.GetNewsChange", "click SettingController/chipCalculation", "call SettingController.ChipCalculation",
			"call SettingController.CheckUpgrade", "wait 1");
		Assert.True(Player.Find("SettingController/upgradeController").GetComponent<UpgradeController>().animator.GetBool("isshow"));
		// Both open on, as the settings start, so the first click turns each off.
		Assert.Contains("SettingController/news: [x]", first);
		Assert.Contains("SettingController/chipCalculation: [x]", first);
		// Both flags were on and one click each turned them off.
		Assert.False(SettingController.isNews || SettingController.isChipCalculation);
		// AsGuest keeps the same device address, so this login is the same guest with its saved
		// settings.
		string[] s = Shows(Game.AsGuest("call MenuController.Setting", "wait 1", "show", "click SettingController/muteSound", "call SettingController.MuteSoundChange", "call SettingController.Back", "wait 1", "show"));
		// Puts back the starting values so later tests open with both flags on; the output checked
		// below was already taken.
		SettingController.isNews = SettingController.isChipCalculation = true;
		Assert.Contains("SettingController/news: [ ]", s[0]);
		Assert.Contains("SettingController/chipCalculation: [ ]", s[0]);
		Assert.Contains("volume: 0.5\n", s[0]);
		Assert.Contains("sitAutomatic: [x]", s[0]);
		Assert.StartsWith("scene 1", s[1]);
		string third = Game.AsGuest("call MenuController.Setting", "wait 1", "show");
		Assert.Contains("muteSound: [x]", third);
		// Muting shows the volume as 0.
		Assert.Contains("volume: 0\n", third);
		// Either text is accepted, since the stored 0.6 may print as 0.5999.
		Assert.Matches("brightnessSlider: 0\\.(6|5999)", third);
	}
}
