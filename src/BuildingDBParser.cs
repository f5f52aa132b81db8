using UnityEngine;

/// <summary>
/// Applies the server reply to placing a building. An immediate build is finished on the spot;
/// otherwise the building is added in its under-construction state. Both paths take the cost from
/// the user's resources at the end.
/// </summary>
public class TPCreateBuilding : TerritoryPacket
{
	#region Data

	CStructure _structureData;

	long _resourceAmount;
	Constant.RESOURCE_TYPE _resourceType;

	bool	_immediately;
	#endregion

	/// <summary>
	/// nAmount is the cost as a positive number. WorkPacket negates it before passing it to
	/// SetBenefit.
	/// </summary>
	public TPCreateBuilding(CStructure pData, long nAmount, Constant.RESOURCE_TYPE type, bool immediately = false)
	{
		_structureData = pData;
		_resourceAmount = nAmount;
		_resourceType = type;
		_immediately = immediately;
	}

	#region TerritoryPacket 멤버

	public void WorkPacket()
	{


		if(_immediately)
		{
			// 즉시 건설일때 로컬 최신 구조물 리스트를 유지해준다.
			// 이유: 로컬 최신 구조물리스트가 없을 경우 즉시건설로 폭파하는 구조물 찾기에 실패함.

			Structure structure = new Structure();
			structure.ImportServerData(_structureData);

			// GetStruct below reads the fixed data back from this list by Srl, so the structure
			// has to be added before that lookup.
			ClassSingleton<StructureManger>.Instance.AddStructure(structure);    // 로컬 최신 구조물리스트에 추가

			// 즉시 건설일경우 바로 건물을 건설시킨다.
			ClassSingleton<BuildingManger>.Instance.ConstructBuilding(_structureData);

            BuildingObject buildObject= null;
			buildObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_structureData.Srl); // 서버에서 srl이 보내져오므로 srl을 통해 생성된 건물 찾기

			if(buildObject != null) // 건물이 있을 경우
			{
				// 바로 데이터를 갱신시키고 건설 성공 이펙트를 출력한다.
				buildObject._fixedData = ClassSingleton<StructureManger>.Instance.GetStruct(_structureData.Srl).FixedData;
				// _fixedData is replaced first so that UpgradeEnd runs on the server's new data.
				buildObject.UpgradeEnd();

                // 경험치
                ClassSingleton<LordManager>.Instance.Level = GSingleton<UserManager>.UniqueInstance.UserInfo.Level;
                ClassSingleton<LordManager>.Instance.Exp = GSingleton<UserManager>.UniqueInstance.UserInfo.Exp;

				// 자원 변경 갱신
				LimitedSingleton<BasicUI>.Instance.UpdateResource();
				ClassSingleton<BuildingManger>.Instance.UpdateRepositories();


				// Notice
				string name = buildObject._fixedData.Name;

                // Ids are grouped by hundreds with integer division, e.g. 3512 / 100 = 35, so any
                // Id from 3500 to 3599 gets the treasure notice instead of the building notice.
                if(buildObject._fixedData.Id / 100 == 35)
                {
                    // 보물상자 완성
                    LimitedSingleton<BasicUI>.Instance.AddNoticeForTreasure(name);
                }
                else
                {
                    // 건물 완성
				    LimitedSingleton<BasicUI>.Instance.AddNotice(name);
                }

                // Types 3 and 36 add a fence dummy and reopen the building window on the build
                // indicator, as long as the count of that type stays below the castle_level limit.
                if(buildObject._fixedData.TypeID == 3 || buildObject._fixedData.TypeID == 36)
                {
                    int targetType = buildObject._fixedData.TypeID;
                    System.Collections.Generic.List<Structure> lords = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(28);
                    // The level of the first type-28 structure selects the limit row, so at least
                    // one type-28 structure must exist here.
                    int lordCastleLevel = lords[0].Level;

                    int limit = 0;

                    CSVData castleInfo = ClassSingleton<CSVDataManager>.Instance.GetData("castle_level");
                    // Row 0 is skipped. The first row whose TYPE_ID and LORDCASTLE_LEVEL both
                    // match gives BUILD_LIMIT.
                    for(int i = 1; i < castleInfo.Count; ++i)
                    {
                        if( castleInfo.GetIntValue(i, "TYPE_ID") != targetType )
                            continue;

                        if( castleInfo.GetIntValue(i, "LORDCASTLE_LEVEL") != lordCastleLevel )
                            continue;

                        limit = castleInfo.GetIntValue(i, "BUILD_LIMIT");
                        break;
                    }

                    // If no row matches both TYPE_ID and the lord castle level, limit stays 0, so
                    // this test is always false and the window is not reopened. Either way the
                    // method goes on to ShowNewBuildingCount and the SetBenefit cost deduction at
                    // the end of the method.
                    if( ClassSingleton<BuildingManger>.Instance.GetTypeCount(targetType) < limit )
                    {
                        // GameObject.Find only finds an active object with exactly this name. Both
                        // GetComponent calls need BuildControl on it.
                        GameObject buildControler = GameObject.Find( "BuildController" );

                        // 더미 추가
                        buildControler.GetComponent<BuildControl>().SetNextFenceDummy( buildObject._fixedData.Srl );
                        BuildingParam buildController = new BuildingParam();
                        buildController.targetObject = buildControler.GetComponent<BuildControl>().GetIndicatorObject();
                        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.BUILDING_UI,buildController);
                    }
                }

            }

			// 건설지 카운트 갱신.
			LimitedSingleton<BasicUI>.Instance.ShowNewBuildingCount();
		}
		else
		{
			// 즉시 건설이 아닐경우들
			// 구조물을 추가하고 자원 갱신

            // 즉시건설이 아닌 경우.
			Structure structure = new Structure();
			structure.ImportServerData(_structureData);
			ClassSingleton<BuildingManger>.Instance.ConstructBuilding(_structureData);
			ClassSingleton<StructureManger>.Instance.AddStructure(structure);
			
			// 건설지 카운트 갱신.
			LimitedSingleton<BasicUI>.Instance.ShowNewBuildingCount();
			ClassSingleton<BuildingManger>.Instance.UpdateRepositories();
		}


		// 서버에서 보내준 자원을 갱신시킨다.
		GSingleton<UserManager>.UniqueInstance.UserInfo.SetBenefit(_resourceType, _resourceAmount*-1);
	}
	#endregion
}





/// <summary>
/// Only opens the level-up popup with the given level; no stats change here.
/// </summary>
public class TPLevelUp : TerritoryPacket
{
	int _level;

	public TPLevelUp(int level)
	{
		_level = level;
	}
	
	public void WorkPacket()
	{
		// 영지에서의 레벨업은 레벨업 팝업을 워커에게 알려준다.
		LevelupPopupWindowParam param = new LevelupPopupWindowParam();
		param.Level = _level;
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.LEVEL_UP, param);
	}
}




public class TPUpgradeBuilding : TerritoryPacket
{
	#region Data

	CStructure _structureData;

	long _resourceAmount;
	Constant.RESOURCE_TYPE _resourceType;

	bool	_immediately;

	#endregion

	/// <summary>
	/// nAmount is the cost as a positive number and is subtracted at the end of WorkPacket.
	/// </summary>
	public TPUpgradeBuilding(CStructure pData, long nAmount, Constant.RESOURCE_TYPE type, bool immediately = false)
	{
		_structureData = pData;
		_resourceAmount = nAmount;
		_resourceType = type;
		_immediately = immediately;
	}

	#region TerritoryPacket 멤버

	public void WorkPacket()
	{
		// The immediate path still calls UpgradeBuilding first and then ends the upgrade at once
		// through UpgradeEnd.
		if(_immediately)
		{
			// 해당 건물의 업그레이드 설정(건설중으로)
			ClassSingleton<BuildingManger>.Instance.UpgradeBuilding(_structureData);

			// 서버쪽에서 보내준 구조물정보를 로컬 최신 구조물 리스트(StructureManager) 에 갱신한다.
			Structure structure = new Structure();
			structure.ImportServerData(_structureData);
			// Removing before adding keeps one entry per Srl, so GetStruct below returns the
			// server copy.
			ClassSingleton<StructureManger>.Instance.RemoveStructure(_structureData.Srl); // 기존의 구조물을 리스트에서 삭제한다.
			ClassSingleton<StructureManger>.Instance.AddStructure(structure); // 서버에서 보내준 최신정보로 갱신함.

            BuildingObject buildObject = null;
			buildObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_structureData.Srl); // 서버에서 srl이 보내져오므로 srl을 통해 건설이 완료된 건물 찾기

			if(buildObject != null) // 건물이 있을 경우
			{
				// 바로 데이터를 갱신시키고 업그레이드 성공 이펙트를 출력한다.
				buildObject._fixedData = ClassSingleton<StructureManger>.Instance.GetStruct(_structureData.Srl).FixedData;
				buildObject.UpgradeEnd();

                // 경험치
                ClassSingleton<LordManager>.Instance.Level = GSingleton<UserManager>.UniqueInstance.UserInfo.Level;
                ClassSingleton<LordManager>.Instance.Exp = GSingleton<UserManager>.UniqueInstance.UserInfo.Exp;

				// 자원 변경 갱신
				LimitedSingleton<BasicUI>.Instance.UpdateResource();
				ClassSingleton<BuildingManger>.Instance.UpdateRepositories();

				// Notice
				string name = buildObject._fixedData.Name;
				LimitedSingleton<BasicUI>.Instance.AddNotice(name);
			}






		}
		else
		{
			// 해당 건물의 업그레이드 설정(건설중으로)
			ClassSingleton<BuildingManger>.Instance.UpgradeBuilding(_structureData);

			// 서버쪽에서 보내준 구조물정보를 로컬 최신 구조물 리스트(StructureManager) 에 갱신한다.
			Structure structure = new Structure();
			structure.ImportServerData(_structureData);
			ClassSingleton<StructureManger>.Instance.RemoveStructure(_structureData.Srl); // 기존의 구조물을 리스트에서 삭제한다.
			ClassSingleton<StructureManger>.Instance.AddStructure(structure); // 서버에서 보내준 최신정보로 갱신함.

			// 카운트 아이콘을 갱신해준다.
			LimitedSingleton<BasicUI>.Instance.RemoveIcon(_structureData.Srl);
			
			// 건설지 카운트 갱신.
			ClassSingleton<BuildingManger>.Instance.UpdateRepositories();
		}


		// 서버에서 보내준 자원 정보를 갱신시킨다.
		GSingleton<UserManager>.UniqueInstance.UserInfo.SetBenefit(_resourceType, -_resourceAmount);
	}
	#endregion
}




/// <summary>
/// Rebuilds one structure by Srl from UserManager's structure data, not from this packet. That data
/// must already hold the updated entry for _srl.
/// </summary>
public class TPUpdateStructureTimeResult : TerritoryPacket
{
	long _srl;
	bool _showNotice;

	public TPUpdateStructureTimeResult(long srl, bool showNotice)
	{
		_srl = srl;
		_showNotice = showNotice;
	}

	public void WorkPacket()
	{
		// 서버쪽에서 보내준 구조물정보를 로컬 최신 구조물 리스트(StructureManager) 에 갱신한다.
		ClassSingleton<StructureManger>.Instance.RemoveStructure(_srl); // 기존의 구조물을 리스트에서 삭제한다.
		Structure structure = new Structure();
		structure.ImportServerData(GSingleton<UserManager>.UniqueInstance.StructureManager.GetStructure(_srl));
		ClassSingleton<StructureManger>.Instance.AddStructure(structure); // 서버에서 보내준 최신정보로 갱신함.

        BuildingObject buildObject = null;
        buildObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_srl); // 서버에서 srl이 보내져오므로 srl을 통해 건설이 완료된 건물 찾기

        
        if (buildObject != null) // 건물이 있을 경우
        {
            // 바로 데이터를 갱신시키고 업그레이드 성공 이펙트를 출력한다.
            buildObject._fixedData = ClassSingleton<StructureManger>.Instance.GetStruct(_srl).FixedData;
            buildObject.UpgradeEnd();

            // 경험치
            ClassSingleton<LordManager>.Instance.Level = GSingleton<UserManager>.UniqueInstance.UserInfo.Level;
            ClassSingleton<LordManager>.Instance.Exp = GSingleton<UserManager>.UniqueInstance.UserInfo.Exp;

            // 자원 변경 갱신
            LimitedSingleton<BasicUI>.Instance.UpdateResource();
            ClassSingleton<BuildingManger>.Instance.UpdateRepositories();

            // Notice
            string name = buildObject._fixedData.Name;

            CSVData structure_data = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
            CSVData structure_type_data = ClassSingleton<CSVDataManager>.Instance.GetData("structure_type");

            // 구조물 ID을 이용해 해당 건물 타입 아이디를 알아낸 후,
            // 그 건물 타입 아이디를 이용해 해당 카테고리를 알아낸다.
            int TypeID = structure_data.GetIntValue(buildObject._fixedData.Id, "TYPE_ID");
            int Category = structure_type_data.GetIntValue(TypeID, "CATEGORY");

            // Type 35 never gets a notice here. Other types get one only when _showNotice is set.
            if ((TypeID != 35) && (_showNotice == true))
            {
                LimitedSingleton<BasicUI>.Instance.AddNotice(name);
            }

			// 건설지 카운트 갱신.
			LimitedSingleton<BasicUI>.Instance.ShowNewBuildingCount();

            // 함정 건물일 경우 트랩을 넣는다.
            BuildControl buildController = Object.FindObjectOfType<BuildControl>();
            if (buildController != null)
            {
                buildController.SetTrap(buildObject.gameObject,buildObject._fixedData.Id, _srl);
            }
        }
	}
}



public class TPBoostbuilding : TerritoryPacket
{
	#region Data

	//사용되는 데이터가 없으므로 아무런 내용도 없음이 정상.

	#endregion

	public TPBoostbuilding()
	{
		
	}

	#region TerritoryPacket 멤버

	public void WorkPacket()
	{
		// 이 패킷을 굳이 받을 필요가 없다.
		// 어차피 TPUpdateStructureTimeResult 메시지를 받으므로.
		// 그냥 서버로 보냈다는 처리로 적합
		// 형식상 맞춰기위한이 기능을 한다.
	}
	#endregion
}





/// <summary>
/// Unlike create and upgrade, the amount here is added back rather than subtracted. A building
/// object must exist for _srl, because both lines below use it without a null check.
/// </summary>
public class TPBuildingCancel : TerritoryPacket
{
	#region Data

	CStructure _structureData;

	long _srl;
	long _resourceAmount;
	Constant.RESOURCE_TYPE _resourceType;

    #endregion

	public TPBuildingCancel(CStructure pData, long srl, long nAmount, Constant.RESOURCE_TYPE type)
	{
		_structureData = pData;
		_srl = srl;
		_resourceAmount = nAmount;
		_resourceType = type;
	}

	#region TerritoryPacket 멤버

	public void WorkPacket()
	{
		// 서버쪽에서 보내준 구조물정보를 로컬 최신 구조물 리스트(StructureManager) 에 갱신한다.
		Structure structure = new Structure();
		structure.ImportServerData(_structureData);

		ClassSingleton<StructureManger>.Instance.RemoveStructure(_structureData.Srl); // 기존의 구조물을 리스트에서 삭제한다.
		ClassSingleton<StructureManger>.Instance.AddStructure(structure); // 서버에서 보내준 최신정보로 갱신함.

		// 해당 건물에 데이터 반영 및 건설 취소.
		ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_srl)._fixedData = structure.FixedData;
		ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_srl).CancelUpgrade();



		// 자원 갱신
		GSingleton<UserManager>.UniqueInstance.UserInfo.SetBenefit(_resourceType, _resourceAmount);

		// 건설지 카운트 갱신.
		ClassSingleton<BuildingManger>.Instance.UpdateRepositories();
	}
	#endregion
}





/// <summary>
/// Demolishes a building. A positive amount is shown as floating text at the building and added to
/// resources.
/// </summary>
public class TPRemoveBuilding : TerritoryPacket
{
	#region Data

	public delegate void OnAnimEndAction();

	/// <summary>
	/// This is read when WorkPacket runs and is passed to RemoveBuilding, so assign it before then.
	/// </summary>
	public TPRemoveBuilding.OnAnimEndAction DoOnAnimEndAction = null;

	long _srl;
	long _resourceAmount;
	Constant.RESOURCE_TYPE _resourceType;

	#endregion

	public TPRemoveBuilding(long srl, long nAmount, Constant.RESOURCE_TYPE type)
	{
		_srl = srl;
		_resourceAmount = nAmount;
		_resourceType = type;
	}

	#region TerritoryPacket 멤버

	public void WorkPacket()
	{
		// 자원획득 텍스트 띄우기. (자원 획득의 경우에만 뜨는 텍스트.)

		if(_resourceAmount > 0)
		{
			UnityEngine.Color32 outlineColor;
			UnityEngine.Color32 innerColor;

			// Food, gold and mana stone each have their own colours. Any other type draws black
			// text.
			if (_resourceType == Constant.RESOURCE_TYPE.RT_FOOD)
			{
				outlineColor = new Color32((byte)255, (byte)169, (byte)33, (byte)255);  //#FFA921
				innerColor = new Color32((byte)252, (byte)99, (byte)15, (byte)255);     //#FC630F
			}
			else if (_resourceType == Constant.RESOURCE_TYPE.RT_GOLD)
			{
				outlineColor = new Color32((byte)253, (byte)227, (byte)76, (byte)255);  //#FDE34C
				innerColor = new Color32((byte)244, (byte)158, (byte)24, (byte)255);    //#F49E18
			}
			else if (_resourceType == Constant.RESOURCE_TYPE.RT_MANASTONE)
			{
				outlineColor = new Color32((60), (250), (225), 255);   //#3CFAE1
				innerColor = new Color32((byte)21, (byte)170, (byte)255, (byte)255);   //#15AAFF 
			}
			else
			{
				outlineColor = new Color32((0), (0), (0), 255);   
				innerColor = new Color32((0), (0), (0), 255);   
			}


			// The text is drawn before RemoveBuilding because it needs the building's position. If
			// the object is missing, no text is shown but resources are still added.
			if(ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_srl) != null)
			{
				// "N0" formats with group separators and no decimals in the current culture, e.g.
				// 12345 becomes 12,345.
				LimitedSingleton<BasicUI>.Instance.DrawText(ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_srl).gameObject.transform.position, _resourceAmount.ToString("N0"), outlineColor, innerColor);
			}
		}


		// 건물 삭제
		ClassSingleton<BuildingManger>.Instance.RemoveBuilding(_srl, DoOnAnimEndAction);

		


		// 자원 갱신
		GSingleton<UserManager>.UniqueInstance.UserInfo.SetBenefit(_resourceType, _resourceAmount);
	}
	#endregion
}





/// <summary>
/// Adds the gathered amount, resets the harvest timer on the producing building and shows the
/// amount as floating text.
/// </summary>
public class TPGatherResource : TerritoryPacket
{
	#region Data

	long _srl;
	long _resourceAmount;
	Constant.RESOURCE_TYPE _resourceType;
	bool _bCredited;

	#endregion

	/// <summary>
	/// bCredited: the amount is already in the balance (a harvest sets the server's balance as its
	/// reply comes); only the text and the building are updated.
	/// </summary>
	public TPGatherResource(long srl, long nAmount, Constant.RESOURCE_TYPE type, bool bCredited = false)
	{
		_srl = srl;
		_resourceAmount = nAmount;
		_resourceType = type;
		_bCredited = bCredited;
	}

	#region TerritoryPacket 멤버

	public void WorkPacket()
	{
		// 자원 갱신
		if (!_bCredited)
			GSingleton<UserManager>.UniqueInstance.UserInfo.SetBenefit(_resourceType, _resourceAmount);

		// 상점이나 이런데에 처리가 필요한 정보가 될 경우 사용한다.

		// 건설지 카운트 갱신.
		ClassSingleton<BuildingManger>.Instance.UpdateRepositories();

        BuildingObject buildObject = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_srl);



				// 자원획득 텍스트 띄우기. (자원 획득의 경우에만 뜨는 텍스트.)
        Color32 outlineColor;
        Color32 innerColor;

        if (_resourceType == Constant.RESOURCE_TYPE.RT_FOOD)
        {
            outlineColor = new Color32((byte)255, (byte)169, (byte)33, (byte)255);  //#FFA921
            innerColor = new Color32((byte)252, (byte)99, (byte)15, (byte)255);     //#FC630F


            // For food, the building for _srl must carry a Farm; likewise GoldMine for gold and
            // ManaTree for mana stone. Otherwise GetComponent returns null.
            if (buildObject != null)
                buildObject.GetComponent<Farm>().CheckHarvestTime();

        }
        else if (_resourceType == Constant.RESOURCE_TYPE.RT_GOLD)
        {
            outlineColor = new Color32((byte)253, (byte)227, (byte)76, (byte)255);  //#FDE34C
            innerColor = new Color32((byte)244, (byte)158, (byte)24, (byte)255);    //#F49E18

            if (buildObject != null)
                buildObject.GetComponent<GoldMine>().CheckHarvestTime();

        }
        else if (_resourceType == Constant.RESOURCE_TYPE.RT_MANASTONE)
        {
            outlineColor = new Color32((60), (250), (225), 255);   //#3CFAE1
            innerColor = new Color32((byte)21, (byte)170, (byte)255, (byte)255);   //#15AAFF 


            if (buildObject != null)
                buildObject.GetComponent<ManaTree>().CheckHarvestTime();

        }
        else
        {
            outlineColor = new Color32((0), (0), (0), 255);
            innerColor = new Color32((0), (0), (0), 255);
        }


		if(ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_srl) != null)
		{
			LimitedSingleton<BasicUI>.Instance.DrawText(ClassSingleton<BuildingManger>.Instance.FindBuildingObject(_srl).gameObject.transform.position, _resourceAmount.ToString("N0"), outlineColor, innerColor);
		}
	}
	#endregion
}




/// <summary>
/// Copies the four resources from UserInfo into LordManager, so UserInfo must already hold the
/// post-purchase values.
/// </summary>
public class TPUseShop : TerritoryPacket
{
	#region Data

	#endregion

	public TPUseShop()
	{
		
	}

	#region TerritoryPacket 멤버

	public void WorkPacket()
	{
		// 자원 갱신
		UserInfo userinfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

		ClassSingleton<LordManager>.Instance.Food = userinfo.Food;
		ClassSingleton<LordManager>.Instance.Gold = userinfo.Gold;
		ClassSingleton<LordManager>.Instance.ManaStone = userinfo.ManaStone;
		ClassSingleton<LordManager>.Instance.Gem = userinfo.Gem; 

		ClassSingleton<LordManager>.Instance.ReflashResourceUI();

		// 상점이나 이런데에 처리가 필요한 정보가 될 경우 사용한다.

		// 건설지 카운트 갱신.
		ClassSingleton<BuildingManger>.Instance.UpdateRepositories();

		// 건설 메뉴가 현재 떠있을 경우 시설물 처리를 한다.

		if(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null
			&& LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.BUILDING_CATEGORY )
		{
			// 건설 카테고리 UI가 떠있다.
			BuildingWindow window = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as BuildingWindow;
			window.SetDisableSprite(false);
		}

		if(userinfo.ShieldTime > 0)
		{
			// Remaining shield seconds are dtShieldTime minus now plus nTimeSpan. For example, a
			// shield ending 600 s from now with nTimeSpan 5 gives 605.
			LimitedSingleton<BasicUI>.Instance.SetShiledTime((float)(userinfo.dtShieldTime - System.DateTime.Now).TotalSeconds + GSingleton<UserManager>.UniqueInstance.nTimeSpan);
		}
	}
	#endregion
}




public class TPRuneUpdate : TerritoryPacket
{
	#region Data
	//필요한 데이터가 없지만 외부에서 이것을 보내주면 동작시킬 수 있도록한다.
	#endregion

	public TPRuneUpdate()
	{
		
	}

	#region TerritoryPacket 멤버

	public void WorkPacket()
	{


		// Only type-8 structures that are not upgrading and have a building object get SetRune.
		System.Collections.Generic.List<Structure> magicTowerList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(8);

		if(magicTowerList.Count == 0)
			return;

		for(int i = 0; i < magicTowerList.Count; ++i)
		{
			// 건설 중일때는 루팅을 무시한다.
			if(magicTowerList[i].IsUpgrading)
				continue;
			
			BuildingObject magicBuilding = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(magicTowerList[i].FixedData.Srl);
			
			// 실제로 건물이 만들어져 있는지 검사.
			if(null != magicBuilding)
			{
				// 마법탑에게 룬을 업데이트 할 수 있도록 한다.
				magicBuilding.GetComponent<MagicTower>().SetRune();
			}
			
			
		}
	}
	#endregion
}




public class TPUpdateAchievementCount : TerritoryPacket
{
	#region Data
	//필요한 데이터가 없지만 외부에서 이것을 보내주면 동작시킬 수 있도록한다.
	#endregion

	public TPUpdateAchievementCount()
	{
		
	}

	#region TerritoryPacket 멤버


	public void WorkPacket()
	{
		// The achievement window is refreshed only when it is the current window. The button is
		// always updated.
		if( LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() != null 
			&& LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow().ID == UIWindow.ACHIEVEMENT)
		{
			(LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow() as AchievementWindow).Reflash();
		}

		LimitedSingleton<BasicUI>.Instance.UpdateAchieveButton();
	}


	#endregion
}





public class TPCompleteDailyQuest : TerritoryPacket
{
	#region Data
	//필요한 데이터가 없지만 외부에서 이것을 보내주면 동작시킬 수 있도록한다.
	#endregion

	public TPCompleteDailyQuest()
	{
		
	}

	#region TerritoryPacket 멤버


	public void WorkPacket()
	{
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.DAILY_QUEST, null);
	}


	#endregion
}





public class TPUpdateCraft : TerritoryPacket
{
	#region Data
	//필요한 데이터가 없지만 외부에서 이것을 보내주면 동작시킬 수 있도록한다.
	#endregion

	public TPUpdateCraft()
	{
		
	}

	#region TerritoryPacket 멤버


	public void WorkPacket()
	{
		ClassSingleton<BuildingManger>.Instance.UpdateCraft();
	}


	#endregion
}
