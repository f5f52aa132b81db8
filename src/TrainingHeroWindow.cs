using UnityEngine;

/// <summary>
/// Three-state window for training a hero at one building. Each state has its own panel, and the
/// other panels are closed when a state is entered.
/// </summary>
public class TrainingHeroWindow : UIWindowBase
{
	[SerializeField]
	private BasicPanel _basicPanel;
	[SerializeField]
	private SelectHeroPanel _selectHeroPanel;
	[SerializeField]
	private TrainingHeroPanel _trainingHeroPanel;
	[SerializeField]
	private TrainingEndPanel _trainingEndPanel;

	#region 변수
		//현재 건물 오브젝트
		private BuildingObject _buildingObject;
		//현재 클릭한 영웅
		private Hero _currentSelectHero;
		//출진 시작 시간(종료 업데이트에 필요)
		private System.DateTime _startTime;
		//UI 상태
		private State	_currentState;
		//UI 상태값
		private enum State
		{
			SELECT_HERO,
			TRAINING_HERO,
			TRAINING_END,
		}
	#endregion

	#region 유니티 함수
		void Update()
		{
			//훈련 중일 경우만 Update
			if(_currentState == State.TRAINING_HERO)
			{
				// The training panel is advanced from this window's Update and only in
				// TRAINING_HERO, so its countdown stops as soon as the end or select state takes
				// over.
				_trainingHeroPanel.Update();
			}
		}
	#endregion

	#region UIWindowBase 오버라이드 함수
		/// <summary>
		/// 열기
		/// </summary>
		/// <param name='param'>
		/// 파라미터
		/// </param>
		public override void Open(UIParam param)
		{
			// The parameter must be a TrainingHeroWindowParam. Any other type makes the cast yield
			// null, and the next line throws.
			TrainingHeroWindowParam tempParam = param as TrainingHeroWindowParam;
			_buildingObject = tempParam.BuildingObject;
			
			// Turned on here and off in Close; the two calls must stay paired.
			LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);

			//출진 데이터가 있을 경우
			if(GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByStructure.ContainsKey(_buildingObject._fixedData.Srl))
				OpenTrainingHeroPanel();
			//없을 경우
			else
				OpenSelectHeroPanel(null);

			// The back button is registered under this object's name. ClickCloseBtn removes the
			// registration before closing, so a back press can't close twice.
			Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(new ProcessingBackBtn(ClickCloseBtn), gameObject.name);
		}

		/// <summary>
		/// 닫기
		/// </summary>
		public override void Close()
		{
			LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
		}
	#endregion

	#region 다른 객체에서 호출하는 함수
		/// <summary>
		/// 닫기 버튼 입력
		/// </summary>
		public void ClickCloseBtn()
		{
			Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(new ProcessingBackBtn(ClickCloseBtn));
			LimitedSingleton<UIManager>.Instance.CloseWindow();
		}
	#endregion

	#region 인벤토리에서 호출하는 함수 (영웅 선택)
		/// <summary>
		/// 영웅 인벤토리에서 영웅 클릭
		/// </summary>
		/// <param name='hero'>
		/// 클릭한 영웅 데이터
		/// </param>
		public void ClickTrainingHero(Hero hero)
		{
			//영웅 선택이 팝업인지 확인
			if(_currentState != State.SELECT_HERO)
				return;
			
			//클릭한 영웅이 이미 훈련 중인지 확인
			if(GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByHero.ContainsKey(hero.FixedData.Srl))
				return;

			//부대에 속해있지 않으면 바로 선택된 영웅 표시
			var list = ClassSingleton<DeckManager>.Instance.GetContainDeckIndexList(hero.FixedData.Srl);

			// Only heroes in no deck are accepted. Clicks outside SELECT_HERO, or on a hero
			// already training, were dropped above.
			if(list.Count == 0)
				OpenSelectHeroPanel(hero);
		}
	#endregion

	#region 다른 객체에 호출하는 함수 (영웅 선택 팝업에 호출, 훈련 생산하기 팝업에 호출)
		/// <summary>
		/// 훈련 생산하기 버튼 입력
		/// </summary>
		public void ClickTrainingHeroBtn()
		{
			//서버로 보낼 패킷 구성
			NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_HeroTraining);
			// Requires a selected hero, which stays null after OpenSelectHeroPanel(null) until a
			// hero is clicked. Hero serial goes first, then building serial.
			outPacket.Encode8(_currentSelectHero.FixedData.Srl);
			outPacket.Encode8(_buildingObject._fixedData.Srl);

			//패킷 보냄		
			if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}

		/// <summary>
		/// 훈련 즉시 하기 버튼 입력
		/// </summary>
		public void ClickTrainingStopHeroBtn()
		{
			//서버로 보낼 패킷 구성
			NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_HeroTrainingEnd);
			// Relies on _currentSelectHero being set by OpenTrainingHeroPanel from the building's
			// training record.
			outPacket.Encode8(_currentSelectHero.FixedData.Srl);
			outPacket.Encode8(_buildingObject._fixedData.Srl);
			
			//패킷 보냄		
			if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
				LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
		
		//서버 데이터 싱크가 맞으면 끝 패널 띄우기
		//언제 호출되는가 : 서버로부터 서버 패킷을 받을때
		/// <summary>
		/// 서버에서 훈련 종료 수신 시 호출
		/// </summary>
		/// <param name='serverHeroData'>
		/// 서버에서 받은 영웅 데이터
		/// </param>
		public void OpenTrainingEndPanel(CHero serverHeroData)
		{
			//트레이닝 종료 상태로 변경
			_currentState = State.TRAINING_END;
			
			//선택 UI 끄기
			_selectHeroPanel.Close();
			//훈련 UI 끄기
			_trainingHeroPanel.Close();
			//영웅 클래스에서 확인하는 훈련 중 상태 또한 수정
			_currentSelectHero.LiquidData.IsTraining = false;
			
			//종료 UI 띄우기
			_trainingEndPanel.Open(_currentSelectHero, serverHeroData, _startTime);
		}

		/// <summary>
		/// 훈련 끝 확인 버튼 눌림
		/// </summary>
		public void ClickConfirmBtn()
		{
			// Returning to selection clears the chosen hero.
			OpenSelectHeroPanel(null);
		}
	#endregion

	#region 선택 관련
		/// <summary>
		/// 선택 버튼 눌림
		/// </summary>
		public void ClickSelectHero()
		{
			HeroInventoryWindowParam Param = new HeroInventoryWindowParam();
			Param.nTitleTextID = 795;
			Param.eOpenType = HeroInventoryWindow.INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_TRAINING;
			// The inventory reports each hero click back through ClickTrainingHero, which applies
			// the selection rules.
			Param._funcHeroTraining = ClickTrainingHero;
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.HERO_INVENTORY, Param);
		}
	#endregion

	#region 패널 관련
		//현재 훈련가능한 영웅 선택 전 패널 표시하기
		/// <summary>
		/// 영웅 선택 단계 진행
		/// </summary>
		/// <param name='hero'>
		/// 훈련에 보낼 영웅 데이터
		/// </param>
		public void OpenSelectHeroPanel(Hero hero)
		{
			_currentState = State.SELECT_HERO;
			_currentSelectHero = hero;
			
			_trainingHeroPanel.Close();
			_trainingEndPanel.Close();
			
			_selectHeroPanel.Open(_currentSelectHero, _buildingObject._fixedData.Id);
		}
		/// <summary>
		/// 훈련 중 단계 진행
		/// </summary>
		public void OpenTrainingHeroPanel()
		{
			_currentState = State.TRAINING_HERO;
			_trainingEndPanel.Close();

			// The record is checked again because it may be gone by now; in that case the window
			// falls back to selection.
			if(GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByStructure.ContainsKey(_buildingObject._fixedData.Srl))
			{
				//훈련 영웅 데이터 받기
				_currentSelectHero = ClassSingleton<HeroManager>.Instance.GetHero(GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByStructure[_buildingObject._fixedData.Srl].nHeroSrl);
				
				_selectHeroPanel.Close();
				
				//주요 데이터 받아오기
				CTraining originalData = GSingleton<UserManager>.UniqueInstance.TrainingManager.dictTrainingByStructure[_buildingObject._fixedData.Srl];
				_startTime = originalData.dtStartTime;
				// Local flag kept in step with the record; OpenTrainingEndPanel clears it again.
				_currentSelectHero.LiquidData.IsTraining = true;
				
				_trainingHeroPanel.Open(_currentSelectHero, originalData, _buildingObject._fixedData.Id);
			}
			else
			{
				OpenSelectHeroPanel(null);
			}
		}
	#endregion
}
