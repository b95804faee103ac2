/*
 * Represents one seat at the poker table, for both the local player and remote ones. Sit claims a
 * seat for the local player and announces it over Photon, while UpdateOtherPlayerSeat fills a seat
 * from another player's account data. During a hand, UpdatePlayerCards places the two dealt cards,
 * SetPlayerTypeInfo assigns the dealer and bet roles, and TweenTurnTimer drives a ring timer on
 * loaderSprite. ShowWinnerUI reveals remote hands at the end, and ResetLocalPlayerData clears
 * per-hand state before the next round. Much of the shared state lives on GameManager.instance,
 * which these methods read and write directly.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Role of the local player in the current hand: None after a reset, and Player when no bet role
/// applies.
/// </summary>
public enum PlayerType
{
    None,
    Player,
    SmallBet,
    BigBet
}

// Describes a player at the Table
public class Player : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Card objects currently shown for this seat. This component destroys them whenever the list
    /// is replaced or reset.
    /// </summary>
    [HideInInspector]
    public List<Card> cards = new List<Card>();

    public string id;
    public string playerName;
    public string FBID;
    public int seatID;
    public UITexture profileSprite;
    /// <summary>
    /// Placeholder cards whose local position, rotation and scale the dealt cards copy. Start hides
    /// them.
    /// </summary>
    public CardArt card1, card2;
    public UILabel playerNameLabel;
    public UILabel playerCurrencyLabel;
    public GameObject dummyCards;
    private Texture2D profilePic;

    public bool isSeated;
    public bool isFolded;

    /// <summary>
    /// Set once UpdatePlayerCards has placed this seat's cards, and cleared by Start and
    /// ResetLocalPlayerData.
    /// </summary>
    [HideInInspector]
    public bool recievedCardFromMC;

    public UI2DSprite loaderSprite;
    public GameObject winnerObject;

    public PlayerType playerType;

    public PlayerActions prevRoundAction;

    public bool isDealer;

    public PlayerGameAction playerGameActionItem;

    /// <summary>
    /// Backing value for the fill tween, which targets the property turnTimerFillerAmount by its
    /// name string, so that property must keep its name.
    /// </summary>
    private float _turnTimerFillerAmount;
    private GoTween fillerTween;
    private GoTween colorTween;

    #endregion

    #region Properties
    public float turnTimerFillerAmount
    {
        get { return _turnTimerFillerAmount; }
        set { _turnTimerFillerAmount = value; }
    }

    #endregion

    #region Events
    /// <summary>
    /// Subscribing only while enabled means disabled seats get no chip updates.
    /// </summary>
    private void OnEnable()
    {
        CurrencyManager.OnPlayerChipsUpdatedEvent += OnPlayerChipsUpdated;
    }

    private void OnDisable()
    {
        CurrencyManager.OnPlayerChipsUpdatedEvent -= OnPlayerChipsUpdated;
    }

    /// <summary>
    /// The event is static and every Player subscribes to it, so only the seat at the local
    /// player's table index applies the amount.
    /// </summary>
    private void OnPlayerChipsUpdated(int amount)
    {
        if (PhotonManager.isLocal && seatID == GameManager.instance.table.CurrentPlayerIndexInTable())
        {
            Debug.Log(" Player OnPlayerChipsUpdated : " + amount);
            UpdateChips(amount);
        }
    }

    // Use this for initialization
    void Start()
    {
        recievedCardFromMC = false;
        card1.gameObject.SetActive(false);
        card2.gameObject.SetActive(false);

        loaderSprite.gameObject.SetActive(false);
        winnerObject.SetActive(false);
    }
    #endregion

    #region public Methods

    public void UpdateChips(int amount)
    {
        Debug.Log("UpdateChips " + amount + "playerName : " + playerName + " Player Type : " + GameManager.instance.table.players[seatID].playerType);
        playerCurrencyLabel.text = "$ " + amount.ToString();
    }

    // Sits at a chair in the Table
    public void Sit(int seatID)
    {
        // Order matters here: reset fold state, show chips, activate this seat and hide its
        // empty-seat marker, pick an avatar, record seat and identity, and only then announce the
        // seat and rearrange the table.
        isFolded = false;
        Debug.Log("Sitting at : " + seatID);
        UpdateChips(CurrencyManager.instance.playerChips);

        loaderSprite.gameObject.SetActive(false);
        gameObject.SetActive(true);
        GameManager.instance.table.availableSeats[seatID].gameObject.SetActive(false);

        // Obtain Profile Pic
        if (Game.GetLoginTypeFromString(PreferenceManager.loginType) == LoginType.Facebook)
        {
            // For Facebook logins the stored picture is FacebookManager's, and every other login
            // type gets a random avatar.
            profilePic = FacebookManager.instance.profilePic;
        }
        else
        {
            profilePic = GameManager.instance.uiAvatarReference.GetRandomAvatar();
        }

        this.seatID = seatID;

        // Marks this component as the local player, and ShowWinnerUI compares against it to tell
        // the local seat from remote ones.
        GameManager.instance.player = this;

        // id takes the PlayFab ID only when account info is loaded, and otherwise keeps its
        // previous value.
        if (PlayFabManager.LoggedInUserInfo != null)
            id = PlayFabManager.LoggedInUserInfo.PlayFabId;

        // Obtain Name
        if (PlayFabManager.LoggedInUserInfo != null && PlayFabManager.LoggedInUserInfo.FacebookInfo != null)
        {
            playerName = PlayFabManager.LoggedInUserInfo.FacebookInfo.FullName;
            FBID = PlayFabManager.LoggedInUserInfo.FacebookInfo.FacebookId;
        }
        else if (!PlayFabManager.isLoggedInAsGuest)
        {
            playerName = FacebookManager.instance.facebookName;
        }
        else
        {
            // The int overload of Random.Range excludes its upper bound, so guest numbers run from
            // 0 to 99 and two guests can end up with the same name.
            playerName = "GUEST" + UnityEngine.Random.Range(0, 100);
        }

        playerNameLabel.text = playerName;

        // The shown texture comes from FacebookManager whenever it holds a picture, whatever login
        // type chose profilePic above.
        if (FacebookManager.instance.profilePic != null)
        {
            profileSprite.mainTexture = FacebookManager.instance.profilePic;
        }
        else
        {
            Debug.Log("FacebookManager.instance.profileSprite is null -------");
            profileSprite.mainTexture = GameManager.instance.uiAvatarReference.GetRandomAvatar();
        }


        Debug.Log(playerName + " Sat");
        //Set custom photon player properties.
        PhotonManager.instance.UpdateOtherPlayersAboutPlayerSeating(seatID);

        // Hide other available seats
        GameManager.instance.table.HideAllAvailableSeats();
        GameManager.instance.table.ToggleAllInviatableSeats(true, seatID);

        GameManager.instance.table.ReOrderSeatingPosition(seatID);
    }

    // Describes a player that has already siet at the table
    public void UpdateOtherPlayerSeat(PhotonPlayer otherPlayer, PlayFab.ClientModels.UserAccountInfo otherPlayerAccInf, int seatID)
    {
        // Seat and isSeated are recorded even for the local player before the early return, so
        // ShowWinnerUI's isSeated check sees every seat set this way.
        Debug.Log("UpdateOtherPlayerSeat : " + seatID);
        this.isSeated = true;
        this.seatID = seatID;

        // Skip updating local player
        if (otherPlayer.isLocal)
            return;

        GameManager.instance.table.invitableSeats[seatID].gameObject.SetActive(false);

        string fbPicURL = string.Empty;

        // Facebook-linked accounts get their name and load their picture asynchronously into
        // OtherPlayerProfilePicCallback. Accounts without a custom ID show the name Player and
        // keep the current texture. Null account info or a custom ID gives a guest name and a
        // random avatar.
        if (otherPlayerAccInf != null && otherPlayerAccInf.FacebookInfo != null)
        {
            playerName = otherPlayerAccInf.FacebookInfo.FullName;
            fbPicURL = "https://graph.facebook.com/" + otherPlayerAccInf.FacebookInfo.FacebookId + "/picture?width=100&height=100";
            StartCoroutine(FacebookManager.instance.LoadImage(fbPicURL, OtherPlayerProfilePicCallback));
        }
        else if (otherPlayerAccInf != null && otherPlayerAccInf.CustomIdInfo == null)
        {
            playerName = "Player";
        }
        else
        {
            playerName = "GUEST" + UnityEngine.Random.Range(0, 100);
            profileSprite.mainTexture = GameManager.instance.uiAvatarReference.GetRandomAvatar();
        }

        playerNameLabel.text = playerName;

        // The chip count is read from the other player's Photon custom property and unboxed
        // straight to int.
        int chips = (int)PhotonManager.instance.GetCustomProperties(PhotonManager.PHOTON_CUST_PROP_TOTAL_CHIPS, otherPlayer);
        UpdateChips(chips);

        Debug.Log(" Other player " + playerName + " sat");
    }

    /// <summary>
    /// Runs when the picture download finishes, which may be after later seat updates.
    /// </summary>
    private void OtherPlayerProfilePicCallback(Texture2D texture)
    {
        Debug.Log("OthrePlayerProfilePicCallback.............");
        profileSprite.mainTexture = texture;
    }

    /// <summary>
    /// Expects at least two entries and uses only the first two. Any existing card objects are
    /// destroyed, then the new ones are parented to this seat and copy each placeholder's local
    /// transform, so the scene's card1 and card2 decide the layout.
    /// </summary>
    public void UpdatePlayerCards(CardData[] cardData)
    {
        dummyCards.SetActive(false);

        if (cards.Count > 0)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                // Clear previous List.
                Destroy(cards[i].gameObject);
            }
            cards.Clear();
        }
        Card playerCard1 = GameManager.instance.deck.CreateCard(cardData[0], 10);
        Card playerCard2 = GameManager.instance.deck.CreateCard(cardData[1], 10);

        cards.Add(playerCard1);
        cards.Add(playerCard2);

        cards[0].transform.parent = transform;
        cards[1].transform.parent = transform;

        cards[0].transform.localPosition = card1.transform.localPosition;
        cards[0].transform.localEulerAngles = card1.transform.localEulerAngles;
        cards[0].transform.localScale = card1.transform.localScale;

        cards[1].transform.localPosition = card2.transform.localPosition;
        cards[1].transform.localEulerAngles = card2.transform.localEulerAngles;
        cards[1].transform.localScale = card2.transform.localScale;

        recievedCardFromMC = true;
    }

    /// <summary>
    /// Moves the dealer chip icon to dealersRef[dealerIndex] and works out the local player's role.
    /// It then publishes that role as a Photon custom property for the other clients.
    /// </summary>
    public void SetPlayerTypeInfo(int dealerIndex)
    {
        Debug.Log("SetPlayerTypeInfo Current Dealer Index is : " + dealerIndex);
        playerType = PlayerType.Player;

        GameManager.instance.table.dealerChipIcon.transform.localPosition = GameManager.instance.table.dealersRef[dealerIndex].localPosition;
        GameManager.instance.table.dealerChipIcon.SetActive(true);
        if (GameManager.instance.table.CurrentPlayerIndexInTable() == dealerIndex)
        {
            isDealer = true;
        }
        else
        {
            isDealer = false;
        }

        // The roles go round the seats dealt in this hand, wrapping from the last to the first.
        var seats = GameManager.instance.deck.distributedCards.Select(c => c.seatID).ToList();
        // With dealt seats [1, 4, 6] and dealer 6, IndexOf gives 2 and (2 + 1) % 3 = 0, so the
        // small bet is seat 1 and the big bet seat 4. A dealer missing from the list gives IndexOf
        // -1 and so the first seat, and an empty list throws on the modulo.
        var smallBetIndex = seats[(seats.IndexOf(dealerIndex) + 1) % seats.Count];

        if (GameManager.instance.table.CurrentPlayerIndexInTable() == smallBetIndex)
        {
            playerType = PlayerType.SmallBet;
        }

        // Checked last, so BigBet overrides SmallBet when both land on the local seat, as with a
        // single dealt seat.
        var bigBetIndex = seats[(seats.IndexOf(smallBetIndex) + 1) % seats.Count];
        if (GameManager.instance.table.CurrentPlayerIndexInTable() == bigBetIndex)
        {
            playerType = PlayerType.BigBet;
        }

        Debug.Log("Local Player type is : " + playerType);
        Debug.Log("bigBet index is : " + bigBetIndex + " smallBetIndex : " + smallBetIndex + " dealerIndex : " + dealerIndex);
        PhotonManager.instance.UpdateCustomProperties(PhotonManager.PHOTON_CUST_PROP_PLAYERTYPE, playerType.ToString(), PhotonNetwork.player);
    }

    /// <summary>
    /// Called between hands: it clears fold, dealer and role state, shows the dummy cards again,
    /// destroys the dealt card objects and hides the action badge.
    /// </summary>
    public void ResetLocalPlayerData()
    {
        isFolded = false;
        recievedCardFromMC = false;
        dummyCards.SetActive(true);
        isDealer = false;
        playerType = PlayerType.None;
        
        winnerObject.SetActive(false);

        for (int i = 0; i < cards.Count; i++)
        {
            // Clear previous List.
            Destroy(cards[i].gameObject);
        }
        cards.Clear();

        playerGameActionItem.ResetOnRestart();

    }

    /// <summary>
    /// Activating the badge first makes it show again after ResetOnRestart hid it.
    /// </summary>
    public void ShowTableAction(PhotonPlayerMove playerMove)
    {
        playerGameActionItem.gameObject.SetActive(true);
        playerGameActionItem.UpdateAction(playerMove);
    }

    public void HideTurnTimer()
    {
        loaderSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts the turn ring. The fill goes from 0 to 1 over 18 s, while the colour moves from
    /// start to mid over 9 s and then from mid to end over 9 s, so both finish together.
    /// </summary>
    public void TweenTurnTimer()
    {
        // The colour tween writes playerTurnTimerStart on GameManager itself, so it is restored
        // from the stored copy first. Without this, each new turn would start from the previous
        // turn's final colour.
        GameManager.instance.playerTurnTimerStart = GameManager.instance._playerTurnTimerStartTmp;

        loaderSprite.fillAmount = 0;
        turnTimerFillerAmount = 0;
        loaderSprite.gameObject.SetActive(true);

        // Old tweens are destroyed so that two tweens never write to loaderSprite at once.
        if (fillerTween != null)
            fillerTween.destroy();

        if (colorTween != null)
            colorTween.destroy();

        fillerTween = Go.to(this, 18f, new GoTweenConfig().floatProp("turnTimerFillerAmount", 1.0f));
        fillerTween.autoRemoveOnComplete = true;
        // The tween changes only the property, so this handler copies it to the sprite on each
        // update.
        fillerTween.setOnUpdateHandler((c) =>
        {
            loaderSprite.fillAmount = turnTimerFillerAmount;
        });

        TweenGreenToYellow();
    }

    private void TweenGreenToYellow()
    {
        colorTween = Go.to(GameManager.instance, 9f, new GoTweenConfig().colorProp("playerTurnTimerStart", GameManager.instance.playerTurnTimerMid));
        colorTween.autoRemoveOnComplete = true;
        colorTween.setOnUpdateHandler((c) =>
        {
            loaderSprite.color = GameManager.instance.playerTurnTimerStart;
        });


        // Chains the second colour stage once the first one ends.
        colorTween.setOnCompleteHandler((c) =>
        {
            TweenYellowToRed();
        });
    }

    private void TweenYellowToRed()
    {
        colorTween = Go.to(GameManager.instance, 9f, new GoTweenConfig().colorProp("playerTurnTimerStart", GameManager.instance.playerTurnTimerEnd));
        colorTween.setOnUpdateHandler((c) =>
        {
            loaderSprite.color = GameManager.instance.playerTurnTimerStart;
        });
    }

    /// <summary>
    /// Returns the two cards ordered by ascending rank, so ranks 12 and 3 become [3, 12]. It
    /// returns null with fewer than two cards, and the log lines print the unsorted order.
    /// </summary>
    public CardData[] GetPlayerHand()
    {
        CardData[] cdArray = new CardData[2];
        if (cards != null && cards.Count >= 2)
        {
            cdArray[0] = cards[0].cardData;
            cdArray[1] = cards[1].cardData;

            var sorted = from element in cdArray orderby element.rank ascending select element;

            Debug.Log("GetPlayerHand 1 : " + cdArray[0].cardSuit + " " + cdArray[0].rank);
            Debug.Log("GetPlayerHand 2 : " + cdArray[1].cardSuit + " " + cdArray[1].rank);

            return sorted.ToArray();
        }
        return null;
    }

    /// <summary>
    /// For remote seated players it swaps in face cards: the winner gets winnerHand, and others get
    /// the deck's data for the seatID argument, which shadows the field. If the deck returns
    /// nothing, that seat is left with no cards. The local player's cards stay as they are, but the
    /// winner marker shows for any player.
    /// </summary>
    public void ShowWinnerUI(CardData[] winnerHand, bool isWinner, int seatID)
    {
        if (this != GameManager.instance.player && isSeated)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                // Clear previous List.
                Destroy(cards[i].gameObject);
            }
            cards.Clear();

            if (isWinner)
            {
                UpdatePlayerCards(winnerHand);
            }
            else
            {
                CardData[] cSets = GameManager.instance.deck.GetCardDataFromDeck(seatID);
                if (cSets != null && cSets.Length != 0)
                {
                    UpdatePlayerCards(cSets);
                }
            }
        }

        if (isWinner)
        {
            winnerObject.SetActive(true);
        }
    }
    #endregion
}
