using UnityEngine;
using System.Collections.Generic;

using LitJson;
using System;

using NetworkModule;

public partial class PacketHandler : GSingleton<PacketHandler>
{
	public void Init()
	{

	}
	
	public void EncodeForReplay( InPacket iPacket, int nPos, InPacket iPacketForReplay )
	{
		if( iPacketForReplay != null )
		{
			int end = iPacket.Position;
			byte[] buffer = new byte[ end - nPos ];
			iPacket.GetBytes( nPos, end, buffer );
			iPacketForReplay.AddBytes( buffer );
		}
	}
	
	public void OnLogin( InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false )
    {
		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance._bConnecteOnce = true;

		if( objectWaitRoomAcceptPopup != null )
        {
			MessagePopupWindow window = objectWaitRoomAcceptPopup.GetComponent<MessagePopupWindow>();
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow( window );

            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = "접속이 완료되었습니다.";
            param.bIsOKHide = true;
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow( PopupUIWindow.MESSAGE, param );


		}

		// 서버에 로그인을 요청한 부분 매칭
		PacketProtocol.ERRORCODE retTemp = (PacketProtocol.ERRORCODE) iPacket.Decode1();
		// 로그인 처리 결과값 확인
		if( retTemp == PacketProtocol.ERRORCODE.RC_Success)
		{
			// 클라이언트 상의 UserKey
			string OAuthKey = iPacket.DecodeStr();
			// 서버를 통한 OAuthKey를 사용하여 유저 고유 값 Uid를 받아오자
			uint CSN = (uint)iPacket.Decode4();

			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.CSN = CSN;
		}
		else if( retTemp == PacketProtocol.ERRORCODE.RC_UserNotExist )
		{
			// 클라이언트 상의 UserKey
			string OAuthKey = iPacket.DecodeStr();
			// 서버를 통한 OAuthKey를 사용하여 유저 고유 값 Uid를 받아오자
			uint CSN = (uint)iPacket.Decode4();

			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.CSN = CSN;

			if (LimitedSingleton<UIManager>.Instance != null)
				LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();
			

			// 유저가 없다는 Result 를 받으면...
			UnityEngine.SceneManagement.SceneManager.LoadScene("2_CreateCharacter");
		}
		else	// 로그인에 실패한 경우
		{
			if (LimitedSingleton<UIManager>.Instance != null)
				LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

			MessagePopupWindowParam param = new MessagePopupWindowParam();

			if (retTemp == PacketProtocol.ERRORCODE.RC_ClientVersionisNotSame)
			{
				param.Text = "클라이언트가 최신버전이 아닙니다.\n 업데이트를 해주세요.";
			}
			else if (retTemp == PacketProtocol.ERRORCODE.RC_PVPTargetedWaiting)
			{
				param.Text = "누군가 영주님의 영지에 쳐들어왔어요!\n 전투가 끝날 때까지 로그인할 수 없습니다.";
			}
			else if (retTemp == PacketProtocol.ERRORCODE.RC_AccountIsDropOut)
			{
				param.Text = "이미 탈퇴한 계정입니다.\n 다시 가입하려면 하루를 기다리셔야 합니다.";
			}
			else
				param.Text = GSingleton<StringTable>.UniqueInstance.GetString(1004);

			param.delAction = () =>
			{
				MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.ChangeStartScene();
			};

			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
		}

	}

	public void OnPostLogin(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		PacketProtocol.ERRORCODE eResult = (PacketProtocol.ERRORCODE)iPacket.Decode1();

		if (eResult == PacketProtocol.ERRORCODE.RC_Success)
		{
		}
		else
		{
			// 접속 끊어
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.Disconnect();
		}
	}
	
	// 다른 서버로 접속지 요청
	public void OnMigrateOut(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		PacketProtocol.ERRORCODE retTemp = (PacketProtocol.ERRORCODE)iPacket.Decode1();

		if (retTemp == PacketProtocol.ERRORCODE.RC_Success)
		{
			string sIP = iPacket.DecodeStr();
			int nPort = iPacket.Decode2();
			uint CSN = (uint)iPacket.Decode4();
			uint IPKEY = (uint)iPacket.Decode4();

			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.CSN = CSN;
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SESSIONKEY = IPKEY;

			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SetAddressInfo(sIP, nPort);

			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.MoveServer();
		}
		else // 실패
		{

		}
	}

	public void OnNewCharacter(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		PacketProtocol.ERRORCODE result = (PacketProtocol.ERRORCODE)iPacket.Decode1();

		if (result == PacketProtocol.ERRORCODE.RC_Success)
		{
		}
		else
		{
			if (LimitedSingleton<UIManager>.Instance != null)
				LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();


			if (result == PacketProtocol.ERRORCODE.RC_CreateCharacterAlreadyExist)
			{
				MessagePopupWindowParam param = new MessagePopupWindowParam();
				param.Text = "이미 존재하는 이름입니다.\n 다른 이름으로 시도해주세요.";
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
			}

			else if (result == PacketProtocol.ERRORCODE.RC_TooMinCreateCharacterName)
			{
				MessagePopupWindowParam param = new MessagePopupWindowParam();
				param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.SHOW_STRING_SIZE_MESSAGE);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
			}

		}
	}

	public void OnDBUser(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		GSingleton<UserManager>.UniqueInstance.InitFromDBUser(iPacket);
		int nVIPLevel = (int) iPacket.Decode4();
		GSingleton<UserManager>.UniqueInstance.UserInfo.nVIPLevel = nVIPLevel;

		// 초기 데이터 셋팅
		ClassSingleton<GameSettingManager>.Instance.InitManager();

		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

#if UNITY_ANDROID || UNITY_IOS

		// 네트워크 체커 생성
		MonoSingleton<NetworkChecker>.UniqueInstance.Create();

#endif

		// 로딩 끝남
		ClassSingleton<SceneLoader>.Instance.StartPingCheck = true;

		// 로드하려는 씬에 따라서 UI와 Object는 해당 씬에서 초기화된다는 점을 잊지 말 것.
		if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade != 0)
		{
			ClassSingleton<SceneLoader>.Instance.IsFirstLoading = true;
			ClassSingleton<SceneLoader>.Instance.DoTerritoryBGMWhenOpen = true;
			ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
		}
		else
		{
			ClassSingleton<SceneLoader>.Instance.LoadScene("Opening");
		}

		if (GSingleton<UserManager>.UniqueInstance.UseFacebook == true)
		{
			GSingleton<UserManager>.UniqueInstance.FriendManager.SendFBAppFriend();
		}
	}

	public void OnCreateStructureResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();
		if (Result == Constant.ErrorCode.None)
		{
			CStructure ConstrucedData = new CStructure();
			ConstrucedData.DecodeFrom(iPacket);

			CStructureManager StructureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

			// 짓고자 하는 건물을 ID로 찾자.
			CStructure CurrentStructure = StructureManager.GetStructure(ConstrucedData.TargetStructureSrl);
			if (CurrentStructure != null)
			{
				// 서버의 /in/jsn/  Srl 값으로 변경
				CurrentStructure.TargetStructureSrl = ConstrucedData.Srl;
			}

			Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			long cost = (long)iPacket.Decode8();
			byte levelup = iPacket.Decode1();
			short level = (short)iPacket.Decode2();
			long exp = (long)iPacket.Decode8();
			byte charge_count = iPacket.Decode1();
			ConstrucedData.ChargeCount = charge_count;

			StructureManager.dictStructure.Add(ConstrucedData.Srl, ConstrucedData);

			UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

			if( levelup == 1 )
			{
				CharInfo.Level = level;
				CharInfo.Exp = exp;
			}

			long Res = CharInfo.GetResource(type);
			long ResBill = Res - cost;

			TPCreateBuilding Packet = null;

			if( levelup == 1 )
			{
				Packet = new TPCreateBuilding(ConstrucedData, ResBill, type, true);
			}
			else
			{
				Packet = new TPCreateBuilding(ConstrucedData, ResBill, type, false);
			}		

			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(Packet);
		}
		else
		{
			LimitedSingleton<BasicUI>.Instance.AddErrorMessage(Result);
		}
	}

	public void OnUpdateStructureTimeResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
    {
        short Level = (short)iPacket.Decode2();
        long Exp = (long)iPacket.Decode8();

        UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
        short prevLevel = CharInfo.Level;

        if (Level != prevLevel)
        {
            CharInfo.Level = Level;

            // 레벨업 메시지 전송
            TPLevelUp Packet = new TPLevelUp(CharInfo.Level);
            ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(Packet);
        }

        CharInfo.Exp = Exp;

        int Num = (int)iPacket.Decode4();
        CStructureManager StructureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

        for (int i = 0; i < Num; i++)
        {
            CSimpleStructure SimpleStructureData = new CSimpleStructure();
            SimpleStructureData.DecodeFrom(iPacket);

            StructureManager.UpdateDataBySimple(SimpleStructureData);

            // TerritoryPacketManager에서는 정확히 어떤 건물이 업데이트 되었는지 몰라도되며 단지 업데이트를 했다는 정보만 받아오자.
            bool Upgrade = true;

            TPUpdateStructureTimeResult packet = new TPUpdateStructureTimeResult(SimpleStructureData.Srl, Upgrade);
            ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(packet);
        }
    }

	public void OnUpgradeStructureResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();
		if (Result == Constant.ErrorCode.None)
		{
			CStructure CollectedData = new CStructure();
			CollectedData.DecodeFrom(iPacket);
		
			CStructureManager StructureManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

			CStructure Source = new CStructure();
			if( StructureManager.dictStructure.TryGetValue(CollectedData.Srl, out Source) == false)
			{
				return;
			}

			Source.Upgrade(CollectedData);

			// 서버의 /in/jsn/  Srl 값으로 변경
			CStructure CurrentStructure = StructureManager.GetStructure(CollectedData.TargetStructureSrl);
			if (CurrentStructure != null)
			{
				CurrentStructure.TargetStructureSrl = CollectedData.Srl;
			}

			Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			long cost = (long)iPacket.Decode8();
			byte levelup = iPacket.Decode1();
			short level = (short)iPacket.Decode2();
			long exp = (long)iPacket.Decode8();
			byte charge_count = iPacket.Decode1();

			UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

			if (levelup == 1)
			{
				CharInfo.Level = level;
				CharInfo.Exp = exp;
			}

			long Res = CharInfo.GetResource(type);

			long ResBill = Res - cost;

			TPUpgradeBuilding Packet = null;
			if (levelup == 1)
			{
				Packet = new TPUpgradeBuilding(CollectedData, ResBill, type, true);
			}
			else
			{
				Packet = new TPUpgradeBuilding(CollectedData, ResBill, type, false);
			}

			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(Packet);

		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}

	public void OnTrapRechargeResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();

		if (Result == Constant.ErrorCode.None)
		{
			UnityEngine.Debug.Log("Reloaded Trap");

			long ownerSrl = (long)iPacket.Decode8();
			Constant.RESOURCE_TYPE paytype = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			long cost = (long)iPacket.Decode8();
			
			CStructureManager StructurManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
			CStructure CurerntStructure;
			if (StructurManager.dictStructure.TryGetValue(ownerSrl, out CurerntStructure) == false)
			{
				return;
			}

			CurerntStructure.ChargeCount++;
			// 구조물 찾기.
			BuildingObject building = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(ownerSrl);

			// 함정장전 이펙트
			if (building != null)
			{
				GameObject TrapRechargeEffect = GameObject.Instantiate(MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/Effect/Battle", "TrapRecharge"), building.transform.position, Quaternion.identity) as GameObject;
			}

			UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
			long tempResource = CharInfo.GetResource(paytype);
			long remainResource = tempResource - cost;
			CharInfo.SetBenefit(paytype, remainResource * -1);

			// 필요 정보를 모아서 패킷으로 보내자.
			TPUpdateStructureTimeResult Packet = new TPUpdateStructureTimeResult(ownerSrl, false);
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(Packet);
		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}

	public void OnMoveStructureResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();
		
		if (Result == Constant.ErrorCode.None)
		{
			long ownerSrl = (long)iPacket.Decode8();
			short posX = (short)iPacket.Decode2();
			short posY = (short)iPacket.Decode2();

			CStructureManager StructurManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

			CStructure CurerntStructure = new CStructure();

			if (StructurManager.dictStructure.TryGetValue(ownerSrl, out CurerntStructure) == false)
			{
				return;
			}

			CurerntStructure.GridPosition.nX = posX;
			CurerntStructure.GridPosition.nY = posY;

			// 구조물 TransForm 처리 요청
			ClassSingleton<StructureManger>.Instance.GetStruct(CurerntStructure.Srl)._gridPos.x = posX;
			ClassSingleton<StructureManger>.Instance.GetStruct(CurerntStructure.Srl)._gridPos.y = posY;
			TrainingObject[] trainingobject = GameObject.FindObjectsOfType(typeof(TrainingObject)) as TrainingObject[];
			if (trainingobject != null && trainingobject.Length > 0)
			{
				for (int i = 0; i < trainingobject.Length; i++)
				{
					if (trainingobject[i].State != WorkerState.RUN) // 리스트만 바꾸게 아니라 대기장에 영웅호출만
						continue;

					trainingobject[i].SendSquad();
				}
			}
		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}

	public void OnCancelStructureResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();
		if (Result == Constant.ErrorCode.None)
		{
			Int64 BuildId = (Int64)iPacket.Decode8();
			byte NewConstruct = iPacket.Decode1();
			Constant.RESOURCE_TYPE Type = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			Int64 BuildCost = (Int64)iPacket.Decode8();
			Int64 UpgradeOriginSrl = (Int64)iPacket.Decode8();

			CStructureManager StructurManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

			//업그레이드 전 구조물을 찾아볼까
			CStructure ToRestoreStructure = new CStructure();
			CStructure SourceStructure = new CStructure();


			if (StructurManager.dictStructure.TryGetValue(BuildId, out ToRestoreStructure) == false)
			{
				return;
			}

			if (StructurManager.dictStructure.TryGetValue(UpgradeOriginSrl, out SourceStructure) == false)
			{
				return;
			}

			SourceStructure.TargetStructureSrl = 0;

			// 신규 건설이었다면 리스트에서 제거
			if (NewConstruct == 1)
			{
				if (StructurManager.dictStructure.Remove(BuildId) == false)
				{
					return;
				}
			}

			//업그레이드였다면 레벨 정보 되돌리기
			else
			{
				ToRestoreStructure.ID--;
				ToRestoreStructure.Level--;
				ToRestoreStructure.UpgradeRemainTime = 0;
				ToRestoreStructure.dtUpgradeRemainTime = System.DateTime.Now;

				ToRestoreStructure.TargetStructureSrl = 0;
			}
			UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

			long Res = CharInfo.GetResource(Type);
			long ResBill = BuildCost - Res;

			// 위에서 모은 정보들을 보내서 건물을 짓자
			TPBuildingCancel Packet = new TPBuildingCancel(ToRestoreStructure, BuildId, ResBill, Type);
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(Packet);
		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}

	public void OnRemoveStructureResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();

		if (Result == Constant.ErrorCode.None)
		{
			Int64 BuildId = (Int64)iPacket.Decode8();
			byte IsSell = iPacket.Decode1();
			Constant.RESOURCE_TYPE Type = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			Int64 BuildCost = (Int64)iPacket.Decode8();

			// 필요 정보를 모아서 패킷으로 보내자.
			UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

			long Res = CharInfo.GetResource(Type);
			Int64 NewRes = 0;

			// 팔았다면 건물 가격만큼 돈 지급
			if (IsSell == 1)
			{
				NewRes = Res - BuildCost;
				NewRes *= -1;
			}
			// 재배치라면 건물 가격 빼줌
			else
			{
				NewRes = BuildCost - Res;
			}



			CStructureManager StructurManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

			CStructure Struct = new CStructure();
			if (StructurManager.dictStructure.TryGetValue(BuildId, out Struct) == false)
			{
				return;
			}

			// 지우자
			if (StructurManager.dictStructure.Remove(BuildId) == false)
			{
				return;
			}

			TPRemoveBuilding Packet = new TPRemoveBuilding(BuildId, NewRes, Type);
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(Packet);
		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}

	public void OnBoostStructureResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// 첫 패킷은 성공 여부다.
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();
		if (Result == Constant.ErrorCode.None)
		{
			//필요한 값들을 받아오자

			//현재는 업데이트 시간으로 이용되는 값들을 건물의 업데이트 타임으로
			Int64 SrlId = (Int64)iPacket.Decode8();
			System.DateTime UpgradeRemainTime = iPacket.DecodeDateTime();
			Int64 LimitSec = (Int64)iPacket.Decode8();
			Int64 GemCost = (Int64)iPacket.Decode8();
			Int64 Origin = (Int64)iPacket.Decode8();
			Int16 Level = (Int16)iPacket.Decode2();
			Int64 Exp = (Int64)iPacket.Decode8();


			// 클라이언트의 코스트를 보정해주자
			UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
			long Res = CharInfo.GetResource(Constant.RESOURCE_TYPE.RT_GEM);

			long ResBill = Res - GemCost;
			CharInfo.SetBenefit(Constant.RESOURCE_TYPE.RT_GEM, ResBill * -1);

			//건물정보 수정
			CStructureManager StructurManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

			CStructure CurerntStructure = new CStructure();

			if (StructurManager.dictStructure.TryGetValue(SrlId, out CurerntStructure) == false)
			{
				return;
			}

			CurerntStructure.dtUpgradeRemainTime = UpgradeRemainTime;
			CurerntStructure.UpgradeRemainTime = LimitSec;
			CurerntStructure.TargetStructureSrl = 0;

			//내가 건물을 지었던 짓지 않았던 유지할 필요가 없는 Origin
			CStructure originStructure = new CStructure();
			if (StructurManager.dictStructure.TryGetValue(Origin, out originStructure) == false)
			{

				return;
			}

			originStructure.TargetStructureSrl = 0;

			short prevLevel = CharInfo.Level;

			if (Level > prevLevel)
			{
				CharInfo.Level = Level;

				// 레벨업 메시지 전송
				TPLevelUp Packet = new TPLevelUp(CharInfo.Level);
				ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(Packet);
			}

			CharInfo.Exp = Exp;

			// 아마 그런일이 일어난다면 구조물 정보를 재전송 받아야 할텐데,
			TPUpdateStructureTimeResult packet = new TPUpdateStructureTimeResult(CurerntStructure.Srl, true);
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(packet);

			//마지막 업그레이드라 판단하자, 인디케이터 오브젝트가 현제 만들어졌는지 검사하자.
			BuildingObject BuildObject = null;
			BuildControl BuildControl = GameObject.FindObjectOfType<BuildControl>();

			if (BuildControl != null && BuildControl.GetIndicatorObject() != null && BuildControl.GetIndicatorObject().GetComponent<BuildingObject>() != null)
			{
				BuildObject = BuildControl.GetIndicatorObject().GetComponent<BuildingObject>();
			}

			//만약 Building Object가 만들어져있다면, 건설 버튼 부터 띄워줌
			// 만약 부족을 해소했다면 게임오브젝트를 배치로 돌려야 한다.
			if (BuildObject != null)
			{
				BuildingInfoParam param = new BuildingInfoParam();
				BuildingObject building = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(BuildObject._fixedData.Srl);

				if (building == null)
				{
					return;
				}

				param.TargetBuilding = building;

				LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.BUILDING_UPGARDE, param);

				// 업그레이드 했으므로 다시 가속 요청
				MessagePopupWindowParam param2 = new MessagePopupWindowParam();
				param2.Text = ServiceText.GetSerivceText(ServiceText.eTextID.COMPLETE_BUINGDING_TRY_AGAIN);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param2);
			}
		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}

	public void OnGatherResourceFromStructureResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// 첫 패킷은 성공 여부다.
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();
		if (Result == Constant.ErrorCode.None)
		{
			long buildingSrl = (long)iPacket.Decode8();
			System.DateTime EffectRemainTime = iPacket.DecodeDateTime();
			long LimitSec = (long)iPacket.Decode8();
			Constant.RESOURCE_TYPE eResType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			long resourceamount = (long)iPacket.Decode8();

			UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
			long Res = CharInfo.GetResource(eResType);

			long gap = resourceamount - Res;
			// The balance is set here, in the order the replies come, so a second reply before the
			// queued packet is worked does not credit the same gap again.
			CharInfo.SetResource(eResType, resourceamount);

			CStructureManager StructurManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

			CStructure CurerntStructure = new CStructure();

			if (StructurManager.dictStructure.TryGetValue(buildingSrl, out CurerntStructure) == false)
			{
				return;
			}

			CurerntStructure.dtEffectRemainTime = EffectRemainTime;
			CurerntStructure.EffectRemainTime = LimitSec;
			// 구조물 관련 값 동기화
			ClassSingleton<StructureManger>.Instance.GetStruct(buildingSrl)._EffectRemainTime = EffectRemainTime;
			TPGatherResource Packet = new TPGatherResource(buildingSrl, gap, eResType, true);
			ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(Packet);
		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}

	/// <summary>
	/// 생산 목록에서 취소를 했다.
	/// </summary>
	/// <param name="iPacket"></param>
	/// <param name="iPacketForReplay"></param>
	/// <param name="bIsBattle"></param>
	public void OnCancelStructureMakedListResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// 로딩 팝업을 닫자.
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		// 첫 패킷은 성공 여부다.
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();
		if (Result == Constant.ErrorCode.None)
		{
			Int64 currenSrl = (Int64)iPacket.Decode8();
			int nAmount = (int)iPacket.Decode4();
			Int64 nextSrl = (Int64)iPacket.Decode8();
			Int64 nextTime = (Int64)iPacket.Decode8();
			Constant.RESOURCE_TYPE costResourceType = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			long remainRes = (long)iPacket.Decode8();

			// 클라이언트의 코스트를 보정해주자
			UserInfo CharInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
			long curRes = CharInfo.GetResource(costResourceType);

			long ResBill = remainRes - curRes;
			CharInfo.SetBenefit(costResourceType, ResBill);
			
			CStructureManager StructurManager = GSingleton<UserManager>.UniqueInstance.StructureManager;
			CStructureMakedList MakedList = null;
			StructurManager.dictStructureMakedList.TryGetValue(currenSrl, out MakedList);

			bool IsProduceItem = false;

			// 전부 취소했다.
			if (nAmount == 0)
			{
				// 리스트에서 지워버리자.
				StructurManager.dictStructureMakedList.Remove(currenSrl);
			}
			else
			{
				if (MakedList != null)
				{
					MakedList.Param[1] = nAmount;
					IsProduceItem = true;
				}
			}

			if (nextSrl > 0)
			{
				CStructureMakedList nextMakedList = null;
				if (StructurManager.dictStructureMakedList.TryGetValue(nextSrl, out nextMakedList))
				{
					nextMakedList.EffectRemainTime = nextTime;
					nextMakedList.dtEffectRemainTime = iPacket.DecodeDateTime();
				}
			}
			

			UIWindowBase window = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();

			if (window != null)
			{
				switch ( window.ID )
				{
					case UIWindow.WEAPON_FORGE:
					case UIWindow.ARMOR_FORGE:
					case UIWindow.GOODS_STORE:
						(window as EquipItemProduceWindow).SetProducingItem();
						break;
					case UIWindow.WIZARD_TOWER:
					case UIWindow.TEMPLE:
					case UIWindow.CARPENTER:
						(window as ConsumeItemProduceWindow).SetProducingItem(IsProduceItem);
						break;
					case UIWindow.BARRACK:
						(window as TrainingSoldierWindow).SetProducingItem(IsProduceItem);
						break;
				}
			}

			ClassSingleton<BuildingManger>.Instance.UpdateCraft();
		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}

	/// <summary>
	/// 생산 목록을 가속했다.
	/// </summary>
	/// <param name="iPacket"></param>
	/// <param name="iPacketForReplay"></param>
	/// <param name="bIsBattle"></param>
	public void OnBoostStructureMakedListResult(InPacket iPacket, InPacket iPacketForReplay = null, bool bIsBattle = false)
	{
		// 로딩 팝업을 닫자.
		if (LimitedSingleton<UIManager>.Instance != null)
			LimitedSingleton<UIManager>.Instance.CloseLoadingPopup();

		// 첫 패킷은 성공 여부다.
		Constant.ErrorCode Result = (Constant.ErrorCode)iPacket.Decode4();
		if (Result == Constant.ErrorCode.None)
		{
			long id = (long)iPacket.Decode8();
			Constant.RESOURCE_TYPE type = (Constant.RESOURCE_TYPE)iPacket.Decode4();
			long gem = (long)iPacket.Decode8();

			UserInfo charInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;
			long tempRes = charInfo.GetResource(type);
			long remainRes = tempRes - gem;
			charInfo.SetBenefit(type, -1 * remainRes);
			
			// 생산 목록 모두 받아줌
			CInventoryManager InventoryManager = GSingleton<UserManager>.UniqueInstance.InventoryManager;
			CStructureManager StructurManager = GSingleton<UserManager>.UniqueInstance.StructureManager;

			int Num = (int)iPacket.Decode4();
			bool bContinueBoot = true;

			for (int i = 0; i < Num; i++)
			{
				CStructureMakedList MakedList = new CStructureMakedList();
				MakedList.DecodeFrom(iPacket);
				
				CStructureMakedList findMakedList = null;
				StructurManager.dictStructureMakedList.TryGetValue(MakedList.Srl, out findMakedList );
				if (findMakedList != null)
				{
					if (findMakedList.TargetSrl != 0)
					{
						CHeroManager HeroManager = GSingleton<UserManager>.UniqueInstance.HeroManager;

						CHero OwnerHero = null;
						if (HeroManager.dictHero.TryGetValue(findMakedList.TargetSrl, out OwnerHero))
						{
							OwnerHero.Soldier.CurrentCount++;

							Hero battleHero = ClassSingleton<HeroManager>.Instance.GetHero(OwnerHero.Srl);
							battleHero.Soldier.LiquidData.CurrentCount++;

							if (battleHero.Soldier.LiquidData.CurrentCount == battleHero.Soldier.LiquidData.MaxCount)
							{
								bContinueBoot = false;
							}
						}

					}

					if (findMakedList.Param[1] > 1)
					{
						findMakedList.Param[1]--;
						findMakedList.EffectRemainTime = MakedList.EffectRemainTime;
						findMakedList.dtEffectRemainTime = MakedList.dtEffectRemainTime;
					}
					else
					{
						StructurManager.dictStructureMakedList.Remove(MakedList.Srl);
					}
				}
			}

			// 아이템 데이터 모두 받아옴
			Num = (int)iPacket.Decode4();
			for (int i = 0; i < Num; i++)
			{
				CInventoryItem inventoryItem = new CInventoryItem();
				inventoryItem.Decodefrom(iPacket);

				CInventoryItem findItem = new CInventoryItem();
				CSVData Result2 = ClassSingleton<CSVDataManager>.Instance.GetData("item");
				int nResult = Result2.GetIntValue(inventoryItem.ID, "ITEM_TYPE");
				Boolean isConsumeItem = false;

				if (InventoryManager.dictItem.TryGetValue(inventoryItem.Srl, out findItem))
				{
					findItem.Count = inventoryItem.Count;

					if (nResult != -1)
					{
						
						Item tempItem = ClassSingleton<ItemManager>.Instance.GetItem(inventoryItem.Srl);
						tempItem.LiquidData.Count = inventoryItem.Count;
                    }
					else
					{
						ConsumeItem tempItem = ClassSingleton<ConsumeItemManager>.Instance.GetItem(inventoryItem.Srl);
						tempItem.LiquidData.Count = inventoryItem.Count;

						isConsumeItem = true;
					}
				}
				else
				{
					InventoryManager.dictItem.Add(inventoryItem.Srl, inventoryItem);

					if (nResult != -1)
					{
						Item Item = new Item();
						Item.ImportServerData(inventoryItem);
						ClassSingleton<ItemManager>.Instance.AddItem(Item);
					}
					else
					{
						ConsumeItem Item = new ConsumeItem();
						Item.ImportServerData(inventoryItem);
						ClassSingleton<ConsumeItemManager>.Instance.AddItem(Item);

						isConsumeItem = true;
					}
				}
				// 서버에서 가속 후 추가 되는 아이템은 텍스트만 띄워준다. 리워드 아님
				ItemGetPopupWindowParam param = new ItemGetPopupWindowParam();
				param.nID = inventoryItem.ID;
				param.nSrl = inventoryItem.Srl;
				param.bIsConsume = isConsumeItem;
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.ITEM_GET, param);
			}


			// 다음 리스트에 대한 처리
			Num = (int)iPacket.Decode4();

			for (int i = 0; i < Num; i++)
			{
				CStructureMakedList MakedList = new CStructureMakedList();
				MakedList.DecodeFrom(iPacket);

				// 혹시 값이 갱신되지 않은 부분 처리가 필요할수 있으니.. 일단 COPY를 해주자.

				CStructureMakedList findMakedList = new CStructureMakedList();
				if (StructurManager.dictStructureMakedList.TryGetValue(MakedList.Srl, out findMakedList))
				{
					findMakedList.EffectRemainTime = MakedList.EffectRemainTime;
					findMakedList.dtEffectRemainTime = MakedList.dtEffectRemainTime;
				}
			}


			UIWindowBase window = LimitedSingleton<UIManager>.Instance.GetCurrentUIWindow();

			if (window != null)
			{
				switch (window.ID)
				{
					case UIWindow.WEAPON_FORGE:
					case UIWindow.ARMOR_FORGE:
					case UIWindow.GOODS_STORE:
						(window as EquipItemProduceWindow).SetProducingItem();
						break;
					case UIWindow.WIZARD_TOWER:
					case UIWindow.TEMPLE:
					case UIWindow.CARPENTER:
						(window as ConsumeItemProduceWindow).SetProducingItem(false);
						break;
					case UIWindow.BARRACK:
						(window as TrainingSoldierWindow).SetProducingItem(bContinueBoot);
						break;
				}
			}

			ClassSingleton<BuildingManger>.Instance.UpdateCraft();
		}
		else
		{
			Constants.PopupErrorMSG(Result);
		}
	}
}
