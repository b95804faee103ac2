/*
 * Audio clip identifiers: Bid is 0, and each later member is one higher.
 */
using UnityEngine;

public enum AudioClips {
    Bid,
    Click,
    CallRaise,
    CallPlace,
    CardsDistribute,
    Check,
    CollectPot,
    CommunityCardShow,
    PlayerTurnLocal,   
}
