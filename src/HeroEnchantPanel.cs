/*
 * Runs the enchant screen, where the player picks a base hero and a material hero, sees the cost
 * and success chance, and sends the enchant request. Two parallel two-slot lists hold the chosen
 * heroes and their spawned 3D models, and each slot's index is the integer value of
 * MixEnchantPositionType, with slot 0 read as the base throughout. Picks go through the public
 * SetHero(Hero, bool) and ExceptHero, which check their rules and then call the private
 * SetHero(type, hero) to fill or empty a slot and recompute the preview. Open must run before
 * either of them, because it builds the lists that Close later nulls. Failed attempts build up a
 * bonus on the current base, which lasts until that base is removed or Open runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class HeroEnchantPanel
{
    [SerializeField]
    private GameObject _heroEnchantPanel;                       // 강화 패널
    [SerializeField]
    private UILabel _goldLabel;                                 // 소지금
    [SerializeField]
    private UIButton _enchantBtn;                               // 강화 버튼
    [SerializeField]
    private UILabel _costGoldLabel;                             // 비용
    [SerializeField]
    private GameObject _enchantChance;                          // 강화 확률
    [SerializeField]
    private UILabel _enchantChanceLabel;                        // 성공 확률
    [SerializeField]
    private UILabel _failBonusChance;                           // 실패 보너스 확률
    [SerializeField]
    private GameObject _sameMaterialBonusChance;                // 같은 영웅 보너스 확률
    [SerializeField]
    private List<HeroMixEnchantHeroInfo> _heroEnchantHeroInfoList;  // 합성강화 기준영웅, 강화재료영웅 정보
    [SerializeField]
    private List<HeroMixEnchantHeroNameTagContainer> _heroEnchantHeroNameTagContainerList;  // 합성강화 기준영웅, 강화재료영웅 이름표
    [SerializeField]
    private HeroMixEnchantHeroList _heroEnchantHeroList;        // 기준영웅과 강화재료영웅
    [SerializeField]
    private UILabel _enchantCountLabel;                         // 강화차수
    [SerializeField]
    private GameObject _enchantStartInfo;                       // 영웅을 2명 선택하세요
    [SerializeField]
    private GameObject _emptyText;

    List<Hero> _heroDataList;                                   // 영웅정보 리스트
    List<HeroModel> _heroModelList;                             // 영웅 모델 리스트

    /// <summary>
    /// Serial of the base hero that last failed, or -1 when there is none; ExceptHero compares
    /// against it so it can ask for confirmation before dropping that base and its fail bonus.
    /// </summary>
    long _failBaseSrl = -1;
    /// <summary>
    /// Each failure adds 5 percentage points to the shown success chance; for example, 2 failures
    /// add 10.
    /// </summary>
    private int _failCount;                                     // 실패 카운트

    /// <summary>
    /// Result of the last affordability check in SetHero or RefreshButton; this class only ever
    /// assigns SUCCESS or NOT_ENOUGH_GOLD, and ClickEnchantBtn reads it before sending anything.
    /// </summary>
    private Constant.ErrorCode _errorCode;
    /// <summary>
    /// Holds the shortfall, not the full cost: cost minus current gold, so a cost of 300 with 120
    /// gold stores 180, and that amount is offered for purchase by ClickEnchantBtn.
    /// </summary>
    private int _requireCost;                                   // 강화 비용

    /// <summary>
    /// Resets fail tracking, shows the panel and the model anchors, and rebuilds both slot lists
    /// with two null entries so that indexes 0 and 1 exist before ExceptHero touches them.
    /// </summary>
    public void Open()
    {
        _failBaseSrl = -1;
        _failCount = 0;
        NGUITools.SetActive(_heroEnchantPanel, true);
        NGUITools.SetActive(_failBonusChance.gameObject, false);

        for (int i = 0; i < VillageController.Instance.HeroPositionList.Count; ++i )
        {
            VillageController.Instance.HeroPositionList[i].SetActive(true);
        }

        _heroDataList = new List<Hero>();
        _heroModelList = new List<HeroModel>();
        _goldLabel.text = Constants.ConvertCommaNnumber((int)LordManager.Instance.Gold);

        // 초기화
        _heroDataList.Add(null);
        _heroDataList.Add(null);
        _heroModelList.Add(null);
        _heroModelList.Add(null);

        // With both slots still null, each call falls through to SetHero(type, null), which hides
        // that slot's info and name tag and the preview widgets, and shows the start prompt.
        ExceptHero(MixEnchantPositionType.BASE);
        ExceptHero(MixEnchantPositionType.MATERIAL);

        SetHeroList();
    }

    /// <summary>
    /// Destroys any spawned models and drops both lists, so Open must run again before SetHero,
    /// ExceptHero or EnchantFail use the lists.
    /// </summary>
    public void Close()
    {
        for (int i = 0; i < VillageController.Instance.HeroPositionList.Count; ++i)
        {
            VillageController.Instance.HeroPositionList[i].SetActive(false);
        }

        _heroDataList = null;

        for (int i = 0; _heroModelList != null && i < _heroModelList.Count; ++i)
        {
            if (_heroModelList[i] != null)
            {
                UnityEngine.Object.Destroy(_heroModelList[i].Model);
                _heroModelList[i] = null;
            }
        }
        _heroModelList = null;

        NGUITools.SetActive(_heroEnchantPanel, false);
    }

    /// <summary>
    /// Checks a pick from the inventory and returns whether the hero was placed. A hero already in
    /// either slot is refused: silently if picked again for the same role, and with a message if
    /// picked for the other role. A base needs a rank whose integer value is above 3 and an
    /// EnchantCount below 5, so the next attempt number is at most 5.
    /// </summary>
    public bool SetHero(Hero hero, bool bIsBase)
    {
        if (_heroDataList[0] != null && _heroDataList[0].FixedData.Srl == hero.FixedData.Srl)
        {
            if (bIsBase == true)
            {
                return false;
            }
            else
            {
                MessagePopupWindowParam param = new MessagePopupWindowParam();
                param.Text = StringTable.UniqueInstance.GetString(796, false);
                UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                return false;
            }
        }

        if (_heroDataList[1] != null && _heroDataList[1].FixedData.Srl == hero.FixedData.Srl)
        {
            if (bIsBase == false )
            {
                return false;
            }
            else
            {
                MessagePopupWindowParam param = new MessagePopupWindowParam();
                param.Text = StringTable.UniqueInstance.GetString(796, false);
                UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                return false;
            }
        }

        if (bIsBase == true)
        {
            if ((int)hero.LiquidData.Rank <= 3)
            {
                MessagePopupWindowParam param = new MessagePopupWindowParam();
                param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_NOT_REINFORCE_UNDER_C, null);
                UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                return false;
            }
            if (hero.LiquidData.EnchantCount >= 5)
            {
                MessagePopupWindowParam param = new MessagePopupWindowParam();
                param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.CAN_NOT_REINFORCE, null);
                UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
                return false;
            }

            // An occupied base is first released through ExceptHero, which may refuse (a material
            // is chosen) or only open a yes/no popup (the base holds a fail bonus); if the slot is
            // still filled after that, the pick is dropped and false is returned.
            if (_heroDataList[0] != null)
                ExceptHero(MixEnchantPositionType.BASE);
            if (_heroDataList[0] != null)
                return false;

            SetHero(MixEnchantPositionType.BASE, hero);
            return true;
        }

        // ExceptHero always empties the material slot because its checks apply only to BASE, so a
        // new material replaces the old one directly.
        if (_heroDataList[1] != null)
            ExceptHero(MixEnchantPositionType.MATERIAL);

        SetHero(MixEnchantPositionType.MATERIAL, hero);
        return true;
    }

    /// <summary>
    /// Empties one slot unless a rule blocks it. The base can't be removed while a material is
    /// chosen. If the base is the hero that last failed, removal waits for the Yes button, which
    /// runs ExceptBase to clear the fail bonus as well; in every other case the slot is cleared at
    /// once.
    /// </summary>
    public void ExceptHero(MixEnchantPositionType type)
    {
        if (type == MixEnchantPositionType.BASE && _heroDataList[1] != null)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.REINFORCE_CANT_CHANGE_BASE_WHEN_MATERIAL_IS_EXIST_MESSAGE, null);
            UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            return;
        }
        if (type == MixEnchantPositionType.BASE && _heroDataList[0] != null && _failBaseSrl == _heroDataList[0].FixedData.Srl)
        {
            MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.WARNING_CHANGE_REINFORCE_MESSAGE, null);
            param.FuncClickYesBtn = this.ExceptBase;
            UIManager.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
            return;
        }
        SetHero(type, null);
    }

    /// <summary>
    /// Sends the enchant request when the last check passed. On a resource shortage it opens a
    /// purchase popup for the shortfall instead, with this method as the OK callback so the attempt
    /// runs again, and it sets the base UI's refresh target to RefreshButton so the cost and gold
    /// labels are recomputed after buying.
    /// </summary>
    public void ClickEnchantBtn()
    {
        if (_errorCode != Constant.ErrorCode.SUCCESS)
        {
            if (_errorCode == Constant.ErrorCode.NOT_ENOUGH_FOOD ||
                _errorCode == Constant.ErrorCode.NOT_ENOUGH_GOLD ||
                _errorCode == Constant.ErrorCode.NOT_ENOUGH_MANA)
            {
                BuyResourceRaram buyParam = new BuyResourceRaram();
                buyParam.Amount = _requireCost;
                // Food maps to resource type 1, gold to 2 and mana to 3.
                switch (_errorCode)
                {
                    case Constant.ErrorCode.NOT_ENOUGH_FOOD:
                        buyParam.ResourceType = 1;
                        break;
                    case Constant.ErrorCode.NOT_ENOUGH_GOLD:
                        buyParam.ResourceType = 2;
                        break;
                    case Constant.ErrorCode.NOT_ENOUGH_MANA:
                        buyParam.ResourceType = 3;
                        break;
                }
                buyParam._delOK = ClickEnchantBtn;
                UIManager.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, buyParam);
                BasicUI.Instance.TargetRefreshUI = null;
                BasicUI.Instance.TargetRefreshUI = RefreshButton;
            }
            return;
        }
        // The payload is the base serial and then the material serial as 8-byte values, so both
        // slots must be filled; the loading popup opens only if the send returns true.
        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_HeroReinforce);
        outPacket.Encode8(_heroDataList[0].FixedData.Srl);
        outPacket.Encode8(_heroDataList[1].FixedData.Srl);
        if (DRAMERIXNetworkManager.UniqueInstance.SendPacket(outPacket) == true)
        {
            UIManager.Instance.OpenLoadingPopup();
        }
    }

    /// <summary>
    /// 강화 가능 영웅 리스트보기
    /// </summary>
    public void SetHeroList()
    {
    }

    /// <summary>
    /// Records a failed attempt on the current base: it raises the count, shows the bonus as count
    /// times 5 (3 failures show 15), remembers the base serial for ExceptHero, and refreshes the
    /// gold label.
    /// </summary>
    public void EnchantFail()
    {
        NGUITools.SetActive(_failBonusChance.gameObject, true);
        _failCount = _failCount + 1;
        _failBonusChance.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SHOW_FAIL_BONUS_CHANCE, null), _failCount * 5);
        _failBaseSrl = _heroDataList[0].FixedData.Srl;
        _goldLabel.text = Constants.ConvertCommaNnumber((int)LordManager.Instance.Gold);
    }

    /// <summary>
    /// Fills the slot when hero is non-null or empties it when null, then recomputes the preview.
    /// The data, model, info panel, name tag and model anchor all share the slot index. Filling
    /// spawns the model under that slot's anchor, turned 180 degrees about Y, and plays Deck if the
    /// body has that clip (Idle otherwise) on the face, body and horse. Emptying destroys the model
    /// and hides the preview.
    /// </summary>
    private void SetHero(MixEnchantPositionType type, Hero hero)
    {
        if (hero != null)
        {
            _heroDataList[(int)type] = hero;

            NGUITools.SetActive(_heroEnchantHeroInfoList[(int)type].gameObject, true);
            NGUITools.SetActive(_heroEnchantHeroNameTagContainerList[(int)type].gameObject, true);
            _heroEnchantHeroInfoList[(int)type].SetData(hero);
            _heroEnchantHeroNameTagContainerList[(int)type].SetData(hero);
            _heroModelList[(int)type] = _heroDataList[(int)type].ExportModel();
            _heroModelList[(int)type].Model.transform.parent = VillageController.Instance.HeroPositionList[(int)type].transform;
            _heroModelList[(int)type].Model.transform.localPosition = Vector3.zero;
            _heroModelList[(int)type].Model.transform.localRotation = Quaternion.Euler(0.0f, 180f, 0f);

            if (_heroModelList[(int)type].Model.GetComponent<Animation>().GetClip("Deck") != null)
            {
                if (_heroModelList[(int)type].Face != null) _heroModelList[(int)type].Face.GetComponent<Animation>().CrossFade("Deck");
                _heroModelList[(int)type].Model.GetComponent<Animation>().CrossFade("Deck");
                if (_heroModelList[(int)type].Horse != null)
                {
                    _heroModelList[(int)type].Horse.GetComponent<Animation>().CrossFade("Deck");
                }
            }
            else
            {
                if (_heroModelList[(int)type].Face != null) _heroModelList[(int)type].Face.GetComponent<Animation>().CrossFade("Idle");
                _heroModelList[(int)type].Model.GetComponent<Animation>().CrossFade("Idle");
                if (_heroModelList[(int)type].Horse != null)
                {
                    _heroModelList[(int)type].Horse.GetComponent<Animation>().CrossFade("Idle");
                }
            }

            // The preview appears only once both slots are set, and the attempt number shown is
            // the base's EnchantCount + 1.
            if (_heroDataList[0] != null && _heroDataList[1] != null)
            {
                NGUITools.SetActive(_enchantBtn.gameObject, true);
                NGUITools.SetActive(_enchantChance, true);
                NGUITools.SetActive(_enchantCountLabel.gameObject, true);
                _enchantCountLabel.text = String.Format(ServiceText.GetSerivceText(ServiceText.eTextID.LECTURE_STEP, null), _heroDataList[0].LiquidData.EnchantCount + 1);

                CSVData priceData = CSVDataManager.Instance.GetData("hero_reinforce_price_percent");

                // Cost is the base's RankValue times the PRICE_PERCENT percent from the row for
                // the next attempt; for example, RankValue 2000 at 15 gives 2000 * 0.15 = 300, and
                // the int cast drops any fraction.
                int cost = (int) (_heroDataList[0].LiquidData.RankValue * (priceData.GetFloatValue(_heroDataList[0].LiquidData.EnchantCount + 1, "PRICE_PERCENT") * 0.01f));

                if (cost <= LordManager.Instance.Gold)
                {
                    _costGoldLabel.color = Color.white;
                    _errorCode = Constant.ErrorCode.SUCCESS;
                }
                else
                {
                    _requireCost = cost - (int)LordManager.Instance.Gold;
                    _costGoldLabel.color = Constants.NEGATIVE_COLOR;
                    _errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
                }
                
                _costGoldLabel.text = Constants.ConvertCommaNnumber(cost);


                // When both heroes share the same FixedData.ID, the same-hero bonus marker is
                // turned on, and the chance step below reads it back through activeSelf, so this
                // step must come first.
                if (_heroDataList[0].FixedData.ID != _heroDataList[1].FixedData.ID)
                {
                    NGUITools.SetActive(_sameMaterialBonusChance, false);
                }
                else
                {
                    NGUITools.SetActive(_sameMaterialBonusChance, true);
                }



                // Rows whose TRY_TIMES equals the next attempt number are scanned for the base's
                // rank, and the matched row's column named by the material rank's integer gives
                // the base chance. For example, a base of 40, +10 for the same hero and +10 for 2
                // failures shows 60%. If several rows match, the last one wins; if none match, the
                // label keeps its old text.
                CSVData chanceData = CSVDataManager.Instance.GetData("hero_reinforce_success_percent");
                int[] chanceDataIdx = chanceData.GetColumnInSameValueID("TRY_TIMES", (_heroDataList[0].LiquidData.EnchantCount + 1).ToString());

                for (int i = 0; i < chanceDataIdx.Length; ++i)
                {
                    Constant.COMMON_RANK heroRank = (Constant.COMMON_RANK)chanceData.GetIntValue(chanceDataIdx[i], "BASE_RANK");
                    if (heroRank == _heroDataList[0].LiquidData.Rank)
                    {
                        int chance = chanceData.GetIntValue(chanceDataIdx[i], ((int)_heroDataList[1].LiquidData.Rank).ToString());
                        if (_sameMaterialBonusChance.activeSelf)
                        {
                            chance += 10;
                        }
                        if (_failCount != 0)
                        {
                            chance += _failCount * 5;
                        }
                        _enchantChanceLabel.text = string.Format("{0}%", chance);
                    }
                }              
            }
        }
        else
        {
            if (_heroDataList[(int)type] != null)
            {
                if (_heroModelList[(int)type] != null)
                {
                    UnityEngine.Object.Destroy(_heroModelList[(int)type].Model);
                    _heroModelList[(int)type] = null;
                }
                _heroDataList[(int)type] = null;
            }

            // Any removal hides the cost, chance and attempt widgets, because the preview needs
            // both slots.
            NGUITools.SetActive(_enchantBtn.gameObject, false);
            NGUITools.SetActive(_enchantChance, false);
            NGUITools.SetActive(_enchantCountLabel.gameObject, false);
            NGUITools.SetActive(_sameMaterialBonusChance, false);
            NGUITools.SetActive(_heroEnchantHeroInfoList[(int)type].gameObject, false);
            NGUITools.SetActive(_heroEnchantHeroNameTagContainerList[(int)type].gameObject, false);
        }

        // The start prompt shows only when both slots are empty.
        if (_heroDataList[0] == null && _heroDataList[1] == null)
        {
            NGUITools.SetActive(_enchantStartInfo, true);
        }
        else
        {
            NGUITools.SetActive(_enchantStartInfo, false);
        }
    }

    /// <summary>
    /// Recomputes cost and affordability with the same formula as SetHero, flooring before the
    /// cast, and refreshes the cost and gold labels; it reads slot 0, so a base must be set.
    /// </summary>
    public void RefreshButton()
    {
        CSVData priceData  = CSVDataManager.Instance.GetData("hero_reinforce_price_percent");

        int cost =  (int) Mathf.Floor(_heroDataList[0].LiquidData.RankValue * (priceData.GetFloatValue(_heroDataList[0].LiquidData.EnchantCount + 1, "PRICE_PERCENT") * 0.01f));

        if (cost <= LordManager.Instance.Gold)
        {
            _costGoldLabel.color = Color.white;
            _errorCode = Constant.ErrorCode.SUCCESS;
        }
        else
        {
            _requireCost = cost - (int)LordManager.Instance.Gold;
            _costGoldLabel.color = Constants.NEGATIVE_COLOR;
            _errorCode = Constant.ErrorCode.NOT_ENOUGH_GOLD;
        }

        _costGoldLabel.text = Constants.ConvertCommaNnumber(cost);

        _goldLabel.text = Constants.ConvertCommaNnumber((int)LordManager.Instance.Gold);
    }

    /// <summary>
    /// Yes-button path of ExceptHero: it clears the fail bonus label, serial and count, then
    /// empties the base directly through the private SetHero without the earlier checks.
    /// </summary>
    private void ExceptBase()
    {
        NGUITools.SetActive(_failBonusChance.gameObject, false);
        _failBaseSrl = -1;
        _failCount = 0;
        SetHero(MixEnchantPositionType.BASE, null);
    }
}
