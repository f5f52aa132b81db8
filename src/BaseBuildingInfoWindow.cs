/*
 * Opens the building info window. It masks the background and fills the icon, name, level,
 * description and resistance info from the target building and the structure_type table. It then
 * picks one detail panel prefab by the building's type ID, instantiates it as a child and calls
 * its Init with the same building. Close lifts the mask again, and the close button routes through
 * the UI manager.
 */
using UnityEngine;

public class BaseBuildingInfoWindow : UIWindowBase {
	
	/// <summary>
	/// Each value is an index into infoPrefabs, so the inspector array must keep the same order as
	/// these members.
	/// </summary>
	private enum BuildingInfo {
		Basic,
		Repository,
		Production,
		Village,
		Defence,
		TrainingCenter,
		Commander,
		MagicTower,
		ThornTrap,
		BombTrap,
		MagigSealTrap,
		StunTrap,
		FlameTrap,
		AntiMagicShield,
	}

	[SerializeField]
	private UITexture		_buildingTex;
	
	[SerializeField]
	private UILabel			_buildingName;
	
	[SerializeField]
	private UILabel			_level;
	
	[SerializeField]
	private UILabel			_explainText;

	[SerializeField]
	private ResistInfo		_resistInfo;

	[SerializeField]
	private BuildingStateInfo[]	infoPrefabs;

	/// <summary>
	/// Building shown by the window, taken from the parameter on each Open.
	/// </summary>
	private BuildingObject	_TargetData;

	public override void Open (UIParam param)
	{
		// UI BackGround Mask
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);
		
		// The parameter is read as a BuildingInfoParam, and its TargetBuilding drives every field
		// below.
		_TargetData = (param as BuildingInfoParam).TargetBuilding;
		
		// With no target the window stays empty, and the background mask enabled above remains on
		// until Close.
		if (_TargetData == null) return;
		
		/// --------------------------------------------------------------
		/// Basic value
		/// --------------------------------------------------------------
		CSVData structureType = ClassSingleton<CSVDataManager>.Instance.GetData ("structure_type");

		// The icon is looked up by the building's fixed prefab name under the structure icon
		// folder.
		_buildingTex.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/StructureIcon", _TargetData._fixedData.FixedPrefabName,false);
		_buildingName.stringId = _TargetData._StructureTypeNameID;
		_level.text = "Lv. " + _TargetData._Level.ToString();
		// The description string ID comes from the PROFILE_ID column of the building's type row.
		_explainText.stringId = structureType.GetIntValue(_TargetData._fixedData.TypeID, "PROFILE_ID");
		_resistInfo.Init(_TargetData._fixedData.TypeID);
		
		/// -------------------------------------------------------------
		/// 각 상태별 표시
		/// -------------------------------------------------------------
		switch (_TargetData._fixedData.TypeID) {
		// 창고
		case (int)eStructureType.RESOURCE_FOOD:
		case (int)eStructureType.RESOURCE_GOLD:
		case (int)eStructureType.RESOURCE_MANASTONE:
	
			// The prefab at each index must carry the component type requested here, since Init is
			// called on whatever GetComponent returns.
			RepositoryStateInfo RepositoryInfo = NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Repository].gameObject).GetComponent<RepositoryStateInfo>();
			RepositoryInfo.Init(_TargetData);
			break;
		// 자원 생산시설
		case (int)eStructureType.PRODUCTION_FOOD:
		case (int)eStructureType.PRODUCTION_GOLD:
		case (int)eStructureType.PRODUCTION_MANASTONE:
			ProductionBuildingState ProductionInfo = NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Production].gameObject).GetComponent<ProductionBuildingState>();
			ProductionInfo.Init(_TargetData);
			break;
		// 저장고
		case (int)eStructureType.STORE_HOUSE:
		case (int)eStructureType.INN:
			VillageStateInfo VillageInfo = NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Village].gameObject).GetComponent<VillageStateInfo>();
			VillageInfo.Init(_TargetData);
			break;
		// 성곽 / 지상 무기
		case (int)eStructureType.WALL:
		case (int)eStructureType.ARCHER_TOWER:
		case (int)eStructureType.BALLISTA_TOWER:
		case (int)eStructureType.CATUPLT_TOWER:
			DefenceBuildingStateInfo DefenceInfo = NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Defence].gameObject).GetComponent<DefenceBuildingStateInfo>();
			DefenceInfo.Init(_TargetData);
			break;
		// 훈련소
		case (int)eStructureType.TROOP_TRAINING:
			TrainingCenterStateInfo TrainingInfo = NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.TrainingCenter].gameObject).GetComponent<TrainingCenterStateInfo>();
			TrainingInfo.Init(_TargetData);
			break;
		// 지휘본부
		case (int)eStructureType.COMMAND_HALL:
			CommanderStateInfo CommanderInfo = NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Commander].gameObject).GetComponent<CommanderStateInfo>();
			CommanderInfo.Init(_TargetData);
			break;
		// 마법 타워
		case (int)eStructureType.WIZARD_TOWER:
			MagicTowerStateInfo MagicInfo = NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.MagicTower].gameObject).GetComponent<MagicTowerStateInfo>();
			MagicInfo.Init(_TargetData);
			break;
		case (int)eStructureType.THORN_TRAP:
			ThornTrapStateInfo ThornTrapInfo = 
				NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.ThornTrap].gameObject).GetComponent<ThornTrapStateInfo>();
			ThornTrapInfo.Init(_TargetData);
			break;
		// BombTrapStateInfo only forwards to the thorn trap's Init, but it still has its own
		// prefab slot.
		case (int)eStructureType.BOMB_TRAP:
			BombTrapStateInfo BombTrapInfo = 
				NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.BombTrap].gameObject).GetComponent<BombTrapStateInfo>();
			BombTrapInfo.Init(_TargetData);
			break;
		case (int)eStructureType.MAGIC_SEAL:
			MagicSealTrapStateInfo MagicSealTrapInfo =
				NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.MagigSealTrap].gameObject).GetComponent<MagicSealTrapStateInfo>();
			MagicSealTrapInfo.Init(_TargetData);
			break;
		case (int)eStructureType.STUN:
			StunTrapStateInfo StunTrapInfo =
				NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.StunTrap].gameObject).GetComponent<StunTrapStateInfo>();
			StunTrapInfo.Init(_TargetData);
			break;
		case (int)eStructureType.BURNING:
			FlameTrapStateInfo FlameTrapInfo =
				NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.FlameTrap].gameObject).GetComponent<FlameTrapStateInfo>();
			FlameTrapInfo.Init(_TargetData);
			break;
		// AntiMagicShieldStateInfo derives from MagicSealTrapStateInfo, yet it uses its own prefab
		// slot and its Init adds the charge count.
		case (int)eStructureType.ANTI_MAGIC_SHIELD:
			AntiMagicShieldStateInfo AntiMagicTrapInfo =
				NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.AntiMagicShield].gameObject).GetComponent<AntiMagicShieldStateInfo>();
			AntiMagicTrapInfo.Init(_TargetData);
			break;
		default:
			BuildingStateInfo info = NGUITools.AddChild(gameObject, infoPrefabs[(int)BuildingInfo.Basic].gameObject).GetComponent<BuildingStateInfo>();
			info.Init(_TargetData);
			break;
		}
		
		// Scales the window up from 0.9 to its set scale over 0.2 seconds with a back ease, once
		// the content is built.
		iTween.ScaleFrom(gameObject, iTween.Hash("scale",new Vector3(0.9f,0.9f,0.9f),"time",0.2f,"easetype","easeInOutBack"));
	}
	
	public override void Close ()
	{
		// Undoes the background mask that Open turned on.
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
	}
	
	public void ClickCloseBtn ()
	{
		// Closing goes through the UI manager rather than this window directly.
		LimitedSingleton<UIManager>.Instance.CloseWindow ();
	}
}
