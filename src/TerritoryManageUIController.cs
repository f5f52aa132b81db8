/*
 * Handles the territory screen's buttons. Each handler opens a UI window or loads a scene, some
 * after checking buildings from StructureManger. Deck edit and recruit need a structure of the
 * right type whose first entry is not a level-1 building still upgrading; otherwise they post a
 * fade-away notice and stop. Several handlers also reset the build controller after opening their
 * window: they deselect the indicator object, delete the dummy object and call SetOpenUI(false).
 */
using UnityEngine;
using System.Collections.Generic;

public class TerritoryManageUIController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnDeckEditClick()
    {
        List<Structure> cmdCenters = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(Structure.BuildType.INCOME_COMMAND_CENTER);

        // Only the first command center returned is checked below.
        if(cmdCenters.Count == 0)
        {
            string strNotice = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_COMMANDCENTER);
            
            LimitedSingleton<BasicUI>.Instance
                                     .AddNotice(strNotice, FadeAwayText.TextColor.Normal);

            return;
        }
        // A level-1 command center that is upgrading blocks deck edit, and this case shows the
        // NEED_INN text.
        if(cmdCenters[0].Level == 1 && cmdCenters[0].IsUpgrading == true)
        {
            string strNotice = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_INN);

            LimitedSingleton<BasicUI>.Instance
                                     .AddNotice(strNotice, FadeAwayText.TextColor.Normal);
            
            return;
        }

        // The base UI is hidden before the deck-edit camera and window are opened.
        LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);

        LimitedSingleton<VillageController>.Instance.OpenDeckEditCamera();
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.DECK_EDIT);
    }
    
    public void OnFriendClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.FRIEND);
    }

    public void OnRecruitClick()
    {
        List<Structure> structures = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(Structure.BuildType.INCOME_INN);

        // With no inn at all, the NEED_INN notice is shown.
        if((structures.Count == 0))
        {
            string strNotice = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_INN);

            LimitedSingleton<BasicUI>.Instance
                                     .AddNotice(strNotice, FadeAwayText.TextColor.Normal);

            return;
        }
        if(structures[0].Level == 1 && structures[0].IsUpgrading == true)
        {
            string strNotice = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_INN);

            LimitedSingleton<BasicUI>.Instance
                                     .AddNotice(strNotice, FadeAwayText.TextColor.Normal);
            
            return;
        }

        if (structures.Count != 0)
        {
            // Recruit opens only when the first inn is not upgrading. An upgrading inn above level
            // 1 gets no notice, and nothing opens.
            if(!structures[0].IsUpgrading)
            {
                LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.HERO_EMPLOY);
                

                // Found by type here. If no BuildControl exists, the window stays open without the
                // cleanup.
                BuildControl buildControl = FindObjectOfType<BuildControl>();
                if (buildControl != null)
                {
                    GameObject objIndicatorObject = buildControl.GetIndicatorObject();
                    if (objIndicatorObject != null)
                    {
                        objIndicatorObject.GetComponent<BuildingObject>().Deselect();
                    }

                    buildControl.DeleteDummyObject();
                    buildControl.SetOpenUI(false);
                }

            }
        }


    }

    public void OpenBuildingWindow()
    {
        // 내부에 재화변경이 들어다보이면서 빌딩화면 열릴때 재화 셋팅하도록 변경함
        ResourcesParam resource_param = new ResourcesParam();
        // Resources are read from LordManager at click time and passed to the building window as
        // its parameter.
        resource_param.Food			= ClassSingleton<LordManager>.Instance.Food;
        resource_param.MaxFood		= ClassSingleton<LordManager>.Instance.MaxFood;
        resource_param.Gold			= ClassSingleton<LordManager>.Instance.Gold;
        resource_param.MaxGold		= ClassSingleton<LordManager>.Instance.MaxGold;
        resource_param.Mana			= ClassSingleton<LordManager>.Instance.ManaStone;
        resource_param.MaxMana		= ClassSingleton<LordManager>.Instance.MaxManaStone;
        resource_param.Gem			= ClassSingleton<LordManager>.Instance.Gem;

        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.BUILDING_CATEGORY, resource_param);

        // Here the controller is found by the object name "BuildController". If it or its
        // indicator object is missing, the method returns before DeleteDummyObject and SetOpenUI
        // run. OnHeroBookClick runs those calls whenever a BuildControl exists.
        GameObject objBuildControl = GameObject.Find("BuildController");
        if (objBuildControl == null)
        {
            return;
        }

        GameObject objIndicatorObject = objBuildControl.GetComponent<BuildControl>().GetIndicatorObject();
        if(objIndicatorObject == null)
        {
            return;
        }

        objIndicatorObject.GetComponent<BuildingObject>().Deselect();
        objBuildControl.GetComponent<BuildControl>().DeleteDummyObject();
        objBuildControl.GetComponent<BuildControl>().SetOpenUI(false);
    }

    public void OnBattleWindowClick()
    {
        // Loads a scene rather than opening a window.
        ClassSingleton<SceneLoader>.Instance.LoadScene("BattleTypeChoice");
    }

    public void OnPVPBattleHistoryWindowClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.PVP_BATTLE_HISTORY);
    }

    public void OnRankingClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.RANKING);
    }

    public void OnDualRankingClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.RANKING_DUAL);
    }

    public void OnSettingClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.OPTION);
    }

    public void OnHeroBookClick()
    {
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.HERO_PICTORIAL_BOOK);

        // The same build-controller cleanup as in recruit, run after the hero book window opens.
        BuildControl buildControl = FindObjectOfType<BuildControl>();
        if (buildControl != null)
        {
            GameObject objIndicatorObject = buildControl.GetIndicatorObject();
            if (objIndicatorObject != null)
            {
                objIndicatorObject.GetComponent<BuildingObject>().Deselect();
            }
            
            buildControl.DeleteDummyObject();
            buildControl.SetOpenUI(false);
        }
    }
}
