/*
 * Enters deck editing only when a command center exists and is not a level 1 one that is
 * upgrading. Otherwise a notice is shown and nothing opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckEditButtonNGUI : MonoBehaviour
{
    public void OnButtonClick()
    {
        List<Structure> commandCenters = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_INDEX.COMMAND_CENTER);
        if (commandCenters.Count == 0)
        {
            string msg = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_COMMANDCENTER);
            LimitedSingleton<BasicUI>.Instance.AddNotice(msg);
            return;
        }

        // Only the first command center in the list is checked.
        Structure commandCenter = commandCenters[0];

        if (commandCenter.Level == 1 && commandCenter.IsUpgrading == true)
        {
            string msg = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_INN);
            LimitedSingleton<BasicUI>.Instance.AddNotice(msg);
            return;
        }

        // The base UI is hidden and the deck edit camera is opened before the deck edit window
        // itself.
        LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);
        LimitedSingleton<VillageController>.Instance.OpenDeckEditCamera();
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.DECK_EDIT);
    }
}
