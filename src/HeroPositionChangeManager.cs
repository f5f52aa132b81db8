/*
 * Swaps heroes between two deck positions over two taps and pushes the new deck to the server. The
 * first SelectHero call stores the index and switches highlights on. On the next call, if the
 * index differs, it swaps the two entries, reports the current deck index and sends the deck.
 * Either way, it then switches highlights off and clears the selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroPositionChangeManager : ClassSingleton<HeroPositionChangeManager> {
    private SetDeckIndex _funcSetDeckIndex;
    private ToggleSelectable _funcToggleSelectable;
    /// <summary>
    /// A value of -1 means nothing is selected; DirectionFormationManager also reads and resets it.
    /// </summary>
    private int _selectedDeckIndex = -1;
    public SetDeckIndex FuncSetDeckIndex {
        get { return _funcSetDeckIndex; }
        set { _funcSetDeckIndex = value; }
    }

    public ToggleSelectable FuncToggleSelectable {
        get { return _funcToggleSelectable; }
        set { _funcToggleSelectable = value; }
    }

    public int SelectedDeckIndex {
        get { return _selectedDeckIndex; }
        set { _selectedDeckIndex = value; }
    }

    public void SelectHero(int deckIndex) {
        Debug.Log("1st stack");
        if (_selectedDeckIndex != -1) {
            // Tapping the same position again only cancels. Tapping 0 then 2 turns [a, b, c] into
            // [c, b, a].
            if (_selectedDeckIndex != deckIndex) {
                List<long> deck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
                long temp = deck[_selectedDeckIndex];
                deck[_selectedDeckIndex] = deck[deckIndex];
                deck[deckIndex] = temp;

                if (_funcSetDeckIndex != null) {
                    _funcSetDeckIndex(ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex);
                }

                ReflashDeck();
            }

            if (_funcToggleSelectable != null) {
                _funcToggleSelectable(false);
            }

            _selectedDeckIndex = -1;
        } else {
            _selectedDeckIndex = deckIndex;

            if (_funcToggleSelectable != null) {
                _funcToggleSelectable(true);
            }
        }
    }

    private void ReflashDeck() {
        List<long> deck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_DeckUpdate);
        // The packet holds one byte for the deck index, then 8 bytes per deck entry. The loading
        // popup opens only if SendPacket returns true.
        packet.Encode1((byte)ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex);


        for (int i = 0; i < deck.Count; ++i) {
            packet.Encode8(deck[i]);
        }
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet)) {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }
}
