/*
 * Shows the result of a successful enchant. Open looks up the locally held Hero by the serial in
 * the server data, and SetHeroInfo updates that hero in place from the server values and fills the
 * labels. A model of the updated hero is then spawned under the success anchor, with the same
 * Deck-or-Idle animation choice as the selection panel. Close destroys that model, skipping this
 * when none was spawned, and hides the anchor and the panel.
 */
using System;
using UnityEngine;

[Serializable]
class HeroEnchantSuccessPanel
{
    [SerializeField]
    private GameObject _heroEnchantSuccessPanel;   //합성강화 결과 창
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UILabel _heroNameLabel;
    [SerializeField]
    private UILabel _countLabel;
    [SerializeField]
    private UISprite _rankSprite;
    [SerializeField]
    private UILabel _hpLabel;
    [SerializeField]
    private UILabel _hpEnchantLabel;
    [SerializeField]
    private UILabel _atkLabel;
    [SerializeField]
    private UILabel _atkEnchantLabel;
    [SerializeField]
    private UILabel _defLabel;
    [SerializeField]
    private UILabel _defEnchantLabel;
    [SerializeField]
    private UILabel _dexLabel;
    [SerializeField]
    private UILabel _dexEnchantLabel;

    /// <summary>
    /// Model spawned by Open; Close destroys it and clears the reference.
    /// </summary>
    HeroModel _heroModel;

    public void Open(CHero heroServerData)
    {
        VillageController.Instance.SuccHeroPosition.SetActive(true);
        Hero oldHeroData = HeroManager.Instance.GetHero(heroServerData.Srl);
        SetHeroInfo(oldHeroData, heroServerData);

        // The model is exported after SetHeroInfo has already written the new rank and stats to
        // this same hero object.
        _heroModel = oldHeroData.ExportModel();
        _heroModel.Model.transform.parent = VillageController.Instance.SuccHeroPosition.transform;
        _heroModel.Model.transform.localPosition = Vector3.zero;
        _heroModel.Model.transform.localRotation = Quaternion.Euler(0.0f, 180f, 0f);

        if (_heroModel.Model.GetComponent<Animation>().GetClip("Deck") != null)
        {
            if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation>().CrossFade("Deck");
            _heroModel.Model.GetComponent<Animation>().CrossFade("Deck");
            if (_heroModel.Horse != null)
            {
                _heroModel.Horse.GetComponent<Animation>().CrossFade("Deck");
            }
        }
        else
        {
            if (_heroModel.Face != null) _heroModel.Face.GetComponent<Animation>().CrossFade("Idle");
            _heroModel.Model.GetComponent<Animation>().CrossFade("Idle");
            if (_heroModel.Horse != null)
            {
                _heroModel.Horse.GetComponent<Animation>().CrossFade("Idle");
            }
        }
        NGUITools.SetActive(_heroEnchantSuccessPanel, true);
    }

    public void Close()
    {
        if (_heroModel != null)
        {
            UnityEngine.Object.Destroy(_heroModel.Model);
            _heroModel = null;
        }
        VillageController.Instance.SuccHeroPosition.SetActive(false);
        NGUITools.SetActive(_heroEnchantSuccessPanel, false);
    }

    /// <summary>
    /// Applies the server result to the cached hero. It snapshots the old status, adds one to
    /// EnchantCount, overwrites HP, ATK, DEF and DEX from nrgStat in that order, sets the rank from
    /// btGrade, and recomputes RankValue from the new stats and the unchanged fixed data.
    /// </summary>
    void SetHeroInfo(Hero hero, CHero heroServerData)
    {
        // Snapshot taken before the writes below, for the gain labels.
        UnitStatus oldStat = hero.Status.Clone();

        hero.LiquidData.EnchantCount = hero.LiquidData.EnchantCount + 1;

        hero.Status.HP = heroServerData.nrgStat[0];
        hero.Status.ATK = heroServerData.nrgStat[1];
        hero.Status.DEF = heroServerData.nrgStat[2];
        hero.Status.DEX = heroServerData.nrgStat[3];

        hero.LiquidData.Rank = (Constant.COMMON_RANK)heroServerData.btGrade;
        hero.LiquidData.RankValue = RankManager.Instance.CalculateRankValue(
                                                        hero.Status.HP,
                                                        hero.Status.ATK,
                                                        hero.Status.DEF,
                                                        hero.Status.DEX,
                                                        hero.FixedData.MoveSpeed,
                                                        hero.FixedData.AtRange,
                                                        hero.FixedData.ResImpact,
                                                        hero.FixedData.ResHoly,
                                                        hero.FixedData.ResFire,
                                                        hero.FixedData.ResIce,
                                                        hero.FixedData.ResLightning);

        _heroNameLabel.text = string.Format("{0}", hero.FixedData.Name);
        _countLabel.text = string.Format("+{0}", hero.LiquidData.EnchantCount);
        _rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(hero.LiquidData.Rank);

        _hpLabel.text = hero.Status.HP.ToString();
        _atkLabel.text = hero.Status.ATK.ToString();
        _defLabel.text = hero.Status.DEF.ToString();
        _dexLabel.text = hero.Status.DEX.ToString();

        // Each gain label shows only when its stat changed, for example HP 500 to 560 shows (+60);
        // a stat that stayed the same hides its label.
        int hp = hero.Status.HP - oldStat.HP;
        int atk = hero.Status.ATK - oldStat.ATK;
        int def = hero.Status.DEF - oldStat.DEF;
        int dex = hero.Status.DEX - oldStat.DEX;

        if (hp != 0)
        {
            NGUITools.SetActive(_hpEnchantLabel.gameObject, true);
            _hpEnchantLabel.text = string.Format("(+{0})", hp);
        }
        else
        {
            NGUITools.SetActive(_hpEnchantLabel.gameObject, false);
        }

        if (atk != 0)
        {
            NGUITools.SetActive(_atkEnchantLabel.gameObject, true);
            _atkEnchantLabel.text = string.Format("(+{0})", atk);
        }
        else
        {
            NGUITools.SetActive(_atkEnchantLabel.gameObject, false);
        }

        if (def != 0)
        {
            NGUITools.SetActive(_defEnchantLabel.gameObject, true);
            _defEnchantLabel.text = string.Format("(+{0})", def);
        }
        else
        {
            NGUITools.SetActive(_defEnchantLabel.gameObject, false);
        }

        if (dex != 0)
        {
            NGUITools.SetActive(_dexEnchantLabel.gameObject, true);
            _dexEnchantLabel.text = string.Format("(+{0})", dex);
        }
        else
        {
            NGUITools.SetActive(_dexEnchantLabel.gameObject, false);
        }
    }
}
