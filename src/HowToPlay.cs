/*
 * Runs a nine-page poker tutorial, then sends the player into a sit-and-go table. Next and Back
 * move currentPage between 0 and MAX_PAGE, and SetDialogText redraws that page from currentPage
 * and App.language by toggling card objects and swapping card textures. Pressing Next on the last
 * page starts DoPlayNow, which fetches room data over HTTP, stores it in the room fields and asks
 * Photon to join that room. Photon's callbacks then load the game scene, fall back to CreateRoom
 * with the same stored fields, or return to the menu if creation also fails.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class HowToPlay : MonoBehaviour
{
	//Dialog text, English
	const string dialog0 = "Welcome to tutorial section. Learn how to play golden poker in 7 easy steps";	
	const string dialog1 = "When the game starts, every player gets 2 cards on hand. (cannot be seen by other players)."; 
	const string dialog2 = "5 community cards will be divided into three rounds (can be seen by other players). You are allowed to choose wether to raise, not to raise, or fold."; 
	const string dialog3 = "Every cards on hand will be announced after the final round. Five best cards, combined with the community cards; will also be compared.";
	const string dialog4 = "For example, your current combination is Straight:6,7,8,9,10.";
	const string dialog5 = "Player A's best combination is 3 of a Kind: 8,8,8,10,A.";	 
	const string dialog6 = "player B's best combination is 2 Pairs: 10,10,A,A,9.";	 
	const string dialog7 = "Three of a Kind beats Two pairs while Straight beats Three of a Kind. Thus, you've won this round!";	 
	const string dialog8 = "Congratulations! You have passed Golden Poker tutorial section. 1M chip have been sent to your inventory. Enjoy playing Golden Poker right now, and good luck!";
	//Dialog text, Indonesian
	const string dialog9 = "Selamat Datang di bagian tutorial. Belajar cara bermain golden poker dengan 7 langkah mudah";	
	const string dialog10 = "Ketika permainan dimulai, setiap pemain mendapat 2 kartu di tangan (tidak dapat dilihat oleh pemain lain)"; 
	const string dialog11 = "5 kartu community akan dibagi menjadi tiga putaran (dapat dilihat oleh pemain lain). Anda diperbolehkan untuk memilih apakah akan meningkatkan, tidak menaikkan, atau lipat."; 
	const string dialog12 = "setiap kartu di tangan akan diumumkan setelah babak final. Lima kartu terbaik, dikombinasikan dengan kartu community, juga akan dibandingkan";
	const string dialog13 = "Misalnya, kombinasi anda adalah straight: 6,7,8,9,10";
	const string dialog14 = "Pemain A kombinasi terbaik adalah 3 of kind: 8,8,8,10, A";	 
	const string dialog15 = "Player B terbaik kombinasi 2 pairs: 10,10, A, A, 9";	 
	const string dialog16 = "Three of kind mengalahkan 2 pairs sementara straight mengalahkan Three of kind. Dengan demikian, Anda telah memenangkan babak ini!";	 
	const string dialog17 = "Selamat! Anda telah melewati bagian tutorial golden poker. 1 M Chip telah dikirim ke inventaris Anda. Nikmati bermain goker golden sekarang, dan saya baik";
	
	/// <summary>
	/// Each language block keeps the English order, so page n uses dialog n, n+9 or n+18; for
	/// example page 4 shows dialog4, dialog13 or dialog22.
	/// </summary>
	const string dialog18 = "欢迎阅读游戏教程，简单7步教您玩转黄金扑克。";
	const string dialog19 = "比赛开始时，每位玩家发2张手牌（不能被其他玩家看到）";
	const string dialog20 = "5张公共牌分三次发出（所有玩家都可以看到），您可以选择加注、不加注、或者弃牌。";
	const string dialog21 = "在发出5张公共牌后，亮出手牌，与公共牌组合对出最大的牌型，与其他玩家作对比";
	const string dialog22 = "例如，您目前的组合是顺子：6,7,8,9,10";
	const string dialog23 = "玩家A的最佳组合是3种：8,8,8,10，A";	 
	const string dialog24 = "玩家B的最佳组合2对：10,10，A，A，9";	 
	const string dialog25 = "三条击败2对而顺子击败三条。因此，你赢了这一轮的！";	 
	const string dialog26 = "恭喜您已完成新手教程。1 M游戏币已经发送到你的账户。祝您玩得愉快，好运！";

	//Max page var
	const int MAX_PAGE = 8;

	//Button sprite var
	public Sprite backDissable;
	/// <summary>
	/// Back shows backEnable on pages 1 to 8 and backDissable on page 0. Next shows the play sprite
	/// only on the last page: Next swaps it in and Back restores next.
	/// </summary>
	public Sprite backEnable;
	public Sprite next;
	public Sprite play;

	//Ui image var
	public Image nextButton;
	public Image backButton;

	//Other var
	public Slider progress;
	public AudioSource audioSource;

	//Card and popup card var
	public Button card; 
	public RawImage popupCard;

	//Text var
	public Text dialogText;

	//Game object var
	public GameObject popupCardGameObject;
	public GameObject smallDealerGameObject;
	public GameObject tableCardGameObject;
	public GameObject victoryGameObject;
	public GameObject playerCardGameObject;
	public GameObject bot0CardGameObject;
	public GameObject bot1CardGameObject;
	public RectTransform bot0CardRectTransform;
	public RectTransform bot1CardRectTransform;

	//Raw image card var
	public RawImage playerCard1;
	public RawImage bot0Card0;
	public RawImage bot0Card1;
	public RawImage bot1Card0;
	public RawImage bot1Card1;
	public RawImage tableCard0;
	public RawImage tableCard1;
	public RawImage tableCard2;
	public RawImage tableCard3;
	public RawImage tableCard4;

	//Glow duration game object
	public GameObject lapGameObject;

	//Button text
	public Text nextText;
	public Text backText;

	/// <summary>
	/// The glow is turned on only on page 7 and turned off on pages 6 and 8, which are the only
	/// pages that can lead to or from page 7.
	/// </summary>
	public PlayerGlowBackground playerGlowBackground;
	
	/// <summary>
	/// Both are read from the inspector colors of backText and nextText in Awake, before anything
	/// recolors them. SetDialogText reuses them to give Back the disabled color on page 0 and Next
	/// the disabled color on page 8.
	/// </summary>
	Color disableColor;
	Color enableColor;
	
	/// <summary>
	/// Stays between 0 and MAX_PAGE. Only Next and Back change it, and each change is followed by
	/// SetDialogText.
	/// </summary>
	int currentPage = 0;
	
	/// <summary>
	/// True from when DoPopCard starts until ScreenTap hides the popup, so taps are ignored while
	/// no card is shown.
	/// </summary>
	bool isPopupCard = false;
	
	// Room data of the sit and go room to join or create
	string roomId , roomType;
	int roomStatus, playspeedPoker;
	string userVipId;
	int lockedFlag;
	string createdDate;
	int tipDealer;
	int vipFlag;
	/// <summary>
	/// Hold STAKES_MIN, STAKES_MAX, BUYIN_MIN and BUYIN_MAX in that order. DoPlayNow fills them
	/// before joining, and CreateRoom reads them back after a failed join.
	/// </summary>
	long little, big, min, max;
	int maxPlayer;
	
	/// <summary>
	/// Puts the scene into page 0 regardless of what was left active in the editor: it shows the
	/// page 0 text and hides every effect object.
	/// </summary>
	void Awake()
	{
		disableColor = backText.color;
		enableColor = nextText.color;
		//Based on app language, set initial text, tutorial currentPage 0
		switch(App.language)
		{
		// If App.language matches none of the three constants, dialogText keeps the text the scene
		// gave it; the same holds in every SetDialogText case.
		case App.LANGUAGE_ENGLISH:
			dialogText.text = dialog0;
			break;
		case App.LANGUAGE_BAHASA:
			dialogText.text = dialog9;
			break;
		case App.LANGUAGE_CHINESE:
			dialogText.text = dialog18;
			break;
		}
		//Disable special effect gameobjects
		smallDealerGameObject.SetActive(false);
		tableCardGameObject.SetActive(false);
		victoryGameObject.SetActive(false);
		playerCardGameObject.SetActive(false);
		bot0CardGameObject.SetActive(false);
		bot1CardGameObject.SetActive(false);
		lapGameObject.SetActive(false);
		// Pages 3 and 5 reload this plain texture, and page 4 replaces it with the glowing
		// version.
		playerCard1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "4");
	}

	/// <summary>
	/// Opens the loading overlay and waits one frame before starting the asynchronous load, so the
	/// overlay is drawn before loading begins. index is a scene build index such as App.SCENE_GAME.
	/// </summary>
	IEnumerator ChangeScene(int index)
	{
		Loading.self.Open();
		yield return null;
		Application.LoadLevelAsync(index);
	}
	
	/// <summary>
	/// Acts only while the enlarged card is showing. It stops the fade, resets alpha to 0 so the
	/// next PopCard fades in from fully transparent, and deactivates the popup object.
	/// </summary>
	public void ScreenTap()
	{
		if (isPopupCard)
		{
			// The string form of StopCoroutine stops only coroutines started by name. PopCard
			// starts DoPopCard that way; starting it with an IEnumerator instead would leave it
			// running here.
			StopCoroutine("DoPopCard");
			
			isPopupCard = false;
			
			SetAlpha(popupCard, 0);
			
			popupCardGameObject.SetActive(false);
		}
	}
	
	public void PopCard()
	{
		audioSource.Play();
		
		// Stopping before starting keeps a second tap from running two fades at once.
		StopCoroutine("DoPopCard");
		
		StartCoroutine("DoPopCard");
	}
	
	/// <summary>
	/// Fades in from the current alpha at 5 units per second. From 0 that takes about 0.2 s, for
	/// example 12 frames of 0.083 each at 60 fps. A pop that interrupts a partial fade continues
	/// from where that fade stopped.
	/// </summary>
	IEnumerator DoPopCard()
	{
		isPopupCard = true;
		
		if (!popupCardGameObject.activeSelf)
		{
			popupCardGameObject.SetActive(true);
		}
		
		var alpha = popupCard.color.a;
		
		while (alpha < 1)
		{
			alpha += Time.deltaTime*5;
			
			// Clamping makes the last step land exactly on 1, which also ends the loop.
			if (alpha > 1)
			{
				alpha = 1;
			}
			
			SetAlpha(popupCard, alpha);
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Color is a struct, so the whole value is reassigned: RGB is kept and only alpha is replaced.
	/// </summary>
	void SetAlpha(RawImage rawImage, float alpha)
	{
		rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, alpha);
	}

	//Button function
	public void Next()
	{
		//Play click sound effect
		audioSource.Play();

		//If current pages are at max page end the tutorial
		if (currentPage == MAX_PAGE)
		{
			// On page 8 Next no longer advances and starts the room lookup instead; a later press
			// after a failed lookup tries again.
			StartCoroutine(DoPlayNow());
		}
		else
		{
			// These checks use the page before the increment. Leaving page 0 enables the Back
			// sprite, and leaving page 7 means entering the last page, so Next becomes the play
			// sprite.
			if (currentPage == 0)
			{
				backButton.sprite = backEnable;
			}
			else if (currentPage == 7)
			{
				nextButton.sprite = play;
			}

			currentPage++;
				// Progress is page divided by MAX_PAGE; for example page 3 gives 3/8 = 0.375.
				// Without the float cast, integer division would give 0 on every page except the
				// last.
				progress.value = currentPage/(float)MAX_PAGE;
			SetDialogText();
		}
	}
	/// <summary>
	/// Steps back one page unless already on page 0. SetDialogText runs either way, so a press on
	/// page 0 only redraws page 0. Sprites are checked after the decrement, mirroring Next:
	/// arriving at 0 disables Back, and arriving at 7 from 8 restores the next sprite.
	/// </summary>
	public void Back()
	{
		audioSource.Play();
		
		if (currentPage > 0)
		{
			currentPage--;
			
			if (currentPage == 0)
			{
				backButton.sprite = backDissable;
			}
			else if (currentPage == 7)
			{
				nextButton.sprite = next;
			}
			
			progress.value = currentPage/(float)MAX_PAGE;
		}
		SetDialogText();
	}
	
	/// <summary>
	/// Each case sets only what differs from the neighbouring pages. Because Next and Back move by
	/// one page, each case builds on state left by page n-1 or n+1. Changing what one page shows
	/// may need matching changes on both of its neighbours.
	/// </summary>
	void SetDialogText()
	{
		switch(currentPage)
		{
		case 0:
			backText.color = disableColor;
			switch(App.language)
			{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog0;
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog9;
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog18;
				break;
			}
			// The table cards and lap object are left alone here because page 1, the only way back
			// to page 0, already hides them.
			smallDealerGameObject.SetActive(false);
			playerCardGameObject.SetActive(false);
			bot0CardGameObject.SetActive(false);
			bot1CardGameObject.SetActive(false);
			break;
		case 1:
			backText.color = enableColor;
			switch(App.language)
			{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog1;
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog10;
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog19;
				break;
			}
			smallDealerGameObject.SetActive(true);
			tableCardGameObject.SetActive(false);
			playerCardGameObject.SetActive(true);
			bot0CardGameObject.SetActive(true);
			bot1CardGameObject.SetActive(true);
			// Resets the scale for Back from page 3, which enlarges the bot hands; the lap object
			// shown on page 2 is hidden for the same reason.
			bot0CardRectTransform.localScale = new Vector3(1,1,1);
			bot1CardRectTransform.localScale = new Vector3(1,1,1);
			lapGameObject.SetActive(false);
			break;
		case 2:
			switch(App.language)
			{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog2;
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog11;
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog20;
				break;
			}
			tableCardGameObject.SetActive(true);
			bot0CardRectTransform.localScale = new Vector3(1,1,1);
			bot1CardRectTransform.localScale = new Vector3(1,1,1);
			// Bot hands are face down on page 2, and page 3 turns them face up.
			bot0Card0.texture = App.GetTexture2D("Textures/Card" + "/" + "Back" + "/" + "red back card");
			bot0Card1.texture = App.GetTexture2D("Textures/Card" + "/" + "Back" + "/" + "red back card");
			bot1Card0.texture = App.GetTexture2D("Textures/Card" + "/" + "Back" + "/" + "red back card");
			bot1Card1.texture = App.GetTexture2D("Textures/Card" + "/" + "Back" + "/" + "red back card");
			tableCard0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "5");
			tableCard1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Clubs" + "/" + "6");
			tableCard2.texture = Resources.Load<Texture2D>("Textures/Card/" + "Spades" + "/" + "7");
			tableCard3.texture = Resources.Load<Texture2D>("Textures/Card/" + "Hearts" + "/" + "8");
			tableCard4.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "12");
			// Each table card is reactivated on its own as well as through its parent.
			tableCard0.gameObject.SetActive(true);
			tableCard1.gameObject.SetActive(true);
			tableCard2.gameObject.SetActive(true);
			tableCard3.gameObject.SetActive(true);
			tableCard4.gameObject.SetActive(true);
			// Page 2 is the only page that shows the lap object.
			lapGameObject.SetActive(true);
			break;
		case 3:
			switch(App.language)
			{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog3;
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog12;
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog21;
				break;
			}
			// Bot hands are enlarged 1.5 times in x and y for the showdown; pages 1 and 2 set them
			// back to 1.
			bot0CardRectTransform.localScale = new Vector3(1.5f,1.5f,1);
			bot1CardRectTransform.localScale = new Vector3(1.5f,1.5f,1);
			bot0Card0.texture = App.GetTexture2D("Textures/Card" + "/" + "Diamonds" + "/" + "6");
			bot0Card1.texture = App.GetTexture2D("Textures/Card" + "/" + "Hearts" + "/" + "6");
			bot1Card0.texture = App.GetTexture2D("Textures/Card" + "/" + "Diamonds" + "/" + "8");
			bot1Card1.texture = App.GetTexture2D("Textures/Card" + "/" + "Clubs" + "/" + "12");
			lapGameObject.SetActive(false);
			// Plain textures are reloaded so that coming back from page 4 clears its glow.
			playerCard1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "4");
			tableCard0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "5");
			tableCard1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Clubs" + "/" + "6");
			tableCard2.texture = Resources.Load<Texture2D>("Textures/Card/" + "Spades" + "/" + "7");
			tableCard3.texture = Resources.Load<Texture2D>("Textures/Card/" + "Hearts" + "/" + "8");
			tableCard4.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "12");
			break;
		case 4:
			switch(App.language)
			{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog4; 
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog13; 
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog22; 
				break;
			}
			// Textures under Card Glow are highlighted versions. Pages 4 to 6 light up the cards
			// of the hand each page describes and load plain textures for the rest. Page 4 leaves
			// bot 1's cards plain, as both page 3 and page 5 left them.
			playerCard1.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Diamonds" + "/" + "4");
			bot0Card0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "6");
			bot0Card1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Hearts" + "/" + "6");  
			tableCard0.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Diamonds" + "/" + "5");
			tableCard1.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Clubs" + "/" + "6");
			tableCard2.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Spades" + "/" + "7");
			tableCard3.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Hearts" + "/" + "8");
			tableCard4.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "12");
			break;
		case 5:
			switch(App.language)
			{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog5;
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog14;
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog23;
				break;
			}
			playerCard1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "4");
			bot0Card0.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Diamonds" + "/" + "6");
			bot0Card1.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Hearts" + "/" + "6"); 
			bot1Card0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "8");
			bot1Card1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Clubs" + "/" + "12");   
			tableCard0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "5");
			tableCard1.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Clubs" + "/" + "6");
			tableCard2.texture = Resources.Load<Texture2D>("Textures/Card/" + "Spades" + "/" + "7");
			tableCard3.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Hearts" + "/" + "8");
			tableCard4.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Diamonds" + "/" + "12");
			break;
		case 6:
			switch(App.language)
			{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog6;
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog15;
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog24;
				break;
			}
			// Hides the victory banner and glow that page 7 shows, for when Back arrives from page
			// 7.
			victoryGameObject.SetActive(false);
			bot0Card0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "6");
			bot0Card1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Hearts" + "/" + "6");
			bot1Card0.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Diamonds" + "/" + "8");
			bot1Card1.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Clubs" + "/" + "12");
			tableCard0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "5");
			tableCard1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Clubs" + "/" + "6");
			tableCard2.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Spades" + "/" + "7");
			tableCard3.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Hearts" + "/" + "8");
			tableCard4.texture = Resources.Load<Texture2D>("Textures/Card Glow/" + "Diamonds" + "/" + "12");
			playerGlowBackground.DisableGlow();
			break;
		case 7:
			// Restores the Next label and color that page 8 changes, for when Back arrives from
			// page 8.
			nextText.color = enableColor;
			switch(App.language)
		{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog7;
				nextText.text = "Next";
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog16;
				nextText.text = "Lanjut";
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog25;
				nextText.text = "下一步";
				break;
			}
			// Reactivates the table and hands that page 8 hides.
			tableCardGameObject.SetActive(true);
			victoryGameObject.SetActive(true);
			playerCardGameObject.SetActive(true);
			bot0CardGameObject.SetActive(true);
			bot1CardGameObject.SetActive(true);
			bot1Card0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "8");
			bot1Card1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Clubs" + "/" + "12");
			tableCard0.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "5");
			tableCard1.texture = Resources.Load<Texture2D>("Textures/Card/" + "Clubs" + "/" + "6");
			tableCard2.texture = Resources.Load<Texture2D>("Textures/Card/" + "Spades" + "/" + "7");
			tableCard3.texture = Resources.Load<Texture2D>("Textures/Card/" + "Hearts" + "/" + "8");
			tableCard4.texture = Resources.Load<Texture2D>("Textures/Card/" + "Diamonds" + "/" + "12");
			playerGlowBackground.ActivateGlow();
			break;
		case 8:
			// Page 8 hides the table and hands but leaves the victory banner active.
			nextText.color = disableColor;
			switch(App.language)
        	{
			case App.LANGUAGE_ENGLISH:
				dialogText.text = dialog8;
				nextText.text = "Play";
				break;
			case App.LANGUAGE_BAHASA:
				dialogText.text = dialog17;
				nextText.text = "Main";
				break;
			case App.LANGUAGE_CHINESE:
				dialogText.text = dialog26;
				nextText.text = "开始";
				break;
			}
			tableCardGameObject.SetActive(false);
			playerCardGameObject.SetActive(false);
			bot0CardGameObject.SetActive(false);
			bot1CardGameObject.SetActive(false);
			playerGlowBackground.DisableGlow();
			break;
		}
	}
	
	/// <summary>
	/// Posts a request for sit-and-go room data; the WWWForm with one field makes WWW send a POST.
	/// A reply that is a JSON object is used as the room, and a reply that is an array gives one
	/// room chosen at random. Any other reply is only logged above, and an HTTP error is only
	/// logged below.
	/// </summary>
	IEnumerator DoPlayNow()
	{
		WWWForm form = new WWWForm(); 
		form.AddField("x","x");

		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/master/get_sitngo_room", form);
		yield return www;

		if(www.error == null)
		{
			Debug.Log("do get sit n go room "+www.text);

			try
			{
				string result = www.text;
				// The first character of the reply decides its shape: { for a single room, [ for a
				// list.
				if (result.StartsWith("{"))
				{
					JSONNode jsonObject = JSON.Parse(result);
					
					roomId = jsonObject["ROOM_ID"];
					roomType = jsonObject["ROOM_TYPE"];
					// name is the inherited Object.name, so this also renames this GameObject, and
					// that value is what InitParam receives.
					name = jsonObject["ROOM_NAME"];
					roomStatus = jsonObject["ROOM_STATUS"].AsInt;
					little = jsonObject["STAKES_MIN"].AsLong;
					big = jsonObject["STAKES_MAX"].AsLong;
					min = jsonObject["BUYIN_MIN"].AsLong;
					max = jsonObject["BUYIN_MAX"].AsLong;
					maxPlayer = jsonObject["MAX_PLAYER"].AsInt;
					playspeedPoker = jsonObject["PLAYSPEED_POKER"].AsInt;
					userVipId = jsonObject["USER_VIP_ID"];
					lockedFlag = jsonObject["LOCKED_FLAG"].AsInt;
					createdDate = jsonObject["CREATED_DT"];
					tipDealer = jsonObject["TIP_DEALER"].AsInt;
					vipFlag = jsonObject["VIP_FLAG"].AsInt;
					
					// InitParam runs before JoinRoom, so the room values are stored by the time
					// OnJoinedRoom loads the game scene.
					GameController.InitParam(roomId, name, little, big, min, max);

					// The outcome arrives later through the OnJoinedRoom or OnPhotonJoinRoomFailed
					// callback on this component.
					PhotonNetwork.JoinRoom(jsonObject["ROOM_ID"]);
				}
				else if (result.StartsWith("["))
				{
					JSONNode jsonArray = JSONNode.Parse(result);
					
					// The int overload of Random.Range excludes its maximum, so with 3 rooms the
					// index is 0, 1 or 2.
					int random = Random.Range(0, jsonArray.Count);
					
					JSONNode jsonObject = jsonArray[random];
					
					roomId = jsonObject["ROOM_ID"];
					roomType = jsonObject["ROOM_TYPE"];
					name = jsonObject["ROOM_NAME"];
					roomStatus = jsonObject["ROOM_STATUS"].AsInt;
					little = jsonObject["STAKES_MIN"].AsLong;
					big = jsonObject["STAKES_MAX"].AsLong;
					min = jsonObject["BUYIN_MIN"].AsLong;
					max = jsonObject["BUYIN_MAX"].AsLong;
					maxPlayer = jsonObject["MAX_PLAYER"].AsInt;
					playspeedPoker = jsonObject["PLAYSPEED_POKER"].AsInt;
					userVipId = jsonObject["USER_VIP_ID"];
					lockedFlag = jsonObject["LOCKED_FLAG"].AsInt;
					createdDate = jsonObject["CREATED_DT"];
					tipDealer = jsonObject["TIP_DEALER"].AsInt;
					vipFlag = jsonObject["VIP_FLAG"].AsInt;
					
					GameController.InitParam(roomId, name, little, big, min, max);

					PhotonNetwork.JoinRoom(jsonObject["ROOM_ID"]);
				}
			}
			catch(UnityException ex)
			{
				// Only UnityException is caught, and it also closes the loading overlay.
				Debug.Log(ex.ToString());
				Loading.self.Close();
			}
		}
		else
		{
			// On a network error the page stays on 8, so Next can run the lookup again.
			Debug.Log(www.error);
		}
	}

	/// <summary>
	/// Creates the room DoPlayNow fetched, with stakes and buy-ins passed as decimal strings; for
	/// example, a little of 500 becomes "500". The loading overlay opens only if CreateRoom returns
	/// without a UnityException.
	/// </summary>
	public void CreateRoom()
	{
		try
		{
			NetworkManager.CreateRoom(roomId, little+"", big+"", min+"", max+"", "1");
			Loading.self.Open();
		}
		catch(UnityException)
		{
			Loading.self.Close();
		}
	}
	
	/// <summary>
	/// Photon calls this by name once a join or create succeeds.
	/// </summary>
	void OnJoinedRoom()
	{
		//load scene
		StartCoroutine(ChangeScene(App.SCENE_GAME));
	}

	/// <summary>
	/// Falls back to creating the room from the stored fields.
	/// </summary>
	void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		CreateRoom();
	}
	
	/// <summary>
	/// If creation also fails, the player goes back to the menu scene, and ChangeScene reopens the
	/// overlay for that load.
	/// </summary>
	void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		//close loading message create game failed
		Loading.self.Close();

		StartCoroutine(ChangeScene(App.SCENE_MENU));
	}
}
