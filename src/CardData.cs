/*
 * Holds one card's suit and rank; the two-argument constructor stores rank plus 2.
 */
using UnityEngine;

[System.Serializable]
public class CardData {
    public CardSuit cardSuit;
    public int rank;

    public CardData(CardSuit cardSuit, int rank) {
        this.cardSuit = cardSuit;
        this.rank = rank + 2;
    }
    public CardData() {
    }
}
