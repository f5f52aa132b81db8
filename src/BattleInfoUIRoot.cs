/*
 * Hosts the battle info windows and the base window they share for consumable item slots and
 * battle start. BattleInfoUIRoot maps each bound window prefab by its UIWindow ID, instantiates
 * one under the panel in OpenWindow, and closes and destroys it in Destroy. BattleInfoWindow.Open
 * loads the selected battle and a two-entry list of item serials, where 0 marks an empty slot, and
 * shares that list with the item picker. The slot, picker and network methods read and write that
 * list through the slot last clicked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a formation index with a position id; IsSiegeItem is false unless passed in.
/// </summary>
public struct SiegePos
{
    public int FormationIndex;
    public int PositionId;
    public bool IsSiegeItem;

    public SiegePos(int index, int posID, bool isSiegeitem = false)
    {
        FormationIndex = index;
        PositionId = posID;
        IsSiegeItem = isSiegeitem;
    }
}

public class BattleInfoUIRoot : MonoBehaviour {
    [SerializeField]
    private UIPanel _uiRoot;
    private Dictionary<UIWindow, BattleInfoWindow> _battleInfoWindowPrefabTable;

    [SerializeField]
    private BattleInfoWindow[] _battleInfoWindowBindList;

    private BattleInfoWindow _currentWindow;


    #region MonoBehaviour

    public BattleInfoUIRoot() {
        _battleInfoWindowPrefabTable = new Dictionary<UIWindow, BattleInfoWindow>();
    }

    /// <summary>
    /// Dictionary.Add throws if two prefabs share an ID. The bind list is dropped afterwards,
    /// leaving the table as the only lookup.
    /// </summary>
    private void Awake() {
        for (int i = 0; i < _battleInfoWindowBindList.Length; ++i) {
            _battleInfoWindowPrefabTable.Add(_battleInfoWindowBindList[i].ID, _battleInfoWindowBindList[i]);
        }

        _battleInfoWindowBindList = null;
    }

    void Start() {

    }

    #endregion

    #region Public Method

    public void OpenWindow(UIWindow id) {
        // An ID missing from the table throws KeyNotFoundException. Only the newest window is
        // remembered, so Destroy acts on just that one.
        _currentWindow = NGUITools.AddChild(_uiRoot.transform.gameObject, _battleInfoWindowPrefabTable[id].gameObject).GetComponent<BattleInfoWindow>();
        _currentWindow.Open();
    }

    /// <summary>
    /// Does nothing when no window is open. Otherwise Close runs before the GameObject is
    /// destroyed, which clears the manager's selected battle.
    /// </summary>
    public void Destroy() {
        if (_currentWindow == null) {
            return;
        }

        _currentWindow.Close();
        NGUITools.Destroy(_currentWindow.gameObject);
        _currentWindow = null;
    }

    #endregion
}

public abstract class BattleInfoWindow : MonoBehaviour {
    [SerializeField]
    private UIWindow _id = UIWindow.NONE;

    [SerializeField]
    private GameObject _itemListBg;
    [SerializeField]
    protected BattleItemList _battleItemList;

    protected BattleInfo _battleInfo;
    protected List<long> _selectItemSrlList;

    private ConsumeItemSlot _currentConsumeItemSlot;

    // 소모 아이템으로 사용하고 있는 Slot Index
    protected List<int> _HeroPosIdList;
    protected int _currentFormationIndex = (int)BattleFormationType.F_1_4;

    public UIWindow ID {
        get { return _id; }
    }

    public virtual void Open() {
        _battleInfo = ClassSingleton<BattleInfoManager>.Instance.SelectBattle;

        // The two zero entries give two empty item slots. ConsumeItemSlot.SlotIndex indexes this
        // list, so it must be 0 or 1.
        _selectItemSrlList = new List<long>();
        _selectItemSrlList.Add(0);
        _selectItemSrlList.Add(0);

        if (_itemListBg != null) {
            NGUITools.SetActive(_itemListBg, false);
        }

        if (_battleItemList != null) {
            // The picker gets the same list object, so its rows see selections made here without
            // being told again.
            _battleItemList.SelectItemSrlList = _selectItemSrlList;
        }

        _HeroPosIdList = new List<int>();
    }

    public virtual void Close() {
        _battleInfo = null;

        _selectItemSrlList = null;

        ClassSingleton<BattleInfoManager>.Instance.SelectBattle = null;
    }

    public virtual void ClickBackBtn() {
        // Unregisters this handler from the back-button processing, then tears down any map
        // preloader before loading the BattleQuest scene.
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickBackBtn);

        BattleMapPreLoader preLoader = GameObject.FindObjectOfType<BattleMapPreLoader>();
        if (preLoader != null) {
            preLoader.PreDestroy();
            GameObject.Destroy(preLoader.gameObject);
        }

        ClassSingleton<SceneLoader>.Instance.LoadScene("BattleQuest");
    }

    public virtual void ClickBattleStartBtn() {
        // Starting needs a hero in the first deck slot; otherwise only the error popup appears.
        if (ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[0] > 0) {
            NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_StartBattle);
            // Packet order is an 8-byte battle serial, a 4-byte formation index, twelve 2-byte
            // positions, then one 8-byte serial per item slot.
            packet.Encode8(_battleInfo.m_nSrl);
            packet.Encode4(_currentFormationIndex);
            // Positions past the end of _HeroPosIdList fall back to defaults. With three ids
            // listed, slots 3 to 9 send their own index, 10 sends the wall position and 11 sends
            // the gate position.
            for (int i = 0; i < 12; ++i) {
                if (i < _HeroPosIdList.Count)
                {
                    packet.Encode2((short)_HeroPosIdList[i]);
                }
                else
                {
                    if (i == 10)
                    {
                        packet.Encode2((short)Constant.SIEGE_POS.SIEGE_POS_WALL);
                    }
                    else if (i == 11)
                    {
                        packet.Encode2((short)Constant.SIEGE_POS.SIEGE_POS_GATE);
                    }
                    else
                    {
                        packet.Encode2((short)i);
                    }
                    
                }
            }
            for (int i = 0; i < _selectItemSrlList.Count; ++i) {
                packet.Encode8(_selectItemSrlList[i]);
            }
            MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
            Debug.Log("Default ClickBattleStartBtn");
        } else {
            Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.NO_HERO_IN_COMBAT));
        }


    }

    public void ClickEmptyItemSlot(ConsumeItemSlot slot) {
        if (ClassSingleton<ConsumeItemManager>.Instance.ItemList.Count != 0) {
            // Later pick, close and send calls all act on this slot.
            _currentConsumeItemSlot = slot;

            List<ConsumeItem> itemList = new List<ConsumeItem>();
            List<ConsumeItem> consumeItemList = ClassSingleton<ConsumeItemManager>.Instance.ItemList;
            for (int i = 0; i < consumeItemList.Count; ++i) {
                // Siege weapons appear only in siege battles and cubic removers never appear. An
                // item with one copy is hidden once its serial fills a slot, while an item with
                // two copies still shows.
                if (GSingleton<UserManager>.UniqueInstance.BattleType != Constant.BATTLE_TYPE.BT_SIEGE && consumeItemList[i].FixedData.ItemType == Constant.ITEM_TYPE.IT_SIEGEWEAPON) {
                    continue;
                }
                if (consumeItemList[i].FixedData.ItemType == Constant.ITEM_TYPE.IT_CUBIC_REMOVER) {
                    continue;
                }
                if (consumeItemList[i].LiquidData.Count == 1 && _selectItemSrlList.Contains(consumeItemList[i].FixedData.Srl)) {
                    continue;
                }
                itemList.Add(consumeItemList[i]);
            }
            if (itemList.Count != 0) {
                _battleItemList.SetData(itemList);
                NGUITools.SetActive(_itemListBg, true);
                return;
            }
        }
        Constants.PopupErrorLineMSG(ServiceText.GetSerivceText(ServiceText.eTextID.NO_ITEM_IN_COMBAT));
    }

    public virtual void ClickSelectItemSlot(ConsumeItemSlot slot) {
        // Clearing writes 0 into the serial list and empties the icon; no request is sent here.
        _selectItemSrlList[slot.SlotIndex] = 0;
        slot.SetData(null);
    }

    public void ClickBattleItemListCloseBtn() {
        NGUITools.SetActive(_itemListBg, false);
        // Closing the picker also empties the slot being filled, so ClickEmptyItemSlot must have
        // set that slot first.
        ClickSelectItemSlot(_currentConsumeItemSlot);
    }

    public virtual void ClickBattleItemListItem(ConsumeItem item) {
        NGUITools.SetActive(_itemListBg, false);

        _selectItemSrlList[_currentConsumeItemSlot.SlotIndex] = item.FixedData.Srl;
        _currentConsumeItemSlot.SetData(item);
    }

    public void OffItemList() {
        NGUITools.SetActive(_itemListBg, false);
    }

    /// <summary>
    /// Only sends the save request. The local list and icon are updated by SetConsumeItem, not
    /// here.
    /// </summary>
    public void SendConsumeItemSlot(ConsumeItem item) {
        NGUITools.SetActive(_itemListBg, false);

        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleSavedItemSlotRequest);
        packet.Encode1((byte)_currentConsumeItemSlot.SlotIndex);
        packet.Encode8(item.FixedData.Srl);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
    }
    ConsumeItemSlot pBeEmptySlot;
    public void SendConsumeItemSlotToEmpty(ConsumeItemSlot slot)
    {
        // Kept for SetConsumeItemSlotToEmpty, which blanks this slot's icon.
        pBeEmptySlot = slot;
        NetworkModule.OutPacket packet = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleSavedItemSlotRequest);
        packet.Encode1((byte)slot.SlotIndex);
        // Serial 0 asks for the slot to be emptied, matching the 0 used for empty entries in the
        // list.
        packet.Encode8(0);
        MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
    }

    public virtual void SetConsumeItem(ConsumeItem item) {
        _selectItemSrlList[_currentConsumeItemSlot.SlotIndex] = item.FixedData.Srl;
        _currentConsumeItemSlot.SetData(item);
    }
    public virtual void SetConsumeItemSlotToEmpty(int nSlot)
    {
        _selectItemSrlList[nSlot] = 0;
        // The list entry comes from nSlot, but the icon comes from the slot saved by
        // SendConsumeItemSlotToEmpty.
        pBeEmptySlot.SetData(null);
    }

    /// <summary>
    /// Does nothing here. DirectionFormationManager calls it with a FORMATION_DIR value and the
    /// selected hero id or siege item index.
    /// </summary>
    public virtual void SetFormationDirection(int dir, long heroId, PositionType type) {
    }
}
