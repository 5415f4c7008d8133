using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameController : Photon.MonoBehaviour
{
    /// <summary>
    /// Indices accepted by PlaySoundEffect, which plays them on effectSound. They reuse the values
    /// 0..2 that PlaySound also uses for other clips, so each set only has meaning with its own
    /// method.
    /// </summary>
    public const int SOUND_ALL_IN = 0;
    public const int SOUND_TIMER = 1;
    public const int SOUND_PLAYER_TURN = 2;
    /// <summary>
    /// Seconds ShowWinner waits after the payout before it resets the table. Any elapsed showdown
    /// time a late joiner receives is subtracted from this wait.
    /// </summary>
    public const int WAITING_TIME_AFTER_ENDING = 7;
    /// <summary>
    /// Factor applied to Time.deltaTime when DoThinking advances the acting seat's timer: 2 in fast
    /// mode, 1.5 otherwise. DoPrepareRotation also uses the normal value as a 1.5-second pause.
    /// </summary>
    public const float PLAYER_TIMER_FAST_MULTIPLIER = 2f;
    public const float PLAYER_TIMER_NORMAL_MULTIPLIER = 1.5f;
    /// <summary>
    /// Values of the status field: dealing animation, betting, and showdown. A late joiner's
    /// SyncInit branches on these to rebuild the right phase. status is 0 before the first hand.
    /// </summary>
    public const int STATUS_PLAYING = 1;
    public const int STATUS_CARD_SPLIT = 2;
    public const int STATUS_SHOW_WINNER = 3;
    /// <summary>
    /// Local slot where the user's own seat is drawn once UserTap rotates the table in normal and
    /// tournament modes. MIDDLE_INDEX + 1, which is 5, is also the number of board card slots
    /// checked in ShowCurrentGlowCard and ShowGlowCard.
    /// </summary>
    public const int MIDDLE_INDEX = 4;
    /// <summary>
    /// Indices accepted by PlaySound. The first four play on actionSound; check and click play on
    /// audioSource.
    /// </summary>
    public const int SOUND_CHIP_BET = 0;
    public const int SOUND_CHIP_ALL_IN = 1;
    public const int SOUND_CARD_FOLD = 2;
    public const int SOUND_CHIP_WIN = 3;
    public const int SOUND_CHIP_CHECK = 4;
    public const int SOUND_CLICK = 5;
    /// <summary>
    /// Values for PLAYING_MODE, set by InitParam. Awake, automatic seating, start conditions, AI
    /// handling and scene exit all branch on them.
    /// </summary>
    public const int PLAYING_MODE_NORMAL = 0;
    public const int PLAYING_MODE_TOURNAMENT = 1;
    public const int PLAYING_MODE_VIP = 2;
    /// <summary>
    /// Last betting round. Rotation 0 is pre-flop, 1 the flop, 2 the turn and 3 the river; any
    /// value above 3 means showdown, which stops DoThinking and DoNextPlayer.
    /// </summary>
    private const int MAX_ROTATION = 3;
    /// <summary>
    /// In tournament mode, ShowWinner returns to the tournament scene after this many hands.
    /// </summary>
    public const int MAX_TOURNAMENT_COUNTER = 5;

    /// <summary>
    /// Set in Awake so other components can reach the table controller as GameController.self.
    /// </summary>
    public static GameController self;
    /// <summary>
    /// Seat target for tournament starts: SetMyBet and SyncSit start the hand only when this many
    /// active human seats are counted. The six-argument InitParam resets it to 9.
    /// </summary>
    public static int MAX_PLAYER = 9;
    /// <summary>
    /// When true, DoThinking uses the fast timer multiplier instead of the normal one.
    /// </summary>
    public static bool isIndicatorFast;
    /// <summary>
    /// Room settings are static so that InitParam can fill them before the game scene loads; Awake
    /// and later calls read them from there.
    /// </summary>
    public static string ROOM_ID;
    private static string ROOM_NAME;
    private static long LITTLE;
    private static long BIG;
    private static long MIN;
    private static long MAX;
    /// <summary>
    /// Number of hands played in the current tournament. ShowWinner compares it with
    /// MAX_TOURNAMENT_COUNTER.
    /// </summary>
    private static int TOURNAMENT_COUNTER = 0;
    /// <summary>
    /// Next network seat the master hands out in tournament mode. It starts at 1, grows with each
    /// seat given out, and is wrapped by the seat count in RequestTournamentPosition.
    /// </summary>
    private static int TOURNAMENT_PLAYER_COUNT = 1;
    private static int TOURNAMENT_POSITION;
    private static int PLAYING_MODE;

    public AudioSource actionSound;
    public AudioClip chipBet;
    public AudioClip chipAllIn;
    public AudioClip cardFold;
    public AudioClip chipWin;
    public AudioClip clipCheck;
    public AudioClip clipClick;
    public AudioSource effectSound;
    public AudioClip soundAllIn;
    public AudioClip soundTimer;
    public AudioClip soundPlayerTurn;

    /// <summary>
    /// Seat views in local slot order. Every index into this array is a local slot, while
    /// PlayerItem.index holds the network seat index that other clients use.
    /// </summary>
    public PlayerItem[] players;

    /// <summary>
    /// Local slots still in the hand at showdown. EndGame sorts them best first, and ShowWinner
    /// consumes them from the front as it gathers pots.
    /// </summary>
    private List<int> winningIndex;
    private bool isMenu;
    /// <summary>
    /// Network seat index the user chose, or -1 while not seated. It is sent in RPCs and stored as
    /// the Photon player's score.
    /// </summary>
    public int playerPosition = -1;
    /// <summary>
    /// Local slot of the user's own seat, found in UserTap. It becomes MIDDLE_INDEX after the
    /// rotation in normal and tournament modes.
    /// </summary>
    public int calculatedPlayerPosition = -1;
    /// <summary>
    /// Local slot whose turn it is; -1 before any hand has been set up.
    /// </summary>
    private int currentPosition = -1;
    /// <summary>
    /// Local slot of the last seat that raised or posted a blind in this round, or -1 when there is
    /// none. DoNextPlayer ends the round when the turn comes back to this slot.
    /// </summary>
    public int raiseIndex = -1;
    /// <summary>
    /// Local slot that holds the dealer token. It stays -1 until the first hand, and SetMyBet and
    /// SyncSit use that to tell whether a normal game still has to be started.
    /// </summary>
    private int firstToken = -1;
    private bool isChat;
    private bool isWinning;
    private int currentRotation;
    /// <summary>
    /// Number of clients that have answered SyncOwnership. ValidatePlayer and the default start
    /// path seed it with 1 for the master itself.
    /// </summary>
    private int playerCount = 0;
    /// <summary>
    /// whoisCounter counts reports in SyncWhoisConnectedToMaster, and whoisconnectedPos collects
    /// the local slots those reports name. Both are rebuilt after each complete set.
    /// </summary>
    private int whoisCounter = 0;
    private int[] whoisconnectedPos;

    /// <summary>
    /// Counts pre-flop folds made with nothing bet. DoFold resets it on any other fold and exits
    /// the room once it passes 3.
    /// </summary>
    private int foldCounter = 0;

    /// <summary>
    /// Points effectSound at the requested clip and restarts it from the beginning, so a repeated
    /// request cuts off the sound that is still playing. An index outside the three cases replays
    /// whichever clip was set last.
    /// </summary>
    public void PlaySoundEffect(int index)
    {
        switch (index)
        {
            case SOUND_ALL_IN:
                effectSound.clip = soundAllIn;
                break;
            case SOUND_TIMER:
                effectSound.clip = soundTimer;
                break;
            case SOUND_PLAYER_TURN:
                effectSound.clip = soundPlayerTurn;
                break;
        }
        if (effectSound.isPlaying)
            effectSound.Stop();
        effectSound.Play();
    }

    private IEnumerator GetPackageInfo()
    {
        yield return null;
    }

    /// <summary>
    /// Configures a normal-mode room with nine seats before the game scene loads. A big blind that
    /// is not above the small blind is replaced by double the small blind: little 50 with big 40
    /// gives big 100. The tournament counters are left unchanged.
    /// </summary>
    public static void InitParam(string roomId, string roomName, long little, long big, long min, long max)
    {
        PLAYING_MODE = PLAYING_MODE_NORMAL;
        MAX_PLAYER = 9;
        ROOM_ID = roomId;
        ROOM_NAME = roomName;
        LITTLE = little;
        BIG = big;
        if (BIG <= LITTLE)
            BIG = LITTLE * 2;
        MIN = min;
        MAX = max;
    }

    /// <summary>
    /// Same as the other InitParam, but it takes the mode and seat target explicitly. It also
    /// restarts the tournament hand count at 0 and the tournament seat hand-out at 1.
    /// </summary>
    public static void InitParam(string roomId, string roomName, long little, long big, long min, long max,
        int playingMode, int maxPlayer)
    {
        TOURNAMENT_COUNTER = 0;
        PLAYING_MODE = playingMode;
        TOURNAMENT_PLAYER_COUNT = 1;
        MAX_PLAYER = maxPlayer;
        ROOM_ID = roomId;
        ROOM_NAME = roomName;
        LITTLE = little;
        BIG = big;
        if (BIG <= LITTLE)
            BIG = LITTLE * 2;
        MIN = min;
        MAX = max;
    }

    /// <summary>
    /// Shows the loading overlay and waits one frame before starting the asynchronous level load,
    /// so the overlay is drawn before loading begins.
    /// </summary>
    private IEnumerator ChangeScene(int index)
    {
        Loading.self.Open();
        yield return null;
        Application.LoadLevelAsync(index);
    }

    /// <summary>
    /// Plays the gift animation from the user's own slot to network seat "to". It then asks the
    /// other clients to replay it with the user's network seat as sender, and each receiver maps
    /// both seats to its own slots with GetThePos.
    /// </summary>
    public void AnimateGift(int index, int to)
    {
        GiftAnimationController.self.Animate(index, players[calculatedPlayerPosition].GetPosition(),
            players[GetThePos(to)].GetPosition());
        photonView.RPC("AnimateGift", PhotonTargets.Others, index, playerPosition, to);
    }

    /// <summary>
    /// RPC counterpart of the gift animation: both seats arrive as network indices and are mapped
    /// to local slots before animating.
    /// </summary>
    [RPC]
    public void AnimateGift(int index, int from, int to)
    {
        GiftAnimationController.self.Animate(index, players[GetThePos(from)].GetPosition(),
            players[GetThePos(to)].GetPosition());
    }

    /// <summary>
    /// Finishes sitting down once the user has picked a buy-in. A seat that joins while cards are
    /// being dealt or played is set up with SetSitting(false, ...); otherwise it sits at once and
    /// the raise slider is capped at the buy-in. The seat is announced with SyncSit. On the master,
    /// the hand may then start: in normal mode when no hand has begun yet, in VIP mode once two
    /// active human seats exist, and in tournament mode once MAX_PLAYER of them do.
    /// </summary>
    public void SetMyBet(long value)
    {
        Debug.Log("SET MY BET");
        if (isStanding)
            isStanding = false;
        if (status != STATUS_CARD_SPLIT && status != STATUS_PLAYING)
        {
            players[calculatedPlayerPosition].SetSitting(true, App.userId, App.userName, value, App.profileImage);
            RaiseSlider.self.SetMaxValue(value);
        }
        else
        {
            players[calculatedPlayerPosition].SetSitting(false, App.userId, App.userName, value, App.profileImage);
        }
        players[calculatedPlayerPosition].FinishPlay();
        players[calculatedPlayerPosition].SetCardUnexist();
        players[calculatedPlayerPosition].isAI = false;
        // The coin count is sent as a string and parsed back with long.Parse in SyncSit. The
        // constant 3 is passed as the status argument.
        photonView.RPC("SyncSit", PhotonTargets.Others, App.userId, App.userName, playerPosition,
            players[calculatedPlayerPosition].coinValue + string.Empty, 3);
        Debug.Log("BEGAN MASTER SWITCH");
        if (PhotonNetwork.isMasterClient)
        {
            // Shared counter for the VIP and tournament checks. Only seats that exist, are active
            // and are not AI count, and the loop stops early once the threshold is met.
            int counter = 0;
            switch (PLAYING_MODE)
            {
                case PLAYING_MODE_NORMAL:
                    if (firstToken == -1)
                        StartGame();
                    break;
                case PLAYING_MODE_VIP:
                    foreach (var player in players)
                    {
                        if (player.IsExist())
                        {
                            if (player.IsActivate())
                            {
                                if (!player.isAI)
                                {
                                    counter++;
                                    if (counter > 1)
                                        break;
                                }
                            }
                        }
                    }
                    Debug.Log("COUNTER : " + counter);
                    if (counter > 1)
                    {
                        StartGame();
                    }
                    break;
                case PLAYING_MODE_TOURNAMENT:
                    foreach (var player in players)
                    {
                        if (player.IsExist())
                        {
                            if (player.IsActivate())
                            {
                                if (!player.isAI)
                                {
                                    counter++;
                                    if (counter == MAX_PLAYER)
                                        break;
                                }
                            }
                        }
                    }
                    Debug.Log("COUNTER : " + counter);
                    if (counter == MAX_PLAYER)
                    {
                        StartGame();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the chip count of network seat "index" after mapping it to a local slot. Nothing
    /// happens while the seat array is missing or empty.
    /// </summary>
    [RPC]
    private void SetChip(int index, long chip)
    {

        if (players != null && players.Length > 0)
        {
            int pos = GetThePos(index);
            players[pos].SetChip(chip);
        }
    }

    /// <summary>
    /// Handles a tap on seat "index". Before the user is seated, it opens the buy-in dialog, stores
    /// the seat, and rotates every seat's network index so the chosen seat lands on a fixed slot.
    /// After that, a tap either reopens the buy-in while standing or shows the tapped seat's
    /// profile, and taps are ignored while the buy-in dialog is still open.
    /// </summary>
    public void UserTap(int index)
    {
        Debug.Log("USER TAP : " + index);
        switch (PLAYING_MODE)
        {
            case PLAYING_MODE_NORMAL:
            case PLAYING_MODE_TOURNAMENT:
                Debug.Log("USER TAP NORMAL");
                if (playerPosition == -1)
                {
                    PlaySound(SOUND_CLICK);
                    // The buy-in upper bound is the user's whole balance when it is below MAX, and
                    // MAX otherwise. With App.chip 800 and MAX 1000, the dialog offers MIN to 800.
                    if (App.chip < MAX)
                        InitialChipSetting.self.Show(MIN, App.chip);
                    else
                        InitialChipSetting.self.Show(MIN, MAX);
                    playerPosition = index;
                    // Publishes the seat through the Photon player's score so the master can read
                    // it with GetScore in OnPhotonPlayerDisconnected.
                    PhotonNetwork.player.SetScore(playerPosition);
                    // Offset between network seat and local slot. Tapping seat 7 gives -3, so slot
                    // i shows network seat i + 3 (wrapped), slot 4 shows seat 7, and GetThePos(7)
                    // returns 4.
                    additionalIndex = MIDDLE_INDEX - index;
                    Debug.Log("tap player position : " + index);
                    for (int i = 0; i < players.Length; i++)
                    {
                        // Subtracting the offset and wrapping once keeps each index in
                        // 0..Length-1, provided each index still equals its slot as Awake set it.
                        // With offset -3 on nine seats, slot 8 gets 11 - 9 = 2.
                        players[i].index = players[i].index - additionalIndex;
                        if (players[i].index < 0)
                        {
                            players[i].index = players.Length + players[i].index;
                        }
                        else if (players[i].index >= players.Length)
                        {
                            players[i].index = players[i].index - players.Length;
                        }
                        // The slot that now carries the chosen network seat becomes
                        // calculatedPlayerPosition. It is marked with SetExist(false) here and on
                        // other clients through SyncBook.
                        if (players[i].index == playerPosition)
                        {
                            calculatedPlayerPosition = i;
                            players[calculatedPlayerPosition].SetExist(false);
                            photonView.RPC("SyncBook", PhotonTargets.Others, playerPosition);
                        }
                    }
                    // Every seat is deactivated here, including the user's own; StartPlaying
                    // reactivates seats that are seated and existing at the next deal.
                    foreach (var player in players)
                    {
                        player.SetActivate(false);
                    }
                }
                else
                {
                    // Taps are ignored while the buy-in dialog is still open.
                    if (!InitialChipSetting.self.IsActive())
                    {
                        PlaySound(SOUND_CLICK);
                        if (isStanding)
                        {
                            if (App.chip < MAX)
                                InitialChipSetting.self.Show(MIN, App.chip);
                            else
                                InitialChipSetting.self.Show(MIN, MAX);
                        }
                        else
                            profilePopupPanel.Show(players[index]);
                    }
                }
                break;
            case PLAYING_MODE_VIP:
                // Same steps as the branch above, but additionalIndex is not computed. In VIP mode
                // it keeps its initial 0, so the shift leaves the indices as Awake set them and
                // the user's slot equals the tapped seat.
                if (playerPosition == -1)
                {
                    PlaySound(SOUND_CLICK);
                    if (App.chip < MAX)
                        InitialChipSetting.self.Show(MIN, App.chip);
                    else
                        InitialChipSetting.self.Show(MIN, MAX);
                    playerPosition = index;
                    PhotonNetwork.player.SetScore(playerPosition);
                    Debug.Log("tap player position : " + index);
                    for (int i = 0; i < players.Length; i++)
                    {
                        players[i].index = players[i].index - additionalIndex;
                        if (players[i].index < 0)
                        {
                            players[i].index = players.Length + players[i].index;
                        }
                        else if (players[i].index >= players.Length)
                        {
                            players[i].index = players[i].index - players.Length;
                        }
                        if (players[i].index == playerPosition)
                        {
                            calculatedPlayerPosition = i;
                            players[calculatedPlayerPosition].SetExist(false);
                            photonView.RPC("SyncBook", PhotonTargets.Others, playerPosition);
                        }
                    }
                    foreach (var player in players)
                    {
                        player.SetActivate(false);
                    }
                }
                else
                {
                    if (!InitialChipSetting.self.IsActive())
                    {
                        PlaySound(SOUND_CLICK);
                        if (isStanding)
                        {
                            if (App.chip < MAX)
                                InitialChipSetting.self.Show(MIN, App.chip);
                            else
                                InitialChipSetting.self.Show(MIN, MAX);
                        }
                        else
                            profilePopupPanel.Show(players[index]);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Uses the user's own network seat as the sender.
    /// </summary>
    public void HandShake(int to)
    {
        HandShake(playerPosition, to);
    }

    /// <summary>
    /// Animates a handshake between two network seats locally, then asks the other clients to play
    /// the same animation through SyncHandshake.
    /// </summary>
    public void HandShake(int from, int to)
    {
        Handshake.self.AnimateHandshake(players[GetThePos(from)].GetPosition(), players[GetThePos(to)].GetPosition());
        photonView.RPC("SyncHandshake", PhotonTargets.Others, from, to);
    }

    [RPC]
    public void SyncHandshake(int from, int to)
    {
        Handshake.self.AnimateHandshake(players[GetThePos(from)].GetPosition(), players[GetThePos(to)].GetPosition());
    }

    /// <summary>
    /// Leaves the Photon room before opening the settings panel, and passes the room id to
    /// SettingController.
    /// </summary>
    public void Setting()
    {
        PhotonNetwork.LeaveRoom();
        PlaySound(SOUND_CLICK);
        SettingController.ROOM_ID = ROOM_ID;
        settingController.SetActive(true);
    }

    /// <summary>
    /// Flips the menu with ToggleMenu. Then, if the user is seated and not already standing, it
    /// stands the seat up and books it on other clients through SyncBook. While isStanding is set,
    /// a tap on a seat reopens the buy-in dialog; SetMyBet clears the flag.
    /// </summary>
    public void Stand()
    {
        ToggleMenu();
        if (playerPosition != -1)
        {
            if (!isStanding)
            {
                isStanding = true;
                players[calculatedPlayerPosition].Stand();
                photonView.RPC("SyncBook", PhotonTargets.Others, playerPosition);
            }
        }
    }

    /// <summary>
    /// Turns network seat "pos" into an AI seat with a random stack. A spectator shows the seat as
    /// standing, while a seated client marks it with SetExist(false).
    /// </summary>
    [RPC]
    private void SyncStand(int pos)
    {
        int calculatedPos = GetThePos(pos);

        // Random.Range(0f, 1f) includes both ends, so the stack lies between MIN and MAX. With MIN
        // 1000, MAX 5000 and a draw of 0.25, the stack is 2000.
        players[calculatedPos].ActivateAI(randomAIName[players[calculatedPos].randomIndex],
            MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)));
        players[calculatedPos].FinishPlay();
        if (playerPosition == -1)
            players[calculatedPos].Stand();
        else
            players[calculatedPos].SetExist(false);
    }

    /// <summary>
    /// Marks network seat posInput with SetExist(false) on this client, after mapping it to the
    /// local slot.
    /// </summary>
    [RPC]
    private void SyncBook(int posInput)
    {
        int calculatedPos = GetThePos(posInput);
        players[calculatedPos].SetExist(false);
    }

    /// <summary>
    /// Fills network seat posInput with a human player: it marks the seat existing, sets id, name
    /// and coins, clears its cards and starts loading the profile picture. In normal mode the seat
    /// is flagged as not playing until the next hand. On the master it then applies the same start
    /// rules as SetMyBet, but through StartGameFromClient, which acts only once.
    /// </summary>
    [RPC]
    private void SyncSit(string idInput, string nameInput, int posInput, string coinInput, int statusInput)
    {
        int calculatedPos = GetThePos(posInput);
        if (!players[calculatedPos].IsExist())
            players[calculatedPos].SetExist(true);
        players[calculatedPos].SetSitting(statusInput, idInput, nameInput, long.Parse(coinInput));
        players[calculatedPos].FinishPlay();
        players[calculatedPos].SetCardUnexist();
        if (PLAYING_MODE == PLAYING_MODE_NORMAL)
        {
            players[calculatedPos].SetPlaying(false);
        }
        players[calculatedPos].isAI = false;
        StartCoroutine(DoSetImageTexture(players[calculatedPos]));
        if (PhotonNetwork.isMasterClient)
        {
            int counter = 0;
            switch (PLAYING_MODE)
            {
                case PLAYING_MODE_NORMAL:
                    if (firstToken == -1)
                        StartGameFromClient();
                    break;
                case PLAYING_MODE_TOURNAMENT:
                    foreach (var player in players)
                    {
                        if (player.IsExist())
                        {
                            if (player.IsActivate())
                            {
                                if (!player.isAI)
                                {
                                    counter++;
                                    if (counter == MAX_PLAYER)
                                        break;
                                }
                            }
                        }
                    }
                    if (counter == MAX_PLAYER)
                    {
                        StartGameFromClient();
                    }
                    break;
                case PLAYING_MODE_VIP:
                    foreach (var player in players)
                    {
                        if (player.IsExist())
                        {
                            if (player.IsActivate())
                            {
                                if (!player.isAI)
                                {
                                    counter++;
                                    if (counter > 1)
                                        break;
                                }
                            }
                        }
                    }
                    if (counter > 1)
                    {
                        StartGameFromClient();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Flips the menu flag and drives the animator's "isshow" bool. The menu object is activated
    /// before opening so the animation has an active object to play on; closing leaves the object
    /// active.
    /// </summary>
    public void ToggleMenu()
    {
        PlaySound(SOUND_CLICK);
        isMenu = !isMenu;
        if (isMenu)
        {
            if (!menuGameObject.activeSelf)
                menuGameObject.SetActive(true);
            menuAnimator.SetBool("isshow", true);
        }
        else
        {
            menuAnimator.SetBool("isshow", false);
        }
    }

    public void ShowKeyboard()
    {
        PlaySound(SOUND_CLICK);
        ChatDetail.self.Show();
    }

    public void OpenTutorial()
    {
        PlaySound(SOUND_CLICK);
        if (!tutorialGameObject.activeSelf)
            tutorialGameObject.SetActive(true);
    }

    public void CloseTutorial()
    {
        PlaySound(SOUND_CLICK);
        if (tutorialGameObject.activeSelf)
            tutorialGameObject.SetActive(false);
    }

    /// <summary>
    /// Counts one finished deal animation. When StartCardController reports that its quota is
    /// reached, this client resumes betting and tells every other client to do the same.
    /// </summary>
    [RPC]
    public void ReportFinishCardSplit()
    {
        StartCardController.self.IncreasePlayerCounter();

        if (StartCardController.self.IsQuota())
        {
            ResumePlaying();
            photonView.RPC("ResumePlaying", PhotonTargets.Others);
        }
    }

    /// <summary>
    /// Starts betting after the deal by walking the active seats in table order from the token
    /// seat. The token seat is marked as checked, the next seat posts the small blind, the next the
    /// big blind, and the seat after that gets the turn. With LITTLE 50 and BIG 100, currentBet
    /// goes 0, then 50, then 100. Each walking loop stops only on an active seat, so at least one
    /// active seat is required.
    /// </summary>
    [RPC]
    public void ResumePlaying()
    {
        status = STATUS_PLAYING;
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetForeheadText(string.Empty);
            if (players[i].IsExist() && players[i].IsActivate())
                players[i].SetStatusName();
            else
                players[i].SetStatusText(string.Empty);
        }

        // Skips inactive seats, wrapping from the last slot back to slot 0.
        while (!players[currentPosition].IsActivate())
        {
            currentPosition++;
            if (currentPosition == players.Length)
                currentPosition = 0;
        }
        if (players[currentPosition].IsActivate())
        {
            players[currentPosition].SetAction(PlayerItem.ACTION_CHECK);
            // If it is the user's turn and they can neither match nor afford the current bet,
            // their action buttons are disabled.
            if (currentPosition == calculatedPlayerPosition && players[currentPosition].currentBet < currentBet && players[currentPosition].coinValue < currentBet)
            {
                DisableAction();
            }
            players[currentPosition].CalculateChip(currentBet);
            currentPosition++;
            if (currentPosition == players.Length)
                currentPosition = 0;
        }
        while (!players[currentPosition].IsActivate())
        {
            currentPosition++;
            if (currentPosition == players.Length)
                currentPosition = 0;
        }
        if (players[currentPosition].IsActivate())
        {
            // Small blind: the table bet rises by LITTLE. If this seat is the user's, the same
            // amount leaves their balance.
            currentBet += LITTLE;
            if (currentPosition == calculatedPlayerPosition)
                App.chip -= LITTLE;
            players[currentPosition].CalculateChip(currentBet);
            players[currentPosition].SetForeheadText("Sm. Blind");
            if (players[currentPosition].IsDados())
                players[currentPosition].SetAction(PlayerItem.ACTION_ALL_IN);
            else
                players[currentPosition].SetAction(PlayerItem.ACTION_RAISE);
            // The blind is recorded as a raise, so the round ends only when the turn comes back to
            // the last blind.
            raiseIndex = currentPosition;
            currentPosition++;
            if (currentPosition == players.Length)
                currentPosition = 0;
        }
        while (!players[currentPosition].IsActivate())
        {
            currentPosition++;
            if (currentPosition == players.Length)
                currentPosition = 0;
        }
        if (players[currentPosition].IsActivate())
        {
            // Adding BIG - LITTLE brings currentBet to BIG, the full big-blind stake. If this seat
            // is the user's, BIG leaves their balance.
            currentBet += (BIG - LITTLE);
            if (currentPosition == calculatedPlayerPosition)
                App.chip -= BIG;
            players[currentPosition].CalculateChip(currentBet);
            players[currentPosition].SetForeheadText("Big Blind");
            if (players[currentPosition].IsDados())
                players[currentPosition].SetAction(PlayerItem.ACTION_ALL_IN);
            else
                players[currentPosition].SetAction(PlayerItem.ACTION_RAISE);
            raiseIndex = currentPosition;
            currentPosition++;
            if (currentPosition == players.Length)
                currentPosition = 0;
        }
        while (!players[currentPosition].IsActivate())
        {
            currentPosition++;
            if (currentPosition == players.Length)
                currentPosition = 0;
        }
        // The seat after the big blind acts first. CheckActionAvailability enables the user's
        // buttons if that seat is theirs.
        if (players[currentPosition].IsActivate())
        {
            players[currentPosition].Playing();
            CheckActionAvailability();
        }
        // The timer coroutine is stopped and started by name because Unity's string-based
        // StopCoroutine can only stop coroutines started by name. This ends any previous run
        // first.
        StopCoroutine("DoThinking");
        StartCoroutine("DoThinking");
        if (playerPosition != -1)
        {
            if (players[calculatedPlayerPosition].NotFolding())
            {
                // Pre-flop hand strength uses only the two hole cards. The result is written to
                // the user's seat and highlighted on the table.
                int[] toCompare = new int[2];
                toCompare[0] = players[calculatedPlayerPosition].card0;
                toCompare[1] = players[calculatedPlayerPosition].card1;
                listCard.CalculateCurrentCard(toCompare);
                players[calculatedPlayerPosition].cardResult = listCard.cardResult;
                players[calculatedPlayerPosition].SetCardStatus(listCard.GetResult());
                players[calculatedPlayerPosition].SetSortedCard(listCard.sortedResult);
                players[calculatedPlayerPosition].SetGlowBackground(false);
                ShowCurrentGlowCard(players[calculatedPlayerPosition].sortedCard);
            }
        }
    }

    /// <summary>
    /// Prepares the table for a new deal. It activates seated seats, collects the first-card
    /// position of every seat that receives cards, resets bets and card visuals, labels the blinds,
    /// and hands the positions to StartCardController while status becomes STATUS_CARD_SPLIT. A
    /// non-null info means a late joiner is rebuilding a deal already in progress: its own seat is
    /// left out and info is passed on to the card animation.
    /// </summary>
    private void StartPlaying(string info)
    {
        List<Vector3> spawnPoint = new List<Vector3>();
        List<int> dealtSeats = new List<int>();
        int counter = 0;
        foreach (var player in players)
        {
            glowBg[counter].DisableGlow();
            if (player.IsSitting() && player.IsExist())
                player.SetActivate(true);
            // Seats for which IsDados() is true are left out of the deal: removed in VIP mode,
            // otherwise deactivated with their cards cleared.
            if (player.IsDados())
            {
                if (PLAYING_MODE == PLAYING_MODE_VIP)
                    player.SetExist(false);
                else
                {
                    player.SetActivate(false);
                    player.SetCardUnexist();
                }
            }
            else
            {
                if (player.IsExist())
                {
                    if (player.index == playerPosition)
                    {
                        if (info != null)
                        {
                            player.SetActivate(false);
                            player.SetCardUnexist();
                        }
                        else
                        {
                            // spawnPoint and dealtSeats grow together, so entry k of each list
                            // describes the same seat.
                            spawnPoint.Add(player.GetCard0Position());
                            dealtSeats.Add(counter);
                        }
                    }
                    else
                    {
                        spawnPoint.Add(player.GetCard0Position());
                        dealtSeats.Add(counter);
                    }
                }
                player.HideCardStatus();
            }
            counter++;
        }

        var placePosition = new Vector3[spawnPoint.Count];
        var seatIndexes = new int[dealtSeats.Count];

        for (int i = 0; i < spawnPoint.Count; i++)
        {
            placePosition[i] = spawnPoint[i];
            seatIndexes[i] = dealtSeats[i];
        }
        // A new deal starts with no bet and no raiser, and all table cards are undimmed and
        // hidden.
        currentBet = 0;
        raiseIndex = -1;
        NormalizeCard();

        // Blind labels: the small blind is the first existing, active seat after the token, and
        // the big blind is the first such seat after that. With the token on slot 8 of nine, the
        // search starts at slot 0. If only one seat qualifies, both searches end on it and it is
        // labelled small blind.
        int smallBlind = firstToken + 1;

        int bigBlind = -1;
        if (smallBlind >= players.Length)
            smallBlind -= players.Length;
        bool isNext = false;
        bool isFinish = false;
        while (!isFinish)
        {
            if (!isNext)
            {
                if (players[smallBlind].IsExist() && players[smallBlind].IsActivate())
                {
                    isNext = true;
                    bigBlind = smallBlind + 1;
                    if (bigBlind >= players.Length)
                        bigBlind -= players.Length;
                }
                else
                {
                    smallBlind++;
                    if (smallBlind >= players.Length)
                        smallBlind -= players.Length;
                }
            }
            else
            {
                if (players[bigBlind].IsExist() && players[bigBlind].IsActivate())
                {
                    isFinish = true;
                }
                else
                {
                    bigBlind++;
                    if (bigBlind >= players.Length)
                        bigBlind -= players.Length;
                }
            }
        }

        // Existing seats get their blind label, a bet reset and cleared cards. Other slots have
        // card backs shown through SetCardExist. Only the user's own slot has its cards turned
        // face up.
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].IsExist())
            {
                if (i == smallBlind)
                    players[i].SetForeheadText("Sm. Blind");
                else if (i == bigBlind)
                    players[i].SetForeheadText("Big Blind");
                else
                    players[i].SetForeheadText(string.Empty);
                players[i].ResetBet();
                if (i != calculatedPlayerPosition)
                {
                    players[i].HideCard();
                }
                else
                {
                    players[i].ShowCard();
                }
                players[i].SetCardUnexist();
            }
            else
            {
                players[i].SetForeheadText(string.Empty);
                if (i != calculatedPlayerPosition)
                {
                    players[i].HideCard();
                }
                else
                {
                    players[i].ShowCard();
                }
                players[i].SetCardExist();
            }
        }
        // Asks Update to slide the dealer token to the token seat.
        isTokenMove = true;
        spawnPoint = null;
        dealtSeats = null;
        status = STATUS_CARD_SPLIT;
        StartCardController.self.StartCardSplit(dealerChipPanel.position, placePosition, seatIndexes, info);
    }

    private void StartPlaying()
    {
        StartPlaying(null);
    }

    /// <summary>
    /// Runs every frame until the hand reaches showdown. It adds frame time to the acting seat's
    /// timer, scaled by 2 in fast mode or 1.5 otherwise, so one real second adds two or one and a
    /// half timer seconds. Timers pause while isResetCurrentBet is set between rounds. Only the
    /// master in normal mode lets AI seats act, once IsTimeForAI allows it.
    /// </summary>
    private IEnumerator DoThinking()
    {
        Debug.Log("Do thinking");
        if (currentPosition != -1)
        {
            while (currentRotation <= MAX_ROTATION)
            {
                if (!isResetCurrentBet)
                {
                    if (isIndicatorFast)
                        players[currentPosition].AddTime(Time.deltaTime * PLAYER_TIMER_FAST_MULTIPLIER);
                    else
                        players[currentPosition].AddTime(Time.deltaTime * PLAYER_TIMER_NORMAL_MULTIPLIER);
                    if (PLAYING_MODE == PLAYING_MODE_NORMAL)
                    {
                        if (PhotonNetwork.isMasterClient)
                        {
                            if (players[currentPosition].isAI)
                            {
                                if (players[currentPosition].IsTimeForAI())
                                    players[currentPosition].AIAction();
                            }
                        }
                    }
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Adopts the master's turn, round and token, converting the network indices to local slots,
    /// then advances the turn from that position.
    /// </summary>
    [RPC]
    private void SyncDoNextPlayer(int pos, int firstTokenInput, int currentRotationInput)
    {
        int calculatedPos = GetThePos(pos);
        currentPosition = calculatedPos;
        currentRotation = currentRotationInput;
        firstToken = GetThePos(firstTokenInput);
        DoNextPlayer();
    }

    /// <summary>
    /// Applies the master's timer value only when that seat is the one currently acting on this
    /// client.
    /// </summary>
    [RPC]
    private void SyncTime(int pos, float time)
    {
        int calculatedPos = GetThePos(pos);
        if (players != null && currentPosition == calculatedPos)
        {
            players[calculatedPos].SetTime(time);
        }
    }

    /// <summary>
    /// Decides what the user's action buttons offer. If the user is not seated or the hand is past
    /// the river, the buttons are disabled. On the user's turn, a pending choice in AutomaticAction
    /// comes first; otherwise an IsDados seat checks by itself, a folded seat stays disabled, and a
    /// live seat gets a sound, a vibration, slider limits and a Call or Check label. On someone
    /// else's turn, automatic choices are reset and the buttons stay off for a folded or IsDados
    /// seat.
    /// </summary>
    public void CheckActionAvailability()
    {
        if (playerPosition == -1 || currentRotation > MAX_ROTATION)
        {
            DisableAction();
        }
        else
        {
            if (calculatedPlayerPosition == currentPosition)
            {
                if (!AutomaticAction.self.CalculateAction())
                {
                    NormalAction.self.ResetAll();
                    if (players[calculatedPlayerPosition].IsDados())
                    {
                        DisableAction();
                        DoCheck();
                    }
                    else
                    {
                        if (!players[calculatedPlayerPosition].NotFolding())
                            DisableAction();
                        else
                        {
                            PlaySoundEffect(SOUND_PLAYER_TURN);
                            Handheld.Vibrate();
                            // val is the sum of every seat's current-round bet. It is passed to
                            // the slider together with currentBet as the minimum and the acting
                            // seat's coins as the maximum.
                            long val = 0;
                            foreach (var player in players)
                            {
                                val += player.currentBet;
                            }
                            RaiseSlider.self.SetMinMaxValue(currentBet, players[currentPosition].coinValue, val);
                            // The button reads Call when another seat raised this round, and Check
                            // when nobody has or the user was the last raiser. The label is set
                            // for each of the three app languages.
                            if (raiseIndex != -1 && raiseIndex != calculatedPlayerPosition)
                            {
                                switch (App.language)
                                {
                                    case App.LANGUAGE_BAHASA:
                                        checkText.text = "Panggil";
                                        break;
                                    case App.LANGUAGE_CHINESE:
                                        checkText.text = "跟注";
                                        break;
                                    case App.LANGUAGE_ENGLISH:
                                        checkText.text = "Call";
                                        break;
                                }
                            }
                            else
                            {
                                switch (App.language)
                                {
                                    case App.LANGUAGE_BAHASA:
                                        checkText.text = "Periksa";
                                        break;
                                    case App.LANGUAGE_CHINESE:
                                        checkText.text = "过牌";
                                        break;
                                    case App.LANGUAGE_ENGLISH:
                                        checkText.text = "Check";
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                AutomaticAction.self.ResetAll();
                if (players[calculatedPlayerPosition].NotFolding())
                {
                    if (players[calculatedPlayerPosition].IsDados())
                        DisableAction();
                }
                else
                {
                    DisableAction();
                }
            }
        }
    }

    /// <summary>
    /// State for the token slide in Update: isTokenMove requests a new slide, isTokenAnimate marks
    /// a slide in progress, and the vectors and floats hold its start point, target, start time and
    /// length.
    /// </summary>
    private bool isTokenMove = false;
    private Vector3 initialTokenVector3;
    private Vector3 tokenStartPosition;
    private Vector3 tokenEndPosition;
    private float tokenStartTime;
    private float tokenJourneyLength;
    private bool isTokenAnimate;
    /// <summary>
    /// Pot total shown in totalBetText. DoPrepareRotation zeroes it and DoResetCurrentBet rebuilds
    /// it from each seat's running totalBet; ShowWinner subtracts each payout from it.
    /// </summary>
    private long totalBet = 0;
    /// <summary>
    /// Height of the first table card, read in Start.
    /// </summary>
    private float tableCardY;
    /// <summary>
    /// Ten distinct AI identity numbers in 0..99 drawn in Awake; normal mode gives one to each
    /// seat.
    /// </summary>
    private int[] randomAIIndex;
    private int playerNotConnectedCount = 0;
    public ListCard listCard;
    /// <summary>
    /// Highest per-seat bet in the current round. The blinds and raises set it, and
    /// DoResetCurrentBet returns it to 0 between rounds.
    /// </summary>
    public long currentBet;
    /// <summary>
    /// Server id of the hand in progress. DoStartGame on the master fills it and SetGameplayId
    /// copies it to the other clients, and it is sent with each end-of-hand report.
    /// </summary>
    public string gameplay_id;
    public GameObject tutorialGameObject;
    public AudioSource audioSource;
    public GameObject miniGameGameObject;
    public Animator miniGameAnimator;
    public GameObject menuGameObject;
    public Animator menuAnimator;
    public Texture2D cards;
    public Transform tokenTransform;
    public TableCard[] tableCards;
    public ProfilePopupPanel profilePopupPanel;
    public Text totalBetText;
    public Transform dealerChipPanel;
    public GameObject totalBetPanel;
    public GoToShop goToShop;
    /// <summary>
    /// AI names, chosen by each seat's randomIndex.
    /// </summary>
    public string[] randomAIName;
    public int[] randomAIGender;
    public Text checkText;
    /// <summary>
    /// Offset that GetThePos adds to a network seat index to get the local slot. UserTap sets it in
    /// normal and tournament modes.
    /// </summary>
    private int additionalIndex = 0;
    /// <summary>
    /// True during DoPrepareRotation's pause. DoThinking freezes turn timers while it is set.
    /// </summary>
    public bool isResetCurrentBet;
    public PlayerGlowBackground[] glowBg;
    public Texture2D defaultProfileImage;
    /// <summary>
    /// Current phase, one of the STATUS_ constants, or 0 before the first hand. The master sends it
    /// to late joiners.
    /// </summary>
    private int status = 0;
    /// <summary>
    /// Winnings held back for tied seats in ShowWinner, indexed by local slot. Each tied seat
    /// collects its amount when it reaches the front of the payout list.
    /// </summary>
    private long[] additionalFund;
    private string infoString = string.Empty;
    public static bool isTesting = false;
    /// <summary>
    /// Seconds spent so far in ShowWinner's waits. The master sends it to late joiners so their
    /// EndGame can skip that time.
    /// </summary>
    private float endGameTimeSpent = 0;
    private bool isStanding = false;
    public SettingController settingController;
    /// <summary>
    /// Set when a hand start begins; StartGameFromClient does nothing once it is true.
    /// </summary>
    private bool isVipRequestStart = false;
    /// <summary>
    /// Set in DoRotation when only one seat is left in the hand. EndGame then leaves the board
    /// cards unopened.
    /// </summary>
    private bool isOnlyOnePlayerLeft = false;
    /// <summary>
    /// Mirrors OnApplicationPause. While it is set, Update calls ExitRoom each frame.
    /// </summary>
    private bool isPause = false;

    /// <summary>
    /// Leaves the room while the app is paused. Otherwise it animates the dealer token whenever
    /// firstToken names a valid slot.
    /// </summary>
    private void Update()
    {
        if (isPause)
            ExitRoom();
        else
        {
            if (tokenTransform != null && firstToken >= 0 && firstToken < players.Length)
            {
                // A new slide starts from the token's current spot. It heads for the token seat
                // once a turn exists, and back to the token's starting spot while currentPosition
                // is still -1.
                if (isTokenMove)
                {
                    tokenStartPosition = tokenTransform.position;
                    if (currentPosition >= 0)
                        tokenEndPosition = players[firstToken].token.position;
                    else
                        tokenEndPosition = initialTokenVector3;
                    tokenStartTime = Time.time;
                    tokenJourneyLength = Vector3.Distance(tokenStartPosition, tokenEndPosition);
                    isTokenMove = false;
                    isTokenAnimate = true;
                }
                if (isTokenAnimate)
                {
                    if (tokenJourneyLength > 0)
                    {
                        // The token moves 200 units per second, so a 400-unit path takes 2
                        // seconds. Vector3.Lerp clamps the fraction at 1, so the token lands
                        // exactly on the target and the equality test ends the slide.
                        var distCovered = (Time.time - tokenStartTime) * 200f;
                        var fracJourney = distCovered / tokenJourneyLength;
                        try
                        {
                            tokenTransform.position = Vector3.Lerp(tokenStartPosition, tokenEndPosition, fracJourney);
                            if (tokenTransform.position.Equals(tokenEndPosition))
                            {
                                isTokenAnimate = false;
                            }
                        }
                        catch (UnityException exception)
                        {
                            Debug.Log(exception.ToString());
                            isTokenAnimate = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns off both the automatic-choice and the normal action button groups.
    /// </summary>
    void DisableAction()
    {
        AutomaticAction.self.Disable();
        NormalAction.self.Disable();
    }

    /// <summary>
    /// Leaves the Photon room, then loads the tournament scene in tournament mode and the room
    /// scene in every other mode.
    /// </summary>
    public void ExitRoom()
    {
        PlaySound(SOUND_CLICK);
        PhotonNetwork.LeaveRoom();
        switch (PLAYING_MODE)
        {
            case PLAYING_MODE_TOURNAMENT:
                StartCoroutine(ChangeScene(App.SCENE_TOURNAMENT));
                break;
            default:
                StartCoroutine(ChangeScene(App.SCENE_ROOM));
                break;
        }
    }

    /// <summary>
    /// Start request that reaches the master through SyncSit; once isVipRequestStart is set,
    /// repeated requests do nothing. Outside normal mode it starts at once: shuffle, move the
    /// token, set up locally, and send the deck plus the token's network seat to the others. Normal
    /// mode goes through ValidatePlayer instead.
    /// </summary>
    [RPC]
    public void StartGameFromClient()
    {
        if (!isVipRequestStart)
        {
            isVipRequestStart = true;
            listCard.ShuffleCard();
            if (PLAYING_MODE != PLAYING_MODE_NORMAL)
            {
                IncrementToken();
                StartMasterGame();
                // players[firstToken].index turns the local token slot into a network seat, which
                // each receiver maps back with GetThePos. The two-argument StartGame overload is
                // the one that receives this call.
                photonView.RPC("StartGame", PhotonTargets.Others, listCard.suffledIndex, players[firstToken].index);
            }
            else
            {
                ValidatePlayer();
            }
        }
    }

    /// <summary>
    /// Starts a hand without the isVipRequestStart guard, using the same steps as
    /// StartGameFromClient. On the master it is called by SetMyBet, by ShowWinner after each hand,
    /// and by DoPendingStartGame.
    /// </summary>
    [RPC]
    public void StartGame()
    {
        isVipRequestStart = true;
        listCard.ShuffleCard();
        if (PLAYING_MODE != PLAYING_MODE_NORMAL)
        {
            IncrementToken();
            StartMasterGame();
            photonView.RPC("StartGame", PhotonTargets.Others, listCard.suffledIndex, players[firstToken].index);
        }
        else
        {
            ValidatePlayer();
        }
    }

    /// <summary>
    /// Registers the singleton, gives each seat its slot number as its network index, sets its coin
    /// price and resets its bet, and prepares seats by mode. VIP seats become AI, normal seats take
    /// one of the pre-drawn AI identities, and tournament seats start absent and inactive.
    /// </summary>
    void Awake()
    {
        self = this;
        clipClick = audioSource.clip;
        if (!SettingController.isChipCalculation)
            totalBetPanel.SetActive(false);
        switch (PLAYING_MODE)
        {
            case PLAYING_MODE_NORMAL:
                {
                    // Partial shuffle: each of the first ten positions of 0..99 is swapped with a
                    // random position, and Random.Range(0, 100) returns 0..99. The array remains a
                    // permutation, so the ten picks are distinct. Normal mode reads one pick per
                    // seat, so it needs ten seats or fewer.
                    int[] selection = new int[100];
                    for (int s = 0; s < selection.Length; s++)
                    {
                        selection[s] = s;
                    }
                    randomAIIndex = new int[10];
                    for (int i = 0; i < randomAIIndex.Length; i++)
                    {
                        int chosen = UnityEngine.Random.Range(0, 100);
                        int temp = selection[i];
                        selection[i] = selection[chosen];
                        selection[chosen] = temp;
                    }
                    for (int i = 0; i < randomAIIndex.Length; i++)
                    {
                        randomAIIndex[i] = selection[i];
                    }
                    selection = null;
                }
                break;
            case PLAYING_MODE_VIP:
                break;
            case PLAYING_MODE_TOURNAMENT:
                break;
        }
        winningIndex = new List<int>();
        // Gives ListCard the card sheet texture and creates a ListCard if none was assigned in the
        // inspector.
        ListCard.cards = cards;
        if (listCard == null)
            listCard = new ListCard();
        int seatIndex = 0;
        foreach (var player in players)
        {
            player.index = seatIndex;
            player.InitCoinPrice(LITTLE);
            player.ResetBet();
            switch (PLAYING_MODE)
            {
                case PLAYING_MODE_VIP:
                    player.SetAI();
                    break;
                case PLAYING_MODE_NORMAL:
                    player.SetAI(randomAIIndex[seatIndex]);
                    break;
                case PLAYING_MODE_TOURNAMENT:
                    player.SetExist(false);
                    player.SetActivate(false);
                    break;
            }
            seatIndex++;
        }
        CheckActionAvailability();
    }

    /// <summary>
    /// Sets the Photon score to -1 so the seat reads as empty until UserTap sets it, and records
    /// the token's home position. It then stands every seat, auto-seats the user outside VIP mode,
    /// and hides the table cards. A client that is not the master asks the master for the full
    /// table state.
    /// </summary>
    void Start()
    {
        PhotonNetwork.player.SetScore(-1);
        initialTokenVector3 = tokenTransform.position;
        tableCardY = tableCards[0].GetYPosition();
        foreach (var player in players)
        {
            player.Stand();
        }
        if (PLAYING_MODE != PLAYING_MODE_VIP)
        {
            StartCoroutine(DoAutomaticSit());
        }
        for (int i = 0; i < tableCards.Length; i++)
        {
            tableCards[i].SetActive(false);
        }
        if (!PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RequestInitStatusFromMaster", PhotonTargets.MasterClient, PhotonNetwork.player.ID);
        }
        // Created once the seat count is known; ShowWinner clears it at every showdown.
        additionalFund = new long[players.Length];
    }

    /// <summary>
    /// Seats the user without a tap while the loading overlay is shown. In normal mode only the
    /// master sits, at the first AI seat; another client is seated by the master's ReceivePosition
    /// reply to RequestInitStatusFromMaster. In a tournament, the master takes the next hand-out
    /// seat itself while other clients request one. In VIP mode, every client waits one second and
    /// then takes the first AI seat.
    /// </summary>
    private IEnumerator DoAutomaticSit()
    {
        Debug.Log("DO AUTOMATIC SIT");
        Loading.self.Open();
        switch (PLAYING_MODE)
        {
            case PLAYING_MODE_NORMAL:
                if (PhotonNetwork.isMasterClient)
                {
                    int counter = 0;
                    foreach (var player in players)
                    {
                        if (player.isAI)
                        {
                            UserTap(counter);
                            break;
                        }
                        counter++;
                    }
                }
                break;
            case PLAYING_MODE_TOURNAMENT:
                if (PhotonNetwork.isMasterClient)
                {
                    UserTap(TOURNAMENT_PLAYER_COUNT);
                    TOURNAMENT_PLAYER_COUNT++;
                }
                else
                {
                    photonView.RPC("RequestTournamentPosition", PhotonTargets.MasterClient,
                        PhotonNetwork.player);
                }
                break;
            case PLAYING_MODE_VIP:
                yield return new WaitForSeconds(1);
                int seatIndex = 0;
                foreach (var player in players)
                {
                    if (player.isAI)
                    {
                        UserTap(seatIndex);
                        break;
                    }
                    seatIndex++;
                }
                break;
        }
        Loading.self.Close();
    }

    /// <summary>
    /// The master's reply to RequestInitStatusFromMaster: the network seat this client should take,
    /// applied as a tap.
    /// </summary>
    [RPC]
    private void ReceivePosition(int index)
    {
        UserTap(index);
    }

    /// <summary>
    /// Hands out the next tournament seat and wraps it once by the seat count: with nine seats, a
    /// count of 10 becomes 1.
    /// </summary>
    [RPC]
    private void RequestTournamentPosition(PhotonPlayer player)
    {
        int send = TOURNAMENT_PLAYER_COUNT;
        TOURNAMENT_PLAYER_COUNT++;
        if (send >= players.Length)
            send -= players.Length;
        photonView.RPC("ReceiveTournamentPosition", player, send);
    }

    private IEnumerator DoPendingStartGame(int second)
    {
        yield return new WaitForSeconds(second);
        StartGame();
    }

    [RPC]
    private void ReceiveTournamentPosition(int index)
    {
        UserTap(index);
    }

    /// <summary>
    /// Restarts the between-rounds coroutine by name so that only one copy runs.
    /// </summary>
    void PrepareRotation()
    {
        StopCoroutine("DoPrepareRotation");
        StartCoroutine("DoPrepareRotation");
    }

    /// <summary>
    /// Freezes timers and clears the raiser. After 1.5 seconds it gathers the round's bets into the
    /// pot, and after another 1.5 seconds it unfreezes and moves to the next round. totalBet is
    /// zeroed first because DoResetCurrentBet rebuilds it from every seat's running total, not only
    /// from this round.
    /// </summary>
    IEnumerator DoPrepareRotation()
    {
        isResetCurrentBet = true;
        raiseIndex = -1;
        totalBet = 0;
        yield return new WaitForSeconds(PLAYER_TIMER_NORMAL_MULTIPLIER);
        StartCoroutine(DoResetCurrentBet());
        yield return new WaitForSeconds(PLAYER_TIMER_NORMAL_MULTIPLIER);
        isResetCurrentBet = false;
        DoRotation();
    }

    /// <summary>
    /// Moves to the next betting round. If one seat remains in the hand, or at most one of the
    /// remaining seats is not IsDados, the round jumps to 4 and EndGame runs. Otherwise the first
    /// live seat starting two slots after the token acts first, the board opens the flop, turn or
    /// river, and the user's hand strength is recalculated.
    /// </summary>
    private void DoRotation()
    {
        if (firstToken != -1)
        {
            currentRotation++;
            Debug.Log("do rotation " + currentRotation);
            var counter = 0;
            var dado = 0;
            foreach (var item in players)
            {
                if (item.IsExist())
                {
                    if (item.NotFolding())
                    {
                        counter++;
                        if (item.IsDados())
                        {
                            dado++;
                        }
                    }
                }
            }
            isOnlyOnePlayerLeft = false;
            // Example: three seats in the hand, two of them IsDados, gives 3 - 2 = 1, so no more
            // betting can happen and the hand goes to showdown.
            if (counter == 1 || counter - dado <= 1)
            {
                if (counter == 1)
                {
                    currentRotation = 4;
                    isOnlyOnePlayerLeft = true;
                }
                if (counter - dado <= 1)
                    currentRotation = 4;
            }
            if (currentRotation > MAX_ROTATION)
            {
                EndGame();
            }
            else
            {
                counter = 0;
                int first = -1;

                // Starts two slots after the token and visits every slot once, clearing shown
                // actions. counter counts slots that are empty or folded, and first keeps the
                // first live slot met.
                int pos = firstToken + 2;
                if (pos >= players.Length)
                    pos -= players.Length;
                for (int i = 0; i < players.Length; i++)
                {
                    players[pos].ClearAction();
                    if (!players[pos].IsExist() || !players[pos].NotFolding())
                    {
                        counter++;
                    }
                    else
                    {
                        if (first == -1)
                        {
                            first = pos;
                        }
                    }
                    pos++;
                    if (pos >= players.Length)
                        pos -= players.Length;
                }
                // When every slot but one is out, the round is set to the river and another round
                // change runs; its DoRotation then reaches showdown.
                if (counter == players.Length - 1)
                {
                    currentRotation = MAX_ROTATION;
                    PrepareRotation();
                }
                else
                {
                    Debug.Log("set first active " + first);
                    currentPosition = first;
                    if (currentRotation < MAX_ROTATION)
                    {
                        PlaySound(SOUND_CARD_FOLD);
                        if (currentRotation == 1)
                        {
                            StartCoroutine(DoOpenFirstThreeCard());
                            WinnerCardStatus.self.SetWinnerText("Flop");
                        }
                        else if (currentRotation == 2)
                        {
                            tableCards[3].SetSavedTexture(listCard.GetCardTexture(3));
                            tableCards[3].Open();
                            WinnerCardStatus.self.SetWinnerText("Turn");
                        }
                    }
                    else if (currentRotation == MAX_ROTATION)
                    {
                        tableCards[4].SetSavedTexture(listCard.GetCardTexture(4));
                        tableCards[4].Open();
                        WinnerCardStatus.self.SetWinnerText("River");
                    }
                    if (playerPosition != -1)
                    {
                        if (players[calculatedPlayerPosition].IsExist())
                        {
                            if (players[calculatedPlayerPosition].NotFolding())
                            {
                                if (currentRotation > 0 && currentRotation <= MAX_ROTATION)
                                {
                                    // The cards are the hole cards plus the open board. Round 1
                                    // gives 5 (2 + board slots 0..2), round 2 gives 6, and round 3
                                    // gives 7; board cards are deck slots 0..4 in order.
                                    var toCompare = new int[currentRotation + 4];
                                    var temp = 0;
                                    for (int i = 0; i < toCompare.Length; i++)
                                    {
                                        if (i > 1)
                                        {
                                            toCompare[i] = temp;
                                            temp++;
                                        }
                                        else if (i == 0)
                                        {
                                            toCompare[i] = players[calculatedPlayerPosition].card0;
                                        }
                                        else if (i == 1)
                                        {
                                            toCompare[i] = players[calculatedPlayerPosition].card1;
                                        }
                                    }
                                    listCard.CalculateCurrentCard(toCompare);
                                    players[calculatedPlayerPosition].cardResult = listCard.cardResult;
                                    players[calculatedPlayerPosition].SetCardStatus(listCard.GetResult());
                                    players[calculatedPlayerPosition].SetSortedCard(listCard.sortedResult);
                                    players[calculatedPlayerPosition].SetGlowBackground(false);
                                    ShowCurrentGlowCard(players[calculatedPlayerPosition].sortedCard);
                                }
                            }
                        }
                    }

                    // A seat that is IsDados cannot act, so the turn moves on immediately.
                    players[currentPosition].Playing();
                    if (players[currentPosition].IsDados())
                    {
                        DoNextPlayer();
                    }
                    else
                    {
                        CheckActionAvailability();
                    }
                }
            }
        }
    }

    private void EndGame()
    {
        EndGame(null);
    }

    /// <summary>
    /// Shows the whole board unless only one player is left, evaluates every seated seat still in
    /// the hand, and sorts winningIndex best first before ShowWinner pays out. A non-null info is
    /// the master's elapsed showdown time for a late joiner. It is parsed with the invariant
    /// culture, matching how the master formats it.
    /// </summary>
    private void EndGame(string info)
    {
        float timeDeduct = 0f;
        if (info != null)
        {
            timeDeduct = float.Parse(info, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (!isOnlyOnePlayerLeft)
        {
            for (int i = 0; i < 5; i++)
            {
                tableCards[i].SetSavedTexture(listCard.GetCardTexture(i));
                tableCards[i].Open();
            }
        }
        // Only seats that are seated, existing, active and not folded enter winningIndex; every
        // other seat has its cards cleared.
        winningIndex.Clear();
        int counter = 0;
        foreach (var player in players)
        {
            player.DisableProgress();
            if (player.IsSitting() && player.IsExist() && player.IsActivate())
            {
                if (player.NotFolding())
                {
                    player.ShowCard(listCard);
                    listCard.CalculateCards(player.card0, player.card1);
                    player.cardResult = listCard.cardResult;
                    player.SetCardStatus(listCard.GetResult());
                    player.SetSortedCard(listCard.sortedResult);
                    winningIndex.Add(counter);
                }
            }
            else
            {
                player.SetCardUnexist();
            }
            counter++;
        }
        // Pairwise sort: a lower cardResult ranks higher. When cardResult is equal, the sortedCard
        // entries are compared in order by deck value modulo 13, and the higher value ranks first.
        // On a complete tie, the smaller total bet goes first, so ShowWinner gathers the smaller
        // pot first.
        if (winningIndex.Count > 1)
        {
            int swapIndex;
            int max = winningIndex.Count;
            for (int i = 0; i < max - 1; i++)
            {
                for (int j = i + 1; j < max; j++)
                {
                    if (players[winningIndex[i]].cardResult > players[winningIndex[j]].cardResult)
                    {
                        swapIndex = winningIndex[i];
                        winningIndex[i] = winningIndex[j];
                        winningIndex[j] = swapIndex;
                    }
                    else if (players[winningIndex[i]].cardResult == players[winningIndex[j]].cardResult)
                    {
                        int cardVal;
                        int tempVal;
                        bool isSame = true;
                        for (int k = 0; k < players[winningIndex[i]].sortedCard.Length; k++)
                        {
                            cardVal = listCard.suffledIndex[players[winningIndex[i]].sortedCard[k]];
                            tempVal = listCard.suffledIndex[players[winningIndex[j]].sortedCard[k]];
                            if (cardVal % 13 < tempVal % 13)
                            {
                                swapIndex = winningIndex[i];
                                winningIndex[i] = winningIndex[j];
                                winningIndex[j] = swapIndex;
                                isSame = false;
                                break;
                            }
                            if (cardVal % 13 > tempVal % 13)
                            {
                                isSame = false;
                                break;
                            }
                        }
                        if (isSame)
                        {
                            if (players[winningIndex[i]].totalBet > players[winningIndex[j]].totalBet)
                            {
                                swapIndex = winningIndex[i];
                                winningIndex[i] = winningIndex[j];
                                winningIndex[j] = swapIndex;
                            }
                        }
                    }
                }
            }
        }
        // isWinning depends only on the top entry; ties are shared out later in ShowWinner.
        if (playerPosition != -1 && firstToken != -1)
        {
            if (winningIndex[0] == calculatedPlayerPosition)
            {
                isWinning = true;
            }
            else
            {
                isWinning = false;
            }
        }
        WinnerCardStatus.self.SetWinnerText(players[winningIndex[0]].GetCardStatus());
        status = STATUS_SHOW_WINNER;
        StartCoroutine(ShowWinner(winningIndex[0], timeDeduct));
    }

    /// <summary>
    /// Opens board slots 0..2 half a second apart, then recalculates the user's hand strength with
    /// the flop included.
    /// </summary>
    IEnumerator DoOpenFirstThreeCard()
    {
        for (int i = 0; i < 3; i++)
        {
            tableCards[i].SetSavedTexture(listCard.GetCardTexture(i));
            tableCards[i].Open();
            yield return new WaitForSeconds(0.5f);
        }
        if (playerPosition != -1)
        {
            if (players[calculatedPlayerPosition].IsExist())
            {
                if (players[calculatedPlayerPosition].NotFolding())
                {
                    if (currentRotation > 0 && currentRotation <= MAX_ROTATION)
                    {
                        int[] toCompare = new int[currentRotation + 4];
                        var temp = 0;
                        for (int i = 0; i < toCompare.Length; i++)
                        {
                            if (i > 1)
                            {
                                toCompare[i] = temp;
                                temp++;
                            }
                            else if (i == 0)
                            {
                                toCompare[i] = players[calculatedPlayerPosition].card0;
                            }
                            else if (i == 1)
                            {
                                toCompare[i] = players[calculatedPlayerPosition].card1;
                            }
                        }
                        listCard.CalculateCurrentCard(toCompare);
                        players[calculatedPlayerPosition].cardResult = listCard.cardResult;
                        players[calculatedPlayerPosition].SetCardStatus(listCard.GetResult());
                        players[calculatedPlayerPosition].SetSortedCard(listCard.sortedResult);
                        players[calculatedPlayerPosition].SetGlowBackground(false);
                        ShowCurrentGlowCard(players[calculatedPlayerPosition].sortedCard);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a chip sound if anyone bet this round, adds every existing seat's totalBet into the
    /// pot, clears the per-round bets, and zeroes currentBet so the next round starts without a
    /// bet.
    /// </summary>
    IEnumerator DoResetCurrentBet()
    {
        if (currentBet != 0)
            PlaySound(SOUND_CHIP_ALL_IN);
        foreach (var item in players)
        {
            if (item.IsExist())
            {
                totalBet += item.totalBet;
                item.ResetCurrentBet();
            }
        }
        totalBetText.text = "$" + App.GetFormatedNumber(totalBet);
        currentBet = 0;
        yield return null;
    }

    /// <summary>
    /// Adds chips to the user's own seat; nothing happens while the user is not seated.
    /// </summary>
    public void SetChip(int value)
    {
        if (playerPosition != -1)
        {
            players[calculatedPlayerPosition].AddChip(value);
        }
    }

    /// <summary>
    /// Counts the entries in winningIndex that tie the first: same cardResult and equal ranks
    /// according to CompareCard. The result is at least 1.
    /// </summary>
    private int GetSameCount()
    {
        var counter = 1;
        if (winningIndex.Count > 1)
        {
            for (var index = 1; index < winningIndex.Count; index++)
            {
                if (players[winningIndex[0]].cardResult == players[winningIndex[index]].cardResult &&
                    CompareCard(players[winningIndex[0]].sortedCard, players[winningIndex[index]].sortedCard))
                {
                    counter++;
                }
            }
        }
        return counter;
    }

    /// <summary>
    /// True when the two hands match position by position on deck value modulo 13. cards1 is read
    /// at every index of cards0, so it must be at least as long.
    /// </summary>
    private bool CompareCard(int[] cards0, int[] cards1)
    {
        for (int i = 0; i < cards0.Length; i++)
        {
            if (listCard.suffledIndex[cards0[i]] % 13 != listCard.suffledIndex[cards1[i]] % 13)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Gathers the part of the pot the current top entry can win. Each seat still in gives at most
    /// what that entry put in, and folded seats give everything they put in; the amounts taken are
    /// subtracted from the seats. Example: winner in for 100, another seat in for 300, a folded
    /// seat in for 50 gives 250, and 200 stays with the second seat for the next gather. A top
    /// entry that put in nothing gathers 0.
    /// </summary>
    private long GatherTotalBet()
    {
        long myValue = players[winningIndex[0]].totalBet;
        long gatherCounter = 0;
        if (myValue > 0)
        {
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].NotFolding())
                {
                    if (players[i].totalBet > myValue)
                    {
                        gatherCounter += myValue;
                        players[i].totalBet = players[i].totalBet - myValue;
                    }
                    else
                    {
                        gatherCounter += players[i].totalBet;
                        players[i].totalBet = 0;
                    }
                }
                else
                {
                    gatherCounter += players[i].totalBet;
                    players[i].totalBet = 0;
                }
            }
        }
        return gatherCounter;
    }

    /// <summary>
    /// Pays out the showdown, animates it, resets the table, and on the master starts the next
    /// hand. Entries leave winningIndex as they gather pots, and tied entries split a single
    /// gather. Payouts are shown weakest first with 2-second pauses, followed by a 7-second wait.
    /// timeDeduct shortens those waits for a late joiner, and endGameTimeSpent records the time
    /// spent for the next joiner.
    /// </summary>
    private IEnumerator ShowWinner(int idx, float timeDeduct)
    {
        endGameTimeSpent = 0;
        long loseRefund = 0;
        long totalRefund = 0;
        int sameCount = 0;
        float waitingTime = 0;
        glowBg[idx].ActivateGlow();
        if (playerPosition != -1)
        {
            // Read before GatherTotalBet zeroes the seat's totalBet. This is the user's stake as a
            // negative number, and it later becomes the net result sent to the server.
            loseRefund = -players[calculatedPlayerPosition].totalBet;
        }
        DisableAction();
        foreach (var player in players)
        {
            if (player.IsActivate())
                player.IncreasePlayCount();
        }
        List<Chip> listChipInfo = new List<Chip>();
        for (int i = 0; i < additionalFund.Length; i++)
        {
            additionalFund[i] = 0;
        }
        // Each pass gathers the pot the front entry can claim and removes that entry. Seats that
        // gather 0 only collect banked tie money.
        while (winningIndex.Count > 0)
        {
            long gatherTotalBet = GatherTotalBet();
            if (gatherTotalBet > 0)
            {
                sameCount = GetSameCount();
                if (sameCount > 1)
                {
                    glowBg[winningIndex[0]].ActivateGlow();
                    if (listChipInfo.Count > 0)
                        glowBg[winningIndex[0]].DimGlow();
                    else
                        players[winningIndex[0]].SetWinBackground();
                    // Tie split: 250 between two tied seats gives 125 each, and when 251 is split
                    // the extra 1 goes to the first seat. The other tied seats have their share
                    // banked in additionalFund.
                    totalRefund = gatherTotalBet / sameCount;
                    for (int i = 0; i < sameCount; i++)
                    {
                        if (i == 0)
                        {
                            listChipInfo.Add(new Chip(winningIndex[0], totalRefund +
                                                                       gatherTotalBet % sameCount +
                                                                       additionalFund[winningIndex[0]], 0));
                        }
                        else
                        {
                            additionalFund[winningIndex[i]] = additionalFund[winningIndex[i]] + totalRefund;
                        }
                    }
                    winningIndex.RemoveAt(0);
                }
                else
                {
                    glowBg[winningIndex[0]].ActivateGlow();
                    if (listChipInfo.Count > 0)
                        glowBg[winningIndex[0]].DimGlow();
                    else
                        players[winningIndex[0]].SetWinBackground();
                    listChipInfo.Add(new Chip(winningIndex[0], gatherTotalBet + additionalFund[winningIndex[0]],
                        0));
                    winningIndex.RemoveAt(0);
                }
            }
            else
            {
                // When nothing is left to gather, a seat with banked tie money is paid that amount
                // alone; otherwise the seat is just dropped.
                if (additionalFund[winningIndex[0]] > 0)
                {
                    glowBg[winningIndex[0]].ActivateGlow();
                    if (listChipInfo.Count > 0)
                        glowBg[winningIndex[0]].DimGlow();
                    else
                        players[winningIndex[0]].SetWinBackground();
                    listChipInfo.Add(new Chip(winningIndex[0], additionalFund[winningIndex[0]], 0));
                }
                winningIndex.RemoveAt(0);
            }
        }
        int chipCount = 0;
        // Dealer chip objects are shared among the winners, with one extra share set aside while
        // the pot is positive; the remainder delta goes to the best hand. 20 chips, 3 winners and
        // a positive pot give 5 each and a delta of 5.
        if (listChipInfo.Count > 0)
        {
            if (totalBet > 0)
                chipCount = dealerChipPanel.childCount / (listChipInfo.Count + 1);
            else
                chipCount = dealerChipPanel.childCount / listChipInfo.Count;
        }
        int delta = dealerChipPanel.childCount - chipCount * listChipInfo.Count;
        totalRefund = 0;
        for (int i = 0; i < listChipInfo.Count; i++)
        {
            players[listChipInfo[i].id].SetGlowBackground(true);
            totalRefund += listChipInfo[i].value;
        }
        // Any gap between the total paid out and the pot is added to the best hand, so the whole
        // pot is paid.
        if (listChipInfo.Count > 0)
        {
            if (totalRefund != totalBet)
                listChipInfo[0].value = listChipInfo[0].value + (totalBet - totalRefund);
        }
        Debug.Log("chip count : " + chipCount);
        // The payout runs from the last entry to the first, so the best hand is shown last.
        for (int i = listChipInfo.Count - 1; i >= 0; i--)
        {
            waitingTime = 0;
            WinnerCardStatus.self.SetWinnerText(players[listChipInfo[i].id].GetCardStatus());
            ShowGlowCard(players[listChipInfo[i].id].sortedCard);
            glowBg[listChipInfo[i].id].BrightGlow();
            totalBet -= listChipInfo[i].value;
            totalBetText.text = App.GetFormatedNumber(totalBet);
            PlaySound(SOUND_CHIP_WIN);
            if (i == 0)
            {
                players[listChipInfo[i].id].RefundWin(listChipInfo[i].value, chipCount + delta);
            }
            else
            {
                players[listChipInfo[i].id].RefundWin(listChipInfo[i].value, chipCount);
            }
            if (i < listChipInfo.Count - 1)
            {
                // Two consecutive entries with the same cardStatus and equal ranks are shown
                // without a pause between them.
                if (players[listChipInfo[i].id].cardStatus == players[listChipInfo[i + 1].id].cardStatus)
                {
                    bool isSame = true;
                    for (int k = 0; k < players[listChipInfo[i].id].sortedCard.Length; k++)
                    {
                        int suffledIndex0 =
                            listCard.suffledIndex[players[listChipInfo[i].id].sortedCard[k]];
                        int suffledIndex1 =
                            listCard.suffledIndex[players[listChipInfo[i + 1].id].sortedCard[k]];
                        if (suffledIndex0 % 13 != suffledIndex1 % 13)
                        {
                            isSame = false;
                            break;
                        }
                    }
                    if (!isSame)
                    {
                        // Each pause lasts 2 seconds, and up to 2 seconds of timeDeduct are used
                        // up first. A timeDeduct of 3 skips this pause and leaves 1 for the next
                        // one.
                        if (timeDeduct >= 2)
                        {
                            timeDeduct -= 2;
                            waitingTime = 2;
                        }
                        else
                        {
                            waitingTime = timeDeduct;
                            timeDeduct = 0;
                        }
                        while (waitingTime < 2)
                        {
                            waitingTime += Time.deltaTime;
                            endGameTimeSpent += Time.deltaTime;
                            yield return null;
                        }
                    }
                }
                else
                {
                    if (timeDeduct >= 2)
                    {
                        timeDeduct -= 2;
                        waitingTime = 2;
                    }
                    else
                    {
                        waitingTime = timeDeduct;
                        timeDeduct = 0;
                    }
                    while (waitingTime < 2)
                    {
                        waitingTime += Time.deltaTime;
                        endGameTimeSpent += Time.deltaTime;
                        yield return null;
                    }
                }
            }
            else
            {
                if (timeDeduct >= 2)
                {
                    timeDeduct -= 2;
                    waitingTime = 2;
                }
                else
                {
                    waitingTime = timeDeduct;
                    timeDeduct = 0;
                }
                while (waitingTime < 2)
                {
                    waitingTime += Time.deltaTime;
                    endGameTimeSpent += Time.deltaTime;
                    yield return null;
                }
            }
            if (listChipInfo[i].id != idx)
            {
                glowBg[listChipInfo[i].id].DimGlow();
            }
            yield return null;
        }
        // Final 2-second pause after the last payout, again shortened by whatever timeDeduct is
        // left.
        if (timeDeduct > 0)
        {
            if (timeDeduct >= 2)
            {
                timeDeduct -= 2;
                waitingTime = 2;
            }
            else
            {
                waitingTime = timeDeduct;
                timeDeduct = 0;
            }
        }
        while (waitingTime < 2)
        {
            waitingTime += Time.deltaTime;
            endGameTimeSpent += Time.deltaTime;
            yield return null;
        }
        waitingTime = 0;
        // Adds the user's winnings to their balance and reports the net result. A stake of 100
        // with a win of 250 sends 150, and a loss sends -100.
        if (playerPosition != -1)
        {
            if (isWinning)
            {
                App.chip += listChipInfo[0].value;
                StartCoroutine(DoUpdateEndGame(loseRefund + listChipInfo[0].value));
            }
            else
            {
                for (int i = 0; i < listChipInfo.Count; i++)
                {
                    if (listChipInfo[i].id == calculatedPlayerPosition)
                    {
                        App.chip += listChipInfo[i].value;
                        loseRefund += listChipInfo[i].value;
                    }
                }
                StartCoroutine(DoUpdateEndGame(loseRefund));
            }
            // Handles a busted stack. In VIP mode, an empty balance stands the user up and opens
            // the shop, and a zero seat stack reopens the buy-in, which starts at App.chip when
            // the balance is below MIN. Other modes do the same when the seat stack is empty:
            // below MIN the user stands and the shop opens, otherwise the buy-in reopens.
            switch (PLAYING_MODE)
            {
                case PLAYING_MODE_VIP:
                    if (App.chip == 0)
                    {
                        Stand();
                        goToShop.Show();
                    }
                    else
                    {
                        if (players[calculatedPlayerPosition].coinValue <= 0)
                        {
                            if (App.chip < MIN)
                                InitialChipSetting.self.Show(App.chip, MIN);
                            else if (App.chip < MAX)
                                InitialChipSetting.self.Show(MIN, App.chip);
                            else
                                InitialChipSetting.self.Show(MIN, MAX);
                        }
                    }
                    break;
                default:
                    if (playerPosition != -1)
                    {
                        if (players[calculatedPlayerPosition].coinValue <= 0)
                        {
                            if (App.chip < MIN)
                            {
                                Stand();
                                goToShop.Show();
                            }
                            else
                            {
                                if (App.chip < MAX)
                                    InitialChipSetting.self.Show(MIN, App.chip);
                                else
                                    InitialChipSetting.self.Show(MIN, MAX);
                            }
                        }
                    }
                    break;
            }
        }
        waitingTime = 0;
        // Closing wait of WAITING_TIME_AFTER_ENDING seconds, shortened by any remaining
        // timeDeduct.
        if (timeDeduct >= WAITING_TIME_AFTER_ENDING)
        {
            timeDeduct -= WAITING_TIME_AFTER_ENDING;
            waitingTime = WAITING_TIME_AFTER_ENDING;
        }
        else
        {
            waitingTime = timeDeduct;
            timeDeduct = 0;
        }
        while (waitingTime < WAITING_TIME_AFTER_ENDING)
        {
            waitingTime += Time.deltaTime;
            endGameTimeSpent += Time.deltaTime;
            yield return null;
        }
        // Resets the table for the next hand: board hidden, existing seats reactivated,
        // backgrounds reset, and other seats' cards hidden.
        NormalizeCard();
        WinnerCardStatus.self.Disable();
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].IsExist())
                players[i].SetActivate(true);
            players[i].ResetBackground();
            if (i != calculatedPlayerPosition)
            {
                players[i].HideCard();
            }
        }
        // Counts tournament hands; on the fifth one the table returns to the tournament scene.
        switch (PLAYING_MODE)
        {
            case PLAYING_MODE_TOURNAMENT:
                TOURNAMENT_COUNTER++;
                if (TOURNAMENT_COUNTER == MAX_TOURNAMENT_COUNTER)
                {
                    StartCoroutine(ChangeScene(App.SCENE_TOURNAMENT));
                }
                break;
        }
        for (int i = 0; i < listChipInfo.Count; i++)
        {
            glowBg[listChipInfo[i].id].DisableGlow();
        }
        // Only the master starts the next hand; the other clients follow its StartGame RPC.
        if (PhotonNetwork.isMasterClient)
        {
            StartGame();
        }
    }

    /// <summary>
    /// Opens the dealer tip dialog with 5 and the user's coins, but only when the user is seated
    /// and has chips.
    /// </summary>
    public void SendTip()
    {
        if (playerPosition != -1)
        {
            if (players[calculatedPlayerPosition].coinValue > 0)
                SendTipDealer.self.Show(5, players[calculatedPlayerPosition].coinValue);
        }
    }

    /// <summary>
    /// Records the pause state; Update acts on it in the next frame.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        isPause = pauseStatus;
    }

    /// <summary>
    /// Advances the turn. If one seat is left in, the round is set to the river and closed. While a
    /// bet is out, the turn goes to the next existing, active, unfolded seat, and reaching the last
    /// raiser ends the round. With no bet, the turn steps one slot at a time and the round ends
    /// when it reaches the slot right after the token. IsDados and folded seats are passed over by
    /// calling this method again.
    /// </summary>
    private void DoNextPlayer()
    {
        Debug.Log("DO NEXT PLAYER");
        if (currentRotation <= MAX_ROTATION)
        {
            if (firstToken != -1)
            {
                int notFoldingCount = 0;
                foreach (var player in players)
                {
                    if (player.IsExist())
                    {
                        player.ResetAction(false);
                        if (player.NotFolding())
                            notFoldingCount++;
                    }
                }
                if (notFoldingCount == 1)
                {
                    currentRotation = MAX_ROTATION;
                    PrepareRotation();
                }
                else
                {
                    players[currentPosition].ResetStatus();
                    if (currentBet != 0)
                    {
                        currentPosition++;
                        if (currentPosition == players.Length)
                            currentPosition = 0;
                        // The search also stops on the raiser's slot even if that seat no longer
                        // qualifies, so the round still ends after the raiser folds.
                        while (!players[currentPosition].NotFolding() || !players[currentPosition].IsActivate() ||
                               !players[currentPosition].IsExist())
                        {
                            currentPosition++;
                            if (currentPosition == players.Length)
                                currentPosition = 0;
                            if (raiseIndex == currentPosition)
                                break;
                        }
                        if (raiseIndex == currentPosition)
                        {
                            raiseIndex = -1;
                            PrepareRotation();
                        }
                        else
                        {
                            players[currentPosition].Playing();
                            if (players[currentPosition].IsDados())
                            {
                                DoNextPlayer();
                            }
                            else
                            {
                                CheckActionAvailability();
                            }
                        }
                    }
                    else
                    {
                        // The slot right after the token; in a round with no bet, this is where
                        // the round closes.
                        int pos = firstToken + 1;
                        if (pos >= players.Length)
                            pos -= players.Length;

                        if (currentPosition != pos)
                        {
                            currentPosition++;
                            if (currentPosition >= players.Length)
                                currentPosition -= players.Length;
                            players[currentPosition].Playing();
                            if (!players[currentPosition].NotFolding() || players[currentPosition].IsDados())
                            {
                                DoNextPlayer();
                            }
                            else
                            {
                                CheckActionAvailability();
                            }
                        }
                        else
                        {
                            PrepareRotation();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Receives the server id of the hand from the master.
    /// </summary>
    [RPC]
    private void SetGameplayId(string val)
    {
        gameplay_id = val;
    }

    /// <summary>
    /// Applies an action from another client to network seat pos and advances the turn. A fold sets
    /// AutomaticAction's someoneIsFolding flag and a check clears it. A pos of -1 only updates that
    /// flag.
    /// </summary>
    [RPC]
    private void SyncAction(int pos, int actionId)
    {
        if (actionId == PlayerItem.ACTION_FOLD)
        {
            AutomaticAction.self.someoneIsFolding = true;
        }
        else if (actionId == PlayerItem.ACTION_CHECK)
        {
            AutomaticAction.self.someoneIsFolding = false;
        }
        if (pos != -1)
        {
            var posCalc = GetThePos(pos);
            players[posCalc].SetAction(actionId);
            players[posCalc].ResetStatus();
            DoNextPlayer();
        }
    }

    /// <summary>
    /// Waits one frame, then destroys the dealer chip children one per frame until none remain.
    /// </summary>
    private IEnumerator DoDestroyDealerChip()
    {
        yield return null;
        if (dealerChipPanel.childCount > 0)
        {
            while (dealerChipPanel.childCount > 0)
            {
                Destroy(dealerChipPanel.GetChild(0).gameObject);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Shows the open board with the user's best-hand cards glowing. currentRotation + 2 gives 3
    /// cards on the flop and 5 on the river. Only indexes below 5 are board slots, so hole cards
    /// are skipped, and a single index highlights nothing.
    /// </summary>
    void ShowCurrentGlowCard(int[] indexes)
    {
        Debug.Log("card result " + listCard.GetResult(players[calculatedPlayerPosition].cardResult));
        for (int i = 0; i < currentRotation + 2; i++)
        {
            tableCards[i].SetFinalTexture(listCard.GetCardTexture(i));
        }
        if (indexes.Length > 1)
        {
            for (int i = 0; i < indexes.Length; i++)
            {
                if (indexes[i] < MIDDLE_INDEX + 1)
                    tableCards[indexes[i]].SetFinalTexture(listCard.GetCardGlowTexture(indexes[i]));
            }
        }
    }

    /// <summary>
    /// Dims all five board cards, then undims and lights the ones in the given hand; indexes
    /// outside 0..4 are ignored.
    /// </summary>
    void ShowGlowCard(int[] indexes)
    {
        for (int i = 0; i < indexes.Length; i++)
        {
            Debug.Log("sorted card " + i + " : " + indexes[i]);
        }
        for (int i = 0; i < MIDDLE_INDEX + 1; i++)
        {
            tableCards[i].SetFinalTexture(listCard.GetCardTexture(i));
            tableCards[i].DimTexture(true);
        }
        for (int i = 0; i < indexes.Length; i++)
        {
            if ((indexes[i] < MIDDLE_INDEX + 1) && (indexes[i] >= 0))
            {
                tableCards[indexes[i]].SetFinalTexture(listCard.GetCardGlowTexture(indexes[i]));
                tableCards[indexes[i]].DimTexture(false);
            }
        }
    }

    /// <summary>
    /// Undims and hides every table card before a deal or after a showdown.
    /// </summary>
    void NormalizeCard()
    {
        for (int i = 0; i < tableCards.Length; i++)
        {
            tableCards[i].DimTexture(false);
            tableCards[i].SetActive(false);
        }
    }

    /// <summary>
    /// Sets up a hand on the master from its own shuffle and token. Hole cards for network seat i
    /// are deck slots 5 + 2i and 6 + 2i after the five board slots, so seat 0 gets 5 and 6 and seat
    /// 8 gets 21 and 22. Normal mode deals every seat and gives AI seats a fresh random stack; VIP
    /// mode deals only when the user is seated, and tournament mode deals only existing seats. Only
    /// the master then registers the hand with the server.
    /// </summary>
    private void StartMasterGame()
    {
        totalBet = 0;
        totalBetText.text = string.Empty + totalBet;
        currentPosition = firstToken;
        currentRotation = 0;

        int handIndex = 4;
        int handIndex1 = 5;
        foreach (var player in players)
        {
            switch (PLAYING_MODE)
            {
                case PLAYING_MODE_VIP:
                    if (playerPosition != -1)
                    {
                        if (player.IsExist())
                        {
                            player.SetActivate(true);
                            player.ResetAction(true);
                            player.ResetStatus();
                            player.AssignCard(handIndex + (2 * player.index) + 1,
                                handIndex1 + (2 * player.index) + 1);
                        }
                        else
                        {
                            player.SetActivate(false);
                        }
                    }
                    break;
                case PLAYING_MODE_NORMAL:
                    player.ResetAction(true);
                    player.ResetStatus();
                    player.SetCardExist();
                    player.AssignCard(handIndex + (2 * player.index) + 1, handIndex1 + (2 * player.index) + 1);
                    if (player.isAI)
                    {
                        player.SetChip(MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)));
                    }
                    break;
                case PLAYING_MODE_TOURNAMENT:
                    if (player.IsExist())
                    {
                        player.SetActivate(true);
                        player.ResetAction(true);
                        player.ResetStatus();
                        player.AssignCard(handIndex + (2 * player.index) + 1, handIndex1 + (2 * player.index) + 1);
                    }
                    else
                    {
                        player.SetActivate(false);
                    }
                    break;
            }
        }
        // Board textures are loaded now but stay hidden until DoRotation opens them.
        for (int i = 0; i < tableCards.Length; i++)
        {
            tableCards[i].SetSavedTexture(listCard.GetCardTexture(i));
            tableCards[i].ResetTexture();
            tableCards[i].SetActive(false);
        }
        if (playerPosition != -1)
        {
            players[calculatedPlayerPosition].ShowCard(listCard);
        }
        StartPlaying();
        if (PhotonNetwork.isMasterClient)
            StartCoroutine(DoStartGame());
    }

    /// <summary>
    /// Client-side copy of StartMasterGame. It takes the master's shuffled deck and the token's
    /// network seat instead of shuffling, so every client deals the same cards from the same token.
    /// </summary>
    [RPC]
    private void StartGame(int[] suffledCard, int tokenInput)
    {
        isVipRequestStart = true;
        totalBet = 0;
        totalBetText.text = string.Empty + totalBet;
        firstToken = GetThePos(tokenInput);
        Debug.Log("Start GAme first token : " + firstToken);
        listCard.suffledIndex = suffledCard;
        currentPosition = firstToken;
        currentRotation = 0;

        int handIndex = 4;
        int handIndex1 = 5;
        foreach (var player in players)
        {
            switch (PLAYING_MODE)
            {
                case PLAYING_MODE_VIP:
                    if (playerPosition != -1)
                    {
                        if (player.IsExist())
                        {
                            player.SetActivate(true);
                            player.ResetAction(true);
                            player.ResetStatus();
                            player.AssignCard(handIndex + (2 * player.index) + 1,
                                handIndex1 + (2 * player.index) + 1);
                        }
                        else
                        {
                            player.SetActivate(false);
                        }
                    }
                    break;
                case PLAYING_MODE_NORMAL:
                    player.ResetAction(true);
                    player.ResetStatus();
                    player.AssignCard(handIndex + (2 * player.index) + 1, handIndex1 + (2 * player.index) + 1);
                    break;
                case PLAYING_MODE_TOURNAMENT:
                    if (player.IsExist())
                    {
                        player.SetActivate(true);
                        player.ResetAction(true);
                        player.ResetStatus();
                        player.SetCardExist();
                        player.AssignCard(handIndex + (2 * player.index) + 1, handIndex1 + (2 * player.index) + 1);
                    }
                    else
                    {
                        player.SetActivate(false);
                    }
                    break;
            }
        }
        for (int i = 0; i < tableCards.Length; i++)
        {
            tableCards[i].SetSavedTexture(listCard.GetCardTexture(i));
            tableCards[i].ResetTexture();
            tableCards[i].SetActive(false);
        }
        if (playerPosition != -1)
        {
            players[calculatedPlayerPosition].ShowCard(listCard);
        }
        StartPlaying();
        if (PhotonNetwork.isMasterClient)
            StartCoroutine(DoStartGame());
    }

    /// <summary>
    /// Fills seat names and activates them for a spectator; a seated client ignores it. The slots
    /// are used as given.
    /// </summary>
    [RPC]
    private void SyncAccount(int[] currentActive, string[] currentName)
    {
        if (playerPosition == -1)
        {
            for (int i = 0; i < currentActive.Length; i++)
            {
                players[currentActive[i]].SetActivate(true);
                players[currentActive[i]].SetName(currentName[i]);
            }
        }
    }

    /// <summary>
    /// Makes network seat pos an AI with the given identity and stack. When isExist is false, the
    /// seat is marked with SetExist(false) on a seated client and deactivated on a spectator.
    /// </summary>
    [RPC]
    private void SyncAI(int id, string name, int pos, long coin, bool isExist)
    {
        int calculatedPos = GetThePos(pos);
        if (!isExist)
        {
            players[calculatedPos].ActivateAI(name, coin, id);
            if (playerPosition != -1)
                players[calculatedPos].SetExist(false);
            else
                players[calculatedPos].SetActivate(false);
        }
        else
        {
            players[calculatedPos].ActivateAI(name, coin, id);
        }
    }

    /// <summary>
    /// Makes network seat pos an AI and restores its shown action and timer progress.
    /// </summary>
    [RPC]
    private void SyncAI(int id, string name, int pos, long coin, int actionInput, float progressValue)
    {
        int calculatedPos = GetThePos(pos);
        players[calculatedPos].ActivateAI(name, coin, id);
        players[calculatedPos].SetAction(actionInput);
        players[calculatedPos].ResetStatus();
        players[calculatedPos].progress.value = progressValue;
    }

    /// <summary>
    /// Downloads the player's picture by id, falling back to defaultProfileImage on any error or
    /// when no texture comes back.
    /// </summary>
    private IEnumerator DoSetImageTexture(PlayerItem player)
    {
        Debug.Log("http://203.0.113.10/golden_poker/image/" + player.id + ".png");
        WWW www = new WWW("http://203.0.113.10/golden_poker/image/" + player.id + ".png");

        yield return www;

        if (www.error == null)
        {
            if (www.texture != null)
                player.SetImageTexture(www.texture);
            else
                player.SetImageTexture(defaultProfileImage);
        }
        else
        {
            player.SetImageTexture(defaultProfileImage);
        }
    }

    /// <summary>
    /// Posts the user's result for gameplay_id to the server: win flag 1 or 0, cardResult as
    /// card_type, and the net chips. The response is only logged.
    /// </summary>
    private IEnumerator DoUpdateEndGame(long chipsObtained)
    {
        WWWForm form = new WWWForm();

        form.AddField("gameplay_id", gameplay_id);
        form.AddField("user_id", App.userId);

        Debug.Log("gameplay_id : " + gameplay_id);
        Debug.Log("user_id : " + App.userId);

        if (isWinning)
        {
            form.AddField("win_status", "1");
            Debug.Log("win_status : 1");
        }
        else
        {
            form.AddField("win_status", "0");
            Debug.Log("win_status : 0");
        }

        form.AddField("card_type", players[calculatedPlayerPosition].cardResult + string.Empty);
        Debug.Log("card_type : " + players[calculatedPlayerPosition].cardResult);

        form.AddField("chips_obtained", chipsObtained + string.Empty);
        Debug.Log("chips_obtained : " + chipsObtained);

        Debug.Log("url : http://203.0.113.10/golden_poker/index.php/api/user/update_end_game");

        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/update_end_game", form);

        yield return www;

        if (www.error == null)
        {
            Debug.Log("UPDATE END GAME SUCCESS " + www.text);
            Debug.Log("chips : " + chipsObtained);
        }
        else
        {
            Debug.Log("UPDATE END GAME FAILED " + www.error);
            Debug.Log("chips : " + chipsObtained);
        }
    }

    /// <summary>
    /// Registers a new hand with the server: it posts the room id plus the id of every existing
    /// human seat with a bet of 0. When the JSON reply has return true, gameplay_id is stored and
    /// sent to the other clients; otherwise it stays empty.
    /// </summary>
    private IEnumerator DoStartGame()
    {
        gameplay_id = string.Empty;
        WWWForm form = new WWWForm();

        form.AddField("room_id", ROOM_ID);

        Debug.Log("ROOM ID : " + ROOM_ID);

        for (int i = 0; i < players.Length; i++)
        {
            if (!players[i].isAI && players[i].IsExist())
            {
                form.AddField("player[]", players[i].id);
                form.AddField("bet[]", "0");

                Debug.Log("player[] : " + players[i].id);
            }
        }

        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/create_game", form);

        yield return www;

        if (www.error == null)
        {
            string result = www.text;
            Debug.Log("create game : " + result);

            JSONNode jsonObject = JSON.Parse(result);

            if (jsonObject["return"].AsBool)
            {
                gameplay_id = (string)jsonObject["gameplay_id"];
                Debug.Log("GAME PLAY ID : " + gameplay_id);
                Debug.Log("ROOM ID : " + ROOM_ID);
                photonView.RPC("SetGameplayId", PhotonTargets.Others, gameplay_id);
            }
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    /// <summary>
    /// Tells the others the user folded, leaves the room and goes back to the room scene.
    /// </summary>
    public void ChangeRoom()
    {
        photonView.RPC("SyncAction", PhotonTargets.Others, playerPosition, PlayerItem.ACTION_FOLD);
        PhotonNetwork.LeaveRoom();
        StartCoroutine(ChangeScene(App.SCENE_ROOM));
    }

    public void Fold()
    {
        DoFold();
    }

    /// <summary>
    /// Counts a fold for network seat idx only when it is the user's own seat. The fourth such fold
    /// marks the user as kicked and leaves the room.
    /// </summary>
    public void AddFoldCounter(int idx)
    {
        if (idx == playerPosition)
        {
            foldCounter++;
            if (foldCounter > 3)
            {
                KickedOut.isKickedFromRoom = true;
                ExitRoom();
            }
        }
    }

    /// <summary>
    /// Folds the user's seat and advances the turn. A pre-flop fold with nothing bet adds to the
    /// kick counter, and the fourth in a row marks the user as kicked and exits. Any other fold
    /// resets the counter.
    /// </summary>
    public void DoFold()
    {
        AutomaticAction.self.someoneIsFolding = true;
        if (currentRotation == 0)
        {
            if (players[calculatedPlayerPosition].currentBet == 0)
            {
                foldCounter++;
                if (foldCounter > 3)
                {
                    KickedOut.isKickedFromRoom = true;
                    ExitRoom();
                }
            }
            else
            {
                foldCounter = 0;
            }
        }
        else
        {
            foldCounter = 0;
        }
        PlaySound(SOUND_CARD_FOLD);
        players[calculatedPlayerPosition].SetAction(PlayerItem.ACTION_FOLD);
        photonView.RPC("SyncAction", PhotonTargets.Others, playerPosition, PlayerItem.ACTION_FOLD);
        players[calculatedPlayerPosition].ResetStatus();
        DoNextPlayer();
    }

    /// <summary>
    /// Folds network seat index on this client and on the others, hiding its cards. It is used for
    /// the acting seat when the user is not seated, and by the master for a player who disconnects
    /// on their turn.
    /// </summary>
    public void DoFold(int index)
    {
        int pos = GetThePos(index);
        AutomaticAction.self.someoneIsFolding = true;
        PlaySound(SOUND_CARD_FOLD);
        players[pos].SetAction(PlayerItem.ACTION_FOLD);
        players[pos].HideCard();
        photonView.RPC("SyncAction", PhotonTargets.Others, index, PlayerItem.ACTION_FOLD);
        players[pos].ResetStatus();
        DoNextPlayer();
    }

    /// <summary>
    /// The first press opens the raise slider, bounded by currentBet, the user's coins and the sum
    /// of this round's bets. A press while the slider is open commits the raise. In test mode the
    /// slider is skipped and DoRaise puts in every coin.
    /// </summary>
    public void Raise()
    {
        if (isTesting)
        {
            DoRaise();
            RaiseSlider.self.Disable();
            NormalAction.self.Disable();
            AutomaticAction.self.ResetAll();
        }
        else
        {
            if (RaiseSlider.self.IsActive())
            {
                DoRaise();
                RaiseSlider.self.Disable();
                NormalAction.self.Disable();
                AutomaticAction.self.ResetAll();
            }
            else
            {
                PlaySound(SOUND_CLICK);
                long val = 0;
                foreach (var player in players)
                {
                    val += player.currentBet;
                }
                RaiseSlider.self.SetMinMaxValue(currentBet, players[calculatedPlayerPosition].coinValue, val);
                RaiseSlider.self.Enabled();
            }
        }
    }

    /// <summary>
    /// Commits the user's raise: the slider updates currentBet, the seat pays up to it, and the
    /// action shows as all-in if the seat is IsDados afterwards. The new total goes to the others,
    /// and the user becomes the raiser, so the round continues until the turn returns to them.
    /// </summary>
    public void DoRaise()
    {
        if (players[calculatedPlayerPosition].coinValue > 0)
        {
            PlaySound(SOUND_CHIP_ALL_IN);
            if (isTesting)
            {
                currentBet += players[calculatedPlayerPosition].coinValue;
            }
            else
            {
                RaiseSlider.self.DoRaise();
            }
            players[calculatedPlayerPosition].CalculateChip(currentBet);
            if (players[calculatedPlayerPosition].IsDados())
            {
                players[calculatedPlayerPosition].SetAction(PlayerItem.ACTION_ALL_IN);
                PlaySoundEffect(SOUND_ALL_IN);
                Debug.Log("ALL IN : " + currentBet);
            }
            else
            {
                players[calculatedPlayerPosition].SetAction(PlayerItem.ACTION_RAISE);
                Debug.Log("RAISE : " + currentBet);
            }
            photonView.RPC("SyncRaise", PhotonTargets.Others, playerPosition, currentBet);
            raiseIndex = calculatedPlayerPosition;
            DoNextPlayer();
        }
    }

    /// <summary>
    /// Raises network seat pos by raiseVal on top of the current bet. currentBet 100 with raiseVal
    /// 50 becomes 150, and that total is what the others receive.
    /// </summary>
    public void DoRaise(int pos, long raiseVal)
    {
        int calculatedPos = GetThePos(pos);
        PlaySound(SOUND_CHIP_ALL_IN);
        currentBet += raiseVal;
        players[calculatedPos].CalculateChip(currentBet);
        if (players[calculatedPos].IsDados())
        {
            players[calculatedPos].SetAction(PlayerItem.ACTION_ALL_IN);
        }
        else
        {
            players[calculatedPos].SetAction(PlayerItem.ACTION_RAISE);
        }
        photonView.RPC("SyncRaise", PhotonTargets.Others, pos, currentBet);
        raiseIndex = calculatedPos;
        DoNextPlayer();
    }

    /// <summary>
    /// Plays a sound by index on one of two sources. An unknown index plays nothing.
    /// </summary>
    public void PlaySound(int index)
    {
        switch (index)
        {
            case SOUND_CHIP_BET:
                actionSound.clip = chipBet;
                actionSound.Play();
                break;
            case SOUND_CHIP_ALL_IN:
                actionSound.clip = chipAllIn;
                actionSound.Play();
                break;
            case SOUND_CARD_FOLD:
                actionSound.clip = cardFold;
                actionSound.Play();
                break;
            case SOUND_CHIP_WIN:
                actionSound.clip = chipWin;
                actionSound.Play();
                break;
            case SOUND_CHIP_CHECK:
                audioSource.clip = clipCheck;
                audioSource.Play();
                break;
            case SOUND_CLICK:
                audioSource.clip = clipClick;
                audioSource.Play();
                break;
        }
    }

    /// <summary>
    /// Check or call for the user. If they are behind the current bet and the gap is at least their
    /// coins, they go all-in and their whole stack leaves App.chip; otherwise they call and pay the
    /// gap. Example: currentBet 200 with their own bet at 50 pays 150 with 300 coins, but goes
    /// all-in with 100 coins. An all-in seat just passes the turn, and a user who is not seated
    /// folds the acting seat.
    /// </summary>
    public void DoCheck()
    {
        if (playerPosition != -1)
        {
            if (players[calculatedPlayerPosition].action != PlayerItem.ACTION_ALL_IN)
            {
                if (players[calculatedPlayerPosition].currentBet < currentBet)
                {
                    if ((currentBet - players[calculatedPlayerPosition].currentBet) >=
                        players[calculatedPlayerPosition].coinValue)
                    {
                        PlaySound(SOUND_CHIP_ALL_IN);
                        players[calculatedPlayerPosition].SetAction(PlayerItem.ACTION_ALL_IN);
                        App.chip -= players[calculatedPlayerPosition].coinValue;
                        photonView.RPC("SyncAllIn", PhotonTargets.Others, playerPosition, currentBet);
                    }
                    else
                    {
                        PlaySound(SOUND_CHIP_BET);
                        players[calculatedPlayerPosition].SetAction(PlayerItem.ACTION_CALL);
                        App.chip -= (currentBet - players[calculatedPlayerPosition].currentBet);
                        photonView.RPC("SyncCall", PhotonTargets.Others, playerPosition, currentBet);
                    }
                    players[calculatedPlayerPosition].CalculateChip(currentBet);
                }
                else
                {
                    PlaySound(SOUND_CHIP_CHECK);
                    players[calculatedPlayerPosition].SetAction(PlayerItem.ACTION_CHECK);
                    photonView.RPC("SyncCheck", PhotonTargets.Others, playerPosition, currentBet);
                }
            }
            else
            {
                photonView.RPC("SyncCheck", PhotonTargets.Others, playerPosition, currentBet);
            }
            DoNextPlayer();
        }
        else
        {
            DoFold(currentPosition);
        }
    }

    /// <summary>
    /// Check or call for network seat pos. If another seat raised this round and this seat has
    /// coins, it calls; otherwise it checks. In either case it pays up to currentBet.
    /// </summary>
    public void DoCheck(int pos)
    {
        int calculatedPos = GetThePos(pos);
        AutomaticAction.self.someoneIsFolding = false;
        if (players[calculatedPos].coinValue > 0)
        {
            if (raiseIndex != -1 && raiseIndex != calculatedPos)
            {
                PlaySound(SOUND_CHIP_BET);
                players[calculatedPos].SetAction(PlayerItem.ACTION_CALL);
                players[calculatedPos].CalculateChip(currentBet);
                photonView.RPC("SyncCall", PhotonTargets.Others, pos, currentBet);
            }
            else
            {
                PlaySound(SOUND_CHIP_CHECK);
                players[calculatedPos].SetAction(PlayerItem.ACTION_CHECK);
                players[calculatedPos].CalculateChip(currentBet);
                photonView.RPC("SyncCheck", PhotonTargets.Others, pos, currentBet);
            }
        }
        else
        {
            PlaySound(SOUND_CHIP_CHECK);
            players[calculatedPos].SetAction(PlayerItem.ACTION_CHECK);
            players[calculatedPos].CalculateChip(currentBet);
            photonView.RPC("SyncCheck", PhotonTargets.Others, pos, currentBet);
        }
        DoNextPlayer();
    }

    /// <summary>
    /// Applies a check and takes the master's bet, but does not advance the turn. An all-in seat is
    /// left unchanged.
    /// </summary>
    [RPC]
    private void FirstCheck(int pos, long bet)
    {
        int calculatedPos = GetThePos(pos);
        AutomaticAction.self.someoneIsFolding = false;
        if (players[calculatedPos].action != PlayerItem.ACTION_ALL_IN)
        {
            currentBet = bet;
            PlaySound(SOUND_CHIP_CHECK);
            players[calculatedPos].SetAction(PlayerItem.ACTION_CHECK);
            players[calculatedPos].CalculateChip(bet);
        }
    }

    /// <summary>
    /// Applies another client's check and the bet it sent, then advances the turn. An all-in seat
    /// keeps its all-in state.
    /// </summary>
    [RPC]
    private void SyncCheck(int pos, long bet)
    {
        int calculatedPos = GetThePos(pos);
        AutomaticAction.self.someoneIsFolding = false;
        if (players[calculatedPos].action != PlayerItem.ACTION_ALL_IN)
        {
            currentBet = bet;
            PlaySound(SOUND_CHIP_CHECK);
            players[calculatedPos].SetAction(PlayerItem.ACTION_CHECK);
            players[calculatedPos].CalculateChip(bet);
        }
        DoNextPlayer();
    }

    /// <summary>
    /// Applies another client's call, paying up to the total bet received, then advances the turn.
    /// </summary>
    [RPC]
    private void SyncCall(int pos, long bet)
    {
        Debug.Log("SYNC CALL " + pos);
        int calculatedPos = GetThePos(pos);
        Debug.Log("SYNC CALC CALL " + calculatedPos);
        currentBet = bet;
        PlaySound(SOUND_CHIP_BET);
        players[calculatedPos].SetAction(PlayerItem.ACTION_CALL);
        players[calculatedPos].CalculateChip(bet);
        DoNextPlayer();
    }

    /// <summary>
    /// Applies another client's all-in at the total bet received, then advances the turn.
    /// </summary>
    [RPC]
    private void SyncAllIn(int pos, long bet)
    {
        int calculatedPos = GetThePos(pos);
        currentBet = bet;
        PlaySound(SOUND_CHIP_ALL_IN);
        players[calculatedPos].SetAction(PlayerItem.ACTION_ALL_IN);
        players[calculatedPos].CalculateChip(bet);
        DoNextPlayer();
    }

    /// <summary>
    /// Applies a raise and records the raiser without advancing the turn.
    /// </summary>
    [RPC]
    private void FirstRaise(int pos, long bet)
    {
        int calculatedPos = GetThePos(pos);
        currentBet = bet;
        players[calculatedPos].CalculateChip(bet);
        if (players[calculatedPos].IsDados())
        {
            players[calculatedPos].SetAction(PlayerItem.ACTION_ALL_IN);
        }
        else
        {
            players[calculatedPos].SetAction(PlayerItem.ACTION_RAISE);
        }
        raiseIndex = calculatedPos;
    }

    /// <summary>
    /// Receives the new total currentBet rather than the raise amount, records the raiser, and
    /// advances the turn.
    /// </summary>
    [RPC]
    private void SyncRaise(int pos, long bet)
    {
        int calculatedPos = GetThePos(pos);
        currentBet = bet;
        players[calculatedPos].CalculateChip(bet);
        if (players[calculatedPos].IsDados())
        {
            players[calculatedPos].SetAction(PlayerItem.ACTION_ALL_IN);
        }
        else
        {
            players[calculatedPos].SetAction(PlayerItem.ACTION_RAISE);
        }
        raiseIndex = calculatedPos;
        DoNextPlayer();
    }

    /// <summary>
    /// Shows a non-empty chat message above the user's seat and sends it to the other clients, but
    /// only while the user is seated.
    /// </summary>
    public void SendChat(string text)
    {
        if (playerPosition != -1)
        {
            if (text.Length > 0)
            {
                SyncChat(text, playerPosition);
                photonView.RPC("SyncChat", PhotonTargets.Others, text, playerPosition);
            }
        }
    }

    /// <summary>
    /// Loads the emote texture "Textures/Game/Emot N" from Resources, shows it on the user's seat
    /// for 3 seconds, and sends the index to the other clients.
    /// </summary>
    public void SendEmot(int index)
    {
        if (playerPosition != -1)
        {
            var tex = Resources.Load<Texture2D>("Textures/Game/Emot " + index);
            players[calculatedPlayerPosition].SetEmot(tex);
            StartCoroutine(ResetEmot(calculatedPlayerPosition));
            photonView.RPC("SetEmot", PhotonTargets.Others, index, playerPosition);
        }
    }

    /// <summary>
    /// Clears the emote on a local slot after 3 seconds.
    /// </summary>
    private IEnumerator ResetEmot(int pos)
    {
        yield return new WaitForSeconds(3f);
        players[pos].ResetEmot();
    }

    [RPC]
    private void SetEmot(int indexEmot, int pos)
    {
        int calculatedPos = GetThePos(pos);
        var tex = Resources.Load<Texture2D>("Textures/Game/Emot " + indexEmot);
        players[calculatedPos].SetEmot(tex);
        StartCoroutine(ResetEmot(calculatedPos));
    }

    [RPC]
    private void SyncChat(string input, int pos)
    {
        int calculatedPos = GetThePos(pos);
        players[calculatedPos].ShowChat(input);
    }

    /// <summary>
    /// Converts a network seat to a local slot: pos + additionalIndex, wrapped once. With
    /// additionalIndex -3 on nine seats, 7 maps to 4 and 1 maps to 7 (1 - 3 = -2, then + 9).
    /// </summary>
    private int GetThePos(int pos)
    {
        var res = pos + additionalIndex;
        if (res > players.Length - 1)
            res -= players.Length;
        else if (res < 0)
            res += players.Length;
        return res;
    }

    /// <summary>
    /// On the master, a departed player's seat, read from their Photon score, becomes an AI with a
    /// random stack. If it was their turn during betting, they fold first. The full seat state then
    /// goes to the others through SyncAIFinish. A player whose score is -1 never sat down and is
    /// ignored.
    /// </summary>
    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("on photon player disconnected " + otherPlayer.GetScore());
        int playerPos = otherPlayer.GetScore();
        if (otherPlayer.GetScore() != -1)
        {
            if (playerPos != -1)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    int pos = GetThePos(playerPos);
                    if (status == STATUS_PLAYING)
                    {
                        if (pos == currentPosition)
                        {
                            DoFold(playerPos);
                        }
                    }
                    players[pos].SetAI();
                    players[pos].ActivateAI(randomAIName[players[pos].randomIndex],
                        MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)), players[pos].randomIndex);
                    players[pos].FinishPlay();
                    players[pos].SetCardUnexist();
                    photonView.RPC("SyncAIFinish", PhotonTargets.Others, players[pos].index, players[pos].GetName(),
                        players[pos].coinValue + string.Empty, players[pos].action, players[pos].status,
                        players[pos].card0, players[pos].card1, players[pos].randomIndex, players[pos].currentTime,
                        players[pos].totalBet + string.Empty, players[pos].currentBet + string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// The master collects one report per room player, each naming the slot it occupies. Once every
    /// report has arrived, each unreported slot that is not yet AI becomes one, and the slots of
    /// all AI seats are sent through SyncAI. The buffer is then cleared for the next round of
    /// reports.
    /// </summary>
    [RPC]
    private void SyncWhoisConnectedToMaster(int pos)
    {
        int calculated = GetThePos(pos);
        if (whoisconnectedPos == null)
        {
            whoisCounter = 0;
            whoisconnectedPos = new int[PhotonNetwork.room.playerCount];
            for (int i = 0; i < whoisconnectedPos.Length; i++)
            {
                whoisconnectedPos[i] = -1;
            }
        }
        for (int i = 0; i < whoisconnectedPos.Length; i++)
        {
            if (whoisconnectedPos[i] == -1)
            {
                if (calculated != -1)
                    whoisconnectedPos[i] = calculated;
                break;
            }
        }
        whoisCounter++;
        if (whoisCounter == PhotonNetwork.room.playerCount)
        {
            whoisCounter = 0;
            bool isExist;
            for (int i = 0; i < players.Length; i++)
            {
                isExist = true;
                for (int k = 0; k < whoisconnectedPos.Length; k++)
                {
                    if (whoisconnectedPos[k] == i)
                    {
                        isExist = false;
                        break;
                    }
                }
                if (isExist)
                {
                    if (!players[i].isAI)
                    {
                        players[i].SetAI();
                        players[i].ActivateAI(randomAIName[players[i].randomIndex],
                            MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)), 0);
                    }
                    whoisCounter++;
                }
            }
            whoisconnectedPos = new int[whoisCounter];
            whoisCounter = 0;
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].isAI)
                {
                    whoisconnectedPos[whoisCounter] = i;
                    whoisCounter++;
                }
            }
            photonView.RPC("SyncAI", PhotonTargets.Others, whoisconnectedPos);
            whoisconnectedPos = null;
            whoisCounter = 0;
        }
    }

    /// <summary>
    /// Activates AI on the listed slots that are not already AI, and a spectator deactivates them.
    /// The slots are used as given, without GetThePos.
    /// </summary>
    [RPC]
    private void SyncAI(int[] aiPosition)
    {
        for (int i = 0; i < aiPosition.Length; i++)
        {
            if (!players[aiPosition[i]].isAI)
            {
                players[aiPosition[i]].ActivateAI(randomAIName[players[aiPosition[i]].randomIndex],
                    MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)), 0);
            }
            if (playerPosition == -1)
            {
                if (players[aiPosition[i]].IsActivate())
                    players[aiPosition[i]].SetActivate(false);
            }
        }
    }

    /// <summary>
    /// Sets the turn, the round and the five board slots, then opens round + 2 board cards: 3 in
    /// round 1 and 5 in round 3.
    /// </summary>
    [RPC]
    private void SetCurrentGameStatus(int currentPlayerInput, int currentRotationInput, int card0,
        int card1, int card2, int card3, int card4)
    {
        currentPosition = currentPlayerInput;
        currentRotation = currentRotationInput;
        listCard.suffledIndex[0] = card0;
        listCard.suffledIndex[1] = card1;
        listCard.suffledIndex[2] = card2;
        listCard.suffledIndex[3] = card3;
        listCard.suffledIndex[4] = card4;
        if (currentRotation > 0)
        {
            for (int i = 0; i < currentRotation + 2; i++)
            {
                tableCards[i].Open();
            }
        }
    }

    /// <summary>
    /// Copies the master's 23-slot deck, made of 5 board slots and 2 hole slots for each of nine
    /// seats, then opens the board up to the given round: the flop from round 1, the turn from
    /// round 2 and the river at round 3.
    /// </summary>
    [RPC]
    private void SyncTableCard(int card0, int card1, int card2, int card3,
        int card4, int card5, int card6, int card7, int card8, int card9,
        int card10, int card11, int card12, int card13, int card14, int card15, int card16,
        int card17, int card18, int card19, int card20, int card21, int card22,
        int currentRotationInput)
    {
        listCard.suffledIndex[0] = card0;
        listCard.suffledIndex[1] = card1;
        listCard.suffledIndex[2] = card2;
        listCard.suffledIndex[3] = card3;
        listCard.suffledIndex[4] = card4;
        listCard.suffledIndex[5] = card5;
        listCard.suffledIndex[6] = card6;
        listCard.suffledIndex[7] = card7;
        listCard.suffledIndex[8] = card8;
        listCard.suffledIndex[9] = card9;
        listCard.suffledIndex[10] = card10;
        listCard.suffledIndex[11] = card11;
        listCard.suffledIndex[12] = card12;
        listCard.suffledIndex[13] = card13;
        listCard.suffledIndex[14] = card14;
        listCard.suffledIndex[15] = card15;
        listCard.suffledIndex[16] = card16;
        listCard.suffledIndex[17] = card17;
        listCard.suffledIndex[18] = card18;
        listCard.suffledIndex[19] = card19;
        listCard.suffledIndex[20] = card20;
        listCard.suffledIndex[21] = card21;
        listCard.suffledIndex[22] = card22;
        currentRotation = currentRotationInput;
        if (currentRotation > 0)
        {
            if (currentRotation >= 1)
            {
                tableCards[0].SetSavedTexture(listCard.GetCardTexture(0));
                tableCards[0].Open();
                tableCards[1].SetSavedTexture(listCard.GetCardTexture(1));
                tableCards[1].Open();
                tableCards[2].SetSavedTexture(listCard.GetCardTexture(2));
                tableCards[2].Open();
                if (currentRotation >= 2)
                {
                    tableCards[3].SetSavedTexture(listCard.GetCardTexture(3));
                    tableCards[3].Open();
                    if (currentRotation == MAX_ROTATION)
                    {
                        tableCards[4].SetSavedTexture(listCard.GetCardTexture(4));
                        tableCards[4].Open();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Last step of the join sequence. Positions arrive as network indices, where -1 keeps the
    /// local value, and long values arrive as strings. The status decides how to rebuild. During
    /// betting, every seat shows card backs except the user's, and the token and timer restart.
    /// During dealing, StartPlaying runs with the deal info. During showdown, EndGame runs with the
    /// master's elapsed time.
    /// </summary>
    [RPC]
    private void SyncInit(string currentBetInput, int currentPositionInput,
        int raiseIndexInput, int firstTokenInput, string gameplayIdInput, string totalbetInput,
        int statusInput, string statusInfo)
    {
        currentBet = long.Parse(currentBetInput);
        if (currentPositionInput != -1)
            currentPosition = GetThePos(currentPositionInput);
        if (raiseIndexInput != -1)
            raiseIndex = GetThePos(raiseIndexInput);
        if (firstTokenInput != -1)
            firstToken = GetThePos(firstTokenInput);
        Debug.Log("sync init");
        Debug.Log("si current position : " + currentPosition);
        Debug.Log("si raise inndex : " + raiseIndex);
        Debug.Log("si first token : " + firstToken);
        gameplay_id = gameplayIdInput;
        totalBet = long.Parse(totalbetInput);
        status = statusInput;
        switch (status)
        {
            case STATUS_PLAYING:
                foreach (var item in players)
                {
                    item.SetCardExist();
                }
                players[calculatedPlayerPosition].SetCardUnexist();
                isTokenMove = true;
                StopCoroutine("DoThinking");
                StartCoroutine("DoThinking");
                break;
            case STATUS_CARD_SPLIT:
                isTokenMove = true;
                StartPlaying(statusInfo);
                break;
            case STATUS_SHOW_WINNER:
                EndGame(statusInfo);
                break;
        }
    }

    /// <summary>
    /// Restores a seat that became AI after a disconnect: identity, stack, cards, shown status,
    /// timer and bets. The seat then finishes play with its cards cleared.
    /// </summary>
    [RPC]
    private void SyncAIFinish(int index, string name, string coin, int actionInput, int statusInput,
        int card0Input, int card1Input, int randomIndex, float currentTimeInput, string totalBetInput,
        string currentBetInput)
    {
        int pos = GetThePos(index);
        players[pos].ActivateAI(name, long.Parse(coin), randomIndex);
        players[pos].card0 = card0Input;
        players[pos].card1 = card1Input;
        players[pos].SetStatusText(actionInput, statusInput);
        players[pos].currentTime = currentTimeInput;
        players[pos].CalculatePlayChip(long.Parse(totalBetInput), long.Parse(currentBetInput));
        players[pos].FinishPlay();
        players[pos].SetCardUnexist();
    }

    /// <summary>
    /// Same restoration as SyncAIFinish for a live AI seat, except the seat keeps playing and its
    /// cards stay.
    /// </summary>
    [RPC]
    private void SyncStatusAI(int index, string name, string coin, int actionInput, int statusInput,
        int card0Input, int card1Input, int randomIndex, float currentTimeInput, string totalBetInput,
        string currentBetInput)
    {
        int pos = GetThePos(index);
        players[pos].ActivateAI(name, long.Parse(coin), randomIndex);
        players[pos].card0 = card0Input;
        players[pos].card1 = card1Input;
        players[pos].SetStatusText(actionInput, statusInput);
        players[pos].currentTime = currentTimeInput;
        players[pos].CalculatePlayChip(long.Parse(totalBetInput), long.Parse(currentBetInput));
    }

    /// <summary>
    /// Restores a human seat for a late joiner: it marks the seat existing, seats the player, loads
    /// the picture, and restores the cards, shown status, timer and bets.
    /// </summary>
    [RPC]
    private void SyncStatusPlayer(int index, string name, string coin, int actionInput,
        int statusInput, int card0Input, int card1Input, string userId, float currentTimeInput,
        string totalBetInput, string currentBetInput)
    {
        int pos = GetThePos(index);
        if (!players[pos].IsExist())
            players[pos].SetExist(true);
        players[pos].SetSitting(statusInput, userId, name, long.Parse(coin));
        StartCoroutine(DoSetImageTexture(players[pos]));
        players[pos].card0 = card0Input;
        players[pos].card1 = card1Input;
        players[pos].SetStatusText(actionInput, statusInput);
        players[pos].SetTime(currentTimeInput);
        players[pos].CalculatePlayChip(long.Parse(totalBetInput), long.Parse(currentBetInput));
    }

    /// <summary>
    /// The master sends a newcomer the table state in this order: the deck and round, a seat (the
    /// first existing AI seat, which stops being AI here), every other seat's status or booking,
    /// and finally SyncInit. Local slots are first turned into network indices through
    /// players[x].index.
    /// </summary>
    [RPC]
    private void RequestInitStatusFromMaster(int playerId)
    {
        PhotonPlayer player = PhotonPlayer.Find(playerId);
        int sendCurrentPosition = currentPosition;
        int sendRaiseIndex = raiseIndex;
        int sendFirstToken = firstToken;
        if (sendCurrentPosition != -1)
            sendCurrentPosition = players[sendCurrentPosition].index;
        if (sendRaiseIndex != -1)
            sendRaiseIndex = players[sendRaiseIndex].index;
        if (sendFirstToken != -1)
            sendFirstToken = players[sendFirstToken].index;
        if (listCard.suffledIndex != null)
            if (listCard.suffledIndex.Length > 0)
            {
                photonView.RPC("SyncTableCard", player, listCard.suffledIndex[0],
                    listCard.suffledIndex[1], listCard.suffledIndex[2], listCard.suffledIndex[3],
                    listCard.suffledIndex[4], listCard.suffledIndex[5], listCard.suffledIndex[6],
                    listCard.suffledIndex[7], listCard.suffledIndex[8], listCard.suffledIndex[9],
                    listCard.suffledIndex[10], listCard.suffledIndex[11], listCard.suffledIndex[12],
                    listCard.suffledIndex[13], listCard.suffledIndex[14], listCard.suffledIndex[15],
                    listCard.suffledIndex[16], listCard.suffledIndex[17], listCard.suffledIndex[18],
                    listCard.suffledIndex[19], listCard.suffledIndex[20], listCard.suffledIndex[21],
                    listCard.suffledIndex[22], currentRotation);
            }
        // ReceivePosition is sent before the status RPCs and SyncInit, so the newcomer's UserTap
        // sets its seat offset before those calls map indices with GetThePos.
        int realAiPos = -1;
        foreach (var item in players)
        {
            if (item.isAI && item.IsExist())
            {
                realAiPos = item.index;
                photonView.RPC("ReceivePosition", player, item.index);
                item.isAI = false;
                break;
            }
        }
        foreach (var item in players)
        {
            if (item.index != realAiPos)
            {
                if (item.IsExist())
                {
                    if (item.isAI)
                        photonView.RPC("SyncStatusAI", player, item.index, item.GetName(),
                        item.coinValue + string.Empty, item.action, item.status, item.card0,
                        item.card1, item.randomIndex, item.currentTime, item.totalBet + string.Empty,
                        item.currentBet + string.Empty);
                    else
                    {
                        photonView.RPC("SyncStatusPlayer", player, item.index, item.GetName(),
                            item.coinValue + string.Empty, item.action, item.status, item.card0,
                            item.card1, item.id, item.currentTime, item.totalBet + string.Empty,
                            item.currentBet + string.Empty);
                        Debug.Log("send status player : " + item.GetName() + ", index : " + item.index);
                    }
                }
                else
                {
                    photonView.RPC("SyncBook", player, item.index);
                }
            }
        }
        // Extra data for SyncInit: the deal progress while dealing, or the elapsed showdown time
        // formatted with the invariant culture.
        string info = string.Empty;
        switch (status)
        {
            case STATUS_CARD_SPLIT:
                info = StartCardController.self.GetInfo();
                break;
            case STATUS_SHOW_WINNER:
                info = endGameTimeSpent.ToString(System.Globalization.CultureInfo.InvariantCulture);
                break;
        }
        photonView.RPC("SyncInit", player, currentBet + string.Empty, sendCurrentPosition, sendRaiseIndex,
            sendFirstToken, gameplay_id, totalBet + string.Empty, status, info);
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        Debug.Log("on photon player connected");
        Debug.Log("on photon player connected end");
    }

    /// <summary>
    /// Stops every coroutine, including the timer and the showdown, and shows the bad-connection
    /// panel.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        StopAllCoroutines();
        BadConnection.self.SetActive(true);
    }

    /// <summary>
    /// Rejoins the game room by name after reconnecting to the master server.
    /// </summary>
    void OnConnectedToMaster()
    {
        Debug.Log("on connected to master");
        PhotonNetwork.JoinRoom(ROOM_NAME);
    }

    /// <summary>
    /// Rejoins the game room by name after reaching the lobby.
    /// </summary>
    void OnJoinedLobby()
    {
        Debug.Log("on joined lobby");
        PhotonNetwork.JoinRoom(ROOM_NAME);
    }

    void OnJoinedRoom()
    {
        Debug.Log("on joined room game");
        Loading.self.Close();
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("on joined room master client");
        }
        else
        {
            Debug.Log("on joined room other client");
        }
    }

    /// <summary>
    /// When the failure code matches the one compared here, it creates the room through
    /// NetworkManager with ROOM_ID, the blinds and the buy-in limits as strings, plus "1". Other
    /// failures are ignored.
    /// </summary>
    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        if (codeAndMsg[0].ToString().Equals("32758"))
        {
            NetworkManager.CreateRoom(ROOM_ID, LITTLE + string.Empty, BIG + string.Empty, MIN + string.Empty,
                MAX + string.Empty, "1");
        }
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
    }

    /// <summary>
    /// The master counts replies to SyncOwnership; each reply adds 1 to playerNotConnectedCount if
    /// that client is not seated. Once the replies reach the room's player count, the hand starts
    /// in the way each mode requires.
    /// </summary>
    [RPC]
    void SyncCheckInBoard(int notConnectedCount)
    {
        Debug.Log("SYNC CHECK IN BOARD");
        playerNotConnectedCount += notConnectedCount;
        playerCount++;
        switch (PLAYING_MODE)
        {
            case PLAYING_MODE_TOURNAMENT:
                if (PhotonNetwork.room.playerCount <= playerCount)
                {
                    IncrementToken();
                    StartMasterGame();
                    photonView.RPC("StartGame", PhotonTargets.Others, listCard.suffledIndex, players[firstToken].index);
                    return;
                }
                break;
            case PLAYING_MODE_NORMAL:
                // Normal mode: every existing AI seat gets a fresh random stack and is broadcast
                // before the start.
                if (PhotonNetwork.room.playerCount <= playerCount)
                {
                    for (int i = 0; i < players.Length; i++)
                    {
                        if (players[i].isAI)
                        {
                            if (players[i].IsExist())
                            {
                                players[i].ActivateAI(randomAIName[players[i].randomIndex],
                                    MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)));
                                photonView.RPC("SyncStatusAI", PhotonTargets.Others, players[i].index, players[i].GetName(),
                                    players[i].coinValue + string.Empty, players[i].action, players[i].status, players[i].card0,
                                    players[i].card1, players[i].randomIndex, players[i].currentTime, players[i].totalBet + string.Empty,
                                    players[i].currentBet + string.Empty);
                            }
                        }
                    }
                    IncrementToken();
                    StartMasterGame();
                    photonView.RPC("StartGame", PhotonTargets.Others, listCard.suffledIndex, players[firstToken].index);
                    return;
                }
                break;
            case PLAYING_MODE_VIP:
                // VIP mode: AI seats are removed and human seats are made existing and active. The
                // AI slots go to the others through SyncConnected before the start.
                if (PhotonNetwork.room.playerCount <= playerCount)
                {
                    int aiCount = 0;
                    foreach (var player in players)
                    {
                        if (player.isAI)
                            aiCount++;
                    }
                    if (aiCount > 0)
                    {
                        int[] aiPositions = new int[aiCount];
                        aiCount = 0;
                        for (int i = 0; i < players.Length; i++)
                        {
                            if (players[i].isAI)
                            {
                                players[i].SetExist(false);
                                players[i].SetActivate(false);

                                aiPositions[aiCount] = i;
                                aiCount++;
                            }
                            else
                            {
                                players[i].SetExist(true);
                                players[i].SetActivate(true);
                            }
                        }
                        photonView.RPC("SyncConnected", PhotonTargets.Others, aiPositions);
                        aiPositions = null;
                    }
                    IncrementToken();
                    StartMasterGame();
                    photonView.RPC("StartGame", PhotonTargets.Others, listCard.suffledIndex, players[firstToken].index);
                    return;
                }
                break;
        }
    }

    /// <summary>
    /// Applies the master's roster before a start. VIP mode removes the listed AI slots. Other
    /// modes first hide every AI seat except the user's own slot, then turn the listed slots into
    /// AI seats with random stacks.
    /// </summary>
    [RPC]
    void SyncConnected(int[] aiPosition)
    {
        switch (PLAYING_MODE)
        {
            case PLAYING_MODE_VIP:
                for (int i = 0; i < aiPosition.Length; i++)
                {
                    players[aiPosition[i]].SetExist(false);
                    players[aiPosition[i]].SetActivate(false);
                }
                break;
            default:
                for (int i = 0; i < players.Length; i++)
                {
                    if (i != playerPosition)
                    {
                        if (players[i].isAI)
                        {
                            if (playerPosition != -1)
                                players[i].SetExist(false);
                            else
                                players[i].SetActivate(false);
                        }
                    }
                }

                for (int i = 0; i < aiPosition.Length; i++)
                {
                    players[aiPosition[i]].ActivateAI(randomAIName[players[aiPosition[i]].randomIndex],
                        MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)));
                }
                break;
        }
    }

    /// <summary>
    /// Answers the master's poll with 0 when seated and 1 when not, through SyncCheckInBoard.
    /// </summary>
    [RPC]
    void SyncOwnership()
    {
        Debug.Log("SYNC OWNERSHIP");
        if (playerPosition != -1)
        {
            photonView.RPC("SyncCheckInBoard", PhotonTargets.MasterClient, 0);
        }
        else
        {
            photonView.RPC("SyncCheckInBoard", PhotonTargets.MasterClient, 1);
        }
    }

    /// <summary>
    /// On the first hand, the token goes to the master's own slot. After that it moves to the next
    /// existing slot, trying each slot at most once.
    /// </summary>
    private void IncrementToken()
    {
        if (firstToken == -1)
        {
            firstToken = calculatedPlayerPosition;
        }
        else
        {
            for (int i = 0; i < players.Length; i++)
            {
                firstToken++;
                if (firstToken >= players.Length)
                    firstToken -= players.Length;
                if (players[firstToken].IsExist())
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The master's normal-mode setup before a hand. AI identity numbers 0..19 that are not held by
    /// an AI seat or an inactive seat form a free pool. AI seats whose play time is over, and
    /// inactive AI seats, take the first free number and a random stack. With other clients
    /// present, they are polled through SyncOwnership; alone, every other seat becomes AI and the
    /// hand starts at once. The other modes always poll.
    /// </summary>
    private void ValidatePlayer()
    {
        playerNotConnectedCount = 0;
        List<int> notConnectedAIPosition = new List<int>();
        List<int> aiAvailabilities = new List<int>();
        for (int i = 0; i < 20; i++)
        {
            aiAvailabilities.Add(i);
        }
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].isAI || !players[i].IsActivate())
            {
                aiAvailabilities.Remove(players[i].randomIndex);
            }
        }
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].isAI)
            {
                if (players[i].IsActivate())
                {
                    if (players[i].IsPlayTimeOver())
                    {
                        players[i].SetAI(aiAvailabilities[0]);
                        players[i].SetChip(MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)));
                        aiAvailabilities.RemoveAt(0);
                    }
                }
                else
                {
                    players[i].SetAI(aiAvailabilities[0]);
                    players[i].SetChip(MIN + (long)(Random.Range(0f, 1f) * (MAX - MIN)));
                    aiAvailabilities.RemoveAt(0);
                }
            }
        }
        Debug.Log("validate player");
        int counter;
        switch (PLAYING_MODE)
        {
            case PLAYING_MODE_NORMAL:
                if (PhotonNetwork.room.playerCount > 1)
                {
                    Debug.Log("player more than one");
                    if (PhotonNetwork.isMasterClient)
                    {
                        playerCount = 1;
                        photonView.RPC("SyncOwnership", PhotonTargets.Others);
                    }
                }
                else
                {
                    Debug.Log("solo player");
                    for (counter = 0; counter < players.Length; counter++)
                    {
                        if (counter != calculatedPlayerPosition)
                        {
                            players[counter]
                                .ActivateAI(randomAIName[players[counter].randomIndex]);
                        }
                    }
                    IncrementToken();
                    StartMasterGame();
                }
                break;
            default:
                playerCount = 1;
                photonView.RPC("SyncOwnership", PhotonTargets.Others);
                break;
        }
    }
}
