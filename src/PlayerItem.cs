/*
 * Keeps one poker seat's UI widgets, cards, stack and bet state, and the methods that update them.
 * It is a plain serializable class, so every animation coroutine runs on GameController.self. Bets
 * are split into five chip denominations by greedy division over listCoinPrice, so InitCoinPrice
 * must run before any chip method. SetTime and AddTime drive the turn bar and fold the seat
 * through GameController once currentTime passes MAX_PLAY_TIME. AIAction picks a bot's move from
 * ListCard's evaluation of its two cards. SetStatusText writes three-language labels and, through
 * nameCounter, switches back to the player's name after a few calls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable lets Unity store and show these public fields when a component holds the object as
/// a field. The class has no Unity lifecycle of its own, which is why coroutines here are started
/// on GameController.self and the chat timer handle is kept for stopping.
/// </summary>
[Serializable] public class PlayerItem
{
    public CardStatus cardStatus;
    public Transform chipParent;
    public GameObject gameObject;
    /// <summary>
    /// SetAI and SetAI(int) set this to empty for bot seats, and the SetSitting overloads set it
    /// for people.
    /// </summary>
    public string id = string.Empty;
    /// <summary>
    /// Holds a STATUS_* code, but SetActivate(int) and SetStatusText(int, int) store whatever int
    /// they are given.
    /// </summary>
    public int status = STATUS_WAITING;
    public int photonId;
    public CanvasGroup canvasGroup;
    public GameObject sitGameObject;
    public string name;
    public Text coin;
    public Text statusText;
    public RawImage profilePicture;
    public Transform token;
    public Slider progress;
    public RawImage card0Image;
    public RawImage card1Image;
    public RectTransform rectTransform;
    /// <summary>
    /// GetCard0Position, GetCard1Position and the rotation getters read entries 0 and 1, so the
    /// array needs at least two entries. The scale loops cover every entry.
    /// </summary>
    public RectTransform[] cardsTransforms;
    public Image bg;

    /// <summary>
    /// card0 and card1 are the indices passed to ListCard texture lookups and CalculateCards.
    /// action holds an ACTION_* code and starts at 0, which is ACTION_FOLD, until something sets
    /// it.
    /// </summary>
    public int card0, card1, action, randomIndex;

    /// <summary>
    /// Red and green used by SetWinBackground. ResetBackground sets both back to 0 and keeps blue
    /// and alpha.
    /// </summary>
    public const float WINNER_BG_RED = 0.858f;
    public const float WINNER_BG_GREEN = 0.255f;

    /// <summary>
    /// Scale put on rectTransform while cards are shown. The single card transforms stay at 1 in
    /// both states.
    /// </summary>
    public const float CARD_SHOW_SIZE = 1.45f;
    public const int CARD_HIDE_SIZE = 1;

    public const int STATUS_WAITING = 0;
    public const int STATUS_PLAYING = 1;
    public const int STATUS_DONE = 2;
    public const int STATUS_FOLD = 3;

    /// <summary>
    /// Same unit as currentTime. percentage is currentTime / 10, so 7.5 fills the bar to 0.75.
    /// </summary>
    public const float MAX_PLAY_TIME = 10f;

    /// <summary>
    /// Actions and statuses are separate fields. SetActivate(int) compares a status argument with
    /// ACTION_FOLD, which works only because both are ints.
    /// </summary>
    public const int ACTION_FOLD = 0;
    public const int ACTION_CHECK = 1;
    public const int ACTION_CALL = 2;
    public const int ACTION_NULL = 3;
    public const int ACTION_ALL_IN = 4;
    public const int ACTION_RAISE = 5;

    /// <summary>
    /// currentTime counts up from 0 and is set by Playing, SetTime and AddTime. percentage is its
    /// fraction of MAX_PLAY_TIME.
    /// </summary>
    public float currentTime, percentage;
    
    public int cardResult;
    public string cardResultText;
    /// <summary>
    /// Read by SetGlowBackground to decide which hole card glows. It is filled only through
    /// SetSortedCard.
    /// </summary>
    public int[] sortedCard;

    /// <summary>
    /// Read by IsActivate. SetActivate(bool), SetActivate(int) and SetPlaying write it.
    /// </summary>
    public bool isPlaying;
    public bool isAI;

    public PlayerBet playerBet;

    /// <summary>
    /// coinValue is the stack still behind the seat. currentBet is what it has put in this betting
    /// round. totalBet adds up every round until ResetBet.
    /// </summary>
    public long coinValue, currentBet, totalBet;

    public Texture2D imageTexture;
    /// <summary>
    /// Each is captured lazily the first time a picture or card image is replaced, so the earlier
    /// texture can be put back later.
    /// </summary>
    private Texture2D defaultCardTexture, defaultImageTexture, tempTexture;

    /// <summary>
    /// Seat number. It is compared with GameController.self.playerPosition to tell the local
    /// player's seat from the others.
    /// </summary>
    public int index;
    /// <summary>
    /// Five ascending chip values, each four times the one before. It stays null until
    /// InitCoinPrice runs.
    /// </summary>
    long[] listCoinPrice;

    /// <summary>
    /// playCount and maxPlayCount are used only for bots. SetAI(int) sets them, and IsPlayTimeOver
    /// compares them.
    /// </summary>
    int playCount;
    int maxPlayCount;

    public GameObject chatGameObject;
    public Text chatText;
    public CanvasGroup chatCanvasGroup;
    /// <summary>
    /// Handle of the running fade, so ShowChat can stop it when a new message arrives.
    /// </summary>
    Coroutine closeChat;
    /// <summary>
    /// Counts AIAction raises. ResetStatus clears it unless the seat is all in.
    /// </summary>
    int raiseCounter;
    public Text foreheadText;
    /// <summary>
    /// Set while ResetCurrentBet's chips fly to the dealer panel. A DoResetCurrentBet coroutine
    /// clears it when it ends.
    /// </summary>
    public bool isResetCurrentBet;
    /// <summary>
    /// Counts SetStatusText calls since the last action. It reaches 3 and then the label shows the
    /// name.
    /// </summary>
    public int nameCounter;

    int imageIndex;
    //==============================================================================

    public void SetForeheadText(string text)
    {
        foreheadText.text = text;
    }

    public Vector3 GetPosition()
    {
        return gameObject.transform.position;
    }

    public bool IsNotDim()
    {
        // Exact equality works because alpha is only ever set to the literals 1 or 0.5 in this
        // class. A folded seat returns false.
        if (canvasGroup.alpha == 1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void ShowChat(string text)
    {
        chatText.text = text;

        // When the bubble is already on screen, the pending fade is stopped so the new text gets a
        // full six seconds. The alpha reset undoes any part of a fade that already ran.
        if (!chatGameObject.activeSelf)
            chatGameObject.SetActive(true);
        else if (closeChat != null)
            GameController.self.StopCoroutine(closeChat);

        chatCanvasGroup.alpha = 1f;

        closeChat = GameController.self.StartCoroutine(CloseChat());
    }

    IEnumerator CloseChat()
    {
        // The text stays fully visible for six seconds. It then fades 0.25 alpha per second, so
        // the fade takes about four more seconds.
        yield return new WaitForSeconds(6f);

        while (chatCanvasGroup.alpha > 0f)
        {
            float curAlpha = chatCanvasGroup.alpha - (Time.deltaTime * 0.25f);
            // The clamp keeps the last frame from going below 0. The object stays active at alpha
            // 0.
            if (curAlpha < 0f)
            {
                curAlpha = 0f;
            }

            chatCanvasGroup.alpha = curAlpha;
            yield return null;
        }
    }

    public Vector3 GetCard0Position()
    {
        return cardsTransforms[0].position;
    }

    public Vector3 GetCard1Position()
    {
        return cardsTransforms[1].position;
    }

    public Vector3 GetCard0Rotation()
    {
        return cardsTransforms[0].rotation.eulerAngles;
    }

    public Vector3 GetCard1Rotation()
    {
        return cardsTransforms[1].rotation.eulerAngles;
    }

    /// <summary>
    /// With min 10 the table becomes 10, 40, 160, 640, 2560. A min of 0 makes every entry 0, and
    /// the long divisions in RefundBet, CalculatePlayChip and CalculateChip then throw
    /// DivideByZeroException.
    /// </summary>
    public void InitCoinPrice(long min)
    {
        listCoinPrice = new long[5];
        
        for (int i = 0; i < listCoinPrice.Length; i++)
        {
            listCoinPrice[i] = min;
            // The multiply runs after the store, so index 0 keeps min itself.
            min = min * 4;
        }
    }

    public void SetCardExist()
    {
        cardsTransforms[0].gameObject.SetActive(true);
        cardsTransforms[1].gameObject.SetActive(true);
    }

    /// <summary>
    /// No bounds check. The index must be 0 or 1 for a two-card seat.
    /// </summary>
    public void SetCardExist(int index)
    {
        cardsTransforms[index].gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides every card object and the hand label, but leaves card textures and scale as they are.
    /// </summary>
    public void SetCardUnexist()
    {
        foreach (RectTransform tempCardTransform in cardsTransforms)
        {
            tempCardTransform.gameObject.SetActive(false);
        }

        cardStatus.Hide();
    }

    public void Stand()
    {
        action = ACTION_FOLD;
        // SetActivate(false) clears the name and sets the stack to 0, which writes "$0". The line
        // after it then blanks the coin text, so an empty seat shows nothing.
        SetActivate(false);
        SetCardUnexist();
        ResetBet();
        HideCardStatus();
        coin.text = string.Empty;
    }

    public void SetExist(bool val)
    {
        // SetActivate(false) runs first, while the object is still active, so name, stack and sit
        // button are reset before the seat is hidden.
        if (val == false)
            SetActivate(false);

        gameObject.SetActive(val);
    }

    public bool IsExist()
    {
        return gameObject.activeSelf;
    }

    public bool IsDados()
    {
        // True exactly when the stack is zero. CalculateChip also returns early in that case.
        if (coinValue == 0)
            return true;
        else
            return false;
    }

    public void RefundWin(long value, int chipCount)
    {
        // The coins are credited at once. Only the chip flight is delayed.
        AddChip(value);
        currentBet = 0;
        GameController.self.StartCoroutine(DoRefundWin(chipCount));
    }

    /// <summary>
    /// Each step moves the first child of the dealer panel toward this seat, one chip every 0.15
    /// seconds. If the seat is hidden the chip is destroyed instead. When the panel runs out, the
    /// loop still waits out its remaining steps.
    /// </summary>
    IEnumerator DoRefundWin(int chipCount)
    {
        for (int i = 0; i < chipCount; i++)
        {
            if (GameController.self.dealerChipPanel.childCount > 0)
            {
                if (this.gameObject.activeSelf)
                {
                    GameController.self.dealerChipPanel.GetChild(0).GetComponent<ChipController>().ChipToBet(GameController.self.dealerChipPanel, this.gameObject.transform, true);
                }
                else
                {
                    GameController.self.dealerChipPanel.GetChild(0).GetComponent<ChipController>().DestroyGameObject();
                }
            }

            yield return new WaitForSeconds(0.15f);
        }
    }

    public void RefundBet(long value)
    {
        // The stack grows by value before any chip appears, and currentBet is cleared because the
        // money has left the table.
        AddChip(value);
        currentBet = 0;
        long remaining = value;

        // Greedy breakdown from the largest denomination down. With min 10, a value of 3000 gives
        // one 2560, no 640, two 160 and three 40 (chipCounts 0,3,2,0,1). Any remainder below the
        // smallest denomination gets no chip.
        int[] chipCounts = new int[5];
        int chipCount = (int)(remaining / listCoinPrice[4]);
        chipCounts[4] = chipCount;
        remaining = remaining % listCoinPrice[4];

        chipCount = (int)(remaining / listCoinPrice[3]);
        chipCounts[3] = chipCount;
        remaining = remaining % listCoinPrice[3];

        chipCount = (int)(remaining / listCoinPrice[2]);
        chipCounts[2] = chipCount;
        remaining = remaining % listCoinPrice[2];

        chipCount = (int)(remaining / listCoinPrice[1]);
        chipCounts[1] = chipCount;
        remaining = remaining % listCoinPrice[1];

        chipCount = (int)(remaining / listCoinPrice[0]);
        chipCounts[0] = chipCount;

        RefundBet(chipCounts);
    }

    /// <summary>
    /// One coroutine starts per denomination with a count above zero, so different chip values fly
    /// at the same time.
    /// </summary>
    void RefundBet(int[] listChipIndex)
    {
        for (int i = 0; i < listChipIndex.Length; i++)
        {
            if (listChipIndex[i] > 0)
            {
                GameController.self.StopCoroutine(DoLoadBet(i, listChipIndex[i]));
                GameController.self.StartCoroutine(DoLoadBet(i, listChipIndex[i]));
            }
        }
    }

    /// <summary>
    /// The prefab name is "Prefabs/Chip" plus the denomination index, so index 2 loads Chip2. Each
    /// chip flies from the dealer panel to the seat, one every 0.2 seconds.
    /// </summary>
    IEnumerator DoLoadBet(int index, int value)
    {
        for (int i = 0; i < value; i++)
        {

            GameObject tempChip = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chip" + (index)));
            tempChip.GetComponent<ChipController>().ChipToBet(GameController.self.dealerChipPanel, this.gameObject.transform, true);

            if (tempChip == null)
            {
                Debug.Log("Do Load Bet null");
            }
            else
            {
                Debug.Log("Do Load Bet exist");
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    public void ResetCurrentBet()
    {
        // The flag is raised only when there was a bet. With no chips on the table, the else
        // branch below clears it at once.
        if (currentBet > 0)
        {
            isResetCurrentBet = true;
        }

        currentBet = 0;
        // The bet label goes to zero at once, before the chips finish flying.
        playerBet.SetBet(currentBet);

        if (chipParent.childCount > 0)
        {
            // Each chip gets its own flight. Any of those coroutines clears isResetCurrentBet when
            // it ends.
            foreach (Transform tempChip in chipParent)
            {
                GameController.self.StopCoroutine(DoResetCurrentBet(tempChip));
                GameController.self.StartCoroutine(DoResetCurrentBet(tempChip));
            }
        }
        else
        {
            isResetCurrentBet = false;
        }
    }

    /// <summary>
    /// Distance cancels out of fracJourney, so it equals elapsed seconds. Every chip takes about
    /// one second, however far it travels. Values above 0.99 snap to 1. The loop also ends for a
    /// chip destroyed during the flight.
    /// </summary>
    IEnumerator DoResetCurrentBet(Transform transform)
    {
        Vector3 destination = GameController.self.dealerChipPanel.position;
        Vector3 startPosition = transform.position;

        float startTime = Time.time;
        float journeyLength = Vector3.Distance(startPosition, destination);
        float fracJourney = 0;

        // One frame passes before the loop, so the first Lerp already covers at least a frame of
        // elapsed time.
        yield return null;
        while (fracJourney < 1 && transform != null)
        {
            float distCovered = (Time.time - startTime) * journeyLength;
            fracJourney = distCovered / journeyLength;
            if (fracJourney > 0.99f)
            {
                fracJourney = 1;
            }

            transform.position = Vector3.Lerp(startPosition, destination, fracJourney);
            yield return null;
        }
        yield return null;
        if(transform != null)
        {
            transform.position = destination;

            // The dealer panel keeps a small pile. A chip that arrives when it already has more
            // than ten children is destroyed instead of added. With exactly ten children the chip
            // is reparented and becomes the eleventh.
            if (GameController.self.dealerChipPanel.childCount > 10)
            {
                UnityEngine.Object.Destroy(transform.gameObject);
            }
            else
            {
                transform.SetParent(GameController.self.dealerChipPanel);
            }
        }
        isResetCurrentBet = false;
    }

    public void ResetBet()
    {
        // Clears both bets and destroys the chips without animation. It is used when a seat stands
        // or a hand starts over.
        currentBet = 0;
        totalBet = 0;
        ResetChip();

        playerBet.SetBet(currentBet);
    }

    /// <summary>
    /// Puts in bet values from outside instead of working them out from the stack. coinValue is
    /// left alone, and only its label is refreshed.
    /// </summary>
    public void CalculatePlayChip(long totalBetInput, long currentBetInput)
    {
        totalBet = totalBetInput;
        currentBet = currentBetInput;

        // Old chips go first so the new greedy breakdown is not stacked on top of them.
        ResetChip();
        long remaining = currentBet;

        int[] chipCounts = new int[5];
        int chipCount = (int)(remaining / listCoinPrice[4]);
        chipCounts[4] = chipCount;
        remaining = remaining % listCoinPrice[4];

        chipCount = (int)(remaining / listCoinPrice[3]);
        chipCounts[3] = chipCount;
        remaining = remaining % listCoinPrice[3];

        chipCount = (int)(remaining / listCoinPrice[2]);
        chipCounts[2] = chipCount;
        remaining = remaining % listCoinPrice[2];

        chipCount = (int)(remaining / listCoinPrice[1]);
        chipCounts[1] = chipCount;
        remaining = remaining % listCoinPrice[1];

        chipCount = (int)(remaining / listCoinPrice[0]);
        chipCounts[0] = chipCount;

        if (currentBet > 0)
            ShowChip(chipCounts);

        coin.text = "$" + App.GetFormatedNumber(coinValue);

        playerBet.SetBet(currentBet);
    }

    /// <summary>
    /// value is the target currentBet for this round, not the amount to add. With currentBet 100,
    /// value 300 and coinValue 150, the 200 needed is more than the stack, so the seat goes all in:
    /// currentBet 250, totalBet +150, coinValue 0. With coinValue 500 instead: currentBet 300,
    /// coinValue 300, totalBet +200.
    /// </summary>
    public void CalculateChip(long value)
    {
        // A seat with an empty stack cannot bet, so nothing changes, including the chips shown.
        if (coinValue == 0)
            return;

        long tempValue = value - currentBet;

        // A value below currentBet makes tempValue negative, takes the else branch and moves the
        // difference back into coinValue.
        if (tempValue != 0)
        {
            if (tempValue > coinValue)
            {
                currentBet += coinValue;
                totalBet += coinValue;
                coinValue = 0;
            }
            else
            {
                currentBet = value;
                coinValue -= tempValue;
                totalBet += tempValue;
            }
            
            ResetChip();
            long remaining = currentBet;

            int[] chipCounts = new int[5];
            int chipCount = (int)(remaining / listCoinPrice[4]);
            chipCounts[4] = chipCount;
            remaining = remaining % listCoinPrice[4];

            chipCount = (int)(remaining / listCoinPrice[3]);
            chipCounts[3] = chipCount;
            remaining = remaining % listCoinPrice[3];

            chipCount = (int)(remaining / listCoinPrice[2]);
            chipCounts[2] = chipCount;
            remaining = remaining % listCoinPrice[2];

            chipCount = (int)(remaining / listCoinPrice[1]);
            chipCounts[1] = chipCount;
            remaining = remaining % listCoinPrice[1];

            chipCount = (int)(remaining / listCoinPrice[0]);
            chipCounts[0] = chipCount;

            if (currentBet > 0)
                ShowChip(chipCounts);

            coin.text = "$" + App.GetFormatedNumber(coinValue);

            // The raise slider's maximum follows the stack that is left.
            RaiseSlider.self.SetMaxValue(coinValue);
            playerBet.SetBet(currentBet);
        }
    }

    /// <summary>
    /// A bet below the smallest denomination gives all zero counts. Five of the smallest chip are
    /// then shown so a nonzero bet still has chips on screen. Callers reach this only when
    /// currentBet &gt; 0.
    /// </summary>
    void ShowChip(int[] listChipIndex)
    {
        if (listChipIndex[4] == 0 && listChipIndex[3] == 0 && listChipIndex[2] == 0 && listChipIndex[1] == 0 && listChipIndex[0] == 0)
        {
            listChipIndex[0] = 5;
        }

        for (int i = 0; i < listChipIndex.Length; i++)
        {
            if (listChipIndex[i] > 0)
            {
                GameController.self.StartCoroutine(DoLoadChip(i, listChipIndex[i]));
            }
        }
    }

    public int GetChipCount()
    {
        return chipParent.childCount;
    }

    /// <summary>
    /// The bet sound plays once per denomination. The loop stops early if currentBet drops to zero,
    /// for example after ResetCurrentBet, so late chips are not added to a cleared table.
    /// </summary>
    IEnumerator DoLoadChip(int index, int value)
    {
        if (currentBet > 0)
        {
            GameController.self.PlaySound(GameController.SOUND_CHIP_BET);

            for (int i = 0; i < value; i++)
            {
                if (currentBet == 0)
                    break;

                GameObject tempChip = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chip" + (index)));
                // These chips fly from the seat into chipParent, the opposite way to DoLoadBet.
                tempChip.GetComponent<ChipController>().ChipToBet(this.gameObject.transform, chipParent);
                yield return new WaitForSeconds(0.2f);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so chipParent.childCount still counts
    /// these chips until then.
    /// </summary>
    void ResetChip()
    {
        foreach (Transform chip in chipParent)
        {
            UnityEngine.Object.Destroy(chip.gameObject);
        }
    }

    //==============================================================================

    public Vector3 GetTokenVector3()
    {
        return token.position;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string nameInput)
    {
        // Names longer than 11 characters become the first 8 plus "...". A 12-character name turns
        // into 11 characters, and an 11-character name is kept. A null name throws on Length.
        if (nameInput.Length > 11)
        {
            name = nameInput.Substring(0, 8) + "...";
        }
        else
        {
            name = nameInput;
        }
    }

    /// <summary>
    /// The status is passed to SetActivate(int), which stores it.
    /// </summary>
    public void SetSitting(int statusInput, string idInput, string nameInput, long coinInput)
    {
        if (!IsExist())
            SetExist(true);

        // Seating a person always clears the bot flag. The other SetSitting overloads do the same.
        isAI = false;
        SetActivate(statusInput);

        id = idInput;
        SetName(nameInput);
        coinValue = coinInput;
        coin.text = "$" + App.GetFormatedNumber(coinInput);
        SetStatusText();
    }

    public void SetSitting(bool val, string idInput, string nameInput, long coinInput)
    {
        if (!IsExist())
            SetExist(true);

        isAI = false;
        SetActivate(val);

        id = idInput;
        SetName(nameInput);
        coinValue = coinInput;
        coin.text = "$" + App.GetFormatedNumber(coinInput);
        SetStatusText();
    }

    public void SetSitting(bool val, string idInput, string nameInput, long coinInput, Texture2D profileImageInput)
    {
        if (!IsExist())
            SetExist(true);

        isAI = false;
        SetActivate(val);

        id = idInput;
        SetName(nameInput);
        coinValue = coinInput;
        coin.text = "$" + App.GetFormatedNumber(coinInput);

        // A null picture keeps the current one. The default texture is captured before the first
        // replacement so SetSitting(false) and SetAI can restore it.
        if (profileImageInput != null)
        {
            if (defaultImageTexture == null)
            {
                defaultImageTexture = (Texture2D)profilePicture.texture;
            }

            SetImageTexture(profileImageInput);
        }

        SetStatusText();
    }

    /// <summary>
    /// Changes only visibility and the picture. isPlaying, status, name and stack stay the same.
    /// </summary>
    public void SetSitting(bool val)
    {
        // Leaving the seat puts back the default picture, if one was ever captured.
        if (val == false && defaultImageTexture != null)
        {
            profilePicture.texture = defaultImageTexture;
        }

        profilePicture.gameObject.SetActive(val);
        sitGameObject.SetActive(!val);
    }

    public void SetAI()
    {
        isAI = true;

        if (defaultImageTexture != null)
        {
            profilePicture.texture = defaultImageTexture;
        }

        // Bots have no id, and their cards are set to face-down at the hide size.
        id = string.Empty;
        HideCard();
    }

    public void SetAI(int index)
    {
        randomIndex = index;
        isAI = true;

        GameController.self.StartCoroutine(DoSetAIPicture(index));

        id = string.Empty;
        HideCard();

        // Random.Range with ints excludes the upper bound, so a bot gets 1 to 4 plays before
        // IsPlayTimeOver returns true.
        maxPlayCount = UnityEngine.Random.Range(1, 5);
        playCount = 0;
    }

    public bool IsPlayTimeOver()
    {
        if (playCount >= maxPlayCount)
        {
            return true;
        }
        return false;
    }

    public void IncreasePlayCount()
    {
        playCount++;
    }

    /// <summary>
    /// Everything runs before the single yield, so the picture is already set when StartCoroutine
    /// returns. imageIndex is 1 to 4, and a randomAIGender entry of 1 picks the "f" folder, so a
    /// path looks like "Textures/Bot/botm3".
    /// </summary>
    IEnumerator DoSetAIPicture(int index)
    {
        imageIndex = UnityEngine.Random.Range(1, 5);

        string gender = "m";

        if (GameController.self.randomAIGender[index] == 1)
        {
            gender = "f";
        }

        Texture2D tex = App.GetTexture2D("Textures/Bot/bot" + gender + imageIndex);

        // Putting the default back first means the new picture is scaled to the default texture's
        // size, not the last bot's.
        if (defaultImageTexture != null)
        {
            profilePicture.texture = defaultImageTexture;
        }
        profilePicture.texture = App.MakeScalledTexture(tex, profilePicture.texture.width, profilePicture.texture.height);
        tex = null;

        yield return null;
    }

    public bool IsSitting()
    {
        // The sit button is shown only on an empty seat, so its being hidden means someone sits
        // there.
        return !sitGameObject.activeSelf;
    }

    public bool IsTimeForAI()
    {
        // Bots act once more than 5 of the 10 turn seconds have passed.
        if(currentTime > 5)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public Texture2D GetProfilePicture()
    {
        return (Texture2D)profilePicture.texture;
    }

    /// <summary>
    /// ListCard.self's hand result sets tempMax, and chance is 1 to 100. The bot stays in when
    /// chance is above 1 and below tempMax * 100. For a pair that is 2 to 64, 63 of 100. For a
    /// flush or better it is 2 to 99. For a high card it is 2 to 44. A result not listed leaves
    /// tempMax at 0, so the bot never stays in. Otherwise it checks when the table bet is 0 and
    /// folds when it is not.
    /// </summary>
    public void AIAction()
    {
        ListCard.self.CalculateCards(card0, card1);

        float tempMax = 0;
        float randomValue = 0;
        int chance = 0;

        switch (ListCard.self.cardResult)
        {
            case ListCard.RESULT_ROYALFLUSH:
            case ListCard.RESULT_STRAIGHTFLUSH:
            case ListCard.RESULT_4OFAKIND:
            case ListCard.RESULT_FULLHOUSE:
            case ListCard.RESULT_FLUSH:
                {
                    tempMax = 1;
                    break;
                }
            case ListCard.RESULT_STRAIGHT:
            case ListCard.RESULT_3OFAKIND:
                {
                    tempMax = 0.95f;
                    break;
                }
            case ListCard.RESULT_DUALPAIRS:
                {
                    tempMax = 0.75f;
                    break;
                }
            case ListCard.RESULT_PAIRS:
                {
                    tempMax = 0.65f;
                    break;
                }
            case ListCard.RESULT_HIGHCARD:
                {
                    tempMax = 0.45f;
                    break;
                }
        }

        chance = UnityEngine.Random.Range(1, 101);

        if (chance > 1 && chance < tempMax * 100f)
        {
            randomValue = UnityEngine.Random.Range(0f, 1f);

            // Only about 30% of stay-in turns consider a raise. The rest check.
            if (randomValue > 0.7f)
            {
                if (coinValue > 0 && GameController.self.currentBet < coinValue)
                {
                    // The raise is 0.7% to 1% of the stack. randomValue 0.8 with 10000 coins gives
                    // 80. A stack too small for that to reach 1 raises the whole stack instead.
                    long tempCoinRaise = (long)(randomValue * coinValue * 0.01f);

                    if (tempCoinRaise == 0)
                    {
                        tempCoinRaise = coinValue;
                    }

                    // After three raises in a round the bot only checks, until ResetStatus clears
                    // the counter.
                    if (raiseCounter > 2)
                    {
                        GameController.self.DoCheck(index);
                    }
                    else
                    {
                        if (tempCoinRaise == 0)
                        {
                            GameController.self.DoCheck(index);
                        }
                        else
                        {
                            // A coin flip picks between raising and checking.
                            if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
                            {
                                GameController.self.DoRaise(index, tempCoinRaise);
                                raiseCounter++;
                            }
                            else
                            {
                                GameController.self.DoCheck(index);
                            }
                        }
                    }
                }
                else
                {
                    GameController.self.DoCheck(index);
                }
            }
            else
            {
                GameController.self.DoCheck(index);
            }
        }
        else
        {
            if (GameController.self.currentBet == 0)
            {
                GameController.self.DoCheck(index);
            }
            else
            {
                GameController.self.DoFold(index);
            }
        }
    }

    public float GetProgressValue()
    {
        return progress.value;
    }

    /// <summary>
    /// Sets the elapsed time directly. Past MAX_PLAY_TIME the local player's own seat folds through
    /// DoFold() and any other seat through DoFold(index). The bar is still updated after a fold.
    /// </summary>
    public void SetTime(float val)
    {
        if (!progress.gameObject.activeSelf)
            progress.gameObject.SetActive(true);

        currentTime = val;

        if (currentTime > MAX_PLAY_TIME)
        {
            if (GameController.self.playerPosition != -1 && GameController.self.playerPosition == index)
            {
                GameController.self.DoFold();
            }
            else
            {
                GameController.self.DoFold(index);
            }
        }

        percentage = currentTime / MAX_PLAY_TIME;

        progress.value = percentage;
    }

    public void AddTime(float timeToAdd)
    {
        // Adds time per call, typically per frame. In testing mode the time grows three times as
        // fast, and the local seat calls Raise on every call.
        currentTime += timeToAdd;

        if (GameController.isTesting)
        {
            currentTime += timeToAdd * 2;

            if (GameController.self.playerPosition != -1 && GameController.self.playerPosition == index)
            {
                GameController.self.Raise();
            }
        }
        else
        {
            // Unlike SetTime, a timeout here also reports the seat to AddFoldCounter.
            if (currentTime > MAX_PLAY_TIME)
            {
                if (GameController.self.playerPosition != -1 && GameController.self.playerPosition == index)
                {
                    GameController.self.DoFold();
                }
                else
                {
                    GameController.self.DoFold(index);
                }

                GameController.self.AddFoldCounter(index);
            }
            else if (currentTime > 7.5f && currentTime < 8f)
            {
                if (!GameController.self.effectSound.isPlaying)
                    GameController.self.PlaySoundEffect(GameController.SOUND_TIMER);
            }
        }

        percentage = currentTime / MAX_PLAY_TIME;

        progress.value = percentage;
    }

    public void FinishPlay()
    {
        // A seat that finished the hand counts as folded, and its cards are turned down and
        // shrunk.
        status = STATUS_DONE;
        action = ACTION_FOLD;
        HideCard();
        SetStatusText();
    }

    public void Playing()
    {
        // The timer restarts at 0 for the new turn. SetStatusText then shows the bar and the
        // thinking label.
        currentTime = 0;
        percentage = 1;

        status = STATUS_PLAYING;

        SetStatusText();
    }

    public void DisableProgress()
    {
        progress.gameObject.SetActive(false);
    }

    public void ResetStatus()
    {
        // An all-in seat keeps its DONE status and raise count between rounds. Only its bar is
        // hidden.
        if (action != ACTION_ALL_IN)
        {
            raiseCounter = 0;
            status = STATUS_WAITING;

            SetStatusText();
        }
        else
        {
            progress.gameObject.SetActive(false);
        }
    }

    public bool ISDone()
    {
        if (status == STATUS_DONE)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsPlaying()
    {
        if (status == STATUS_PLAYING)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetAction(int actionIndex)
    {
        // Restarting the counter keeps the new action's label on screen for the next three
        // SetStatusText calls before the name comes back.
        nameCounter = 0;

        action = actionIndex;

        // Going all in also ends the seat's turns, since ISDone then reports true.
        if(action == ACTION_ALL_IN)
        {
            status = STATUS_DONE;
        }
    }

    public void ClearAction()
    {
        // Fold and all-in carry over to later rounds. Every other action is cleared.
        if (action != ACTION_FOLD && action != ACTION_ALL_IN)
            action = ACTION_NULL;

        SetStatusText();
        progress.value = 0;
    }

    /// <summary>
    /// At the end of a game even fold and all-in are cleared and the bar is emptied. Otherwise only
    /// the label is refreshed.
    /// </summary>
    public void ResetAction(bool isEndGame)
    {
        if (isEndGame)
        {
            action = ACTION_NULL;
            SetStatusText();
            progress.value = 0;
        }
        else
        {
            SetStatusText();
        }
    }

    public void SetSortedCard(int[] input)
    {
        // Copies element by element, so later changes to the caller's array do not change this
        // seat's data.
        sortedCard = new int[input.Length];

        for (int i = 0; i < sortedCard.Length; i++)
        {
            sortedCard[i] = input[i];
        }
    }

    public bool NotFolding()
    {
        if (action != ACTION_FOLD)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void AssignCard(int card0Index, int card1Index)
    {
        // Dealing resets everything to hide size but leaves textures alone, so the cards keep
        // their current images until ShowCard or HideCard.
        rectTransform.localScale = new Vector3(1,1,1);

        for (int i = 0; i < cardsTransforms.Length; i++)
        {
            cardsTransforms[i].localScale = new Vector3(1, 1, 1);
        }

        card0 = card0Index;
        card1 = card1Index;
    }

    public void ShowCard(ListCard listCard)
    {
        // The face-down texture is saved the first time faces are drawn, so HideCard and
        // ShowCard() can go back to it.
        if (defaultCardTexture == null)
        {
            defaultCardTexture = (Texture2D)card0Image.texture;
        }

        card0Image.texture = listCard.GetCardTexture(card0);
        card1Image.texture = listCard.GetCardTexture(card1);


        rectTransform.localScale = new Vector3(CARD_SHOW_SIZE, CARD_SHOW_SIZE, 1);

        for (int i = 0; i < cardsTransforms.Length; i++)
        {
            cardsTransforms[i].localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Enlarges the cards but keeps them face-down. Before ShowCard(ListCard) has ever run, the
    /// textures are left unchanged.
    /// </summary>
    public void ShowCard()
    {

        if (defaultCardTexture != null)
        {
            card0Image.texture = defaultCardTexture;
            card1Image.texture = defaultCardTexture;
        }


        rectTransform.localScale = new Vector3(CARD_SHOW_SIZE, CARD_SHOW_SIZE, 1);

        for (int i = 0; i < cardsTransforms.Length; i++)
        {
            cardsTransforms[i].localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Turns the cards face-down and shrinks the group and each card to CARD_HIDE_SIZE.
    /// </summary>
    public void HideCard()
    {
        if (defaultCardTexture != null)
        {
            card0Image.texture = defaultCardTexture;
            card1Image.texture = defaultCardTexture;
        }

        rectTransform.localScale = new Vector3(CARD_HIDE_SIZE, CARD_HIDE_SIZE, 1);

        for (int i = 0; i < cardsTransforms.Length; i++)
        {
            cardsTransforms[i].localScale = new Vector3(CARD_HIDE_SIZE, CARD_HIDE_SIZE, 1);
        }
    }

    public bool IsHaveImage()
    {
        if (imageTexture != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Scales the stored picture to the on-screen size of the profile image and encodes it as JPG.
    /// Returns null when no picture was ever set.
    /// </summary>
    public byte[] GetImageByte()
    {
        if (imageTexture != null)
        {
            return App.MakeScalledTexture(imageTexture, (int)profilePicture.rectTransform.rect.width, (int)profilePicture.rectTransform.rect.height).EncodeToJPG();
        }
        else
        {
            return null;
        }
    }

    public void SetImageBytes(byte[] bytes)
    {
        // The 2x2 size is only a placeholder. LoadImage resizes the texture to the decoded image.
        imageTexture = new Texture2D(2, 2);
        imageTexture.LoadImage(bytes);

        // The new picture takes the pixel size of the texture it replaces.
        profilePicture.texture = App.MakeScalledTexture(imageTexture, profilePicture.texture.width, profilePicture.texture.height);
    }

    public void SetEmot(Texture2D texture)
    {
           if (texture != null)
           {
               // Only the first emote saves the picture. Several emotes in a row still restore the
               // real picture, not the previous emote. A null texture changes nothing.
               if (tempTexture == null)
               {
                   tempTexture = (Texture2D)profilePicture.texture;
               }
    
               profilePicture.texture = App.MakeScalledTexture(texture, profilePicture.texture.width, profilePicture.texture.height);
           }
    }

    public void ResetEmot()
    {
        if (tempTexture != null)
        {
            profilePicture.texture = tempTexture;
            tempTexture = null;
        }
    }

    /// <summary>
    /// Copies the pixels into a new RGB24 texture without mipmaps, so imageTexture does not depend
    /// on the caller's texture. GetPixels needs the source to be readable. A null texture does
    /// nothing.
    /// </summary>
    public void SetImageTexture(Texture2D texture)
    {
        if (texture != null)
        {
            if (defaultImageTexture == null)
            {
                defaultImageTexture = (Texture2D)profilePicture.texture;
            }

            imageTexture = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, false, true);
            imageTexture.SetPixels(texture.GetPixels());
            imageTexture.Apply();
            profilePicture.texture = App.MakeScalledTexture(imageTexture, profilePicture.texture.width, profilePicture.texture.height);
        }
    }

    //==============================================================================

    public void ActivateAI(string nameInput)
    {
        if (!IsExist())
            SetExist(true);

        // SetAI runs before SetActivate(true). SetActivate(true) sets status to WAITING and does
        // not clear the name, so SetName can follow it.
        SetAI();
        SetActivate(true);
        SetName(nameInput);
    }

    public void ActivateAI(string nameInput, long coinInput)
    {
        if(!IsExist())
            SetExist(true);

        // Same as the one-argument version, but the stack is also set.
        SetAI();
        SetActivate(true);
        SetName(nameInput);
        SetChip(coinInput);
    }

    public void ActivateAI(string nameInput, long coinInput, int index)
    {
        if (!IsExist())
            SetExist(true);

        // Also loads a random bot picture and gives the bot its 1 to 4 play limit.
        SetAI(index);
        SetActivate(true);
        SetName(nameInput);
        SetChip(coinInput);
    }

    public void SetActivate(bool val)
    {
        isPlaying = val;
        profilePicture.gameObject.SetActive(val);
        sitGameObject.SetActive(!val);

        // Turning a seat on makes it wait for its turn. Turning it off clears the name and sets
        // the stack to 0, with the label "$0".
        if (val == true)
        {
            status = STATUS_WAITING;
        }
        else
        {
            SetName(string.Empty);
            SetChip(0);
        }
    }

    /// <summary>
    /// The player's own seat is not marked as playing when the status equals ACTION_FOLD. Every
    /// other seat is. The value is stored as status.
    /// </summary>
    public void SetActivate(int statusInput)
    {
        if (statusInput != PlayerItem.ACTION_FOLD || this.index != GameController.self.playerPosition)
        {
            isPlaying = true;
        }
        profilePicture.gameObject.SetActive(true);
        sitGameObject.SetActive(false);

        status = statusInput;
    }

    public void AddChip(long val)
    {
        coinValue += val;
        // The label is rebuilt from the total stack, not from the amount added.
        coin.text = "$" + App.GetFormatedNumber(coinValue);
    }

    public void SetChip(long val)
    {
        coinValue = val;
        coin.text = "$" + App.GetFormatedNumber(coinValue);
    }

    public void SetPlaying(bool val)
    {
        isPlaying = val;
    }

    public bool IsActivate()
    {
        return isPlaying;
    }

    public void ResetBackground()
    {
        // Undoes SetWinBackground by zeroing red and green, and brings back the full card alpha
        // that SetGlowBackground may have halved.
        bg.color = new Color(0, 0, bg.color.b, bg.color.a);
        card0Image.color = new Color(card0Image.color.r, card0Image.color.g, card0Image.color.b, 1);
        card1Image.color = new Color(card1Image.color.r, card1Image.color.g, card1Image.color.b, 1);
    }

    public void ResetGlowBackground()
    {
        // Puts back the plain face textures without changing the dimming.
        card1Image.texture = ListCard.self.GetCardTexture(card1);
        card0Image.texture = ListCard.self.GetCardTexture(card0);
    }

    public void SetGlowBackground(bool isFinal)
    {
        bool isFirstCard = false;
        bool isSecondCard = false;

        // Any entry of 5 or more marks a glow. An even entry sets isFirstCard, which makes card1
        // glow. An odd entry sets isSecondCard, which makes card0 glow. With entries 5 and 6, both
        // cards glow. A null sortedCard throws here.
        foreach (int tempResult in sortedCard)
        {
            if (tempResult >= 5)
            {
                if (tempResult % 2 == 0)
                {
                    isFirstCard = true;
                    Debug.Log("is card 1 glow");
                }
                else
                {
                    isSecondCard = true;
                    Debug.Log("is card 0 glow");
                }
            }
        }

        // When neither card glows, both show plain faces, and on the final call both are dimmed to
        // 0.5 alpha.
        if (!isFirstCard && !isSecondCard)
        {
            card1Image.texture = ListCard.self.GetCardTexture(card1);
            card0Image.texture = ListCard.self.GetCardTexture(card0);

            if (isFinal)
            {
                card0Image.color = new Color(card0Image.color.r, card0Image.color.g, card0Image.color.b, 0.5f);
                card1Image.color = new Color(card1Image.color.r, card1Image.color.g, card1Image.color.b, 0.5f);
            }
        }
        else if (isFirstCard && isSecondCard)
        {
            card0Image.texture = ListCard.self.GetCardGlowTexture(card0);
            card1Image.texture = ListCard.self.GetCardGlowTexture(card1);

            card0Image.color = new Color(card0Image.color.r, card0Image.color.g, card0Image.color.b, 1);
            card1Image.color = new Color(card1Image.color.r, card1Image.color.g, card1Image.color.b, 1);
        }
        else if (isFirstCard)
        {
            card0Image.texture = ListCard.self.GetCardTexture(card0);
            card1Image.texture = ListCard.self.GetCardGlowTexture(card1);

            // On the final call only the non-glowing card is dimmed. Earlier calls keep both
            // opaque.
            if (isFinal)
            {
                card0Image.color = new Color(card0Image.color.r, card0Image.color.g, card0Image.color.b, 0.5f);
                card1Image.color = new Color(card1Image.color.r, card1Image.color.g, card1Image.color.b, 1);
            }
            else
            {
                card0Image.color = new Color(card0Image.color.r, card0Image.color.g, card0Image.color.b, 1);
                card1Image.color = new Color(card1Image.color.r, card1Image.color.g, card1Image.color.b, 1);
            }
        }
        else
        {
            card0Image.texture = ListCard.self.GetCardGlowTexture(card0);
            card1Image.texture = ListCard.self.GetCardTexture(card1);

            if (isFinal)
            {
                card0Image.color = new Color(card0Image.color.r, card0Image.color.g, card0Image.color.b, 1f);
                card1Image.color = new Color(card1Image.color.r, card1Image.color.g, card1Image.color.b, 0.5f);
            }
            else
            {
                card0Image.color = new Color(card0Image.color.r, card0Image.color.g, card0Image.color.b, 1);
                card1Image.color = new Color(card1Image.color.r, card1Image.color.g, card1Image.color.b, 1);
            }
        }
    }

    public void SetWinBackground()
    {
        // Blue and alpha are kept from the current color, so only red and green change.
        bg.color = new Color(WINNER_BG_RED, WINNER_BG_GREEN, bg.color.b, bg.color.a);
    }

    public void HideCardStatus()
    {
        cardStatus.Hide();
    }

    public void SetCardStatus(string input)
    {
        cardStatus.Show(input);
    }

    public string GetCardStatus()
    {
        return cardStatus.GetCardStatus();
    }

    public void SetStatusName()
    {
        statusText.text = name;
    }

    public void SetStatusText(string input)
    {
        statusText.text = input;
    }

    /// <summary>
    /// Stores both codes first so the refresh below uses them.
    /// </summary>
    public void SetStatusText(int actionInput, int statusInput)
    {
        action = actionInput;
        status = statusInput;

        SetStatusText();
    }
    public void SetStatusText()
    {
        // All-in seats never show a bar. A seat whose turn it is shows the bar and the thinking
        // label, and every other seat hides the bar.
        if (action == ACTION_ALL_IN)
        {
            progress.gameObject.SetActive(false);
        }
        else if (status == STATUS_PLAYING)
        {
            progress.gameObject.SetActive(true);

            switch (App.language)
            {
                case App.LANGUAGE_ENGLISH:
                {
                    statusText.text = "THINKING";
                    break;
                }
                case App.LANGUAGE_BAHASA:
                {
                    statusText.text = "BERFIKIR";
                    break;
                }
                case App.LANGUAGE_CHINESE:
                {
                    statusText.text = "思维";
                    break;
                }
            }
            
            canvasGroup.alpha = 1;
        }
        else
        {
            // A UnityException from hiding the bar is ignored, and the label update goes on.
            try
            {
                progress.gameObject.SetActive(false);
            }
            catch (UnityException)
            {

            }
        }

        // The action label is written after the thinking label, so a playing seat with a recorded
        // action shows that action instead. A language not listed leaves the label as it was. Fold
        // dims the seat to 0.5 alpha, and every other listed action sets it to 1.
        switch (action)
        {
            case ACTION_RAISE:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                statusText.text = "RAISE";
                                break;
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                statusText.text = "NAIK";
                                break;
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                statusText.text = "加注";
                                break;
                            }
                    }
                    canvasGroup.alpha = 1;
                    break;
                }
            case ACTION_ALL_IN:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                statusText.text = "ALL IN";
                                break;
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                statusText.text = "SEMUA MASUK";
                                break;
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                statusText.text = "所有";
                                break;
                            }
                    }
                    canvasGroup.alpha = 1;
                    break;
                }
            case ACTION_CALL:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                statusText.text = "CALL";
                                break;
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                statusText.text = "PANGGIL";
                                break;
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                statusText.text = "跟注";
                                break;
                            }
                    }
                    canvasGroup.alpha = 1;
                    break;
                }
            case ACTION_CHECK:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                statusText.text = "CHECK";
                                break;
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                statusText.text = "PERIKSA";
                                break;
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                statusText.text = "过牌";
                                break;
                            }
                    }
                    canvasGroup.alpha = 1;
                    break;
                }
            case ACTION_FOLD:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                statusText.text = "FOLD";
                                break;
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                statusText.text = "MELIPAT";
                                break;
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                statusText.text = "弃牌";
                                break;
                            }
                    }
                    canvasGroup.alpha = 0.5f;
                    break;
                }
            case ACTION_NULL:
                {
                    // With no action, the waiting label appears only while the bar is visible.
                    // Otherwise nameCounter jumps to 3 so the name shows at once.
                    if (progress.gameObject.activeSelf)
                    {
                        nameCounter = 0;
                        switch (App.language)
                        {
                            case App.LANGUAGE_ENGLISH:
                                {
                                    statusText.text = "WAITING";
                                    break;
                                }
                            case App.LANGUAGE_BAHASA:
                                {
                                    statusText.text = "MENUNGGU";
                                    break;
                                }
                            case App.LANGUAGE_CHINESE:
                            {
                                statusText.text = "等待";
                                break;
                            }
                        }
                    }
                    else
                    {
                        nameCounter = 3;
                    }

                    canvasGroup.alpha = 1;
                    break;
                }
        }

        // After SetAction sets the counter to 0, calls one to three show the action label and move
        // the counter to 1, 2 and 3. The fourth call shows the name.
        if (nameCounter < 3)
        {
            nameCounter++;
        }
        else
        {
            statusText.text = name;
        }
    }

    /// <summary>
    /// Builds a mixed-case label without touching the UI. Unlike SetStatusText, a playing status
    /// takes precedence over the action here. An action or language not listed gives an empty
    /// string.
    /// </summary>
    public string GetStatusText()
    {
        if (status == STATUS_PLAYING)
        {
            switch (App.language)
            {
                case App.LANGUAGE_ENGLISH:
                    {
                        return "Tinking";
                    }
                case App.LANGUAGE_BAHASA:
                    {
                        return "Berfikir";
                    }
                case App.LANGUAGE_CHINESE:
                    {
                        return "思维";
                    }
            }
        }

        switch (action)
        {
            case ACTION_RAISE:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                return "Raise";
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                return "Menaikan";
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                return "加注";
                            }
                    }
                    break;
                }
            case ACTION_ALL_IN:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                return "All in";
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                return "Semua masuk";
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                return "所有";
                            }
                    }
                    break;
                }
            case ACTION_CALL:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                return "Call";
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                return "Panggil";
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                return "跟注";
                            }
                    }
                    break;
                }
            case ACTION_CHECK:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                return "Check";
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                return "Periksa";
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                return "过牌";
                            }
                    }
                    break;
                }
            case ACTION_FOLD:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                return "Fold";
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                return "Melipat";
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                return "弃牌";
                            }
                    }
                    break;
                }
            case ACTION_NULL:
                {
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            {
                                return "Waiting";
                            }
                        case App.LANGUAGE_BAHASA:
                            {
                                return "Menunggu";
                            }
                        case App.LANGUAGE_CHINESE:
                            {
                                return "等待";
                            }
                    }
                    break;
                }
        }

        return string.Empty;
    }
}
