/*
 * Reports, through the FuncSetDeckIndex delegate, the deck index of whichever child the centering
 * scroller settles on.
 */
using UnityEngine;

public class DeckSelectList : UIGrid {
    private SetDeckIndex _funcSetDeckIndex;
    private GameObject _currentItem;

    private UICenterOnChild _uiCenterOnChild;

    protected override void Start() {
        base.Start();
        // Needs a UICenterOnChild on the same object, and replaces its onCenter.
        _uiCenterOnChild = gameObject.GetComponent<UICenterOnChild>();
        _uiCenterOnChild.onCenter = CenterCallback;
    }

    public SetDeckIndex FuncSetDeckIndex {
        get { return _funcSetDeckIndex; }
        set { _funcSetDeckIndex = value; }
    }

    private void CenterCallback(GameObject centeredObject) {
        // Recentering the same child sends nothing. With a null delegate, the child is only
        // recorded.
        if (_currentItem != centeredObject) {
            _currentItem = centeredObject;
            if (_funcSetDeckIndex != null) {
                DeckSelectListItem item = _currentItem.GetComponent<DeckSelectListItem>();
                _funcSetDeckIndex(item.DeckIndex);
            }
        }
    }
}
