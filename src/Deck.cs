/*
 * Manages one round's deck and results. CreateDeck clears all round state and fills a shuffled
 * 52-card list; GetCard and GetCards remove random cards from it. OnPhotonSerializeView sends the
 * deck and the dealt hands to other clients as byte arrays. For each player,
 * SortPlayerHandWithCommunityCards evaluates that player's hand with the community cards into
 * playersHandRank. CompareHands then ranks those entries into sortedPlayerHands and hands first,
 * second and third place groups to PhotonManager, taking each group off the queue in turn.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class Deck : Photon.MonoBehaviour {

    public List<CardData> deckData = new List<CardData>();
    /// <summary>
    /// Records which hand went to which seat and Photon player; it is looked up by either ID and
    /// synchronised with the deck.
    /// </summary>
    public List<DistributedCards> distributedCards = new List<DistributedCards>();
    /// <summary>
    /// Maps each PlayerHand to its HandValue. EvaluateHand fills it, and CompareHands reads it.
    /// </summary>
    ExitGames.Client.Photon.Hashtable playersHandRank = new ExitGames.Client.Photon.Hashtable();
    ExitGames.Client.Photon.Hashtable shootOutWinnerStandings = new ExitGames.Client.Photon.Hashtable();
    /// <summary>
    /// Working queue of hands still in contention; each placing removes its players from it.
    /// </summary>
    Dictionary<object, object> sortedPlayerHands;
    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Returns null when no entry matches the seat.
    /// </summary>
    public CardData[] GetCardDataFromDeck(int seatID) {

        DistributedCards dCard = distributedCards.Find(c => c.seatID == seatID);

        if (dCard != null) {
            return dCard.hand;
        }
        else {
            return null;
        }
    }

    public void CreateDeck() {
        ResetDeck();
        // Suits 0 to 3 are cast to CardSuit, and indexes 0 to 12 become ranks 2 to 14 through the
        // CardData constructor, giving 4 × 13 = 52 cards.
        for (int j = 0; j <= 3; j++) {
            for (int i = 0; i <= 12; i++) {
                CardData cd = new CardData((CardSuit)j, i);
                deckData.Add(cd);
            }
        }
        deckData.Shuffle();
    }

    private void ResetDeck() {
        // Clears all round state, including earlier results, so calling CreateDeck starts a fresh
        // round.
        if (deckData.Count > 0) {
            deckData.Clear();
        }
        distributedCards.Clear();
        playersHandRank.Clear();
        shootOutWinnerStandings.Clear();
        if (sortedPlayerHands != null) {
            sortedPlayerHands.Clear();
        }
    }

    public CardData GetCard() {
        CardData cd = new CardData();
        // The integer overload of Random.Range excludes its upper bound, so the index falls
        // between 0 and Count - 1. Removing the card means it cannot be dealt twice. The deck must
        // not be empty.
        int cardIndex = UnityEngine.Random.Range(0, deckData.Count);
        cd = deckData[cardIndex];
        deckData.RemoveAt(cardIndex);
        return cd;

    }

    public Card CreateCard(CardData cd, int layerID) {
        // Creates a bare object, adds a Card to it, and lets Card.CreateCard attach the art prefab
        // and set the layer on the whole hierarchy.
        GameObject go = new GameObject();
        go.layer = layerID;
        Card c = go.AddComponent<Card>();
        c.CreateCard(cd, layerID);
        return go.GetComponent<Card>();

    }

    public CardData[] GetCards(int count) {
        Debug.Log("GetCard Method : " + count);
        // Each slot is filled by GetCard, so the deck shrinks by count.
        CardData[] cards = new CardData[count];
        for (int i = 0; i < count; i++) {
            cards[i] = GetCard();
        }
        return cards;
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        // Both sides must use the same order, the deck first and then the dealt hands. A receiving
        // client replaces both lists as a whole.
        if (stream.isWriting) {
            stream.SendNext(Game.ObjectToByteArray(this.deckData));
            stream.SendNext(Game.ObjectToByteArray(this.distributedCards));
        }
        else {
            this.deckData = (List<CardData>)Game.ByteArrayToObject((byte[])stream.ReceiveNext());
            this.distributedCards = (List<DistributedCards>)Game.ByteArrayToObject((byte[])stream.ReceiveNext());
        }
    }
    public void SortPlayerHandWithCommunityCards(PlayerHand playerHand) {

        // The two hole cards plus every community card are collected and sorted by ascending rank
        // before evaluation. For example, hole cards 14 and 3 with community cards 9, 3 and 2 give
        // 2, 3, 3, 9, 14.
        List<CardData> playerCards = new List<CardData>();
        playerCards.Add(playerHand.hand[0]);
        playerCards.Add(playerHand.hand[1]);
        for (int i = 0; i < GameManager.instance.communityCards.Count; i++) {
            playerCards.Add(GameManager.instance.communityCards[i].cardData);
        }
        var sortedHand = playerCards.OrderBy(element => element.rank);
        EvaluateHand(sortedHand.ToArray(), playerHand);
    }

    public void CompareHands() {

        //Sort hands according to poker hand enum values
        sortedPlayerHands = playersHandRank.OrderBy(element => ((HandValue)element.Value).hand)
                                           .ToDictionary(c => c.Key, c => c.Value);
        Debug.Log("Compare Hands." + sortedPlayerHands.Count);

        if (sortedPlayerHands.Count == 0 || sortedPlayerHands == null) {
            Debug.LogError("Something went wrong. sortedPlayerHands is null or empty. playersHandRank count " + playersHandRank.Count);
            return;
        }
        // After the ascending sort, the last entry holds the highest hand value.
        HandValue bestHand = (HandValue)sortedPlayerHands.Last().Value;
        foreach (KeyValuePair<object, object> item in sortedPlayerHands) {
            if (((PlayerHand)item.Key).playerInfo.FacebookInfo != null) {
                Debug.Log("plyer hand : " + ((HandValue)item.Value).hand +" HighCard: " + ((HandValue)item.Value).HighCard + " Name : " + ((PlayerHand)item.Key).playerInfo.FacebookInfo.FullName);
            }
        }
        Dictionary<object, object> winnersHand = new Dictionary<object, object>();
        List<object> temp = new List<object>();
        // Every player whose hand value equals the best one joins the winner group, not just the
        // last entry.
        foreach (KeyValuePair<object, object> item in sortedPlayerHands) {
            if (((HandValue)item.Value).hand == bestHand.hand) {
                winnersHand.Add(item.Key, item.Value);
                temp.Add(item.Key);
            }
        }

        // Remove winners from playerHand queue
        for (int i = 0; i < temp.Count; i++) {
            // Winners leave the queue so that CheckSecondAndThirdWinners only sees the remaining
            // players.
            sortedPlayerHands.Remove(temp[i]);
        }
        temp.Clear();

        Debug.Log("winnersHands Count : " + winnersHand.Count()+ " sortedPlayerHands count : " + sortedPlayerHands.Count);

        //Manage winners
        if (winnersHand != null) {
            Debug.Log("winnersHand count : " + winnersHand.Count());
            if(winnersHand.Count() > 1) {
                //If more than one player has same card values (pairs only)
                //We need to loop through winning hands and compare their high card value
                //winner with highest card value are the winners
                var sortedWinningHands = winnersHand.OrderBy(element => ((HandValue)element.Value).HighCard);
                Debug.Log("sortedWinningHands count : " + sortedWinningHands.Count());

                int highCardVal = ((HandValue)sortedWinningHands.Last().Value).HighCard;
                Debug.Log("sortedWinningHands highCardVal : " + highCardVal);
                //Using new dictionary with gurateed winners
                Dictionary<object, object> newWinnersHand = new Dictionary<object, object>();
                int counter = 0;
                foreach (KeyValuePair<object, object> item in sortedWinningHands) {
                    Debug.Log("sortedWinningHands Compare highCardVal : " + ((HandValue)item.Value).HighCard);
                    if (((HandValue)item.Value).HighCard == highCardVal) {
                        Debug.Log("sortedWinningHands step  : " + counter);
                        newWinnersHand.Add(item.Key, item.Value);
                        counter++;
                    }
                    else {
                        //add them back to sortedPlayerHands List since these are in oreder
                        sortedPlayerHands.Add(item.Key, item.Value);
                    }
                }

                PhotonManager.instance.ManageWinners(newWinnersHand);
            }
            else if (winnersHand.Count() == 1) {
                PhotonManager.instance.ManageWinners(winnersHand);
            }
        }
        else {
            Debug.LogError("Somethign went wrong could not the winner...");
        }

        Debug.Log("Game.selecetdGameMode : " + Game.selecetdGameMode + " PreferenceManager : " + PreferenceManager.shootOutWinCount + " sortedPlayerHands Count : " + sortedPlayerHands.Count);

        // Runs even after a single winner, using whatever is left in sortedPlayerHands.
        CheckSecondAndThirdWinners();

    }

    /// <summary>
    /// Re-sorts the remaining hands, then awards second and third place to every hand that shares
    /// the top remaining hand value. There is no HighCard tie-break here. Example: if after first
    /// place a pair and a high-card hand remain, the pair takes second and the high card takes
    /// third.
    /// </summary>
    void CheckSecondAndThirdWinners() {

        Debug.Log("CheckSecondAndThirdWinners: " + sortedPlayerHands.Count());
        if (sortedPlayerHands.Count() == 0) {
            return;
        }
        //Sort hands according to poker hand enum values
        sortedPlayerHands = sortedPlayerHands.OrderBy(element => ((HandValue)element.Value).hand)
                                           .ToDictionary(c => c.Key, c => c.Value);
        
        HandValue bestHand = (HandValue)sortedPlayerHands.Last().Value;
        Dictionary<object, object> secondWinners = new Dictionary<object, object>();
        List<object> temp = new List<object>();
        foreach (KeyValuePair<object, object> item in sortedPlayerHands) {
            if (((HandValue)item.Value).hand == bestHand.hand) {
                secondWinners.Add(item.Key, item.Value);
                temp.Add(item.Key);
            }
        }

        // Remove winners from playerHand queue
        for (int i = 0; i < temp.Count; i++) {
            sortedPlayerHands.Remove(temp[i]);
        }
        temp.Clear();
        if (secondWinners != null) {
            Debug.Log("second winnersHands count : " + secondWinners.Count());
            PhotonManager.instance.ManagerSecondAndThirdWinners(secondWinners,RunnerUpPrize.Second);
        }

        //Third Winners
        if (sortedPlayerHands.Count() == 0) {
            return;
        }
        Debug.Log("CheckSecondAndThirdWinners third place : " + sortedPlayerHands.Count());
        HandValue bestHand1 = (HandValue)sortedPlayerHands.Last().Value;
        Dictionary<object, object> thirdWinners = new Dictionary<object, object>();
        foreach (KeyValuePair<object, object> item in sortedPlayerHands) {
            if (((HandValue)item.Value).hand == bestHand1.hand) {
                thirdWinners.Add(item.Key, item.Value);
                // The temp list cleared above is reused to collect the third-place keys for
                // removal.
                temp.Add(item.Key);
            }
        }

        // Remove winners from playerHand queue
        for (int i = 0; i < temp.Count; i++) {
            sortedPlayerHands.Remove(temp[i]);
        }
        temp.Clear();
        if (thirdWinners != null) {
            Debug.Log("third winnersHands count : " + thirdWinners.Count());
            PhotonManager.instance.ManagerSecondAndThirdWinners(thirdWinners, RunnerUpPrize.Third);
        }
    }

    public void EvaluateHand(CardData[] sortedHand, PlayerHand pHand) {
        // HandEvaluator returns the hand category and fills hv through ref. The category is stored
        // on the PlayerHand, and only the first HandValue recorded for a given PlayerHand is kept.
        HandEvaluator eval = new HandEvaluator(sortedHand, pHand);
        HandValue hv = new HandValue();
        PokerHands pHands =eval.EvaluateHand(ref hv);
        pHand.pokerHand = pHands;
        if (!playersHandRank.ContainsKey(pHand)) {
            playersHandRank.Add(pHand, hv);
        }
        Debug.Log("Player's Hand: " + pHands + " Player Seat ID : " + pHand.playerSeatID);
    }

    public CardData[] GetCardDataFromPhotonID(int photonID) {
        // Unlike GetCardDataFromDeck, this reads the match without a null check, so the ID must
        // have a dealt entry.
        DistributedCards dCard = distributedCards.Find(c => c.photonPlayerID == photonID);
        Debug.Log("GetCardDataFromPhotonID : " + photonID);
        return dCard.hand;
    }
}
