/*
 * Runs a battle-mode selection screen: on start it prices each mode from the lord's level, colours
 * each cost label white or a negative colour by whether the matching resource covers it, and fills
 * the food, gold, gem, shield-timer and key displays. Each battle click handler rechecks its cost,
 * then either records the chosen start type, sends a request packet and opens a loading popup, or
 * opens a purchase popup whose OK callback re-enters the same handler. While a purchase popup is
 * open, RefreshButtons is set as the UI controller's refresh target. The back-button handler is
 * registered with the option manager only once the tutorial grade reaches 12, and removed under
 * the same test.
 */
using UnityEngine;
using Constant;

public class BattleTypeChoiceWindow : MonoBehaviour
{
    /// <summary>
    /// Cost labels for the four modes; Start sets their text and colour, while RefreshButtons only
    /// recolours them.
    /// </summary>
    [SerializeField]
    UILabel _heroQuestCostLabel;
    [SerializeField]
    UILabel _dualCostLabel;
    [SerializeField]
    UILabel _territoryCostLabel;
    [SerializeField]
    UILabel _pvpCostLabel;
    /// <summary>
    /// Filled with current food divided by max food, in the 0 to 1 range the bar expects when food
    /// does not exceed its max.
    /// </summary>
    [SerializeField]
    UIProgressBar _foodProgress;
    [SerializeField]
    UILabel _foodLabel;
    [SerializeField]
    UIProgressBar _goldProgress;
    [SerializeField]
    UILabel _goldLabel;
    [SerializeField]
    UILabel _gemLabel;
    /// <summary>
    /// Carries a TimerText component that Start feeds the remaining shield time in seconds.
    /// </summary>
    [SerializeField]
    UILabel _shieldLabel;
    /// <summary>
    /// Shows current entry tickets over a fixed cap of 5.
    /// </summary>
    [SerializeField]
    UILabel _battlekeyLabel;
	// Use this for initialization
	void Start ()
    {
        // Costs: hero quest always one entry ticket, dual and territory 20 per level, real-time
        // PvP level squared. At level 7, dual and territory cost 140 and real-time PvP costs 49.
        int heroQuestCost = 1;
        int dualCost = ClassSingleton<LordManager>.Instance.Level * 20;
        int territoryCost = ClassSingleton<LordManager>.Instance.Level * 20;
        int rtpvpCost = ClassSingleton<LordManager>.Instance.Level * ClassSingleton<LordManager>.Instance.Level;
        if (heroQuestCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount)
        {
            _heroQuestCostLabel.color = Color.white;
        }
        else
        {
            _heroQuestCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        // Dual and real-time PvP costs are both checked against food; territory is checked against
        // gold.
        if (dualCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            _dualCostLabel.color = Color.white;
        }
        else
        {
            _dualCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        if (territoryCost <= ClassSingleton<LordManager>.Instance.Gold)
        {
            _territoryCostLabel.color = Color.white;
        }
        else
        {
            _territoryCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        if (rtpvpCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            _pvpCostLabel.color = Color.white;
        }
        else
        {
            _pvpCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        _heroQuestCostLabel.text = Constants.ConvertCommaNnumber(heroQuestCost);
        _dualCostLabel.text = Constants.ConvertCommaNnumber(dualCost);
        _territoryCostLabel.text = Constants.ConvertCommaNnumber(territoryCost);
        _pvpCostLabel.text = Constants.ConvertCommaNnumber(rtpvpCost);

        // Float division gives the fill fraction: 300 food with a max of 1,000 yields 0.3. A max
        // of zero gives infinity or NaN rather than an exception.
        _foodProgress.value = (float)ClassSingleton<LordManager>.Instance.Food / (float)ClassSingleton<LordManager>.Instance.MaxFood;
        _foodLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Food);

        _goldProgress.value = (float)ClassSingleton<LordManager>.Instance.Gold / (float)ClassSingleton<LordManager>.Instance.MaxGold;
        _goldLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gold);

        _gemLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gem);
        TimerText timerText = _shieldLabel.GetComponent<TimerText>();
        // Remaining seconds are the shield end time minus local now; a shield end time already in
        // the past yields a negative value.
        timerText.SetTime((float)GSingleton<UserManager>.UniqueInstance.UserInfo.dtShieldTime.Subtract(System.DateTime.Now).TotalSeconds);
        // Renders as, for example, "3 / 5"; the 5 matches maxBattleKeyCount in
        // ClickBuyBattleKeyBtn.
        _battlekeyLabel.text = string.Format("{0} / {1}", GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount, 5);
        // Below grade 12 nothing is registered, and ClickBackBtn skips removal under the same
        // test, so registration and removal stay paired.
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
        {
            Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(new ProcessingBackBtn(ClickBackBtn), this.gameObject.name);
        }
    }

    /// <summary>
    /// Recomputes the four costs and recolours the cost labels and resource displays; the purchase
    /// branches below set it as the UI controller's refresh target. It reads food and gold for the
    /// dual and territory checks and for the texts from the user info, while the progress bars and
    /// the real-time PvP check read the lord manager.
    /// </summary>
    public void RefreshButtons()
    {
        int heroQuestCost = 1;
        int dualCost = ClassSingleton<LordManager>.Instance.Level * 20;
        int territoryCost = ClassSingleton<LordManager>.Instance.Level * 20;
        int rtpvpCost = ClassSingleton<LordManager>.Instance.Level * ClassSingleton<LordManager>.Instance.Level;
        if (heroQuestCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount)
        {
            _heroQuestCostLabel.color = Color.white;
        }
        else
        {
            _heroQuestCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        if (dualCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.Food)
        {
            _dualCostLabel.color = Color.white;
        }
        else
        {
            _dualCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        if (territoryCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.Gold)
        {
            _territoryCostLabel.color = Color.white;
        }
        else
        {
            _territoryCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        if (rtpvpCost <= ClassSingleton<LordManager>.Instance.Food)
        {
            _pvpCostLabel.color = Color.white;
        }
        else
        {
            _pvpCostLabel.color = Constants.NEGATIVE_COLOR;
        }

        _foodProgress.value = (float)ClassSingleton<LordManager>.Instance.Food / (float)ClassSingleton<LordManager>.Instance.MaxFood;
        _foodLabel.text = Constants.ConvertCommaNnumber((int)GSingleton<UserManager>.UniqueInstance.UserInfo.Food);

        _goldProgress.value = (float)ClassSingleton<LordManager>.Instance.Gold / (float)ClassSingleton<LordManager>.Instance.MaxGold;
        _goldLabel.text = Constants.ConvertCommaNnumber((int)GSingleton<UserManager>.UniqueInstance.UserInfo.Gold);
    }

    /// <summary>
    /// Unregisters the back handler, clears the refresh target so no refresh call is routed to this
    /// window after it leaves, then loads the territory scene.
    /// </summary>
    public void ClickBackBtn()
    {
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade >= 12)
        {
            Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(new ProcessingBackBtn(ClickBackBtn));
        }

        Singleton<UIController>.Instance.TargetRefreshUI = null;
        ClassSingleton<SceneLoader>.Instance.LoadScene("TerritoryManage01");
    }

    public void ClickSuppressionBtn()
    {
        // The start type is recorded before the request goes out; the loading popup opens only
        // when SendPacket returns true, so a failed send leaves the screen unchanged.
        ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.SUPPRESSION;
        NetworkModule.OutPacket nop = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetBattleInfo);
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(nop))
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }

    public void ClickHeroQuestBtn()
    {
        int heroQuestCost = 1;
        // Needs at least one entry ticket; otherwise the empty-key error is shown and no scene is
        // loaded.
        if (heroQuestCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount)
        {
            ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.HEROWAR;
            ClassSingleton<SceneLoader>.Instance.LoadScene("BattleHero");
        }
        else
        {
            Constants.PopupErrorLineMSG(Constant.ErrorCode.BATTLE_SEARCH_KEY_IS_EMPTY);
        }
    }

    public void ClickDualBtn()
    {
        // A shield end time still in the future asks for confirmation first, with PlayDualBattle
        // as the Yes callback; otherwise the battle starts at once.
        if ((float)GSingleton<UserManager>.UniqueInstance.UserInfo.dtShieldTime.Subtract(System.DateTime.Now).TotalSeconds > 0)
        {
            MessageYesNoPopupWindowParam messageParam = new MessageYesNoPopupWindowParam();
            messageParam.Text = ServiceText.GetSerivceText(ServiceText.eTextID.WARRING_SHIELD_MESSAGE);
            messageParam.FuncClickYesBtn = new ClickYesBtn(PlayDualBattle);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, messageParam);
        }
        else
        {
            PlayDualBattle();
        }
    }

    /// <summary>
    /// Reached both directly and from the shield confirmation, so the food check runs on either
    /// path.
    /// </summary>
    void PlayDualBattle()
    {
        int dualCost = ClassSingleton<LordManager>.Instance.Level * 20;
        if (dualCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.Food)
        {
            ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.DUAL;
            GSingleton<UserManager>.UniqueInstance.BattleType = BATTLE_TYPE.BT_MATCH;

            NetworkModule.OutPacket nop = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetRandomPVPMatchTarget);
            if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(nop))
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            }
        }
        else
        {
            // The shortfall is cost minus food: at level 10 with 150 food, a cost of 200 gives an
            // Amount of 50. Resource type 1 goes with food here and in the real-time PvP branches,
            // 2 with gold. The OK delegate re-runs this method, so the cost is checked again after
            // buying.
            BuyResourceRaram redParam = new BuyResourceRaram();
            redParam.Amount = dualCost - GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
            redParam.ResourceType = 1;
            redParam._delOK = new PacketHandler.OnBuyResourceWithCustomAction(PlayDualBattle);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, redParam);
            Singleton<UIController>.Instance.TargetRefreshUI = null;
            Singleton<UIController>.Instance.TargetRefreshUI = new UIController.RefreshUI(RefreshButtons);
        }
    }

    public void ClickTerritoryBtn()
    {
        // Same shield confirmation as ClickDualBtn, leading to PlayTerritoryBattle.
        if ((float)GSingleton<UserManager>.UniqueInstance.UserInfo.dtShieldTime.Subtract(System.DateTime.Now).TotalSeconds > 0f)
        {
            MessageYesNoPopupWindowParam messageParam = new MessageYesNoPopupWindowParam();
            messageParam.Text = ServiceText.GetSerivceText(ServiceText.eTextID.WARRING_SHIELD_MESSAGE);
            messageParam.FuncClickYesBtn = new ClickYesBtn(PlayTerritoryBattle);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, messageParam);
        }
        else
        {
            PlayTerritoryBattle();
        }
    }

    /// <summary>
    /// Gold-based counterpart of PlayDualBattle: TERRITORY start type, siege battle type and a
    /// siege-target request.
    /// </summary>
    void PlayTerritoryBattle()
    {
        int territoryCost = ClassSingleton<LordManager>.Instance.Level * 20;
        if (territoryCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.Gold)
        {
            ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.TERRITORY;
            GSingleton<UserManager>.UniqueInstance.BattleType = BATTLE_TYPE.BT_SIEGE;

            NetworkModule.OutPacket nop = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetRandomPVPSiegeTarget);
            if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(nop))
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            }
        }
        else
        {
            BuyResourceRaram redParam = new BuyResourceRaram();
            // Gold shortfall: at level 5 the cost is 100, so 60 gold asks to buy 40.
            redParam.Amount = territoryCost - GSingleton<UserManager>.UniqueInstance.UserInfo.Gold;
            redParam.ResourceType = 2;
            redParam._delOK = new PacketHandler.OnBuyResourceWithCustomAction(PlayTerritoryBattle);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, redParam);
            Singleton<UIController>.Instance.TargetRefreshUI = null;
            Singleton<UIController>.Instance.TargetRefreshUI = new UIController.RefreshUI(RefreshButtons);
        }
    }

    /// <summary>
    /// Refuses when today's purchase count or the held ticket count has reached 5; otherwise it
    /// prices the next purchase from the key table and opens payment verification.
    /// </summary>
    public void ClickBuyBattleKeyBtn()
    {
        int maxBattleKeyCount = 5;
        int keyCost = 0;
        int buyCount = GSingleton<UserManager>.UniqueInstance.UserInfo.TicketBuyingCount;
        if (GSingleton<UserManager>.UniqueInstance.UserInfo.TicketBuyingCount >= maxBattleKeyCount)
        {
            MessagePopupWindowParam messageParam = new MessagePopupWindowParam();
            messageParam.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CANNOT_BUY_MORE_TODAY);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, messageParam);
            return;
        }
        else if (GSingleton<UserManager>.UniqueInstance.UserInfo.EntryTicketCount >= maxBattleKeyCount)
        {
            MessagePopupWindowParam messageParam = new MessagePopupWindowParam();
            messageParam.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CANNOT_BUY_MORE);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, messageParam);
            return;
        }
        else
        {
            CSVData priceData = ClassSingleton<CSVDataManager>.Instance.GetData("key");
            // Always true here, because the first check already returned when the count was 5 or
            // more; the price is read at index buyCount + 1, so after two purchases index 3 is
            // used.
            if (buyCount < maxBattleKeyCount)
            {
                keyCost = priceData.GetIntValue(buyCount + 1, "PRICE");
            }
            int ID = 6;
            PaymentVerifyPopupWindowParm param = new PaymentVerifyPopupWindowParm(ID, keyCost);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.PAYMENT_VERIFY, param);
        }
    }

    public void ClickRealTimePvpBtn()
    {
        // The real-time PvP cost is level squared in food, so level 8 needs 64; unlike dual and
        // territory, this handler has no shield confirmation.
        int goldCost = ClassSingleton<LordManager>.Instance.Level * ClassSingleton<LordManager>.Instance.Level;
        if (goldCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.Food)
        {
            ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.DUALCONTROL;
            GSingleton<UserManager>.UniqueInstance.BattleType = BATTLE_TYPE.BT_MATCH;
            NetworkModule.OutPacket nop = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_EntryPVPLobbyRequest);
            if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(nop))
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            }
        }
        else
        {
            BuyResourceRaram redParam = new BuyResourceRaram();
            redParam.Amount = goldCost - GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
            redParam.ResourceType = 1;
            // The purchase callback is this click handler itself, so after buying, the food check
            // and the lobby request run again.
            redParam._delOK = new PacketHandler.OnBuyResourceWithCustomAction(ClickRealTimePvpBtn);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, redParam);
            Singleton<UIController>.Instance.TargetRefreshUI = null;
            Singleton<UIController>.Instance.TargetRefreshUI = new UIController.RefreshUI(RefreshButtons);
        }
    }

    /// <summary>
    /// Checks the level-squared food cost, then sets the TERRITORY start and siege battle types and
    /// requests a siege target; on a shortfall its purchase callback re-enters this method.
    /// </summary>
    void PlayRealTimePvPBattle()
    {
        int goldCost = ClassSingleton<LordManager>.Instance.Level * ClassSingleton<LordManager>.Instance.Level;
        if (goldCost <= GSingleton<UserManager>.UniqueInstance.UserInfo.Food)
        {
            ClassSingleton<BattleInfoManager>.Instance.BattleStartType = BattleStartType.TERRITORY;
            GSingleton<UserManager>.UniqueInstance.BattleType = BATTLE_TYPE.BT_SIEGE;

            NetworkModule.OutPacket nop = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_GetRandomPVPSiegeTarget);
            if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(nop))
            {
                LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
            }
        }
        else
        {
            BuyResourceRaram redParam = new BuyResourceRaram();
            redParam.Amount = goldCost - GSingleton<UserManager>.UniqueInstance.UserInfo.Food;
            redParam.ResourceType = 1;
            redParam._delOK = new PacketHandler.OnBuyResourceWithCustomAction(PlayRealTimePvPBattle);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, redParam);
            Singleton<UIController>.Instance.TargetRefreshUI = null;
            Singleton<UIController>.Instance.TargetRefreshUI = new UIController.RefreshUI(RefreshButtons);
        }
    }

    /// <summary>
    /// Rewrites only the gem text from the lord manager; no other label or bar on the screen is
    /// touched.
    /// </summary>
    public void UpdateGemLabel()
    {
        _gemLabel.text = Constants.ConvertCommaNnumber((int)ClassSingleton<LordManager>.Instance.Gem);
    }
}
