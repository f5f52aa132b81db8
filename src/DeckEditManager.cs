using System.Collections.Generic;

/// <summary>
/// Deck edit selection. A pick is a deck slot (HeroSlot) or a hero of the list (HeroListItem, or
/// a hero picked in the HERO_INVENTORY popup). The first pick is kept and turns edit mode on;
/// a second pick of a slot and a hero puts the hero in that slot, two slots swap their heroes.
/// Every change goes through FuncReflashDeck, which redraws and sends the deck.
/// The deck stays packed: heroes from index 0 on, empty entries (0) after them.
/// </summary>
public class DeckEditManager : ClassSingleton<DeckEditManager>
{
	public enum SelectType
	{
		SLOT,
		LIST_ITEM,
	}

	#region Field
	private bool _isSelected = false;
	private SelectType _selectType = SelectType.SLOT;
	private int _selectIndex = -1;
	private long _selectHeroSrl = 0;
	#endregion

	#region Properties
	/// <summary> DeckEditWindow.ToggleDeckEditMode: slot arrows and list circles on or off. </summary>
	public ToggleDeckEditMode FuncToggleDeckEditMode;

	/// <summary> DeckEditWindow.ReflashDeck: redraws slots and list, sends the current deck. </summary>
	public System.Action FuncReflashDeck;

	/// <summary> The hero list as DeckEditWindow shows it: deck heroes first, then the others. </summary>
	public List<Hero> SortedHeroList
	{
		get;
		set;
	}
	#endregion

	#region Public Method
	public void SelectHero(SelectType eType, int nIndex, long nHeroSrl)
	{
		if (_isSelected == false)
		{
			_isSelected = true;
			_selectType = eType;
			_selectIndex = nIndex;
			_selectHeroSrl = nHeroSrl;

			if (FuncToggleDeckEditMode != null)
				FuncToggleDeckEditMode(true);
			return;
		}

		if (_selectType == SelectType.LIST_ITEM && eType == SelectType.LIST_ITEM)
		{
			// Another hero of the list replaces the first pick.
			_selectIndex = nIndex;
			_selectHeroSrl = nHeroSrl;
			return;
		}

		bool bChanged = false;
		if (_selectType == SelectType.SLOT && eType == SelectType.SLOT)
		{
			bChanged = SwapSlot(_selectIndex, nIndex);
		}
		else if (_selectType == SelectType.SLOT)
		{
			bChanged = PutHeroInSlot(_selectIndex, nHeroSrl);
		}
		else
		{
			bChanged = PutHeroInSlot(nIndex, _selectHeroSrl);
		}

		DeselectHero();

		if (bChanged && FuncReflashDeck != null)
			FuncReflashDeck();
	}

	public void DeselectHero()
	{
		_isSelected = false;
		_selectIndex = -1;
		_selectHeroSrl = 0;

		if (FuncToggleDeckEditMode != null)
			FuncToggleDeckEditMode(false);
	}

	/// <summary>
	/// Takes the hero out of the slot; the heroes after it move up one slot.
	/// </summary>
	public void RemoveHeroInDeck(int slot)
	{
		List<long> deck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		if (slot < 0 || slot >= deck.Count || deck[slot] == 0)
			return;

		deck.RemoveAt(slot);
		deck.Add(0);

		DeselectHero();

		if (FuncReflashDeck != null)
			FuncReflashDeck();
	}
	#endregion

	#region Private Method
	/// <summary>
	/// A hero already in the deck trades places with the slot's hero; a new hero replaces it, or
	/// fills the first empty entry when the slot is empty.
	/// </summary>
	private bool PutHeroInSlot(int slot, long heroSrl)
	{
		List<long> deck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		if (heroSrl == 0 || slot < 0 || slot >= deck.Count)
			return false;

		int current = deck.IndexOf(heroSrl);
		if (current == slot)
			return false;

		if (deck[slot] == 0)
		{
			if (current != -1)
				return false;

			deck[deck.IndexOf(0)] = heroSrl;
			return true;
		}

		if (current != -1)
			deck[current] = deck[slot];
		deck[slot] = heroSrl;
		return true;
	}

	private bool SwapSlot(int slotA, int slotB)
	{
		List<long> deck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
		if (slotA == slotB || slotA < 0 || slotB < 0 || slotA >= deck.Count || slotB >= deck.Count)
			return false;
		if (deck[slotA] == 0 || deck[slotB] == 0)
			return false;

		long temp = deck[slotA];
		deck[slotA] = deck[slotB];
		deck[slotB] = temp;
		return true;
	}
	#endregion
}
