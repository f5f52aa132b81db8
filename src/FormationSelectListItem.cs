/*
 * Holds the formation index that a FormationSelectList entry reports when centered.
 */
using UnityEngine;

public class FormationSelectListItem : MonoBehaviour {
    [SerializeField]
    private int _formationIndex = -1;

    public int FormationIndex {
        get { return _formationIndex; }
    }
}
