/*
 * Shows a treasure reward popup. Open loads four box sounds, starts PlaySound, and stores the
 * reward type, amount and level. It then either plays the box unpack animation or reveals the
 * reward at once. While the box plays, Update waits for the animation to stop, plays the third
 * sound and shows the particle. One second later it plays the fourth sound, hides the box and
 * calls SetData. SetData picks the icon, size and label for the reward type, and for most types
 * updates user state or queues a territory packet.
 */
using UnityEngine;
using System.Collections;

public class TreasureReceivePopupWindow : PopupUIWindowBase
{
    #region SERIALIZE

    [SerializeField]    GameObject          _objectDataPanel;
    [SerializeField]    GameObject          _objectTreasure;
    [SerializeField]    Animation           _animTreasure;
    [SerializeField]    GameObject          _objectUnpackParticle;
    /// <summary>
    /// This holds the time at which the particle phase ends, and 0 means no phase is pending.
    /// </summary>
    float               fUpdateUnpackParticle;

    [SerializeField]    GameObject          _objectBackgroundHeroPiece;
    [SerializeField]    GameObject          _objectBackgroundItemPiece;
    [SerializeField]    UISprite            _spriteGrade;

    //  Text
    public UILabel                          labelTitle;
    public UILabel                          labelType;
    
    //  Texture
    public UITexture                        textureIcon;

    #endregion SERIALIZE

    Constant.TREASURE_REWARD_TYPE _eType;
    long _amount;
    short _level;
    AudioClip[] _effectSounds;

    /// <summary>
    /// It starts true so Update watches the box animation from the first frame. Open clears it when
    /// no box is shown.
    /// </summary>
    bool bAnimIsPlayingCheck = true;

    public void Update()
    {
        if (bAnimIsPlayingCheck)
        {
            // When the box animation stops, the third sound plays and the reveal is scheduled one
            // second ahead. Clearing the flag makes this step run once.
            if (!_animTreasure.isPlaying)
            {
                PlayBoxSound(_effectSounds[2]);
                _objectUnpackParticle.SetActive(true);
                fUpdateUnpackParticle = Time.time + 1.0f;
                bAnimIsPlayingCheck = false;
            }            
        }

        // Resetting the time to 0 below makes the reveal run only once.
        if (fUpdateUnpackParticle != 0.0f && fUpdateUnpackParticle < Time.time)
        {
            PlayBoxSound(_effectSounds[3]);
            _objectTreasure.SetActive(false);
            SetData();
            _objectDataPanel.SetActive(true);
            fUpdateUnpackParticle = 0.0f;
        }
    }

    /// <summary>
    /// Every reward type except PIECE calls this. The PIECE branch instead turns on one background
    /// and the grade sprite itself.
    /// </summary>
    void SetPieceBackgroundOff()
    {
        _objectBackgroundHeroPiece.SetActive(false);
        _objectBackgroundItemPiece.SetActive(false);
        NGUITools.SetActive(_spriteGrade.gameObject, false);
    }

    public void SetData()
    {
        // userInfo is the shared user record, so the EXP branch writes into it directly.
        UserInfo userInfo = GSingleton<UserManager>.UniqueInstance.UserInfo;

        switch (_eType)
        {
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_EXP:
                SetPieceBackgroundOff();
                textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "img_userlever_crown_b");
                textureIcon.width = 198;
                textureIcon.height = 153;
                // For EXP, _amount is the new total, not a gain. The label shows the difference
                // from the current Exp, so 1500 against 1200 shows "+300". Level and Exp are then
                // overwritten in both UserInfo and LordManager.
                long beforeExp = userInfo.Exp;
                long userExp = _amount - userInfo.Exp;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString(432) + " +" + userExp;

                short beforeLevel = userInfo.Level;
                userInfo.Level = _level;
                userInfo.Exp = _amount;
                ClassSingleton<LordManager>.Instance.Level = userInfo.Level;
                ClassSingleton<LordManager>.Instance.Exp = userInfo.Exp;
                LimitedSingleton<BasicUI>.Instance.UpdateResource();
                // A level-up packet is queued only when the new level is higher than the old one.
                if (_level > beforeLevel)
                {
                    TPLevelUp levelUp = new TPLevelUp(userInfo.Level);
                    ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(levelUp);
                }
                break;
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_FOOD:
                SetPieceBackgroundOff();
                textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_food");
                textureIcon.width = 200;
                textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString(606) + " +" + string.Format("{0:N0}", _amount);
                // A resource reward is applied by queueing a TPGatherResource with the amount and
                // matching resource type. The label shows the amount with thousands separators.
                TPGatherResource tpGatherResourceFood = new TPGatherResource(0, _amount, Constant.RESOURCE_TYPE.RT_FOOD);
                ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(tpGatherResourceFood);
                break;
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_GOLD:
                SetPieceBackgroundOff();
                textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_gold");
                textureIcon.width = 200;
                textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString(607) + " +" + string.Format("{0:N0}", _amount);
                TPGatherResource tpGatherResourceGold = new TPGatherResource(0, _amount, Constant.RESOURCE_TYPE.RT_GOLD);
                ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(tpGatherResourceGold);
                break;
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_MANASTONE:
                SetPieceBackgroundOff();
                textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_manastone");
                textureIcon.width = 200;
                textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString(608) + " +" + string.Format("{0:N0}", _amount);
                TPGatherResource tpGatherResourceManastone = new TPGatherResource(0, _amount, Constant.RESOURCE_TYPE.RT_MANASTONE);
                ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(tpGatherResourceManastone);
                break;
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_GEM:
                SetPieceBackgroundOff();
                textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_crystal");
                textureIcon.width = 200;
                textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString(425) + " +" + string.Format("{0:N0}", _amount);
                TPGatherResource tpGatherResourceGem = new TPGatherResource(0, _amount, Constant.RESOURCE_TYPE.RT_GEM);
                ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(tpGatherResourceGem);
                break;
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_FIGHT_MONEY:
                SetPieceBackgroundOff();
                textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_social_m");
                textureIcon.width = 200;
                textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString(440) + " +" + string.Format("{0:N0}", _amount);
                TPGatherResource tpGatherResourceFightMoney = new TPGatherResource(0, _amount, Constant.RESOURCE_TYPE.RT_FIGHT_MONEY);
                ClassSingleton<TerritoryPacketManager>.Instance.AddPacket(tpGatherResourceFightMoney);
                break;
            // The key reward only sets its icon and label; no packet is queued here.
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_KEY:
                SetPieceBackgroundOff();
                textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ResourceIcon", "goldkey");
                textureIcon.width = 200;
                textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString(434) + " +" + _amount;
                break;
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_RUNE:
                SetPieceBackgroundOff(); 
                CSVData csvItem = ClassSingleton<CSVDataManager>.Instance.GetData("rune");
                // For RUNE and PIECE, _amount is a row ID into the rune or piece table rather than
                // a quantity. With 0, the branch sets nothing more.
                if (_amount != 0)
                {
                    string itemName = Util.GetTextFromCSV(csvItem, (int)_amount, "NAME_ID");
                    labelType.text = itemName;
                    textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", csvItem.GetStringValue((int)_amount, "ICON"));
                    textureIcon.width = 200;
                    textureIcon.height = 200;
                }
                break;
            case Constant.TREASURE_REWARD_TYPE.TREASURE_REWARD_TYPE_PIECE:
                CSVData pieceCsvData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
                if (_amount != 0)
                {
                    int pieceType = pieceCsvData.GetIntValue((int)_amount, "ITEM_TYPE");
                    int completeId = pieceCsvData.GetIntValue((int)_amount, "COMPLETE_ID");
                    labelType.stringId = pieceCsvData.GetIntValue((int)_amount, "NAME_ID");
                    NGUITools.SetActive(_spriteGrade.gameObject, true);
                    // Item type 85 takes the hero path: it uses the hero background, the portrait
                    // and the rank from the hero row named by COMPLETE_ID. Other types take the
                    // icon and rank from the item row.
                    if (pieceType == 85)
                    {
                        _objectBackgroundHeroPiece.SetActive(true);

                        CSVData heroCsvData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
                        textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", heroCsvData.GetStringValue(completeId, "PORTRAIT"));

                        int rank = heroCsvData.GetIntValue(completeId, "RANK");
                        string rankString = Util.GetTextureNameStringByRank((Constant.COMMON_RANK)rank);
                        _spriteGrade.spriteName = rankString;
                    }
                    else
                    {
                        _objectBackgroundItemPiece.SetActive(true);

                        CSVData itemCsvData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
                        string icon = itemCsvData.GetStringValue(completeId, "ICON");
                        textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", icon);

                        Constant.COMMON_RANK rank = Util.GetItemDataRank(completeId);
                        string rankString = Util.GetTextureNameStringByRank(rank);
                        _spriteGrade.spriteName = rankString;
                    }
                    // Piece icons are sized 134 by 134 rather than the 200 used by most other
                    // types.
                    textureIcon.width = 134;
                    textureIcon.height = 134;
                }
                break;
        }
    }

    public override void Open(UIParam param)
    {
        // Clips Box3 to Box6 load into slots 0 to 3. PlaySound uses slots 0 and 1, and Update uses
        // slots 2 and 3.
        string boxNameSubString = "Box";
        _effectSounds= new AudioClip[4];
        for(int i=0;i<4;++i)
        {
            _effectSounds[i] = MonoSingleton<AssetController>.UniqueInstance.GetAsset<AudioClip>("Sound/StructureSound", boxNameSubString + (i+3).ToString());
        }

        // PlaySound starts before the box choice below, so its two sounds play whether or not the
        // box is shown.
        StartCoroutine("PlaySound");
        
        Constant.TREASURE_REWARD_TYPE eType = (param as TreasureReceivePopupWindowParam).eTreasureType;
        _eType = eType;

        long nAmount = (param as TreasureReceivePopupWindowParam).nAmount;
        _amount = nAmount;

        short nLevel = (param as TreasureReceivePopupWindowParam).nLevel;
        _level = nLevel;

        bool bShowBox = (param as TreasureReceivePopupWindowParam).bShowBox;

        // Without the box, the animation check is switched off and the reward is applied and shown
        // immediately.
        if (bShowBox == true)
        {
            _objectTreasure.SetActive(true);
            _animTreasure.Play("Unpack01");
        }
        else
        {
            _objectTreasure.SetActive(false);
            bAnimIsPlayingCheck = false;
            SetData();
            _objectDataPanel.SetActive(true);
        }
    }

    public override void Close()
    { }

    public void ClickConfirmBtn()
    {
        Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickConfirmBtn);
        LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
    } 

    /// <summary>
    /// The second clip plays two seconds after the first.
    /// </summary>
    IEnumerator PlaySound()
    {
        PlayBoxSound(_effectSounds[0]);
        yield return new WaitForSeconds(2f);
        PlayBoxSound(_effectSounds[1]);
    } 

    void PlayBoxSound(AudioClip effectSound)
    {
        AudioSource audio;
        // Sounds play through the AudioSource on OptionManager's object, replacing whatever clip
        // it held. A missing source or clip skips playback.
        audio = Singleton<OptionManager>.Instance.GetComponent("AudioSource") as AudioSource;
        if (audio != null && effectSound != null)
        {
            audio.clip = effectSound;
            audio.Play();
        }
    }
}
