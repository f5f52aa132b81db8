/*
 * Writes an integer as a percentage and colors it with one fixed color for negative values and
 * another for zero and above.
 */
using UnityEngine;

public class ResistValue : MonoBehaviour {
    [SerializeField]
    private UILabel valueLabel;

    public void SetValue(int value)
    {
        valueLabel.text = value.ToString() + "%";

        if(value < 0)
        {
            valueLabel.color = new Color(235.0f / 255.0f, 63.0f / 255.0f, 17.0f / 255.0f);
        }
        else
        {
            valueLabel.color = new Color(183.0f / 255.0f, 234.0f / 255.0f, 26.0f / 255.0f);
        }
    }
}
