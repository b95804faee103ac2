/*
 * Payout value of a symbol, which PokerSlots multiplies by its base reward.
 */
using UnityEngine;

public class SlotItem : MonoBehaviour
{
    public int value;
}
