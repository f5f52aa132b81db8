using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Has two modes. From a list, _heroList and _currentIndex pick the hero. From the inventory, only
/// _nHeroSrl is set and _heroList stays null. Several handlers pick the hero by checking which of
/// the two is set.
/// </summary>
public class SquadInfoWindow : UIWindowBase
{
    public delegate void delSoldierPreferment( long nHeroSrl , int nSoldierPrefermentID);

    [SerializeField]
    private BasicInfoControl _basicInfoControl;
    [SerializeField]
    private HeroInfoLeftPanel _heroInfoLeftPanel;
    [SerializeField]
    private HeroInfoRightTopPanel _heroInfoRightTopPanel;
    [SerializeField]
    private HeroInfoRightBottomPanel _heroInfoRightBottomPanel;

    public delSoldierPreferment funcSoldierPreferment;

    /// <summary>
    /// 현재 인벤토리에서 들어온건지 판단
    /// </summary>
    private bool    _bIsInventory;

    /// <summary>
    /// 현재 히어로리스트
    /// </summary>
    private List<Hero> _heroList;

    /// <summary>
    /// 보여줘야할 히어로의 인덱스
    /// </summary>
    private int _currentIndex = -1;

    /// <summary>
    /// 인벤토리에서 들어왔을때의 히어로 시리얼
    /// </summary>
    private long _nHeroSrl;

    private void Update()
    {
        if (_basicInfoControl != null)
            _basicInfoControl.Update();
    }

	public override void Open(UIParam param)
    {
        // param must be a SquadInfoWindowParam; the `as` cast gives null for any other type and
        // the field read then throws.
        _bIsInventory = (param as SquadInfoWindowParam).bInventory;

        if (_bIsInventory == false)
        {
            // 보여줘야할 히어로 리스트
			if (SceneMain.Instance != null)
				SceneMain.Instance.TurnOnHeroCamera();
			else 
    			VillageController.Instance.OpenHeroInfoStudio ();
            
            // Index must be inside HeroList, because OpenPanel indexes the list directly.
            _currentIndex = (param as SquadInfoWindowParam).Index;
            _heroList = (param as SquadInfoWindowParam).HeroList;
        }
        else
            _nHeroSrl = (param as SquadInfoWindowParam).HeroSrl;

        // Init runs before OpenPanel, which calls _basicInfoControl.Open.
        _basicInfoControl.Init();
        OpenPanel();

        // 2.14 튜토리얼에서 뒤로가기 처리
        if( 12 <= GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade )
            OptionManager.Instance.ImportFuncProcessingBackBtn(ClickBackBtn , this.gameObject.name );

    }

    public override void Close()
    {
        // Only list mode turned on the hero camera in Open, so only list mode inside SceneMain
        // switches back to the main camera.
        if ((SceneMain.Instance != null) && (_heroList != null))
            SceneMain.Instance.TurnOnMainCamera();

        // Cleared after the check above, which relies on it.
        _heroList = null;

        _basicInfoControl.Close();
        _heroInfoLeftPanel.Close();
        _heroInfoRightTopPanel.Close();
    }

    /// <summary>
    /// 뒤로가기 버튼 터치 시 (이하 백버튼 그런거 함수들 배튼 버튼은 다음과 같은 템플릿으로 이용할 것.)
    /// </summary>
    public void ClickBackBtn()
    {
        // 2.14 튜토리얼에서 뒤로가기 처리
        if( 12 <= GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade )
            OptionManager.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn );

        // With no SceneMain, the village's deck edit camera is opened before the deck window.
        if (SceneMain.Instance == null)
        {
            // 인벤의 경우에는 씬이 카메라가 있으니 패스 하도록 한다. 
            VillageController.Instance.OpenDeckEditCamera();
        }
        // 해당 포지션으로 ( 덱 창 ) 
        LimitedSingleton<UIManager>.Instance.OpenWindow( UIWindow.DECK_EDIT );
    }

    /// <summary>
    /// 이전 버튼을 눌렀을때
    /// </summary>
    public void ClickPrevBtn()
    {
        _currentIndex--;

        // Wraps around, so going back from index 0 lands on the last hero.
        if (_currentIndex < 0)
            _currentIndex = _heroList.Count -1 ;

        // 포즈 변경 체크. 
        _basicInfoControl.HeroCameraReset();

        OpenPanel();
    }

    /// <summary>
    /// 다음 버튼을 눌렀을때
    /// </summary>
    public void ClickNextBtn()
    {
        _currentIndex++;

        // Wraps around, so going forward from the last hero lands on index 0.
        if (_currentIndex == _heroList.Count)
            _currentIndex = 0;

        // 포즈 변경 체크. 
        _basicInfoControl.HeroCameraReset();

        OpenPanel();
    }

    /// <summary>
    /// HeroModel의 포즈를 취할때.
    /// </summary>
    public void ClickPlayAnimationHeroModel()
    {
        _basicInfoControl.PlayAnimateHeroModel("Victory" , true );
    }

    /// <summary>
    /// 아이템 슬롯 버튼을 눌렀을때
    /// </summary>
    /// <param name="slotIndex"></param>
    public void ClickItemSlotBtn( int slotIndex )
    {
        _basicInfoControl.OpenEquipItemSubWindow(slotIndex);
    }

    /// <summary>
    /// 아이템 장착 서브윈도우에서 닫기 버튼을 눌렀을 때 실행
    /// </summary>
    public void ClickEquipItemSubWindowClosrBtn()
    {
        _basicInfoControl.CloseEquipItemSubWindow();
    }

    /// <summary>
    /// 프로파일 버튼을 눌렀을 때
    /// </summary>
    public void ClickProfileBtn()
    {
        _heroInfoLeftPanel.ClickProfileBtn();
    }

    /// <summary>
    /// 부대 승진 버튼을 눌렀을때
    /// </summary>
    public void ClickPrefermentBtn()
    {
        Soldier soldier = null;
        Hero hero = null;

        // In inventory mode the hero is looked up by serial. This needs HeroManager to still hold
        // that hero.
        if (_heroList == null)
        {
            hero = HeroManager.Instance.GetHero(_nHeroSrl);
            soldier = hero.Soldier;
        }
        else
            soldier = _heroList[_currentIndex].Soldier;

        // 승진 레벨
        int nLevel = DevelopManager.Instance.SoldierDevelopLevelTable[(int)soldier.FixedData.SoldierType];

        // nLevel comes from the develop level table for this soldier type. A value of 0 or below
        // skips straight to the research popup at the end.
        MessagePopupWindowParam param = null;

        // 승진을 한 적이 있는지 (최대 승진단계가 3차 승진인 경우 2차 승진단계이면서 승진이 되었다면 3차 승진이 가능하므로)
        if ( 0 < nLevel )
        {
            CSVData csvSoldier = ClassSingleton<CSVDataManager>.Instance.GetData("soldier");
            List<int> soldierDevelopOrderData = ClassSingleton<DevelopManager>.Instance.SoldierDevelopOrderTable[(int)soldier.FixedData.SoldierType];
            int nOrder = 0;

            // If the soldier ID is not in the order list, nOrder stays 0 and the soldier is
            // treated as the first tier.
            for (int i = 0; i < soldierDevelopOrderData.Count; i++)
            {
                if (soldierDevelopOrderData[i] == soldier.FixedData.ID)
                {
                    nOrder = i;
                    break;
                }
            }

            // 최고 승진 단계인지
            if ((soldierDevelopOrderData.Count - 1) == nOrder)
            {
                // 최고 승진단계 승진 가능 부대 메시지 팝업
                param = new MessagePopupWindowParam();
                // This is the last entry of the order list, so there is no next tier. The check
                // also keeps nOrder + 1 below inside the list.
                param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_NOT_BUILDUP_SOLDIER_MORE);
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                return;
            }

            // 현재 조건으로 승진이 가능한지
            int nResearchRequiredID = ClassSingleton<DevelopManager>.Instance.SoldierDevelopTable[(int)soldier.FixedData.SoldierType][nLevel];
            // Promotion is allowed when the next tier's required research ID is no higher than the
            // research reached at nLevel. Example: reached 3, next tier needs 2, so it is allowed.
            int nResearhID = csvSoldier.GetIntValue(soldierDevelopOrderData[nOrder + 1], "RESEARCH_REQUIRED_ID");

            if (nResearhID <= nResearchRequiredID)
            {
                // 어디에서 불렸냐..후 -_-;;
                if (_heroList != null)
                {
                    // 기존의 승진
                    SoldierPrefermentWindowParm p = new SoldierPrefermentWindowParm();
                    p.HeroSrl = _nHeroSrl;
                    p.HeroList = _heroList;
                    p.Index = _currentIndex;
                    p.SoldierPrefermentID = soldierDevelopOrderData[nOrder + 1];
                    LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.SOLDIER_PREFERMENT, p);

					// 밀리창에서 승진할시 종료할때 메인으로 갈때 자연스럽게 과거 밀리창으로 넘어가는대 아닌놈은 넘어가지 않는다. 따라서 여기에 추가해준다. 
					if( SceneMain.Instance == null )
						VillageController.Instance.OpenSoldierCamera();
                }
                else
                {
                    // In inventory mode the promotion is handed to a HeroInventoryWindow, so one
                    // must exist in the scene.
                    HeroInventoryWindow window = GameObject.FindObjectOfType<HeroInventoryWindow>();
                    window.OpenSoldierPreferment(_nHeroSrl, soldierDevelopOrderData[nOrder + 1]);
                }

                return;
            }
        }

        // 연구가 되지 않아 승진이 불가능 하다는 메시지 팝업
        param = new MessagePopupWindowParam();
        // Reached both when nLevel is 0 or below and when the research is too low.
        param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_RESEARCH_SOLDIER_CLASS);
        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
    }

    /// <summary>
    /// 부대 포함 버튼을 눌렀을때
    /// </summary>
    public void ClickIncludingDeckBtn()
    {
		MessagePopupWindowParam param = null;

		if (!_basicInfoControl.IsTraining ) {
		    // Reads _heroList[_currentIndex] below, so this only works when the window was opened
		    // from a list.
		    List<long> listHeroSrl = DeckManager.Instance.CurrentSelectDeck;

		    // 현재 연구중인 건물을 가져온다.
		    List<Structure> ResearchStaffList = StructureManger.Instance.GetCertainTypeList((int)Constant.STRUCTURE_TYPE.BUILDING_DISPLAY_STAND);
		    // Counts RESEARCH_STAFF structures that are not upgrading. Only deck slots with an
		    // index below this count can be filled. Example: with 2 idle structures, slots 0 and 1
		    // can be filled, and the first empty slot at index 2 brings up
		    // NEED_MORE_REVIEWING_STAND.
		    int nUpgradeAbleCount = 0;
		    for (int i = 0; i < ResearchStaffList.Count; ++i) {
			    if (!ResearchStaffList[i].IsUpgrading) {
				    nUpgradeAbleCount++;		// 현재 연구중인 건물의 갯수를 체크한다.
			    }
		    }

		    // A serial of 0 marks an empty slot, and the first empty slot found is used.
		    for (int i = 0; i < listHeroSrl.Count; i++)
		    {
                // 빈 슬롯 발견
                if(listHeroSrl[i] == 0)
                {
                    // 현재 연구중인 건물의 갯수보다 많은 경우, 즉 현재 연구중인 슬롯 이외의 슬롯인 경우 더 이상 배치할 수 없으니 메세지를 띄운다.
                    if( nUpgradeAbleCount <= i )
                    {
                        // 더이상 자리가 없다는 메시지 팝업
                        param = new MessagePopupWindowParam();
                        param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_MORE_REVIEWING_STAND);
                        LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                        return;
                    }

                    // 새로운 부대로 교체후 전송
                    listHeroSrl[i] = _heroList[_currentIndex].FixedData.Srl;
				    // The slot is written into the list from CurrentSelectDeck before the deck is
				    // sent.
				    DeckManager.Instance.SendToServerCurrentDeck();

                    // 덱 편성 화면으로 전환
                    LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.DECK_EDIT, null);

                    // 이미 덱에 포함된 영웅이라는 메시지 팝업
                    param = new MessagePopupWindowParam();
                    param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.ALREADY_INCLUDE_ARMY);
                    LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_LINE, param);
                    return;
                }
            }

            // 빈 슬롯을 찾지 못함
            // 더이상 자리가 없다는 메시지 팝업
            param = new MessagePopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.NO_PLACE_IN_ARMY);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
        } else {
			Constants.PopupErrorMSG(Constant.ErrorCode.STRUCTURE_HERO_TRAINING_NOW);
		}
    }

    /// <summary>
    /// 부대 제외 버튼을 눌렀을때
    /// </summary>
    public void ClickExceptDeckBtn()
    {
        List<long> listHeroSrl = DeckManager.Instance.CurrentSelectDeck;

        // Needs at least two slots. An empty slot 1 is taken to mean only one hero is in the deck,
        // so removal is refused.
        if (0 < listHeroSrl[1])
        {
			MessagePopupWindowParam param = null;
			if (!_basicInfoControl.IsTraining ) {
			
	            for (int i = 0; i < listHeroSrl.Count; i++)
	            {
	                // 포함되어 있는 부대
	                if (listHeroSrl[i] == _heroList[_currentIndex].FixedData.Srl)
	                {
	                    // 제외 하기위해 0으로 만들어준다.
	                    listHeroSrl[i] = 0;

	                    // Runs after the slot is zeroed and before sending. If the hero is in no
	                    // slot, the loop ends with no message.
	                    DeckManager.Instance.Resort();

	                    DeckManager.Instance.SendToServerCurrentDeck();

	                    return;
	                }
	            }
	        }
			else {
				Constants.PopupErrorMSG(Constant.ErrorCode.STRUCTURE_HERO_TRAINING_NOW);
			}
        }
        else
        {
            // 하나가 포함된건 부대 출격에 포함된애만 해당되는거니까 일단 부대출격 꺼내놓음.
            Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.MINIMUM_ONE_IS_IN));
            return;
		}
    }

    /// <summary>
    /// 영웅 판매 버튼을 눌렀을때
    /// </summary>
    public void ClickSellHeroBtn()
    {
        // The last hero can never be sold. The check is != 1, so a count of 0 goes through.
        if (HeroManager.Instance.HeroList.Count != 1)
        {
			if (!_basicInfoControl.IsTraining) {
	            // 영웅 판매 의사를 묻는 메시지 팝업
	            MessageYesNoPopupWindowParam param2 = new MessageYesNoPopupWindowParam();
	            param2.Text = ServiceText.GetSerivceText(ServiceText.eTextID.ASK_SELL_HERO_MESSAGE);
				// The sale packet is sent only after the player confirms with Yes.
				param2.FuncClickYesBtn = new ClickYesBtn(FuncSellHero);
				LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param2);
			}
			else {
				Constants.PopupErrorMSG(Constant.ErrorCode.STRUCTURE_HERO_TRAINING_NOW);
			}
        }
        else
        {
            // 판매하면 이제 컬렉션창으로 어찌 갈텐데 영웅이 없으면 어찌 감?ㅋ
            Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.MINIMUM_ONE_HERO_IS_IN));
            return;
        }
    }

    // 부대 판매 전송
    private void FuncSellHero()
    {
        // The hero serial is written as 8 bytes, taken from the list entry or from the serial,
        // depending on the mode.
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket( PacketProtocol.ECLIENTINTER.CI_SellHero );

        if (_heroList != null)
            packet.Encode8(_heroList[_currentIndex].FixedData.Srl);
        else
        {
            Hero hero = HeroManager.Instance.GetHero(_nHeroSrl);
            packet.Encode8(hero.FixedData.Srl);
        }

        // The loading popup opens only when SendPacket reports success.
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet))
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
    }

    /// <summary>
    /// 부대 버튼을 눌렀을때
    /// </summary>
    public void ClickSoldierBtn() 
    {         
        _basicInfoControl.OpenSoldierInfoSubWindow();     
    }

    /// <summary>
    /// UI의 정보를 다시 뿌려준다. (승진후)
    /// </summary>
    public void Reflash()
    {
        OpenPanel();
        _basicInfoControl.OpenSoldierInfoSubWindow();     
    }

    /// <summary>
    /// 아이템을 장착하낟(서버에서 보낸 후 실제 장착한 직후에 호출됨)
    /// </summary>
    /// <param name="currentItemSrl"></param>
    /// <param name="targetHeroSrl"></param>
    /// <param name="targetItemSrl"></param>
    /// <param name="slot"></param>
    public void EquipItem(long currentItemSrl, long targetHeroSrl, long targetItemSrl, int slot)
    {
        // The item control is updated first, then the status, model and slots are refreshed from
        // the hero.
        _basicInfoControl.EquipItem(currentItemSrl, targetHeroSrl, targetItemSrl, slot);

        if (_heroList != null)
            _heroInfoLeftPanel.SetHeroStatus(_heroList[_currentIndex].AllItemStatus);
        else
        {
            Hero hero = HeroManager.Instance.GetHero(_nHeroSrl);
            _heroInfoLeftPanel.SetHeroStatus(hero.AllItemStatus);
        }
        
        _basicInfoControl.ReflashModel();
        _heroInfoRightTopPanel.SetItemSlot();
    }

    private void OpenPanel()
    {// 만약에 인벤토리에서 들어온건 처리
        Hero hero = null;

        if (_bIsInventory == false)
        {
            hero = _heroList[_currentIndex];
            _basicInfoControl.Open(hero, _currentIndex, _heroList.Count , _bIsInventory);
        }
        else
        {
            hero = HeroManager.Instance.GetHero(_nHeroSrl);
            // Inventory mode has no list, so both index and count are 0.
            _basicInfoControl.Open(hero, 0 , 0 , _bIsInventory);
        }

        _heroInfoLeftPanel.Open(hero);
        _heroInfoRightTopPanel.Open(hero);
        _heroInfoRightBottomPanel.Open(hero);
    }
}
