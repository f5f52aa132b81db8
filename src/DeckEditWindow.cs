/*
 * Runs the deck editing screen, keeping the hero slots over their 3D markers and the hero list in
 * step with DeckManager's selected deck. Open registers callbacks with DeckSelectList and
 * DeckEditManager, so a deck switch arrives through SetDeckIndex and an edit through ReflashDeck.
 * Both rebuild the slots with SetHeroSlot and then the list with SetHeroList, and ReflashDeck also
 * sends the deck to the server. SetHeroSlot unlocks one slot per reviewing stand that is not
 * upgrading, and records the empty slot and the first locked one. Update then keeps the empty-slot
 * hint over its marker each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckEditWindow : UIWindowBase
{
    /// <summary>
    /// Which side of the formation the camera faces; ShowHeroListPage turns the camera to match.
    /// </summary>
    private enum CurrentPage
    {
        MAJOR,
        MINOR,
    }

    [SerializeField] private List<HeroSlot> _heroSlotList;
    [SerializeField] private GameObject _emptySlotInfo;
    [SerializeField] private GameObject _needStandInfo;
    [SerializeField] private DeckSelectList _deckSelectList;
    [SerializeField] private HeroList _heroList;

    private CurrentPage _currentPage;
    private List<GameObject> _deckHeroPositionList;
    private GameObject _emptySlotInfoEffect;

    /// <summary>
    /// Slot showing the empty-slot hint, or -1; set by SetHeroSlot and read by Update.
    /// </summary>
    private int _currentEmptySlotIndex = -1;
    /// <summary>
    /// First slot locked for lack of a stand, or -1; set by SetHeroSlot and read once in Open.
    /// </summary>
    private int _needStandSlotIndex = -1;
    private Camera _mainCamera;
    private Camera _uiCamera;

    private SceneMain _sceneMain;

    void Update()
    {
        if (_currentEmptySlotIndex != -1)
        {
            // Cameras are fetched on first need and cached; until both exist the hint is not
            // moved.
            if (_mainCamera == null)
                _mainCamera = LimitedSingleton<VillageController>.Instance.DeckEditCamera;
            if (_uiCamera == null)
                _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

            if (_mainCamera != null && _uiCamera != null)
            {
                // Projects the marker through the deck camera and back through the UI camera into
                // the hint's local space; zeroing z keeps it on the UI plane.
                var mapObjectVector = NGUIMath.WorldToLocalPoint(_deckHeroPositionList[_currentEmptySlotIndex].transform.position, _mainCamera, _uiCamera, _emptySlotInfo.transform);
                mapObjectVector.z = 0.0f;
                _emptySlotInfo.transform.localPosition = mapObjectVector;
            }
        }
    }

    /// <summary>
    /// Narrower screens get a wider field of view: aspect 1.33 (4:3) sets 8.5, 1.78 (16:9) sets 7,
    /// and 1.8 or wider keeps the current value.
    /// </summary>
    private void AdjustCameraRatio()
    {
        if (LimitedSingleton<VillageController>.Instance.DeckEditCamera.aspect < 1.4f)
        {
            LimitedSingleton<VillageController>.Instance.DeckEditCamera.fieldOfView = 8.5f;
        }
        else if (LimitedSingleton<VillageController>.Instance.DeckEditCamera.aspect < 1.8f)
        {
            LimitedSingleton<VillageController>.Instance.DeckEditCamera.fieldOfView = 7f;
        }
    }

    // ================================================ interface ================================================
    void OnDestroy()
    {
        ClassSingleton<DeckEditManager>.Instance.Destroy();
    }

    public override void Open(UIParam param)
    {
        _sceneMain = LimitedSingleton<SceneMain>.Instance;

        // Deck switches and edits come back to this window through these callbacks.
        _deckSelectList.FuncSetDeckIndex = SetDeckIndex;
        _currentPage = CurrentPage.MAJOR;
        ClassSingleton<DeckEditManager>.Instance.FuncToggleDeckEditMode = ToggleDeckEditMode;
        ClassSingleton<DeckEditManager>.Instance.FuncReflashDeck = ReflashDeck;

        if (_sceneMain != null)
        {
            _deckHeroPositionList = _sceneMain.DeckHeroPositionList;
            _emptySlotInfoEffect = _sceneMain.DeckEmptyHeroPositionEffect;
        }
        else
        {
            _deckHeroPositionList = LimitedSingleton<VillageController>.Instance.DeckHeroPositionList;
            _emptySlotInfoEffect = LimitedSingleton<VillageController>.Instance.DeckEmptyHeroPositionEffect;
        }

        for (int i = 0; i < _heroSlotList.Count; ++i)
        {
            // Slot i is bound to marker i, so the marker list needs at least as many entries as
            // there are slots.
            _heroSlotList[i].Init(i, _deckHeroPositionList[i]);
        }

        // Opens on the first deck; SetDeckIndex also sets _needStandSlotIndex, which the block
        // below reads.
        SetDeckIndex(0);
        ClickLeftArrowBtn();

        if (_needStandSlotIndex != -1)
        {
            if (_mainCamera == null)
                _mainCamera = LimitedSingleton<VillageController>.Instance.DeckEditCamera;
            if (_uiCamera == null)
                _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

            if (_mainCamera != null && _uiCamera != null)
            {
                var mapObjectVector = NGUIMath.WorldToLocalPoint(_deckHeroPositionList[_needStandSlotIndex].transform.position, _mainCamera, _uiCamera, _emptySlotInfo.transform);
                mapObjectVector.z = 0.0f;
                _needStandInfo.transform.localPosition = mapObjectVector;
            }
        }

        if (_needStandInfo.GetComponentInChildren<UILabel>() != null)
        {
            _needStandInfo.GetComponentInChildren<UILabel>().text = ServiceText.GetSerivceText(ServiceText.eTextID.NEED_MORE_REVIEWING_STAND, null);
        }

        AdjustCameraRatio();

        // The back button is routed here only from TutorialGrade 12; ClickBackBtn removes it under
        // the same test.
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
        {
            OptionManager.Instance.ImportFuncProcessingBackBtn(ClickBackBtn, gameObject.name);
        }
    }

    public override void Close()
    {
        // With _sceneMain cleared, camera rotation falls back to VillageController.
        _sceneMain = null;

        for (int i = 0; i < _heroSlotList.Count; ++i)
        {
            _heroSlotList[i].Close();
        }
    }

    // ================================================ UGUI : Call Back ================================================
    public void ClickBackBtn()
    {
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
        {
            OptionManager.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);
        }

        LimitedSingleton<UIManager>.Instance.CloseWindow();

        LimitedSingleton<VillageController>.Instance.CloseDeckEditCamera();
        LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
    }

    public void ClickLeftArrowBtn()
    {
        _currentPage = CurrentPage.MAJOR;
        ShowHeroListPage();
    }

    public void ClickRightArrowBtn()
    {
        _currentPage = CurrentPage.MINOR;
        ShowHeroListPage();
    }

    // ================================================ private method ================================================
    private void SetHeroList()
    {
        // Deck heroes come first in deck order, skipping 0 entries that mark empty positions. The
        // rest follow in SortHeroList order, with deck heroes removed so none appears twice.
        var currentDeck = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;
        var heroList = ClassSingleton<HeroManager>.Instance.HeroList;
        var sortedHeroList = new List<Hero>();

        for (int i = 0; i < currentDeck.Count; ++i)
        {
            if (currentDeck[i] != 0)
            {
                var hero = ClassSingleton<HeroManager>.Instance.GetHero(currentDeck[i]);
                sortedHeroList.Add(hero);
                heroList.Remove(hero);
            }
        }
        
        heroList.Sort(SortHeroList);
        sortedHeroList.AddRange(heroList);

        // HeroListItem reads this list to open squad info at an item's index.
        ClassSingleton<DeckEditManager>.Instance.SortedHeroList = sortedHeroList;
        _heroList.ImportData(sortedHeroList);
    }

    private int SortHeroList(Hero a, Hero b)
    {
        // Higher level first, then higher rank: (12, 10) returns -1 so level 12 leads; equal level
        // and rank give 0.
        if (a.LiquidData.Level < b.LiquidData.Level)
        {
            return 1;
        }

        if (a.LiquidData.Level > b.LiquidData.Level)
        {
            return -1;
        }

        if (a.LiquidData.Level == b.LiquidData.Level)
        {
            if (a.LiquidData.Rank < b.LiquidData.Rank)
            {
                return 1;
            }

            if (a.LiquidData.Rank > b.LiquidData.Rank)
            {
                return -1;
            }
        }

        return 0;
    }

    private void SetDeckIndex(int deckIndex)
    {
        ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex = deckIndex;
        var deckList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        // Only nonzero serials become heroes, so the slot list is packed with no gaps.
        var list = new List<Hero>();
        for (int i = 0; i < deckList.Count; ++i)
        {
            if (deckList[i] != 0)
            {
                list.Add(ClassSingleton<HeroManager>.Instance.GetHero(deckList[i]));
            }
        }

        SetHeroSlot(list);
        SetHeroList();

        // Called by DeckEditManager through the callback from Open; toggles selection markers on
        // slots and list items.
        ClassSingleton<DeckEditManager>.Instance.DeselectHero();
    }

    private void ShowHeroListPage()
    {
        switch (_currentPage)
        {
            case CurrentPage.MAJOR:
                if (_sceneMain != null)
                {
                    _sceneMain.RotateCameraToMajor();
                }
                else
                {
                    LimitedSingleton<VillageController>.Instance.RotateCameraToMajor();
                }
                break;

            case CurrentPage.MINOR:
                if (_sceneMain != null)
                {
                    _sceneMain.RotateCameraToMinor();
                }
                else
                {
                    LimitedSingleton<VillageController>.Instance.RotateCameraToMinor();
                }
                break;
        }
    }

    private void SetHeroSlot(List<Hero> deckHeroList)
    {
        // The effect is detached and all hints hidden first, so only this pass's results show.
        _currentEmptySlotIndex = -1;
        _needStandSlotIndex = -1;

        _emptySlotInfoEffect.transform.parent = null;

        NGUITools.SetActive(_emptySlotInfo, false);
        NGUITools.SetActive(_emptySlotInfoEffect, false);
        NGUITools.SetActive(_needStandInfo, false);

        // Each stand not upgrading unlocks one slot, counting from index 0.
        List<Structure> reivewingStandList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(56);
        int availableCount = 0;
        for (int i = 0; i < reivewingStandList.Count; ++i)
        {
            if (!reivewingStandList[i].IsUpgrading)
            {
                availableCount++;
            }
        }

        for (int i = 0; i < _heroSlotList.Count; ++i)
        {
            // Take five slots, two usable stands and one deck hero. Slot 0 shows the hero, slot 1
            // is empty with the hint and effect, slots 2 to 4 are closed and locked, and slot 2
            // gets the need-stand hint. With three heroes and two stands, slot 2 closes and its
            // hero is not shown.
            if (i < deckHeroList.Count && availableCount > i)
            {
                _heroSlotList[i].Open(deckHeroList[i]);
            }
            else if (i == deckHeroList.Count && availableCount > i)
            {
                // Only the position right after the last deck hero can be the empty slot, so at
                // most one slot carries the hint.
                _heroSlotList[i].Empty();

                NGUITools.SetActive(_emptySlotInfo, true);
                NGUITools.SetActive(_emptySlotInfoEffect, true);
                _emptySlotInfoEffect.transform.parent = _deckHeroPositionList[i].transform;
                _emptySlotInfoEffect.transform.localPosition = Vector3.zero;
                _currentEmptySlotIndex = i;
            }
            else
            {
                _heroSlotList[i].Close();
            }

            // If stands cover every slot, no need-stand hint shows.
            if (availableCount == i)
            {
                NGUITools.SetActive(_needStandInfo, true);
                _needStandSlotIndex = i;
            }

            _heroSlotList[i].ShowHeroLockSprite(i >= availableCount);
        }
    }

    private void ToggleDeckEditMode(bool enable)
    {
        for (int i = 0; i < _heroSlotList.Count; ++i)
        {
            _heroSlotList[i].ToggleSelectableArrow(enable);
        }

        _heroList.ToogleSelectableCircle(enable);
    }

    private void ReflashDeck()
    {
        var deckList = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck;

        var list = new List<Hero>();
        for (int i = 0; i < deckList.Count; ++i)
        {
            if (deckList[i] != 0)
            {
                list.Add(ClassSingleton<HeroManager>.Instance.GetHero(deckList[i]));
            }
        }

        SetHeroSlot(list);
        SetHeroList();

        // Layout: one byte of deck index, then 8 bytes per deck position, empty 0 entries
        // included.
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_DeckUpdate);
        packet.Encode1((byte)ClassSingleton<DeckManager>.Instance.CurrentSelectDeckIndex);
        for (int i = 0; i < deckList.Count; ++i)
        {
            packet.Encode8(deckList[i]);
        }

        // The loading popup opens only if the send succeeded.
        if (DRAMERIXNetworkManager.UniqueInstance.SendPacket(packet))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }
}
