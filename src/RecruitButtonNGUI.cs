/*
 * Opens the hero hiring window only when an inn exists and the first inn is not upgrading, and
 * clears any building selection when it opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecruitButtonNGUI : MonoBehaviour 
{

    public void OnButtonClick()
    {
        List<Structure> innList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((int)Constant.STRUCTURE_INDEX.INN);
        if (innList.Count == 0)
        {
            string msg = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_INN);
            LimitedSingleton<BasicUI>.Instance.AddNotice(msg);
            return;
        }

        Structure commandCenter = innList[0];

        // A level 1 inn that is upgrading gets the same notice as having no inn at all.
        if (commandCenter.Level == 1 && commandCenter.IsUpgrading == true)
        {
            string msg = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_INN);
            LimitedSingleton<BasicUI>.Instance.AddNotice(msg);
            return;
        }

        // Execution reaches here only with at least one inn. An inn above level 1 that is
        // upgrading fails this test, so the click does nothing and shows no notice.
        if (innList.Count != 0 && innList[0].IsUpgrading == false)
        {
            LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.HERO_EMPLOY);

            BuildControl buildControl = FindObjectOfType<BuildControl>();
            if (buildControl != null)
            {
                GameObject dummy = buildControl.GetIndicatorObject();
                if (dummy != null)
                    dummy.GetComponent<BuildingObject>().Deselect();

                buildControl.DeleteDummyObject();
                buildControl.SetOpenUI(false);
            }
            return;
        }
    
    }

}
