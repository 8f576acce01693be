using System.Collections.Generic;

/// <summary>
/// The player's decks in ID order, the current deck of each DeckType and the slot being edited.
/// Slot changes are kept locally (updateDecksFlag) and sent when the team screen closes.
/// </summary>
public class DeckManager
{
	List<Deck> _deckList = new List<Deck>();
	Dictionary<int, int> _currDeckID = new Dictionary<int, int>();
	int _curSlotID = 0;

	public bool updateDecksFlag = false;
	/// <summary>
	/// Set when the current normal deck changes; ProcReturn then tells the server.
	/// </summary>
	public bool updateCurrDeckFlag = false;

	/// <summary>
	/// A deck whose ID is already held replaces it.
	/// </summary>
	public void AddDeck(Deck deck)
	{
		if (deck == null)
			return;
		Deck old = GetDeck(deck.ID);
		if (old != null)
			_deckList.Remove(old);
		_deckList.Add(deck);
		_deckList.Sort((x, y) => x.ID.CompareTo(y.ID));
	}

	public void ClearAllDeck()
	{
		_deckList.Clear();
	}

	public int getDeckCount()
	{
		return _deckList.Count;
	}

	public Deck GetDeck(int deckID)
	{
		foreach (Deck deck in _deckList)
		{
			if (deck != null && deck.ID == deckID)
				return deck;
		}
		return null;
	}

	public Deck GetDeckByIndex(int index)
	{
		if (index < 0 || index >= _deckList.Count)
			return null;
		return _deckList[index];
	}

	public int GetCurrDeckID(int deckType)
	{
		int deckID = 0;
		_currDeckID.TryGetValue(deckType, out deckID);
		return deckID;
	}

	public void SetCurrDeckID(int deckID, int deckType = DeckType.NORMAL)
	{
		if (deckType == DeckType.NORMAL && GetCurrDeckID(deckType) != deckID)
			updateCurrDeckFlag = true;
		_currDeckID[deckType] = deckID;
	}

	public Deck GetCurDeck(int deckType)
	{
		return GetDeck(GetCurrDeckID(deckType));
	}

	/// <summary>
	/// The deck at this index when it is unlocked (below deckLimit) and held; otherwise deck 0, so
	/// stepping past either end lands on the first deck.
	/// </summary>
	public Deck GetValidDeck(int index, int deckType)
	{
		Deck deck = null;
		if (index >= 0 && index < PlayerData.instance.deckLimit)
			deck = GetDeck(index);
		if (deck == null)
			deck = GetDeck(0);
		return deck;
	}

	/// <summary>
	/// The card UID in a slot: 0 when empty, -1 when the deck is not held.
	/// </summary>
	public int GetDeckMember(int deckID, int slot)
	{
		Deck deck = GetDeck(deckID);
		if (deck == null)
			return -1;
		return deck.GetMember(slot);
	}

	public void SetDeckMember(int deckID, int slot, uint cardUID)
	{
		Deck deck = GetDeck(deckID);
		if (deck == null)
			return;
		deck.SetMember(slot, (int)cardUID);
		updateDecksFlag = true;
	}

	public void RemoveDeckMember(int deckID, int slot)
	{
		Deck deck = GetDeck(deckID);
		if (deck == null)
			return;
		deck.SetMember(slot, 0);
		updateDecksFlag = true;
	}

	/// <summary>
	/// Remembers the slot about to be edited or viewed.
	/// </summary>
	public void SetSlotInfo(int deckID, int slot)
	{
		_curSlotID = slot;
	}

	public int GetCurSlotID()
	{
		return _curSlotID;
	}

	/// <summary>
	/// True when the card sits in any deck.
	/// </summary>
	public bool CheckInDeck(int cardUID)
	{
		if (cardUID <= 0)
			return false;
		foreach (Deck deck in _deckList)
		{
			if (deck != null && deck.HaveCard(cardUID))
				return true;
		}
		return false;
	}

	/// <summary>
	/// True when the member sits in that deck and is the card itself or a card of the same hero, so
	/// the card cannot go into that deck again.
	/// </summary>
	public bool SameDeck(int cardUID, int memberUID, int deckID)
	{
		if (memberUID <= 0)
			return false;
		Deck deck = GetDeck(deckID);
		if (deck == null || !deck.HaveCard(memberUID))
			return false;
		PC card = PlayerData.instance.pcMgr.GetPC((uint)cardUID);
		PC member = PlayerData.instance.pcMgr.GetPC((uint)memberUID);
		if (card == null || member == null)
			return false;
		return card.ID / 100 == member.ID / 100;
	}
}
