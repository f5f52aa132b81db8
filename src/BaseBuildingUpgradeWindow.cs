/*
 * Shows a modal upgrade panel for one building. Open dims the rest of the UI and reads the
 * building's next-level row (structure Id + 1) for its icon and level. It hides the upgrade button
 * behind a requirement label when the castle level, or for the castle its lord level, is too low.
 * It then picks an info prefab by the building's TypeID, adds it as a child and passes it the same
 * building so it can fill in current-versus-next values. Close turns the disable panel back off,
 * and ClickCloseBtn asks UIManager to close the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseBuildingUpgradeWindow : UIWindowBase
{
    [SerializeField]
    private UITexture _buildingTex;

    [SerializeField]
    private UILabel _buildingName;

    [SerializeField]
    private UILabel _level;

    [SerializeField]
    private UpgradeConfirmButton _upgradeButton;

    [SerializeField] private UILabel _needcastleLevel;
    
    [SerializeField] private UILabel _needUserLevel;
    
    /// <summary>
    /// Building being shown, set on each Open and handed to the upgrade button, the resist info and
    /// the info prefab.
    /// </summary>
    private BuildingObject _TargetData;

    /// <summary>
    /// Indexed by (int)BuildingInfo, so the inspector order of this array must follow the enum. A
    /// type whose enum index is past the end of the array throws when Open indexes it.
    /// </summary>
    [SerializeField]
    private UIWidget[] infoPrefabs;

    [SerializeField]
    private ResistInfo _resistInfo;

    /// <summary>
    /// Used only as indices into infoPrefabs. Basic (index 8) is the fallback prefab for any TypeID
    /// that has no case in the switch in Open.
    /// </summary>
    private enum BuildingInfo : int
    {
        Repository = 0,
        Production,
        MakingShop,
        Training,
        Village,
        Castle,
        Defence,
        Academy,
        Basic,
        Commander,
        Inn,
        MagicTower,
        ThornTrap,
        BombTrap,
        MagicSealTrap,
        StunTrap,
        FlameTrap,
        AntimagicTrap
    }

    /// <summary>
    /// Expects a BuildingInfoParam: any other param type makes the as-cast yield null, and reading
    /// TargetBuilding from it throws before anything is shown.
    /// </summary>
    public override void Open(UIParam param)
    {
        // Turned on before the null check below, so a null target returns with the panel still
        // active until Close turns it off.
        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);

        _TargetData = (param as BuildingInfoParam).TargetBuilding;

        if (_TargetData == null)
        {
            return;
        }

        CSVData structureTable = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        // Row Id + 1 of the structure table is the level the upgrade leads to. For a building
        // whose _fixedData.Id is n, both the icon here and CASTLE_LEVEL_REQUIRED below come from
        // row n + 1.
        _buildingTex.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/StructureIcon", structureTable.GetStringValue(_TargetData._fixedData.Id + 1, "MODELING_PREFAB"));
        _buildingName.stringId = _TargetData._StructureTypeNameID ;

        // Shows the level after the upgrade, so a building at _Level 3 reads "Lv. 4".
        _level.text = "Lv. " + (_TargetData._Level + 1) ;

        // 성 레벨 체크
        int castleLevel = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(28)[0].Level;

        // While the castle itself is being upgraded, its stored Level already counts the pending
        // level, so one is subtracted. With Level 5 while upgrading, castleLevel is 4, and a
        // requirement of 5 still blocks.
        if (ClassSingleton<StructureManger>.Instance.GetCertainTypeList(28)[0].IsUpgrading)
            castleLevel -= 1;
        
        // The button is set up first; the checks below may hide it again afterwards.
        _upgradeButton.Init(_TargetData);

        int castleLeverRequire = structureTable.GetIntValue(_TargetData._fixedData.Id + 1, "CASTLE_LEVEL_REQUIRED");
        
        // Both requirement labels start hidden, and only a failing check below shows one of them.
        NGUITools.SetActive(_needcastleLevel.gameObject, false);
        NGUITools.SetActive(_needUserLevel.gameObject, false);
        
        // Example: castleLevel 3 and a required 4 hide the button and show the NEED_CASTLE_LEVEL
        // text formatted with 4.
        if (castleLevel < castleLeverRequire)
        {
            NGUITools.SetActive(_upgradeButton.gameObject, false);
            NGUITools.SetActive(_needcastleLevel.gameObject, true);
            _needcastleLevel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_CASTLE_LEVEL), castleLeverRequire);
        }
        
        _resistInfo.Init(_TargetData._fixedData.TypeID);
        
        // Each case adds a new copy of one prefab under this window and calls its own Init with
        // the target. TypeIDs not listed fall to the Basic prefab.
        switch (_TargetData._fixedData.TypeID)
        {
            case 14:
            case 15:
            case 16:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Repository].gameObject).GetComponent<RepositoryUpgradeStateInfo>().Init(_TargetData);
                break;
            case 12:
                // Extra check for type 12 at level 1. It counts how many type-12 structures are
                // already above level 1. Once that count reaches FindCastleCount(12), no further
                // one may be upgraded at the current castle level.
                if (_TargetData._Level == 1 )
                {
                    CSVData castLevelTable = ClassSingleton<CSVDataManager>.Instance.GetData("castle_level");

                    List<Structure> structure12 = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(12);

                    int count12 = 0;
                    for (int i = 0; i < structure12.Count; i++)
                    {
                        if (structure12[i].Level > 1)
                            count12++;
                    }

                    if (count12 >= ClassSingleton<BuildingManger>.Instance.FindCastleCount(12))
                    {
                        // 다음 조건 찾기 .
                        for (int i = 1; i < castLevelTable.Count; i++)
                        {
                            if (castLevelTable.GetIntValue(i, "TYPE_ID") != 12)
                                continue;

                            if (castLevelTable.GetIntValue(i, "BUILD_LIMIT") <= count12)
                                continue;

                            castleLeverRequire = castLevelTable.GetIntValue(i, "LORDCASTLE_LEVEL");
                            break;
                        } 
                        
                        // The button is hidden whether or not the search found a row; only the
                        // number in the label depends on it.
                        NGUITools.SetActive(_upgradeButton.gameObject, false);
                        _needcastleLevel.text =
                            string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.NEED_CASTLE_LEVEL),
                            castleLeverRequire);
                        NGUITools.SetActive(_needcastleLevel.gameObject, true);
                    }
                }
                // After the limit check, type 12 shows the same production prefab as types 11 and
                // 13.
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Production].gameObject).GetComponent<ProductionBuildingUpgradeState>().Init(_TargetData);
                break;
            case 11:
            case 13:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Production].gameObject).GetComponent<ProductionBuildingUpgradeState>().Init(_TargetData);
                break;
            case 17:
            case 18:
            case 21:
            case 22:
            case 23:
            case 27:
            case 45:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.MakingShop].gameObject).GetComponent<ProduceBuildingUpgradeStateInfo>().Init(_TargetData);
                break;
            case 19:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Training].gameObject).GetComponent<TrainingCenterUpradeState>().Init(_TargetData);
                break;
            case 24:
            case 25:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Village].gameObject).GetComponent<VillageUpgradeStateInfo>().Init(_TargetData);
                break;
            case 28:
                // The castle also has a lord-level gate, read from the same next-level structure
                // row as the castle-level requirement.
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Castle].gameObject).GetComponent<CastleUpgradeStateInfo>().Init(_TargetData);
                // 영주 레벨에 따른 성 길들이기 가능 여부 확인
                int userLevelRequire = structureTable.GetIntValue(_TargetData._fixedData.Id + 1, "USER_LEVEL_REQUIRED");
                // When the lord level is too low, only the user-level label stays visible: the
                // castle-level label is hidden even if the earlier check showed it. The label
                // shows just the number.
                if (ClassSingleton<LordManager>.Instance.Level < userLevelRequire)
                {
                    _needUserLevel.text = userLevelRequire.ToString();
                    NGUITools.SetActive(_upgradeButton.gameObject, false);
                    NGUITools.SetActive(_needcastleLevel.gameObject, false);
                    NGUITools.SetActive(_needUserLevel.gameObject, true);
                }
                break;
            case 4:
            case 5:
            case 6:
            case 7:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Defence].gameObject).GetComponent<DefenceTowerUpgradeStateInfo>().Init(_TargetData);
                break;
            case 20:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Academy].gameObject).GetComponent<AcademyUpgradeStateInfo>().Init(_TargetData);
                break;
            case 26:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Commander].gameObject).GetComponent<CommanderUpgradeStateInfo>().Init(_TargetData);
                break;
            case 10:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Inn].gameObject).GetComponent<InnUpgradeStateInfo>().Init(_TargetData);
                break;
            case 8:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.MagicTower].gameObject).GetComponent<MagicTowerUpgradeStateInfo>().Init(_TargetData);
                break;
            case 29:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.ThornTrap].gameObject).GetComponent<ThornTrapUpgradeStateInfo>().Init(_TargetData);
                break;
            case 68:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.BombTrap].gameObject).GetComponent<BombTrapUpgradeStateInfo>().Init(_TargetData);
                break;
            case 31:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.MagicSealTrap].gameObject).GetComponent<MagicSealTrapUpgradeStateInfo>().Init(_TargetData);
                break;
            case 69:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.StunTrap].gameObject).GetComponent<StunTrapUpgradeStateInfo>().Init(_TargetData);
                break;
            case 30:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.FlameTrap].gameObject).GetComponent<FlameTrapUpgradeStateInfo>().Init(_TargetData);
                break;
            case 70:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.AntimagicTrap].gameObject).GetComponent<AntiMagicShieldUpgradeStateInfo>().Init(_TargetData);
                break;
            default:
                NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Basic].gameObject).GetComponent<BaseUgradeStateInfo>().Init(_TargetData);
                break;
        }

        // Animates the window from 0.9 scale up to its current scale over 0.2 seconds with an
        // easeInOutBack curve.
        iTween.ScaleFrom(this.gameObject,iTween.Hash("scale",new Vector3(0.9f,0.9f,0.9f),"time",0.2f,"easetype","easeInOutBack"));

    }

    /// <summary>
    /// Reverses only the disable panel that Open turned on.
    /// </summary>
    public override void Close()
    {
        LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
    }

    /// <summary>
    /// Button handler; CloseWindow is called without naming a window.
    /// </summary>
    public void ClickCloseBtn()
    {
        LimitedSingleton<UIManager>.Instance.CloseWindow();
    }
}
