using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

[Collection("game")]
public class MetaTests
{
	const string Mission = "click DailyMission/parentTransform/Daily Mission Item(Clone)";

	const string Claim = "call AchievementController.CreateUserAchievement";

	[Fact]
	public void AchievementsListOpenARankingByScoreClaimAndGoBack()
	{
		string screen = null;
		string log = Logged.During(() => screen = Game.As("02:00:00:00:00:01", "call MenuController.Achievement", "wait 1",
			"call AchievementItem[1].Check", "wait 1", "show", Claim, "wait 1",
			"call AchievementController.Cancel", "call AchievementController.Cancel", "wait 1", "show"));
		// A new guest has won nothing: the same claim is refused.
		log += Logged.During(() => Game.AsNewGuest("call MenuController.Achievement", "wait 1", "call AchievementItem[1].Check", "wait 1", Claim, "wait 1"));
		Assert.Contains("Achievement List Item(Clone)/title: Asset Ranking", screen);
		Assert.Contains("Achievement List Item(Clone)/image: Textures/Achievement/asset ranking", screen);
		Assert.Contains("Achievement List Item(Clone)#2/image: Textures/Achievement/winner ranking", screen);
		Assert.Contains("achievementDetail/title: Textures/Achievement/label 3", screen);
		// Poker King ranks by chips won: the main tester (8M) above the friend (900K).
		Assert.Contains("parent/AchievementFriendItem(Clone)/name: Main Tester", screen);
		Assert.Contains("parent/AchievementFriendItem(Clone)#1/name: Friend Tester", screen);
		Assert.Contains("\"REWARD_CHIPS\":200000", log);
		Assert.Contains("\"return\":true,\"ACHIEVE_ID\":\"C0002\"", log);
		Assert.Contains("achievement C0002 not reached", log);
		Assert.Contains("scene 1", screen);
	}

	[Fact]
	public void FinishedDailyMissionPaysOnceAndIsRefusedAfter()
	{
		string screen = null;
		// The seeded mission user has played 5 hands today: Warm up (3) is finished, Regular (10) is not.
		string log = Logged.During(() => screen = Game.As("02:00:00:00:00:03", "call MenuController.DailyMission", "wait 1", "show",
			Mission + "/button", "wait 1", Mission + "/button", "wait 1", "call DailyMission.Cancel", "wait 1",
			"call MenuController.Profile", "wait 1", "show"));
		Assert.Contains("Daily Mission Item(Clone)/name: Name : Warm up", screen);
		Assert.Contains("Daily Mission Item(Clone)#1/slider: 5", screen);
		Assert.Contains("already claimed", log);
		Assert.Contains("DetailProfileController/chip: 1.020.000", screen);
	}

	[Fact]
	public void AllUsersShowsWhoLoggedIn()
	{
		string screen = Game.AsNewGuest("show", "call MenuController.AllUser", "wait 1", "show");
		string name = Regex.Match(screen, "MenuController/username: (Guest \\d+)").Groups[1].Value;
		Assert.Matches("AllUser/allUser: \\[.*\"USER_NAME\":\"" + name + "\"", screen);
	}

	// Seat commands for the testing screen: bet, five cards, name, hand class.
	static IEnumerable<string> Seat(int i, string bet, string cards, string name, string hand)
	{
		string p = "set TestingController/players[" + i + "]/";
		string[] c = cards.Split(' ');
		for (int n = 0; n < c.Length; n++) yield return p + "card" + n + " " + c[n];
		yield return p + "chip " + bet;
		yield return p + "playerName " + name;
		yield return p + "theCard " + hand;
	}

	static string Testing(params IEnumerable<string>[] seats)
	{
		var script = new List<string>();
		foreach (var s in seats) script.AddRange(s);
		script.AddRange(new[] { "call TestingController.Battle", "show", "call TestingController.Clear", "show" });
		return Game.Run(Program.SCENE_TESTING, script.ToArray());
	}

	[Fact]
	public void TestingScreenSplitsTiesAndSidePotsAndClears()
	{
		// Ana and Budi tie: they split the 300 Ana could win; Budi alone takes the next 400, Citra gets her last 200 back.
		string screen = Testing(Seat(0, "100", "10 10 5 4 3", "Ana", "p"), Seat(1, "300", "10 10 5 4 3", "Budi", "p"),
			Seat(4, "500", "A Q 9 7 5", "Citra", "h"));
		Assert.Contains("TestingController/players[1]/playerName: Budi", screen);
		Assert.Contains("yang ke-0 : Ana | yang ke-1 : Budi", screen);
		Assert.Contains("dikumpulin : 300 , kartu sama ada : 2 , abis dibagi jadi : 150 , dikasih ke Ana : 150", screen);
		Assert.Contains("----Citra dapet 200--------Budi dapet 550--------Ana dapet 150----", screen);
		string cleared = screen.Substring(screen.LastIndexOf("scene 18"));
		Assert.DoesNotContain("players[", cleared);
		// A flush beats a high card of the same ranks: no split.
		screen = Testing(Seat(0, "100", "A K 9 5 3", "Ana", "f"), Seat(1, "100", "A K 9 5 3", "Budi", "h"));
		Assert.Contains("----Ana dapet 200----", screen);
	}

	[Fact]
	public void BattleGivesTheRemainderToTheFirstTieAndPaysBankedShares()
	{
		// Dewi folded (no cards): her bet joins the pot, 401 among three equal hands; Eko loses his bet.
		string screen = Testing(Seat(0, "100", "K K 9 9 2", "Ana", "dp"), Seat(1, "100", "K K 9 9 2", "Budi", "dp"),
			Seat(2, "100", "K K 9 9 2", "Citra", "dp"), Seat(3, "1", "", "Dewi", ""), Seat(5, "100", "A K 9 7 5", "Eko", "h"));
		Assert.Contains("dikumpulin : 401 , kartu sama ada : 3 , abis dibagi jadi : 133 , dikasih ke Ana : 135", screen);
		Assert.DoesNotContain("Eko dapet", screen);
		Assert.Contains("----Citra dapet 133--------Budi dapet 133--------Ana dapet 135----", screen);
	}
}
