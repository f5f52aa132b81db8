/*
 * One deck slot on the deck screen. It keeps its UI pinned over a 3D hero model and shows that
 * hero's soldier count, soldier type, rank, class, level and name. Init must run first to set the
 * slot index and the scene anchor; until then Update does nothing. Open, Empty and Close switch
 * between a filled slot, an empty clickable slot and a disabled slot, and each destroys any model
 * the slot spawned earlier. Clicks record the slot in DeckEditManager and then open the hero
 * inventory or toggle a selection with info and remove buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSlot : MonoBehaviour
{
    #region serialize
    [SerializeField]
    GameObject _soldierInfo;
    [SerializeField]
    GameObject _heroInfo;
    [SerializeField]
    GameObject _checkMark;
    [SerializeField]
    GameObject _lockSprite;
    [SerializeField]
    GameObject _heroInfoBtn;
    [SerializeField]
    GameObject _heroRemoveBtn;
    [SerializeField]
    GameObject _slotFlag;
    [SerializeField]
    GameObject _selectableArrow;

    [SerializeField]
    UILabel _soldierCountLabel;
    [SerializeField]
    UISprite _soldierTypeSprite;
    [SerializeField]
    UILabel _heroNameLabel;
    [SerializeField]
    UISprite _heroRankSprite;
    [SerializeField]
    UISprite _heroClassSprite;
    [SerializeField]
    UILabel _heroLevelLabel;
    [SerializeField]
    UILabel _slotIndexLabel;

    [SerializeField]
    UIButton _heroSlotBtn;
    #endregion

    /// <summary>
    /// Both cameras are looked up lazily in Update and looked up again while still null.
    /// </summary>
    Camera _mainCamera;
    Camera _uiCamera;
    GameObject _modelPosition;
    /// <summary>
    /// The model this slot spawned through Hero.ExportModel. Open, Empty and Close destroy its
    /// Model object.
    /// </summary>
    HeroModel _heroModel;

    /// <summary>
    /// Set by Init; until then Update does not move the slot.
    /// </summary>
    bool _isRender = false;
    Hero _heroData;
    /// <summary>
    /// 0-based deck position; the label shows it plus one, and ClickRemoveBtn treats 0 specially.
    /// </summary>
    int _index = -1;

    private void Update()
    {
        if (_isRender == false)
            return;

        if (_mainCamera == null)
            _mainCamera = Camera.main;

        if (_uiCamera == null)
            _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        if (_mainCamera != null && _uiCamera != null)
        {
            // 3D -> s.p -> 2D
            Vector3 targetScreenPos = NGUIMath.WorldToLocalPoint(_modelPosition.transform.position, _mainCamera, _uiCamera, transform);
            // z is zeroed so the slot stays on the UI plane while following the model's screen
            // position.
            targetScreenPos.z = 0f;
            transform.localPosition = targetScreenPos;
        }
    }

    /// <summary>
    /// Index 0 shows the label "1".
    /// </summary>
    public void Init(int index, GameObject modelPosition)
    {
        _index = index;
        _modelPosition = modelPosition;
        _isRender = true;
        _slotIndexLabel.text = string.Format("{0}", _index + 1);
    }

    public void Open(Hero hero)
    {
        _heroData = hero;

        // Hides the selection widgets and the lock, so an opened slot starts unselected.
        NGUITools.SetActive(_checkMark, false);
        NGUITools.SetActive(_lockSprite, false);
        NGUITools.SetActive(_selectableArrow, false);
        NGUITools.SetActive(_heroInfoBtn, false);
        NGUITools.SetActive(_heroRemoveBtn, false);

        NGUITools.SetActive(_soldierInfo, true);
        NGUITools.SetActive(_heroInfo, true);
        NGUITools.SetActive(_slotFlag, true);

        _soldierCountLabel.text = string.Format("{0}/{1}", hero.Soldier.LiquidData.CurrentCount, hero.Soldier.LiquidData.MaxCount);
        _soldierTypeSprite.spriteName = Constants.EnumToString<Constant.SOLDIER_TYPE>(hero.Soldier.FixedData.SoldierType);
        _heroRankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(hero.LiquidData.Rank);
        _heroClassSprite.spriteName = Constants.EnumToString<Constant.JOB_CLASS>(hero.FixedData.JobClass);
        _heroLevelLabel.text = string.Format("Lv. {0}", hero.LiquidData.Level);

        if (hero.LiquidData.EnchantCount != 0)
            _heroNameLabel.text = string.Format("{0} +{1}", hero.FixedData.Name, hero.LiquidData.EnchantCount);
        else
            _heroNameLabel.text = hero.FixedData.Name;
        
		_soldierTypeSprite.color = Constants.SOLDIER_TYPE_COLOR;
		
        if (_heroModel != null)
        {
            // Destroys the previous model before exporting a new one, so re-opening a slot does
            // not leave an extra model in the scene.
            GameObject.Destroy(_heroModel.Model);
            _heroModel = null;
        }

        _heroModel = hero.ExportModel();
        // Parents the model to the anchor with a zero local pose, so it sits on the point Update
        // tracks.
        _heroModel.Model.transform.parent = _modelPosition.transform;
        _heroModel.Model.transform.localPosition = Vector3.zero;
        _heroModel.Model.transform.localRotation = Quaternion.identity;
        
		// 덱 선택으로 돌아왔을 때 에니메이션이 재생 안되는 이슈 추가
        if( _heroModel.Model.GetComponent<Animation>().GetClip( "Deck" ) != null )
        {
            // Face and horse are optional parts; each one present plays Deck together with the
            // body.
            if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation>().CrossFade("Deck");
            _heroModel.Model.GetComponent<Animation>().CrossFade("Deck");

            if (_heroModel.Horse != null)
                _heroModel.Horse.GetComponent<Animation>().CrossFade("Deck");
        }        

        _heroSlotBtn.isEnabled = true;
    }

    /// <summary>
    /// Same clearing as Close, but the slot button stays enabled so the player can click it to fill
    /// the slot. The lock sprite is left as it was.
    /// </summary>
    public void Empty()
    {
        NGUITools.SetActive(_checkMark, false);
        NGUITools.SetActive(_selectableArrow, false);
        NGUITools.SetActive(_heroInfoBtn, false);
        NGUITools.SetActive(_heroRemoveBtn, false);
        NGUITools.SetActive(_soldierInfo, false);
        NGUITools.SetActive(_heroInfo, false);
        NGUITools.SetActive(_slotFlag, true);

        if (_heroModel != null)
        {
            GameObject.Destroy(_heroModel.Model);
            _heroModel = null;
        }

        _heroData = null;
        _heroSlotBtn.isEnabled = true;
    }

    /// <summary>
    /// Like Empty, but it disables the slot button, so the slot cannot be clicked until Open or
    /// Empty runs.
    /// </summary>
    public void Close()
    {
        NGUITools.SetActive(_checkMark, false);
        NGUITools.SetActive(_selectableArrow, false);
        NGUITools.SetActive(_heroInfoBtn, false);
        NGUITools.SetActive(_heroRemoveBtn, false);
        NGUITools.SetActive(_soldierInfo, false);
        NGUITools.SetActive(_heroInfo, false);
        NGUITools.SetActive(_slotFlag, true);


        if (_heroModel != null)
        {
            GameObject.Destroy(_heroModel.Model);
            _heroModel = null;
        }

        _heroData = null;
        _heroSlotBtn.isEnabled = false;
    }


    #region member funtion
    /// <summary>
    /// 영웅 용병 덱에서 선택 하기 전에 선택한 위치 정보와 영웅 srl 을 DeckEditManager를 통해 저장
    /// </summary>
    public void DoSelectHero(DeckEditManager.SelectType eType, int nIndex, long nHeroSrl)
    {
        ClassSingleton<DeckEditManager>.Instance.SelectHero(eType, nIndex, nHeroSrl);
    }
    #endregion

    #region event
    /// <summary>
    /// A visible check mark means this slot is selected, so a click deselects it. An empty slot
    /// records the position with serial 0 and opens the hero inventory, passing DoSelectHero as the
    /// callback for the picked hero. A filled slot shows the check mark and the info and remove
    /// buttons, then records its hero.
    /// </summary>
    public void ClickSlot()
    {
        if (_checkMark.activeSelf == true)
        {
            NGUITools.SetActive(_checkMark, false);
            NGUITools.SetActive(_heroInfoBtn, false);
            NGUITools.SetActive(_heroRemoveBtn, false);
            ClassSingleton<DeckEditManager>.Instance.DeselectHero();
        }
        else
        {
            if (_heroModel == null)
            {
                DoSelectHero(DeckEditManager.SelectType.SLOT, _index, 0);

                HeroInventoryWindowParam param = new HeroInventoryWindowParam();
                param.nTitleTextID = 795;
                param.eOpenType = HeroInventoryWindow.INVENTORY_OPEN_TYPE.INVENTORY_OPEN_TYPE_DECK;
                param._funcHeroDrawing = DoSelectHero;
                LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.HERO_INVENTORY, param);
            }
            else
            {
                NGUITools.SetActive(_checkMark, true);

                if (_heroModel != null)
                {
                    NGUITools.SetActive(_heroInfoBtn, true);
                    NGUITools.SetActive(_heroRemoveBtn, true);
                }

                DoSelectHero(DeckEditManager.SelectType.SLOT, _index, _heroData.FixedData.Srl); // 클릭한 덱 포지션의 용병/영웅 값
            }
        }
    }

    /// <summary>
    /// Collects the nonzero serials from the current deck in deck order and passes them with this
    /// slot's index to the squad info window.
    /// </summary>
    public void ClickHeroInfoBtn()
    {
        List<long> deckList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        List<Hero> rHeroList = new List<Hero>();
        for (int i = 0; i < deckList.Count; i++)
        {
            if (deckList[i] != 0L)
                rHeroList.Add(ClassSingleton<HeroManager>.Instance.GetHero(deckList[i]));
        }

        SquadInfoWindowParam param = new SquadInfoWindowParam();
        param.Index = _index;
        param.HeroList = rHeroList;
        LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.SQUAD_INFO, param);
    }

    public void ClickRemoveBtn()
    {
        // Removing the first slot is refused while the second deck entry is 0 or less. A deck of
        // [A, 0, …] cannot drop A, but [A, B, …] can.
        if (_index == 0 && ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[1] <= 0L)
        {
            Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.MINIMUM_ONE_IS_IN));
            return;
        }
        ClassSingleton<DeckEditManager>.Instance.RemoveHeroInDeck(_index);
    }
    #endregion

    #region info
    /// <summary>
    /// The arrow and the slot flag are shown one at a time; enabling the arrow hides the flag.
    /// </summary>
    public void ToggleSelectableArrow(bool enable)
    {
        NGUITools.SetActive(_slotFlag, (enable == true) ? false : true);
        NGUITools.SetActive(_selectableArrow, (enable == true) ? true : false);
    }

    /// <summary>
    /// Open also hides the lock sprite; Empty and Close leave it unchanged.
    /// </summary>
    public void ShowHeroLockSprite(bool enable)
    {
        NGUITools.SetActive(_lockSprite, enable);
    }
    #endregion
}
