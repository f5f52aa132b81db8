/*
 * Reports, through FuncSetFormationIndex, the formation index of whichever child the centering
 * scroller settles on.
 */
using UnityEngine;

public class FormationSelectList : UIGrid {
    private SetFormationIndex _funcSetFormationIndex;
    private GameObject _currentItem;

    protected override void Start() {
        base.Start();
        // Requires a UICenterOnChild on the same object; unlike DeckSelectList, it keeps no
        // reference after hooking onCenter.
        UICenterOnChild uiCenterOnChild = gameObject.GetComponent<UICenterOnChild>();
        uiCenterOnChild.onCenter = CenterCallback;
    }

    public SetFormationIndex FuncSetFormationIndex {
        get { return _funcSetFormationIndex; }
        set { _funcSetFormationIndex = value; }
    }

    private void CenterCallback(GameObject centeredObject) {
        // Only a change of centered child is reported, and only when the delegate is set.
        if (_currentItem != centeredObject) {
            _currentItem = centeredObject;
            if (_funcSetFormationIndex != null) {
                FormationSelectListItem item = _currentItem.GetComponent<FormationSelectListItem>();
                _funcSetFormationIndex(item.FormationIndex);
            }
        }
    }
}
