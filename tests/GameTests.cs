/*
 * Drives the poker table through the Player command runner and checks seating, betting, showdowns,
 * payouts and side actions against the game's state and printed screen. Each test begins with
 * Table or Game.AsNewGuest, then Do runs more commands on the same loaded scene and captures what
 * they print, and Until advances game time in quarter seconds until a condition holds. Sit seeds
 * Random before buying in, and Deal rewrites the shuffled deck so that a hand's cards are fixed.
 * The tests share GameController.self and the static App account, and xUnit runs them one at a
 * time because they share the "game" collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The table (scene 3) reached by Play Now, with the AI seats of a one-client room. After Table()
// the scene stays loaded, and Do/Until go on driving it.
[Collection("game")]
public class GameTests
{
	static GameController Gc { get { return GameController.self; } }
	/// <summary>
	/// The client's own seat in drawn order, which the buy-in test finds at index 4.
	/// </summary>
	static PlayerItem Me { get { return Gc.players[Gc.calculatedPlayerPosition]; } }

	static string Table(params string[] commands)
	{
		// Starts over as a new guest, taps Play Now and waits 2 seconds of game time before the
		// given commands, and returns Game.AsNewGuest's text.
		return Game.AsNewGuest(new[] { "call PlayNow.TapPlayNow", "wait 2" }.Concat(commands).ToArray());
	}

	static string Do(params string[] commands)
	{
		// Each call uses a new writer, so the result holds only these commands' output.
		var output = new StringWriter();
		Player.output = output;
		foreach (string c in commands) Player.Execute(c);
		return output.ToString();
	}

	static void Until(Func<bool> done, float limit = 400)
	{
		// Each poll steps game time by a quarter second, so the default limit of 400 allows 1600
		// polls; if done is still false after that, the assert fails the test.
		for (float t = 0; t < limit && !done(); t += 0.25f) Player.Wait(0.25f);
		Assert.True(done());
	}

	// Sits with the minimum buy-in; the seed makes the AI's choices repeat.
	static void Sit(int seed)
	{
		UnityEngine.Random.InitState(seed);
		Do("call InitialChipSetting.Submit");
	}

	static bool MyTurn() { return NormalAction.self.IsActive(); }
	/// <summary>
	/// True once any seat other than Gc.playerPosition shows its hand-class label, which these
	/// tests take as the showdown.
	/// </summary>
	static bool ShowingWinner() { return Gc.players.Any(p => p.cardStatus.gameObject.activeSelf && p.index != Gc.playerPosition); }
	/// <summary>
	/// Player.Find throws ArgumentException for a path that is not on screen, and that counts as
	/// not shown.
	/// </summary>
	static bool Shown(string path) { try { Player.Find(path); return true; } catch (ArgumentException) { return false; } }

	// "Ah" is the ace of hearts: id = suit * 13 + rank.
	static int C(string card) { return "cdhs".IndexOf(card[1]) * 13 + "23456789TJQKA".IndexOf(card[0]); }

	// Lays the current deck out: the board, then the hole cards of the seats named.
	static void Deal(string board, params (int seat, string cards)[] holes)
	{
		// Maps a deck position to the card id it must hold: positions 0 to 4 are the board, and
		// each named seat's card0 and card1 positions are its hole cards; the board string needs
		// five cards.
		var want = new Dictionary<int, int>();
		string[] b = board.Split(' ');
		for (int i = 0; i < 5; i++) want[i] = C(b[i]);
		foreach (var h in holes)
		{
			want[Gc.players[h.seat].card0] = C(h.cards.Split(' ')[0]);
			want[Gc.players[h.seat].card1] = C(h.cards.Split(' ')[1]);
		}
		// The ids not asked for fill the other positions in ascending order: Deal("Ah Kh Qh 2c
		// 7d", (0, "Jh Th")) gives positions 0 to 4 the ids 38, 37, 36, 0 and 18, gives seat 0 the
		// ids 35 and 34, and gives the rest 1, 2, 3 and so on.
		var rest = new Queue<int>(Enumerable.Range(0, 52).Except(want.Values));
		for (int p = 0; p < 52; p++) Gc.listCard.suffledIndex[p] = want.TryGetValue(p, out int id) ? id : rest.Dequeue();
	}

	const string RoyalBoard = "Ah Kh Qh Jh Th";

	[Fact]
	public void SittingOpensTheBuyInWhoseSubmitStartsTheHandAndCancelLeaves()
	{
		// The buy-in panel opens on arrival with a minimum of 100.000, and the client is drawn at
		// seat 4.
		string screen = Table("show");
		Assert.True(InitialChipSetting.self.IsActive());
		Assert.Contains("InitialChipSetting/min: 100.000", screen);
		Assert.Equal(4, Gc.calculatedPlayerPosition);
		// Three seconds after buying in, the seat holds 100.000 and seat 6 has posted the 10.000
		// big blind.
		screen = Do("call InitialChipSetting.Submit", "wait 3", "show");
		Assert.Contains("GameController/players[4]/coin: $100.000", screen);
		Assert.Contains("GameController/players[6]/playerBet/text: $10.000", screen);
		// A second Table starts over as another guest, and cancelling that guest's buy-in leaves
		// the table for scene 2.
		Table("call InitialChipSetting.Cancel", "wait 1");
		Assert.Equal(2, Player.sceneIndex);
	}

	[Fact]
	public void OneHandIsDealtPlayedShownAndPaidThenTheNextStartsWithTheDealerMoved()
	{
		Table();
		// Buying in leaves the account's chips as they are, while each bet takes from them, as the
		// assert after the check shows.
		long chips = App.chip;
		Sit(3);
		long winnerStack = Gc.players[0].coinValue;
		// Seat 0's jack and ten of hearts join the board's ace, king and queen of hearts in a
		// royal flush.
		Deal("Ah Kh Qh 2c 7d", (0, "Jh Th"));
		Assert.Equal("", Gc.players[6].playerBet.text.text);
		Until(() => Gc.players[6].playerBet.text.text == "$10.000");
		Assert.Equal("$5.000", Gc.players[5].playerBet.text.text);
		Assert.StartsWith(GameController.ROOM_ID + "-G", Gc.gameplay_id);
		Until(MyTurn);
		// Calling the big blind takes 10.000 from the account.
		Do("call NormalAction.DoCheck");
		Assert.Equal(chips - 10000, App.chip);
		var said = new HashSet<string>();
		bool aiActed = false;
		Until(() =>
		{
			// The winner label is read on every poll, so each street name it shows along the way
			// is collected.
			said.Add(WinnerCardStatus.self.text.text);
			aiActed |= Gc.players.Any(p => p.isAI && (p.action == PlayerItem.ACTION_CALL || p.action == PlayerItem.ACTION_RAISE));
			return ShowingWinner();
		});
		Assert.Superset(new HashSet<string> { "Flop", "Turn", "River" }, said);
		Assert.True(aiActed);
		Assert.Equal("Royal Flush", Gc.players[0].GetCardStatus());
		Assert.Equal("Royal Flush", WinnerCardStatus.self.text.text);
		Player.Wait(3);
		// Three seconds on, the pot has reached the winner's stack, and the account still shows
		// only the 10.000 loss.
		Assert.True(Gc.players[0].coinValue > winnerStack);
		Assert.Equal(chips - 10000, App.chip);
		// The next hand moves the blinds on, so seat 6, the big blind last hand, becomes the small
		// blind.
		Until(() => Gc.players[6].foreheadText.text == "Sm. Blind", 12);
		string menu = Do("call GameController.ExitRoom", "wait 2", "call RoomController.Back", "wait 2", "show");
		// 990.000 is a new guest's 1.000.000 less the 10.000 lost, and the hand counts as one
		// loss.
		Assert.Contains("MenuController/winLose: WIN : 0 , LOSE : 1", menu);
		Assert.Contains("MenuController/chip: 990.000", menu);
	}

	// Checks or calls on each of my turns until done.
	static void CallUntil(Func<bool> done, float limit = 400)
	{
		// Acts on this client's turn before each check of done, so its turns keep passing during
		// the wait.
		Until(() => { if (MyTurn()) Do("call NormalAction.DoCheck"); return done(); }, limit);
	}

	// Leaves between hands: the account has paid what the seat paid, and the Menu and the server show it.
	static void LeaveAgreeing(long start)
	{
		// The account ends at the start less the 100.000 buy-in plus the seat's stack: a 1.000.000
		// start and a 130.000 stack give 1.030.000.
		long chips = start - 100000 + Me.coinValue;
		Assert.Equal(chips, App.chip);
		string menu = Do("call GameController.ExitRoom", "wait 2", "call RoomController.Back", "wait 2", "show");
		Assert.Contains("MenuController/chip: " + App.GetFormatedNumber(chips), menu);
		Assert.Equal(chips, (long)Game.ServerUser()["USER_CHIPS"]);
	}

	[Fact]
	public void AsBigBlindThePlayerWinsAndTheAccountPaysAndGetsWhatTheSeatDoes()
	{
		Table();
		long start = App.chip;
		Sit(7);
		// Keeps calling hand after hand, for up to 3000 seconds of game time, until the blinds
		// reach this seat.
		CallUntil(() => Me.foreheadText.text == "Big Blind", 3000);
		Deal("Ah Kh Qh 2c 7d", (4, "Jh Th"));
		long chips = App.chip;
		// The account grows only when the seat wins a pot.
		CallUntil(() => App.chip > chips);
		LeaveAgreeing(start);
	}

	[Fact]
	public void OnTheirTurnThePlayerCallsChecksRaisesWithTheSliderAndAPotButtonAndFolds()
	{
		Table();
		long start = App.chip;
		Sit(5);
		// Every seat plays the board's royal flush, so any showdown is a tie.
		Deal(RoyalBoard);
		// Choosing Call Any after Fold leaves Fold unchecked, and the call is made without a
		// command when the turn comes.
		Do("wait 2", "call AutomaticAction.DoAutomaticFold", "call AutomaticAction.DoAutomaticCallAny");
		Assert.False(AutomaticAction.self.fold.IsChecked());
		Until(() => Me.action == PlayerItem.ACTION_CALL);
		Assert.True(Me.currentBet >= 10000);
		Assert.Equal(start - Me.currentBet, App.chip);
		Until(MyTurn);
		Do("call NormalAction.DoCheck");
		Assert.Contains(Me.action, new[] { PlayerItem.ACTION_CHECK, PlayerItem.ACTION_CALL });
		Until(MyTurn);
		long chips = App.chip, stack = Me.coinValue;
		// The first DoCall opens the raise slider, and All In sets the slider to the whole stack.
		Do("call NormalAction.DoCall", "call RaiseSlider.AllIn");
		Assert.Equal(stack, (long)RaiseSlider.self.slider.value);
		long pot = Gc.players.Sum(p => p.currentBet);
		Do("call RaiseSlider.OnePot");
		// One Pot asks for the sum of all seats' current bets, kept between the slider's minimum
		// and the stack: a 30.000 pot with a 20.000 minimum and a 90.000 stack gives 30.000.
		Assert.Equal(Math.Clamp(pot, (long)RaiseSlider.self.slider.minValue, stack), (long)RaiseSlider.self.slider.value);
		string screen = Do("set RaiseSlider/slider 20000", "show");
		Assert.Contains("RaiseSlider/raiseValue: 20.000", screen);
		// A second DoCall while the slider is open confirms the raise at the slider's value.
		Do("call NormalAction.DoCall");
		Assert.False(RaiseSlider.self.IsActive());
		Assert.Equal(PlayerItem.ACTION_RAISE, Me.action);
		Assert.Equal(chips - 20000, App.chip);
		Until(MyTurn);
		Assert.Equal(20000, Me.currentBet); // already in this round: the pot button's raise comes on top of it
		Do("call NormalAction.DoCall", "call RaiseSlider.ThirdPot");
		long third = (long)RaiseSlider.self.slider.value;
		Do("call NormalAction.DoCall");
		Assert.Equal(20000 + third, Me.currentBet);
		Until(MyTurn);
		Do("call NormalAction.DoFold");
		Assert.False(Me.NotFolding());
		// Waits for the next hand, so that the seat leaves between hands.
		Until(() => Gc.players[6].foreheadText.text == "Sm. Blind");
		LeaveAgreeing(start);
	}

	[Fact]
	public void ChatAndEmoticonsShowOnThePlayersSeat()
	{
		Table("call InitialChipSetting.Submit", "call GameController.ShowKeyboard", "set ChatDetail/inputField hello table");
		// The seat's picture is kept so that the later asserts can compare by reference.
		Texture picture = Me.profilePicture.texture;
		Assert.Contains("GameController/players[4]/chatText: hello table", Do("call ChatDetail.Send", "show"));
		Do("call ChatDetail.SendEmoticon 3");
		Assert.NotSame(picture, Me.profilePicture.texture);
		Player.Wait(3.1f);
		// A little over 3 seconds after the emoticon, the very same picture object is back.
		Assert.Same(picture, Me.profilePicture.texture);
	}

	[Fact]
	public void AProfileAddsAFriendSendsChipsAndGiftsAndShakesHands()
	{
		Game.AsNewGuest();
		// The first guest's id, name and device address, kept so the test can sign in as that
		// guest at the end.
		string other = App.userId, otherName = App.userName, otherMac = Environment.GetEnvironmentVariable("DEVICE_MAC");
		Table("call InitialChipSetting.Submit");
		string me = App.userName;
		// Another client sits down at logical seat 5, drawn at seat 0.
		Gc.photonView.RPC("SyncSit", PhotonTargets.All, other, otherName, 5, "200000", 3);
		// Tapping drawn seat 0 opens the profile of the guest the RPC above seated there.
		Assert.Contains("profilePopupPanel/id: ID : " + other, Do("call GameController.UserTap 0", "wait 1", "show"));
		Do("call ProfilePopupPanel.AddFriend", "wait 0.1");
		Assert.True(Shown("Handshake/gameObject"));
		// The 5.000 comes out of both the account and the seat and goes to seat 0: 1.000.000
		// becomes 995.000, 100.000 becomes 95.000 and 200.000 becomes 205.000.
		Do("call GameController.UserTap 0", "set GameController/profilePopupPanel/chipSlider 5000", "call ProfilePopupPanel.SendChip", "wait 0.5");
		Assert.Equal(995000, App.chip);
		Assert.Equal(95000, Me.coinValue);
		Assert.Equal(205000, Gc.players[0].coinValue);
		// A transfer the server refuses (the account's chips spent on another device) moves nothing.
		Game.Server("api/user/update_chips", "user_id", App.userId, "chips_added", "-991000");
		// After the server takes 991.000, the account holds 4.000 there, less than the 5.000 sent,
		// so both stacks stay as they were.
		Do("call GameController.UserTap 0", "set GameController/profilePopupPanel/chipSlider 5000", "call ProfilePopupPanel.SendChip", "wait 0.5");
		Assert.Equal(95000, Me.coinValue);
		Assert.Equal(205000, Gc.players[0].coinValue);
		Assert.Contains("list[0]/rawImage: Textures/Game/beer", Do("call ProfilePopupPanel.SendGift 0", "wait 0.1", "show"));
		Environment.SetEnvironmentVariable("DEVICE_MAC", otherMac);
		// Back as the first guest, the menu shows 1.000.000 plus the one transfer the server
		// accepted, and the screen from scene 11 onward ends a line with the sender's name.
		string screen = Game.AsGuest("show", "call MenuController.TapInteract", "wait 2", "show");
		Assert.Contains("MenuController/chip: 1.005.000", screen);
		Assert.Matches(": " + me + "\r?\n", screen.Substring(screen.IndexOf("scene 11")));
	}

	[Fact]
	public void ATipToTheDealerLeavesThePlayersStack()
	{
		string screen = Table("call InitialChipSetting.Submit", "call GameController.SendTip", "set SendTipDealer/slider 20000",
			"call SendTipDealer.SendTip", "wait 0.5", "show");
		// The 20.000 tip comes out of the seat's 100.000 stack.
		Assert.Contains("GameController/players[4]/coin: $80.000", screen);
		Assert.Contains("Toast/gameObject/text: Thank's for our tip", screen);
	}

	[Fact]
	public void TheMenuStandsOpensSettingsAndTheTutorialAndChangesRoom()
	{
		Table("call InitialChipSetting.Submit", "call GameController.OpenTutorial");
		Assert.True(Gc.tutorialGameObject.activeSelf);
		Do("call GameController.CloseTutorial", "call GameController.ToggleMenu");
		Assert.False(Gc.tutorialGameObject.activeSelf);
		Assert.True(Gc.menuAnimator.GetBool("isshow"));
		Assert.Contains("SettingController/volume", Do("call GameController.Setting", "wait 0.5", "show"));
		Do("call SettingController.Back", "wait 0.5");
		Assert.False(Gc.settingController.gameObject.activeSelf);
		Assert.Equal(GameController.ROOM_ID, PhotonNetwork.room.name);
		// Standing clears the seat's chip text, and tapping that same seat, 4, reopens the buy-in.
		Do("call GameController.Stand");
		Assert.Equal("", Me.coin.text);
		Do("call GameController.UserTap 4");
		Assert.True(InitialChipSetting.self.IsActive());
		Do("call InitialChipSetting.Submit");
		Assert.False(Me.IsActivate()); // sat down again mid-hand: plays from the next hand
		Do("call GameController.ChangeRoom", "wait 1");
		Assert.Equal(2, Player.sceneIndex);
	}

	// A guest left with 150.000 chips buys in for 100.000 and loses it all in.
	static void OutOfChips()
	{
		Game.AsNewGuest();
		Game.Server("api/user/update_chips", "user_id", App.userId, "chips_added", "-850000");
		Game.AsGuest("call PlayNow.TapPlayNow", "wait 2");
		Sit(11);
		// Each other seat dealt here makes a flush or a full house with this board, while seat 4's
		// 2c 3d add nothing to the board's pair of nines.
		Deal("4h 8h Qh 9s 9c", (4, "2c 3d"), (0, "Ah Kh"), (1, "Jh Th"), (2, "7h 6h"), (3, "5h 3h"),
			(5, "Qs Qd"), (6, "8s 8d"), (7, "4s 4d"), (8, "9d Qc"));
		Until(MyTurn);
		// Goes all in: DoCall opens the slider, All In fills it, and the second DoCall confirms.
		Do("call NormalAction.DoCall", "call RaiseSlider.AllIn", "call NormalAction.DoCall");
		Until(() => Shown("GameController/goToShop/gameObject"));
		// 150.000 less the 100.000 stake lost leaves 50.000.
		Assert.Equal(50000, App.chip);
	}

	[Fact]
	public void OutOfChipsTheShopOpensOrTheRoomList()
	{
		OutOfChips();
		Do("call GoToShop.GoShop", "wait 1");
		Assert.Equal(7, Player.sceneIndex);
		OutOfChips();
		Do("call GoToShop.Cancel", "wait 1");
		Assert.Equal(2, Player.sceneIndex);
	}

	[Fact]
	public void APlayerWhoKeepsFoldingBeforeTheFlopIsKickedOut()
	{
		Table("call InitialChipSetting.Submit");
		// No command acts on this client's turns, and the wait ends when the table sends the
		// client back to scene 2.
		Until(() => Player.sceneIndex == 2);
		Player.Wait(1);
		Assert.True(Shown("KickedOut/gameObject"));
	}

	[Fact]
	public void AVipTableIsJoinedAndWaitsForASecondPlayer()
	{
		Game.AsNewGuest("call MenuController.TapMessage", "wait 1", "call MessageItem.JoinRoom H0003", "wait 2",
			"call GameController.UserTap 6", "call InitialChipSetting.Submit", "wait 30");
		Assert.Equal(3, Player.sceneIndex);
		Assert.True(Gc.players[6].IsSitting());
		// After 30 seconds alone, no seat has been dealt a first card.
		Assert.DoesNotContain(Gc.players, p => p.cardsTransforms[0].gameObject.activeSelf);
	}

	[Fact]
	public void ListCardNamesEveryHandClass()
	{
		Table();
		ListCard cards = Gc.listCard;
		string Judge(string hand)
		{
			string[] c = hand.Split(' ');
			// The first two cards go to deck positions 5 and 6, which CalculateCards(5, 6) takes
			// as the hole cards, and the other five go to board positions 0 to 4.
			for (int i = 0; i < 7; i++) cards.suffledIndex[i < 2 ? 5 + i : i - 2] = C(c[i]);
			cards.CalculateCards(5, 6);
			return cards.GetResult();
		}
		Assert.Equal("Royal Flush", Judge("Ah Kh Qh Jh Th 2c 3d"));
		Assert.Equal("Straight Flush", Judge("9h 8h 7h 6h 5h 2c Kd"));
		Assert.Equal("Straight Flush", Judge("2h 3h 4h 5h 6h Kh 9c"));
		// sortedResult holds deck positions; mapped through suffledIndex modulo 13 they give
		// ranks, here 6 down to 2, with the king of hearts left out.
		Assert.Equal(new[] { 4, 3, 2, 1, 0 }, cards.sortedResult.Select(p => cards.suffledIndex[p] % 13));
		Assert.Equal("Straight Flush", Judge("Ah 2h 3h 4h 5h 9h Kd"));
		// In the ace-low straight, the ace (rank 12) comes last.
		Assert.Equal(new[] { 3, 2, 1, 0, 12 }, cards.sortedResult.Select(p => cards.suffledIndex[p] % 13));
		Assert.Equal("Royal Flush", Judge("Ac Kc Qc Jc Tc Ts 2d"));
		// Clubs have suit 0, so their ids equal their ranks, which shows that the ten of clubs was
		// chosen over the ten of spades.
		Assert.Equal(new[] { 12, 11, 10, 9, 8 }, cards.sortedResult.Select(p => cards.suffledIndex[p]));
		Assert.Equal("4 Of A Kind", Judge("9c 9d 9h 9s 2c 5d Kh"));
		Assert.Equal("Full House", Judge("9c 9d 9h Ks Kc 2d 4h"));
		Assert.Equal("Flush", Judge("2h 7h 9h Jh Kh 3c 4d"));
		Assert.Equal("Straight", Judge("5c 6d 7h 8s 9c Kd 2h"));
		Assert.Equal("3 Of A Kind", Judge("9c 9d 9h 2s 5c Kd Jh"));
		Assert.Equal("Dual Pairs", Judge("9c 9d 5h 5s 2c Kd Jh"));
		Assert.Equal("Pairs", Judge("9c 9d 5h 3s 2c Kd Jh"));
		Assert.Equal("High Card", Judge("9c Td 5h 3s 2c Kd Jh"));
		Judge("2h 3h 4h 5h 6h Kh 9c");
		// Six positions, the hole cards and the first four board cards, still find the straight
		// flush laid out by the previous Judge.
		cards.CalculateCurrentCard(new[] { 5, 6, 0, 1, 2, 3 });
		Assert.Equal("Straight Flush", cards.GetResult());
	}

	[Fact]
	public void AJoiningPlayerSeesTheBoardTheMasterSyncs()
	{
		Table();
		Deal(RoyalBoard);
		Gc.photonView.RPC("SyncTableCard", PhotonTargets.All, Enumerable.Range(0, 23).Select(p => (object)Gc.listCard.suffledIndex[p]).Append(3).ToArray());
		// Texture names are read from their 15th character on, so board ids 38 down to 34 show as
		// Hearts/12 down to Hearts/8.
		Assert.Equal(new[] { "Hearts/12", "Hearts/11", "Hearts/10", "Hearts/9", "Hearts/8" }, Gc.tableCards.Select(t => t.texture2D.name.Substring(14)));
	}

	[Fact]
	public void AClientWhoLeavesOnTheirTurnFoldsOnlyTheirSeat()
	{
		Table();
		Sit(7);
		Until(() => Gc.players[7].IsPlaying());
		bool[] inHand = Gc.players.Select(p => p.NotFolding()).ToArray();
		var other = new PhotonPlayer(2);
		other.SetScore(Gc.players[7].index);
		// The leaving client carries seat 7's index as its score.
		Player.Broadcast("OnPhotonPlayerDisconnected", other);
		Player.Wait(0.1f);
		Assert.False(Gc.players[7].NotFolding());
		// Every other seat's in-hand state is what it was before the leave.
		Assert.Equal(inHand.Where((x, i) => i != 7), Gc.players.Where((p, i) => i != 7).Select(p => p.NotFolding()));
	}

	// Plays my turns with the commands given until the winner shows, then waits out the payout. Gives each seat's
	// stack and total bet, and whether it was still in the hand, as they were when the winner showed.
	static (long[] stack, long[] bet, bool[] inHand) Showdown(params string[] myTurn)
	{
		long[] stack = null, bet = null;
		bool[] inHand = null;
		Until(() =>
		{
			// The winner is checked before acting, so no more commands run once it shows.
			if (ShowingWinner()) return true;
			if (MyTurn()) Do(myTurn);
			// A snapshot is taken on each poll that finds no winner, so the result holds the last
			// state before the showdown.
			stack = Gc.players.Select(p => p.coinValue).ToArray();
			bet = Gc.players.Select(p => p.totalBet).ToArray();
			inHand = Gc.players.Select(p => p.NotFolding() && p.IsActivate()).ToArray();
			return false;
		});
		// Waits two seconds per seat still in the hand plus one: with three seats, 7 seconds.
		Player.Wait(2 * inHand.Count(x => x) + 1);
		return (stack, bet, inHand);
	}

	[Fact]
	public void ATiedShowdownSplitsTheMainPotAndTheSidePot()
	{
		Table();
		Sit(21);
		Deal(RoyalBoard);
		var (stack, bet, inHand) = Showdown("call NormalAction.DoCall", "call RaiseSlider.AllIn", "call NormalAction.DoCall");
		// The main pot caps each in-hand seat's bet at this seat's bet, while folded seats give
		// all of theirs: bets of 100.000 (this seat), 150.000 and a folded 10.000 give 210.000.
		long mine = bet[4], main = bet.Select((b, i) => inHand[i] ? Math.Min(b, mine) : b).Sum();
		int tied = inHand.Count(x => x);
		Assert.True(tied > 1 && bet.Max() > mine);
		// Each tied seat gets an equal share of the main pot, and the remainder may land on this
		// seat: 210.000 split two ways is exactly 105.000.
		Assert.InRange(Me.coinValue, main / tied, main / tied + main % tied);
		// Chips only move between seats, so the stacks now add up to the stacks plus the bets at
		// the showdown.
		Assert.Equal(stack.Sum() + bet.Sum(), Gc.players.Sum(p => p.coinValue));
	}

	// My flush A K 9 8 5 against seat 0's high card of the same ranks, still in the hand at the showdown.
	[Fact]
	public void AFlushTakesThePotFromAHighCardOfTheSameRanks()
	{
		Table();
		Sit(7);
		Deal("Ah 9h 5h 3c 2d", (4, "Kh 8h"), (0, "Kd 8c"));
		var (stack, bet, inHand) = Showdown("call NormalAction.DoCheck");
		Assert.True(inHand[0]);
		// The flush takes every seat's bet, not just a share.
		Assert.Equal(stack[4] + bet.Sum(), Me.coinValue);
	}

	[Fact]
	public void TurnsGoClockwiseFromTheBigBlindAndSkipFoldedSeats()
	{
		Table("call InitialChipSetting.Submit");
		var turns = new List<int>();
		var folded = new HashSet<int>();
		Until(() =>
		{
			// The first seat found playing is taken as the one whose turn it is, and it is
			// recorded only when it differs from the last one recorded.
			int seat = Array.FindIndex(Gc.players, p => p.IsPlaying());
			if (seat >= 0 && (turns.Count == 0 || turns[turns.Count - 1] != seat))
			{
				Assert.DoesNotContain(seat, folded);
				turns.Add(seat);
			}
			folded.UnionWith(Enumerable.Range(0, 9).Where(i => !Gc.players[i].NotFolding()));
			return ShowingWinner();
		});
		// Seat 6 has the big blind, so the turns start at seat 7 and wrap from 8 to 0.
		Assert.Equal(new[] { 7, 8, 0, 1, 2, 3, 4, 5 }, turns.Take(8));
	}
}
