/*
 * Controls the raise slider shown for the player's bet, reachable through the static self
 * reference. SetMinMaxValue must be called with the allowed range and current pot before the pot
 * shortcuts or DoRaise are used, since they all read the stored totalBet. DoRaise turns the chosen
 * amount into GameController.currentBet and takes the added chips from App.chip.
 */
using UnityEngine;
using UnityEngine.UI;


public class RaiseSlider : MonoBehaviour
{
    public static RaiseSlider self;
    /// <summary>
    /// Public field that hides the inherited gameObject property, so visibility is driven by
    /// whichever object is assigned in the Inspector.
    /// </summary>
    public GameObject gameObject;
    public RectTransform sliderTransform;
    public RectTransform thirdTransform;
    public RectTransform halfTransform;
    public RectTransform oneTransform;
    public RectTransform allInTransform;
    public CanvasGroup oneImage;
    public CanvasGroup halfImage;
    public CanvasGroup thirdImage;

    public Slider slider;
    public Text raiseValue;
    public Canvas canvas;

    /// <summary>
    /// Screen-space bounds of the slider, measured once in SetMinMaxValue; a sliderHeight of 0
    /// marks them as not yet measured.
    /// </summary>
    private float minPosY;
    private float maxPosY;
    private float sliderHeight = 0;
    /// <summary>
    /// Pot size from the last SetMinMaxValue, used by the pot shortcuts and DoRaise.
    /// </summary>
    private long totalBet;

    /// <summary>
    /// Registers the singleton and starts hidden until Enabled is called.
    /// </summary>
    void Awake()
    {
        self = this;
        gameObject.SetActive(false);
    }

    public void OnRaiseChanged()
    {
        raiseValue.text = App.GetFormatedNumber((long)slider.value);
    }
    public void SetMaxValue(long val)
    {
        slider.maxValue = val;
    }
    /// <summary>
    /// Each shortcut is dimmed to half alpha when the max cannot exceed its share of the pot. With
    /// totalBet 900 and maxVal 400, one pot and half pot (450) dim while a third (299.7) stays lit.
    /// </summary>
    public void SetMinMaxValue(long minVal, long maxVal, long totalBet)
    {
        this.totalBet = totalBet;
        if (sliderHeight == 0)
        {
            sliderHeight = sliderTransform.rect.height * canvas.scaleFactor;
            minPosY = sliderTransform.position.y - sliderHeight * 0.5f;
            maxPosY = sliderTransform.position.y + sliderHeight * 0.5f;
            Debug.Log("slider height : " + sliderHeight);
        }
        slider.minValue = minVal;
        slider.maxValue = maxVal;
        slider.value = slider.minValue;

        //one pot
        if (maxVal <= totalBet)
        {
            oneImage.alpha = 0.5f;
        }
        else
        {
            oneImage.alpha = 1.0f;
        }
        if (maxVal <= totalBet * 0.5f)
        {
            halfImage.alpha = 0.5f;
        }
        else
        {
            halfImage.alpha = 1f;
        }
        if (maxVal <= totalBet * 0.333f)
        {
            thirdImage.alpha = 0.5f;
        }
        else
        {
            thirdImage.alpha = 1f;
        }
    }
    public void AllIn()
    {
        slider.value = slider.maxValue;
    }
    /// <summary>
    /// The pot shortcuts set the value directly; Slider clamps it into its range, so a pot share
    /// above the max lands on the max.
    /// </summary>
    public void OnePot()
    {
        slider.value = totalBet;
    }
    public void HalfPot()
    {
        slider.value = totalBet * 0.5f;
    }
    public void ThirdPot()
    {
        slider.value = totalBet * 0.333f;
    }
    public void Enabled()
    {
        gameObject.SetActive(true);
        slider.value = slider.minValue;
    }
    public void Disable()
    {
        // Setting 0 is clamped up to the slider's minimum when that is higher.
        slider.value = 0;
        gameObject.SetActive(false);
    }
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
    public long GetValue()
    {
        return (long)slider.value;
    }
    /// <summary>
    /// A raise equal to a pot share sets the table bet to that share plus the current bet of the
    /// seat at calculatedPlayerPosition; any other amount raises the table bet only when that sum
    /// exceeds it. App.chip then loses the gap between table bet and seat bet: totalBet 900, slider
    /// 450 and seat bet 100 give a table bet of 550 and 450 taken from App.chip.
    /// </summary>
    public void DoRaise()
    {
        // Comparisons use truncated values, so a third of 900 matches a slider value of 299.
        if ((long)slider.value == totalBet)
        {
            GameController.self.currentBet = totalBet + GameController.self.players[GameController.self.calculatedPlayerPosition].currentBet;
        }
        else if ((long)slider.value == (long)(totalBet*0.5f))
        {
            GameController.self.currentBet = (long)(totalBet * 0.5f) + GameController.self.players[GameController.self.calculatedPlayerPosition].currentBet;
        }
        else if ((long)slider.value == (long)(totalBet * 0.333f))
        {
            GameController.self.currentBet = (long)(totalBet * 0.333f) + GameController.self.players[GameController.self.calculatedPlayerPosition].currentBet;
        }
        else if(GameController.self.currentBet < (long)slider.value+GameController.self.players[GameController.self.calculatedPlayerPosition].currentBet)
        {
            GameController.self.currentBet = (long)slider.value + GameController.self.players[GameController.self.calculatedPlayerPosition].currentBet;
        }
        App.chip -= GameController.self.currentBet - GameController.self.players[GameController.self.calculatedPlayerPosition].currentBet;
    }
}
