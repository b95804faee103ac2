/*
 * Runs a three-column bonus slot machine. Spin checks availability and spins left, records the
 * spin through PlayFabManager, then starts two coroutines: one starts the columns at staggered
 * random times, and the other stops them and scores. CalculateResult reads the centred SlotItem of
 * each column, adds their values times the base reward, multiplies the total for matches and
 * credits the chips. The columns animate themselves from their canSpin flag, so this class only
 * toggles that flag. CloseSlotsPanel finishes any spin in progress before it hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PokerSlots : MonoBehaviour
{
    public UIMainMenu uiMainMenu;
    public UI2DSprite liverSprite;
    public Sprite liverOnSprite;
    public Sprite liverOffSprite;
    public UILabel winAmountLabel;
    public UILabel remainingLabel;
    public UIParticleSystem uiParticle;

    public List<SlotColumn> columns = new List<SlotColumn>();

    private float score;

    /// <summary>
    /// Spins left, computed as total minus used and clamped to zero. It is recomputed on enable and
    /// after each spin.
    /// </summary>
    private int remainingSpins;

    private float baseScore = 500f;

    /// <summary>
    /// True from Spin until CalculateResult, which lets CloseSlotsPanel finish an interrupted spin.
    /// </summary>
    private bool spinning;

    private void OnEnable()
    {
        remainingSpins = PlayFabManager.instance.totalSpins - PlayFabManager.instance.usedSpins;
        if (remainingSpins < 0)
            remainingSpins = 0;

        remainingLabel.text = "LUCKY SPINS : " + remainingSpins.ToString();
    }

    // Use this for initialization
    void Start()
    {
        uiParticle.gameObject.SetActive(false);
    }

    public void Spin()
    {
        //Check if 24 hrs have elapsed since last spin
        if (uiMainMenu.canUseSlots && remainingSpins > 0)
        {
            // The base reward per symbol value is refreshed from Game on every spin.
            baseScore = Game.slotsBaseRewardAmount; 
            Debug.Log("Spin.....");
            StartCoroutine("RandomSpin");
            // Both coroutines start together, and their timings keep each column starting before
            // it stops.
            StartCoroutine("StopSpining");
            spinning = true;
            liverSprite.sprite2D = liverOffSprite;
            uiMainMenu.lastSpinTime = System.DateTime.Now.ToString();
            PlayFabManager.instance.UpdateUseData("lastSpinTime", System.DateTime.Now.ToString());
            
            PlayFabManager.instance.usedSpins += 1;
            PlayFabManager.instance.UpdateUseData("usedSpins", PlayFabManager.instance.usedSpins.ToString());

            Debug.Log("PlayFabManager.instance.usedSpins  : " + PlayFabManager.instance.usedSpins);                        

            // Spin refuses further spins while this flag stays false.
            uiMainMenu.canUseSlots = false;

            remainingSpins = PlayFabManager.instance.totalSpins - PlayFabManager.instance.usedSpins;
            if (remainingSpins < 0)
                remainingSpins = 0;

            remainingLabel.text = "LUCKY SPINS : " + remainingSpins.ToString();

            uiMainMenu.CheckIfslotsGameIsAvailable();
        }
        else
        {
            // A refused spin replaces the menu button text and shakes the lever instead.
            uiMainMenu.slotsButtonText.text = "Come back tomorrow";
            iTween.ShakePosition(liverSprite.gameObject, new Vector3(0, 0.01f, 0), 1.0f);
        }
    }

    /// <summary>
    /// The delays add up, so column 0 starts within 0.5 s, column 1 within 1.1 s and column 2
    /// within 1.8 s.
    /// </summary>
    private IEnumerator RandomSpin()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.5f));
        columns[0].canSpin = true;

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.6f));
        columns[1].canSpin = true;

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.7f));
        columns[2].canSpin = true;
    }

    /// <summary>
    /// Column 0 stops after 1.5–1.8 s, column 1 at 2.0 s or later and column 2 at 2.5 s or later,
    /// each after RandomSpin has started it. Scoring waits one more second so the columns can
    /// recenter.
    /// </summary>
    private IEnumerator StopSpining()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1.5f, 1.8f));
        liverSprite.sprite2D = liverOnSprite;
        columns[0].canSpin = false;

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.0f));
        columns[1].canSpin = false;

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.0f));
        columns[2].canSpin = false;

        yield return new WaitForSeconds(1.0f);

        CalculateResult();
    }

    private void CalculateResult()
    {
        // Missing centre items count as 0, so two missing slots match each other and score as a
        // pair.
        spinning = false;
        SlotItem slot1 = columns[0].slotCenterItem.GetCenterSlotItem();
        SlotItem slot2 = columns[1].slotCenterItem.GetCenterSlotItem();
        SlotItem slot3 = columns[2].slotCenterItem.GetCenterSlotItem();

        if (slot1 != null)
        {
            Debug.Log("Slot 1 Value : " + slot1.value + " Name : " + slot1.gameObject.name);
        }
        else
        {
            Debug.LogError("Could not find slot item 1");
        }

        if (slot2 != null)
        {
            Debug.Log("Slot 2 Value : " + slot2.value + " Name : " + slot2.gameObject.name);
        }
        else
        {
            Debug.LogError("Could not find slot item 2");
        }

        if (slot3 != null)
        {
            Debug.Log("Slot 3 Value : " + slot3.value + " Name : " + slot3.gameObject.name);
        }
        else
        {
            Debug.LogError("Could not find slot item 3");
        }

        float slot1_value = slot1 ? slot1.value : 0;
        float slot2_value = slot2 ? slot2.value : 0;
        float slot3_value = slot3 ? slot3.value : 0;

        bool hasCombos = slot1_value == slot2_value || slot1_value == slot3_value || slot2_value == slot3_value;
        bool hasTripple = slot1_value == slot2_value && slot1_value == slot3_value;

        // With base 500 and values 2, 2 and 3, the sum is 500×2 + 500×2 + 500×3 = 3500, and the
        // pair doubles it to 7000. Values 1, 1 and 1 give 1500, tripled to 4500.
        float result = (baseScore * slot1_value) + (baseScore * slot2_value) + (baseScore * slot3_value);

        if (hasTripple)
        {
            Debug.Log("Its Three Combo");
            result *= 3;
        }
        else if (hasCombos)
        {
            Debug.Log("Its Two Combo");
            result *= 2;
        }
        else
        {
            Debug.Log("No Combos");
        }

        // Rounded to whole chips before it is shown and credited.
        int roundedResult = Mathf.RoundToInt(result);

        Debug.Log("Win Slot amount is : " + roundedResult);

        winAmountLabel.text = "$ " + roundedResult;
        TweenScale.Begin(winAmountLabel.gameObject, 0.5f, new Vector3(2, 2, 2));
        // The label scales up over 0.5 s, then ShakeSlots shakes the panel and scales the label
        // back to normal size.
        Invoke("ShakeSlots", 0.5f);
        CurrencyManager.instance.AddChips(roundedResult);

        uiParticle.gameObject.SetActive(true);

    }

    private void ShakeSlots()
    {
        iTween.ShakePosition(gameObject, new Vector3(0.01f, 0.01f, 0.01f), 1.0f);
        TweenScale.Begin(winAmountLabel.gameObject, 0.5f, Vector3.one);
    }

    public void CloseSlotsPanel()
    {
        // Closing ends the spin's coroutines, so a spin still running stops and pays out here.
        if (spinning)
        {
            liverSprite.sprite2D = liverOnSprite;
            foreach (SlotColumn column in columns)
            {
                column.canSpin = false;
                // Recentering snaps each column so the centre sensor reads a settled item before
                // scoring.
                column.uiCenterOnChild.Recenter();
            }
            CalculateResult();
        }
        gameObject.SetActive(false);
    }
}
