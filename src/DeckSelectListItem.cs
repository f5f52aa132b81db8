/*
 * Holds the deck index that a DeckSelectList entry reports when centered.
 */
using UnityEngine;

public class DeckSelectListItem : MonoBehaviour {
    [SerializeField]
    private int _deckIndex = -1;

    public int DeckIndex {
        get { return _deckIndex; }
    }
}
