using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table scene's references: the card art, the community cards, the seats and the local
/// player, and the turn timer colours.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	public CardArt cardArtPrefab;
	[NonSerialized] public List<Card> communityCards = new List<Card>();
	public PlayerActionsPreset playerActionsPreset;
	public Table table;
	public Deck deck;
	public UIAvatarReference uiAvatarReference;

	/// <summary>
	/// The seat the local player sat at.
	/// </summary>
	[NonSerialized] public Player player;

	public Color playerTurnTimerStart = Color.green;
	public Color playerTurnTimerMid = Color.yellow;
	public Color playerTurnTimerEnd = Color.red;
	[HideInInspector]
	public Color _playerTurnTimerStartTmp;

	public float communityCardSpacing = 1.2f;

	void Awake()
	{
		instance = this;
		_playerTurnTimerStartTmp = playerTurnTimerStart;
	}

	public void AddCommunityCards(CardData[] cards)
	{
		foreach (CardData cd in cards)
		{
			Card card = deck.CreateCard(cd, 10);
			card.transform.parent = transform;
			card.transform.localPosition = new Vector3(communityCards.Count * communityCardSpacing, 0, 0);
			communityCards.Add(card);
		}
	}

	public void ClearCommunityCards()
	{
		foreach (Card card in communityCards)
		{
			Destroy(card.gameObject);
		}
		communityCards.Clear();
	}
}
