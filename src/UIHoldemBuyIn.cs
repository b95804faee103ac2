/*
 * Runs the buy-in panel. On enable it reads the allowed buy-in range from title data and places
 * the slider at the stored buy-in. It starts a ten-second countdown only in GameScene. Slider
 * moves store the chosen amount, capped at the player's balance, in preferences and
 * Game.playerChipsForGame. Closing, playing or running out of time raise
 * OnClosedHoldemBuyInPanelEvent, whose two flags tell listeners which path fired.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using UnityEngine.SceneManagement;

public class UIHoldemBuyIn : MonoBehaviour {

    /// <summary>
    /// The first flag is true only from Play and the second only from BuyChips.
    /// CloseHoldemBuyInPanel sends both false.
    /// </summary>
    public static event Action<bool, bool> OnClosedHoldemBuyInPanelEvent;

    public UILabel timerLabel;
    public UILabel minMaxBuyInLabel;
    public UILabel smallBlindBigBlindAmountLabel;
    public UILabel totalPlayerChipsLabel;
    public UISlider slider;
    public GameObject playButton;
    public GameObject buyButton;

    int maxBuyIn;
    int minBuyIn;
    long selectedBuyin;

    float timerDuration = 10;
    float sec;

    /// <summary>
    /// Set by Play, so the countdown's expiry does not also fire the buy path.
    /// </summary>
    bool chosePlayOnTime;



    void OnEnable()
    {
        chosePlayOnTime = false;
        buyButton.SetActive(false);
        Init();

        if(SceneManager.GetActiveScene().name.Equals("GameScene"))
        {
            StartTimer();
        }
    }

    // However the panel is hidden, its countdown stops; OnEnable starts it again.
    void OnDisable()
    {
        CancelInvoke("OnTimerTick");
    }

    public void Init()
    {
        minBuyIn = Game.GetTitleDataValue("holdemMinBuyinAmount");
        maxBuyIn = Game.GetTitleDataValue("holdemMaxBuyinAmount");

        Game.holdemMinBuyIn = minBuyIn;
        Game.holdemMaxBuyIn = maxBuyIn;

        smallBlindBigBlindAmountLabel.text = "$" + Game.smallBlindAmount + "/$" + Game.smallBlindAmount * 2;

        selectedBuyin = PreferenceManager.holdemSelectedMinBuyin;

        // Maps the stored buy-in onto the slider's 0–1 range. For example, min 100, max 1000 and
        // stored 550 give (550-100)/900 = 0.5.
        var percentage = (float)(selectedBuyin - minBuyIn) / (float)(maxBuyIn - minBuyIn);
        slider.value = percentage;

        // Converts the fraction back to chips for the label, so with the numbers above it reads
        // $100/$550.
        long max = Mathf.RoundToInt(Mathf.Abs(percentage * (maxBuyIn - minBuyIn) + minBuyIn));
        minMaxBuyInLabel.text = "$" + minBuyIn + "/$" + max;

        totalPlayerChipsLabel.text = "Your Total Account Balance : $" + CurrencyManager.instance.totalPlayerChips;
    }

    public void OnSliderValueChange(float val)
    {
        // Uses the same fraction-to-chips mapping as Init. Here max is the amount the slider
        // selects, not the top of the range.
        var max = Mathf.RoundToInt(Mathf.Abs(val * (maxBuyIn - minBuyIn) + minBuyIn));
        minMaxBuyInLabel.text = "$" + minBuyIn + "/$" + max;

        if (CurrencyManager.instance)
        {
            // A selection below the balance enables Play and keeps that amount. Otherwise Buy is
            // offered and the stored amount becomes the whole balance; for example, selecting 550
            // with 400 chips stores 400.
            if (max < CurrencyManager.instance.totalPlayerChips)
            {
                playButton.SetActive(true);
                buyButton.SetActive(false);

                var selectedValue = max;
                PreferenceManager.holdemSelectedMinBuyin = selectedValue;
                Game.playerChipsForGame = selectedValue;

            }
            else
            {
                playButton.SetActive(false);
                buyButton.SetActive(true);

                var buyValue = CurrencyManager.instance.totalPlayerChips;
                PreferenceManager.holdemSelectedMinBuyin = buyValue;
                Game.playerChipsForGame = buyValue;
            }
        }

        // Writes pending PlayerPrefs to disk.
        PlayerPrefs.Save();
    }

    public void IncreaseBuyIn()
    {
        SoundManager.instance.PlaySound(AudioClips.Click);
        // Moves the slider by five percent of the range, which is 45 chips with min 100 and max
        // 1000.
        slider.value += 0.05f;
    }

    public void DecreaseBuyIn()
    {
        SoundManager.instance.PlaySound(AudioClips.Click);
        slider.value -= 0.05f;
    }

    public void CloseHoldemBuyInPanel()
    {
        gameObject.SetActive(false);
        if(OnClosedHoldemBuyInPanelEvent != null)
        {
            OnClosedHoldemBuyInPanelEvent(false, false);
        }
    }

    public void Play()
    {
        chosePlayOnTime = true;

        // Disabling the panel triggers OnDisable, which cancels the countdown.
        gameObject.SetActive(false);

        if (OnClosedHoldemBuyInPanelEvent != null)
        {
            OnClosedHoldemBuyInPanelEvent(true, false);
        }
    }

    public void BuyChips()
    {
        // Raises the event without hiding the panel. The timeout path hides it first.
        if (OnClosedHoldemBuyInPanelEvent != null)
        {
            OnClosedHoldemBuyInPanelEvent(false, true);
        }
    }



    public void StartTimer()
    {
        sec = timerDuration;
        // With zero delay the first tick runs at once, so the label first shows 0:09, not 0:10.
        InvokeRepeating("OnTimerTick", 0, 1f);
    }

    void OnTimerTick()
    {
        sec--;

        var minutes = Mathf.FloorToInt(sec / 60);
        // For example, sec 9 gives minutes 0 and seconds 9, formatted as 0:09.
        var seconds = Mathf.FloorToInt(sec - minutes * 60);
        string currentTime = string.Format("{0:0}:{1:00}", minutes, seconds);

        timerLabel.text = currentTime;

        // After ten ticks sec reaches 0. Unless Play was chosen, the panel closes and the buy path
        // fires.
        if (sec <= 0 && chosePlayOnTime == false)
        {
            sec = 0;
            CancelInvoke("OnTimerTick");
            gameObject.SetActive(false);
            BuyChips();
        }
    }
}
