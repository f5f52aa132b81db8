/*
 * Drives two consumable-item buttons in the battle UI. SetItem reads the combat room's two usable
 * item slots, loads each icon from the consume_item table and stores one ID per button. An ID of 0
 * hides the button, and -1 marks an item used at once on click. Other items need a target:
 * ClickItem1 and ClickItem2 arm a slot in _slot, set BattleUI's _targetClickWait, pulse the button
 * and show the click text. ItemClickProcess then sends the use with the tapped coordinates. _slot
 * here and _targetClickWait in BattleUI are changed together.
 */
using UnityEngine;

public class BattleUI_ItemButtonController : MonoBehaviour {

    public BattleUI _battleUI;

    public UIButton _item1Button;
    public UITexture _item1Texture;

    public UIButton _item2Button;
    public UITexture _item2Texture;

    /// <summary>
    /// Item IDs from the combat room: 0 when empty, or -1 after SetItem for ITEM_TYPE 82.
    /// </summary>
    public int _item1ID;
    public int _item2ID;

    /// <summary>
    /// True while a targeting item is armed and waiting for a tap. Read through IsItemClick.
    /// </summary>
    private bool _bIsItemClick;

    /// <summary>
    /// Armed button: 0 for none, 1 for the first, 2 for the second. ItemClickProcess subtracts one
    /// to get the slot index it sends.
    /// </summary>
    public int _slot;

    /// <summary>
    /// Holds the tween most recently started by a click, so its style can be set right after it
    /// begins.
    /// </summary>
    TweenScale tweenScale;
    
	void Start () {
        
	}
	
	void Update () {
	
	}

    public void SetButtonActive(bool bFlag)
    {
        NGUITools.SetActive(_item1Button.gameObject, bFlag);
        NGUITools.SetActive(_item2Button.gameObject, bFlag);
    }

    /// <summary>
    /// Index 1 selects the first button, and any other value, such as 2, selects the second.
    /// </summary>
    public void SetButtonActive(int nIndex, bool bFlag)
    {
        if (nIndex == 1)
        {
            NGUITools.SetActive(_item1Button.gameObject, bFlag);
        }
        else
        {
            NGUITools.SetActive(_item2Button.gameObject, bFlag);
        }
    }

    public void SetButtonEnable(bool bFlag)
    {
        _item1Button.isEnabled = bFlag;
        _item2Button.isEnabled = bFlag;
    }

    public void SetItem()
    {
        CSVData consumeItem = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");

        // A null slot leaves that button's earlier ID and icon unchanged.
        if (GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.UsableItem[(int)ECombatRoom.CombatRoomUsableItemIndex.Index0] != null)
        {
            _item1ID = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.UsableItem[(int)ECombatRoom.CombatRoomUsableItemIndex.Index0].ID;
            // The type is looked up first, so the icon is still loaded before a type-82 ID is
            // replaced with -1.
            int iType = consumeItem.GetIntValue(_item1ID, "ITEM_TYPE");

            if (_item1ID != 0)
            {
                Texture texture = AssetController.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/ItemIcon", consumeItem.GetStringValue(_item1ID, "ICON"), false);
                if (texture != null)
                {
                    _item1Texture.mainTexture = texture;
                }
            }

            // ITEM_TYPE 82 is stored as -1, so ClickItem1 uses it without a target. The icon set
            // above stays.
            if (iType == 82)
            {
                _item1ID = -1;
            }
        }

        if (GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.UsableItem[(int)ECombatRoom.CombatRoomUsableItemIndex.Index1] != null)
        {
            _item2ID = GSingleton<UserManager>.UniqueInstance.BattleInfoManager.combatRoom.UsableItem[(int)ECombatRoom.CombatRoomUsableItemIndex.Index1].ID;
            int iType = consumeItem.GetIntValue(_item2ID, "ITEM_TYPE");

            if (_item2ID != 0)
            {
                Texture texture = AssetController.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/ItemIcon", consumeItem.GetStringValue(_item2ID, "ICON"), false);
                if (texture != null)
                {
                    _item2Texture.mainTexture = texture;
                }
            }

            if (iType == 82)
            {
                _item2ID = -1;
            }
        }

        // An ID of zero (no item) hides the button; -1 (a summoning item, ITEM_TYPE 82) keeps it for ClickItem1.
        if (_item1ID == 0)
        {
            NGUITools.SetActive(_item1Button.gameObject, false);
        }
        if (_item2ID == 0)
        {
            NGUITools.SetActive(_item2Button.gameObject, false);
        }
    }

    public bool IsItemClick()
    {
        return _bIsItemClick;
    }

    public int GetClickedSlot()
    {
        return _slot;
    }

    public void ClickItem1()
    {
        _battleUI.ButtonTouched = true;

        // Clicks on a hidden button do nothing, so an empty or already used slot cannot fire.
        if (_item1Button.gameObject.activeSelf == true)
        {
            if (_item1ID == -1)
            {
                // Sends slot index 0 with zero coordinates, then hides the button so this slot
                // cannot be used again.
                _battleUI.SendUseItem(0, 0f, 0f);
                NGUITools.SetActive(_item1Button.gameObject, false);
            }
            else // 타겟팅 아이템
            {
                // When no target wait is active, slot 1 is armed only if this controller has no
                // slot set yet.
                if (_battleUI._targetClickWait == false)
                {
                    if (_slot == 0)
                    {
                        _battleUI._targetClickWait = true;
                        _slot = 1;
                        // Scales to 1.1 over 0.2 seconds and ping-pongs, so the armed button
                        // pulses until it is disarmed.
                        tweenScale = TweenScale.Begin(_item1Button.gameObject, 0.2f, new Vector3(1.1f, 1.1f, 1.1f));
                        tweenScale.style = UITweener.Style.PingPong;

                        _battleUI.SetClickTextFlag(true);
                        _bIsItemClick = true;
                    }

                }
                else
                {
                    // Clicking the armed first button again disarms it and eases it back to scale
                    // 1.
                    if (_slot == 1)
                    {
                        _battleUI._targetClickWait = false;
                        _slot = 0;
                        tweenScale = TweenScale.Begin(_item1Button.gameObject, 0.2f, new Vector3(1f, 1f, 1f));
                        tweenScale.style = UITweener.Style.Once;

                        _battleUI.SetClickTextFlag(false);
                        _bIsItemClick = false;
                    }
                    else
                    {
                        // Another wait is active, either slot 2 or one set elsewhere in BattleUI.
                        // Slot 1 takes over, the second button settles and this one pulses.
                        _battleUI._targetClickWait = true;
                        _slot = 1;

                        if (_item2Button != null)
                        {
                            tweenScale = TweenScale.Begin(_item2Button.gameObject, 0.2f, new Vector3(1f, 1f, 1f));
                            tweenScale.style = UITweener.Style.Once;
                        }

                        tweenScale = TweenScale.Begin(_item1Button.gameObject, 0.2f, new Vector3(1.1f, 1.1f, 1.1f));
                        tweenScale.style = UITweener.Style.PingPong;

                        _battleUI.SetClickTextFlag(true);
                        _bIsItemClick = true;
                    }

                }
            }
        }
    }

    /// <summary>
    /// Mirror of ClickItem1 for the second button: it arms slot 2, and an instant-use item sends
    /// slot index 1.
    /// </summary>
    public void ClickItem2()
    {
        _battleUI.ButtonTouched = true;

        if (_item2Button.gameObject.activeSelf == true)
        {
            if (_item2ID == -1)
            {
                _battleUI.SendUseItem(1, 0f, 0f);
                NGUITools.SetActive(_item2Button.gameObject, false);
            }
            else // 타겟팅 아이템
            {
                if (_battleUI._targetClickWait == false)
                {
                    if (_slot == 0)
                    {
                        _slot = 2;
                        _battleUI._targetClickWait = true;
                        tweenScale = TweenScale.Begin(_item2Button.gameObject, 0.2f, new Vector3(1.1f, 1.1f, 1.1f));
                        tweenScale.style = UITweener.Style.PingPong;
                        _battleUI.SetClickTextFlag(true);
                        _bIsItemClick = true;
                        
                    }
                }
                else
                {
                    if (_slot == 2)
                    {
                        _battleUI._targetClickWait = false;
                        _slot = 0;
                        tweenScale = TweenScale.Begin(_item2Button.gameObject, 0.2f, new Vector3(1f, 1f, 1f));
                        tweenScale.style = UITweener.Style.Once;
                        _battleUI.SetClickTextFlag(false);
                        _bIsItemClick = false;
                        
                    }
                    else
                    {
                        _slot = 2;
                        _battleUI._targetClickWait = true;

                        if (_item1Button != null)
                        {
                            tweenScale = TweenScale.Begin(_item1Button.gameObject, 0.2f, new Vector3(1f, 1f, 1f));
                            tweenScale.style = UITweener.Style.Once;
                        }
                        tweenScale = TweenScale.Begin(_item2Button.gameObject, 0.2f, new Vector3(1.1f, 1.1f, 1.1f));
                        tweenScale.style = UITweener.Style.PingPong;
                        _battleUI.SetClickTextFlag(true);
                        _bIsItemClick = true;

                    }

                }
            }
        }
    }

    public void ItemClickProcess(float fX, float fY)
    {
        // Example: with _slot 2, slot index 1 is sent with the tap position, and then the second
        // button is hidden.
        _battleUI.SendUseItem((byte)(_slot-1), fX, fY);
        SetButtonActive(_slot, false);
        _slot = 0;
        _bIsItemClick = false;
    }
}
