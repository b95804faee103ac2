/*
 * Builds and shows one playing card: CreateCard instantiates the shared art prefab under this
 * object, puts the whole hierarchy on one render layer, copies the suit and rank, and then calls
 * UpdateCardValue. UpdateCardValue fills the prefab's text and sprite slots from
 * CardAssetReference, based on rank (2 to 14) and suit. FlipCard and ToggleCardVisibility both act
 * on the art object, so CreateCard must run before either is called.
 */
using UnityEngine;

public class Card : MonoBehaviour {
    CardArt cardArt;
    public CardData cardData = new CardData();

    void Awake() {
    }

    /// <summary>
    /// Turns the instantiated art object on or off; it needs cardArt to be set.
    /// </summary>
    void ToggleCardVisibility(bool state) {
        cardArt.gameObject.SetActive(state);
    }

    /// <summary>
    /// Starts a tween, with a duration argument of 1, from the art's current local rotation to that
    /// rotation turned 180 degrees about Y, so each call turns the card over once more.
    /// </summary>
    public void FlipCard() {
        TweenRotation.Begin(cardArt.gameObject, 1f, cardArt.transform.localRotation * Quaternion.Euler(0, 180, 0));
    }

    public void CreateCard(CardData cd, int layerID) {
        Debug.Log("CreateCard : " + cd.cardSuit + " Rank : " + cd.rank);
        // The local GameObject shadows the field; the next line stores only its CardArt component
        // in the field.
        GameObject cardArt = (GameObject)Instantiate(GameManager.instance.cardArtPrefab.gameObject, Vector3.zero, Quaternion.identity);
        this.cardArt = cardArt.GetComponent<CardArt>();
        cardArt.transform.parent = transform;
        cardArt.gameObject.layer = layerID;
        // GetComponentsInChildren includes this object's own transform, so the root, the art and
        // every nested part end up on layerID.
        foreach (Transform tf in this.GetComponentsInChildren<Transform>()) {
            tf.gameObject.layer = layerID;
        }
        gameObject.name = "Card_"+cd.cardSuit.ToString()+ "_"+ cd.rank.ToString();
        cardData.cardSuit = cd.cardSuit;
        cardData.rank = cd.rank;
        UpdateCardValue();
    }

    public void UpdateCardValue() {
        ToggleCardVisibility(true);

        // Card Value
        if (cardData.rank < 11) {
            // Ranks 2 to 10 are shown as digits and keep the suit symbol as the main sprite, which
            // the suit switch below sets.
            cardArt.cardValueTop.SetText(cardData.rank.ToString());
        }
        else {
            // Ranks 11 to 13 also swap the main sprite for a face picture, e.g. rank 12 shows "Q"
            // with the queen sprite. Rank 14 shows "A" but keeps the suit symbol as its main
            // sprite.
            switch (cardData.rank) {
                case 11:
                    cardArt.cardValueTop.SetText("J");
                    cardArt.cardTypeSprite.sprite = CardAssetReference.instance.GetJack;
                    break;
                case 12:
                    cardArt.cardValueTop.SetText("Q");
                    cardArt.cardTypeSprite.sprite = CardAssetReference.instance.GetQueen;
                    break;
                case 13:
                    cardArt.cardValueTop.SetText("K");
                    cardArt.cardTypeSprite.sprite = CardAssetReference.instance.GetKing;
                    break;
                case 14:
                    cardArt.cardValueTop.SetText("A");
                    
                    break;
            }
        }

        // Card suit and symbol
        switch (cardData.cardSuit) {
            case CardSuit.Club:
                cardArt.cardValueTop.color = Color.black;
                // Only pip cards and the ace take the suit as the main sprite, so the face
                // pictures set above are not overwritten; the three small corner sprites always
                // show the suit.
                if (cardData.rank < 11 || cardData.rank == 14) {
                    cardArt.cardTypeSprite.sprite = CardAssetReference.instance.GetClub;
                }
                cardArt.cardTypeSmallSprite1.sprite = CardAssetReference.instance.GetClub;
                cardArt.cardTypeSmallSprite2.sprite = CardAssetReference.instance.GetClub;
                cardArt.cardTypeSmallSprite3.sprite = CardAssetReference.instance.GetClub;

                break;
            case CardSuit.Diamond:
                cardArt.cardValueTop.color = Color.red;
                if (cardData.rank < 11 || cardData.rank == 14) {
                    cardArt.cardTypeSprite.sprite = CardAssetReference.instance.GetDiamond;
                }
                cardArt.cardTypeSmallSprite1.sprite = CardAssetReference.instance.GetDiamond;
                cardArt.cardTypeSmallSprite2.sprite = CardAssetReference.instance.GetDiamond;
                cardArt.cardTypeSmallSprite3.sprite = CardAssetReference.instance.GetDiamond;
                break;
            case CardSuit.Heart:
                cardArt.cardValueTop.color = Color.red;
                if (cardData.rank < 11 || cardData.rank == 14) {
                    cardArt.cardTypeSprite.sprite = CardAssetReference.instance.GetHeart;
                }

                cardArt.cardTypeSmallSprite1.sprite = CardAssetReference.instance.GetHeart;
                cardArt.cardTypeSmallSprite2.sprite = CardAssetReference.instance.GetHeart;
                cardArt.cardTypeSmallSprite3.sprite = CardAssetReference.instance.GetHeart;
                break;
            case CardSuit.Spade:
                cardArt.cardValueTop.color = Color.black;
                if (cardData.rank < 11 || cardData.rank == 14) {
                    cardArt.cardTypeSprite.sprite = CardAssetReference.instance.GetSpade;
                }
                cardArt.cardTypeSmallSprite1.sprite = CardAssetReference.instance.GetSpade;
                cardArt.cardTypeSmallSprite2.sprite = CardAssetReference.instance.GetSpade;
                cardArt.cardTypeSmallSprite3.sprite = CardAssetReference.instance.GetSpade;
                break;
        }


    }
}
