/*
 * Shows static info for a building ID as it would be at level 1. Open reads the structure and
 * structure_type tables for the icon, name, description and resist info. It then builds a
 * temporary GameObject carrying a BuildingObject with constructed fixed data at level 1. That
 * object goes to a state-info child created from infoPrefabs, which is picked by type ID. Close
 * destroys the temporary object, and both the close button and the back button go through
 * ClickCloseBtn.
 */
using UnityEngine;

public class BuildingInfoPopUpWindow : PopupUIWindowBase{

	/// <summary>
	/// Values are used as indexes into infoPrefabs, so the serialized array order must match this
	/// enum order.
	/// </summary>
	private enum BuildingInfo
	{
		Basic = 0,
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
		AntiMagicShield
	}

	[SerializeField]
	private UITexture _buildingTex;
	[SerializeField]
	private UILabel _buildingName;	
	[SerializeField]
	private UILabel _level;
	[SerializeField]
	private UILabel _explainText;
	[SerializeField]
	private ResistInfo _resistInfo;
	
	[SerializeField]
	private BuildingStateInfo[] infoPrefabs;
	
	/// <summary>
	/// Holds the temporary BuildingObject host created in Open so that Close can destroy it.
	/// </summary>
	private GameObject _previewObj;
	
	public override void Open(UIParam param)
	{
		int buildingId = (param as BuildingInfoPopupParam).BuildingID;
		
		// An ID of 0 returns before anything is loaded, which leaves the window unfilled and
		// registers no back-button handler.
		if(buildingId == 0)
			return;
		
		CSVData structureCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
		CSVData structureTypeCSVData = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");
		
		_buildingTex.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>( "ArtAsset/UI/StructureIcon", structureCSVData.GetStringValue(buildingId,"MODELING_PREFAB"));
		int typeid = structureCSVData.GetIntValue(buildingId,"TYPE_ID");
		// The type row, not the structure row, supplies the name and profile text IDs.
		_buildingName.stringId = structureTypeCSVData.GetIntValue(typeid ,"TYPE_NAME_ID");
		_level.text = "Lv. 1";
		_explainText.stringId = structureTypeCSVData.GetIntValue(typeid ,"PROFILE_ID");
		_resistInfo.Init(typeid);
		GameObject obj = new GameObject();
		_previewObj = obj;
		obj.AddComponent<BuildingObject>();
		BuildingObject bobj = obj.GetComponent<BuildingObject>();
		// Only the name string ID, building ID and type ID carry real values; the other fields are
		// zero, empty or false.
		StructureFixedData fixedData = new StructureFixedData(0,"",_buildingName.stringId,"",buildingId,typeid,0,0,0,0,0,false);
		bobj._fixedData =fixedData;
		bobj._Level = (int)1;
		GameObject child = null;
		// Several type IDs share one prefab, and any type not listed falls through to the Basic
		// entry. Each branch fetches the component class that matches its prefab, so every prefab
		// in infoPrefabs must keep that component on its root.
		switch(typeid)
		{
		case 14:
		case 15:
		case 16:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.Repository].gameObject);
			child.GetComponent<RepositoryStateInfo>().Init(bobj);
			break;
		case 11:
		case 12:
		case 13:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.Production].gameObject);
			child.GetComponent<ProductionBuildingState>().Init(bobj);
			break;
		case 24:
		case 25:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.Village].gameObject);
			child.GetComponent<VillageStateInfo>().Init(bobj);
			break;
		case 4:
		case 5:
		case 6:
		case 7:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.Defence].gameObject);
			child.GetComponent<DefenceBuildingStateInfo>().Init(bobj);
			break;
		case 19:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.TrainingCenter].gameObject);
			child.GetComponent<TrainingCenterStateInfo>().Init(bobj);
			break;
		case 26:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.Commander].gameObject);
			child.GetComponent<CommanderStateInfo>().Init(bobj);
			break;
		case 8:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.MagicTower].gameObject);
			child.GetComponent<MagicTowerStateInfo>().Init(bobj);
			break;
		case 29:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.ThornTrap].gameObject);
			child.GetComponent<ThornTrapStateInfo>().Init(bobj);
			break;
		case 68:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.BombTrap].gameObject);
			child.GetComponent<BombTrapStateInfo>().Init(bobj);
			break;
		case 31:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.MagigSealTrap].gameObject);
			child.GetComponent<MagicSealTrapStateInfo>().Init(bobj);
			break;
		case 69:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.StunTrap].gameObject);
			child.GetComponent<StunTrapStateInfo>().Init(bobj);
			break;
		case 30:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.FlameTrap].gameObject);
			child.GetComponent<FlameTrapStateInfo>().Init(bobj);
			break;
		case 70:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.AntiMagicShield].gameObject);
			child.GetComponent<AntiMagicShieldStateInfo>().Init(bobj);
			break;
		default:
			child = NGUITools.AddChild(gameObject,infoPrefabs[(int)BuildingInfo.Basic].gameObject);
			child.GetComponent<BuildingStateInfo>().Init(bobj);
			break;
		}
		// Moves the new child forward in NGUI depth so it draws over the window's other widgets.
		NGUITools.BringForward(child);
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0.9f, 0.9f, 0.9f), "time", 0.2f, "easetype", "easeInOutBack"));
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(this.ClickCloseBtn, gameObject.name);
	}

	public override void Close()
	{
		// Clearing the reference after Destroy turns a second Close into a no-op.
		if(_previewObj != null)
		{
			Destroy(_previewObj);
			_previewObj = null;
		}
	}

	public void ClickCloseBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(this.ClickCloseBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}
}
