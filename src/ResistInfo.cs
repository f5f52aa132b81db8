/*
 * Shows a building type's five elemental resistances as offsets from a shared middle value. Each
 * one gets its element name, its element color and a value color based on its sign.
 */
using UnityEngine;

public class ResistInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel[] _defenceElementalLabel;
    [SerializeField]
    private UILabel[] _defenceElementalValueLabel;
    public void Init(int TypeID)
    {
        var data = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");

        // The order is impact, holy, fire, ice, lightning, matching the two label arrays, which
        // need at least five entries each.
        int[] values = new int[5];

        int Resist = Util.GetResMiddleValue();

        values[0] =  (data.GetIntValue(TypeID, "RES_IMPACT")) - Resist;
        values[1] =  (data.GetIntValue(TypeID, "RES_HOLY")) - Resist;
        values[2] =  (data.GetIntValue(TypeID, "RES_FIRE")) - Resist;
        values[3] = (data.GetIntValue(TypeID, "RES_ICE")) - Resist;
        values[4] = (data.GetIntValue(TypeID, "RES_LIGHTNING")) - Resist;

        for (int i = 0; i < values.Length; i++)
        {
            // The constant lists are read at i + 1, so their entry 0 is never used here.
            _defenceElementalLabel[i].stringId = Constants.ELEMENTAL_TYPE_NAME_ID_LIST[i + 1];
            _defenceElementalLabel[i].color = Constants.ELEMENTAL_COLOR_LIST[i+1];

            // A RES_FIRE of 120 against a middle value of 100 shows "+20%" in the positive color;
            // 85 shows "-15%", with the minus sign coming from the number itself.
            if (values[i] != 0)
            {
                if (values[i] < 0)
                {
                    _defenceElementalValueLabel[i].color = Constants.NEGATIVE_COLOR;
                    _defenceElementalValueLabel[i].text = string.Format("{0}%", values[i]);
                }
                else
                {
                    _defenceElementalValueLabel[i].color = Constants.POSITIVE_COLOR;
                    _defenceElementalValueLabel[i].text = string.Format("+{0}%", values[i]);
                }
            }
            else
            {
                _defenceElementalValueLabel[i].color = Constants.DEFAULT_COLOR;
                _defenceElementalValueLabel[i].text = string.Format("{0}%", values[i]);
            }
        }

    }
	
}
