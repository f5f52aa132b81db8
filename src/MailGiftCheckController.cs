/*
 * Shows the details of one mail gift in a popup and sends the request to receive it. Init looks
 * the mail up by serial in the user's mail manager and stores the serial. It then sets the title
 * either from the mail's own message or from a string-table template. A switch on the present type
 * chooses the icon texture and its size, the frame sprites, the question mark and the type label.
 * Currency-style types show a fixed texture and nPresentID as the amount. Heroes, equipment,
 * consumables, runes and pieces show a CSV-table entry when nPresentID is non-zero, or a question
 * mark and a descriptive label when it is zero. ClickReceive sends the stored serial and closes
 * the popup.
 */
using UnityEngine;

public class MailGiftCheckController : MonoBehaviour
{
    public UILabel labelTitle = null;
    public UILabel labelType = null;
    public UITexture textureIcon = null;
    public UISprite spriteIcon = null;
    public UISprite spriteBackground1 = null;
    public UISprite spriteBackground2 = null;
    public UILabel labelQustionMark = null;

    /// <summary>
    /// Serial of the displayed mail, written by Init and read by ClickReceive. If Init finds no
    /// mail, it keeps its previous value.
    /// </summary>
    public System.Int64 nMailSrl = 0;
    
    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    public void ClickReceive()
    {
        // The request carries the 8-byte mail serial followed by two 2-byte zero values.
        NetworkModule.OutPacket mailReceiveGiftRequest = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_MailReceiveGiftRequest);
        mailReceiveGiftRequest.Encode8(this.nMailSrl);

        mailReceiveGiftRequest.Encode2((short)0);
        mailReceiveGiftRequest.Encode2((short)0);

        // The loading popup opens only when the send reports success, but the popup closes in
        // either case because OnClickClose runs afterwards.
        if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(mailReceiveGiftRequest) == true)
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }

        this.OnClickClose();
    }

    public void OnClickClose()
    {
        NGUITools.SetActive(this.gameObject, false);
    }


    /// <summary>
    /// Both background sprites are always switched together; they form the frame used around hero
    /// portraits.
    /// </summary>
    public void SetHeroFrame(bool bFlag)
    {
        NGUITools.SetActive(this.spriteBackground1.gameObject, bFlag);
        NGUITools.SetActive(this.spriteBackground2.gameObject, bFlag);
    }
    
    public void Init(System.Int64 nSrl)
    {
        CMailManager pMailManager = GSingleton<UserManager>.UniqueInstance.MailManager;
        MailInfo pMail = pMailManager.GetMail(nSrl);

        // An unknown serial returns before anything is changed, so fields and widgets from any
        // previously shown mail stay as they were.
        if(pMail == null)
        {
            return;
        }

        this.nMailSrl = nSrl;

        // A non-empty custom message takes priority. Otherwise the nTextID template is formatted
        // with the first two nTextParam values as {0} and {1}.
        if (!string.IsNullOrEmpty(pMail.strMessage))
        {
            labelTitle.text = pMail.strMessage;
        }
        else
        {
            string strText = GSingleton<StringTable>.UniqueInstance.GetString(pMail.nTextID);
            strText = string.Format(strText, pMail.nTextParam[0].ToString(), pMail.nTextParam[1].ToString());
            labelTitle.text = strText;
        }
      
        // A present type with no matching case leaves the icon, label and frame exactly as the
        // previous Init set them.
        switch (pMail.ePresentType)
        {
            // Fixed-icon cases hide the frame, the sprite icon and the question mark and show a
            // texture from the asset controller. The label is the type's string followed by " +"
            // and nPresentID, so nPresentID 500 yields the EXP string then " +500".
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_EXP:
                this.SetHeroFrame(false);
                NGUITools.SetActive(this.spriteIcon.gameObject, false);
                NGUITools.SetActive(this.textureIcon.gameObject, true);
                NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "img_userlever_crown_b");
                // This crown texture is sized 198 by 153, while every other fixed icon below uses
                // 200 by 200.
                this.textureIcon.width = 198;
                this.textureIcon.height = 153;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_EXP) + " +" + pMail.nPresentID;
                break;
            // Same layout as the EXP case, with the food icon at 200 by 200.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_FOOD:
                this.SetHeroFrame(false);
                NGUITools.SetActive(this.spriteIcon.gameObject, false);
                NGUITools.SetActive(this.textureIcon.gameObject, true);
                NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_food");
                this.textureIcon.width = 200;
                this.textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_FOOD) + " +" + pMail.nPresentID;
                break;
            // Same layout, with the gold icon and the gold label string.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_GOLD:
                this.SetHeroFrame(false);
                NGUITools.SetActive(this.spriteIcon.gameObject, false);
                NGUITools.SetActive(this.textureIcon.gameObject, true);
                NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_gold");
                this.textureIcon.width = 200;
                this.textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_GOLD) + " +" + pMail.nPresentID;
                break;
            // Same layout, with the manastone icon and its label string.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_MANASTONE:
                this.SetHeroFrame(false);
                NGUITools.SetActive(this.spriteIcon.gameObject, false);
                NGUITools.SetActive(this.textureIcon.gameObject, true);
                NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_manastone");
                this.textureIcon.width = 200;
                this.textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_MANASTONE) + " +" + pMail.nPresentID;
                break;
            // Same layout; the gem type uses the crystal texture.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_GEM:
                this.SetHeroFrame(false);
                NGUITools.SetActive(this.spriteIcon.gameObject, false);
                NGUITools.SetActive(this.textureIcon.gameObject, true);
                NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_crystal");
                this.textureIcon.width = 200;
                this.textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_GEM) + " +" + pMail.nPresentID;
                break;
            // Same layout; the fight money type uses the icon_social_m texture.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_FIGHT_MONEY:
                this.SetHeroFrame(false);
                NGUITools.SetActive(this.spriteIcon.gameObject, false);
                NGUITools.SetActive(this.textureIcon.gameObject, true);
                NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/NUIAssetsTexture", "icon_social_m");
                this.textureIcon.width = 200;
                this.textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_FIGHT_MONEY) + " +" + pMail.nPresentID;
                break;
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_KEY:
                this.SetHeroFrame(false);
                NGUITools.SetActive(this.spriteIcon.gameObject, false);
                NGUITools.SetActive(this.textureIcon.gameObject, true);
                NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                // The key icon is loaded from the ResourceIcon folder instead of NUIAssetsTexture.
                this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ResourceIcon", "goldkey");
                this.textureIcon.width = 200;
                this.textureIcon.height = 200;
                labelType.text = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_KEY) + " +" + pMail.nPresentID;
                break;
            // The hero case does not call SetHeroFrame; instead it enables both background sprites
            // at its end, so hero presents always show the frame.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_HERO:
                NGUITools.SetActive(this.spriteIcon.gameObject, false);
                CSVData pHeroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
                // A non-zero nPresentID is a row in the hero table. The label comes from its
                // NAME_ID column and the portrait texture from its PORTRAIT column in the
                // portraitui108 folder.
                if (pMail.nPresentID != 0)
                {
                    string strName = Util.GetTextFromCSV(pHeroData, pMail.nPresentID, "NAME_ID");
                    this.labelType.text = strName;
                    NGUITools.SetActive(this.textureIcon.gameObject, true);
                    this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", Util.GetTextFromCSV(pHeroData, pMail.nPresentID, "PORTRAIT"));
                    NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                }
                else
                {
                    // Random hero: a grade of 0 shows the rank range "E~SS"; any other grade shows
                    // the rank mark for btGradeRandom. The title set earlier is then replaced by
                    // the nTextID template formatted with this rank.
                    string strRank = string.Empty;
                    if (pMail.btGradeRandom == 0)
                    {
                        strRank = "E~SS";
                    }
                    else
                    {
                        strRank = Util.GetStringByRankOnlyMark((Constant.COMMON_RANK)pMail.btGradeRandom);
                    }

                    labelTitle.text = string.Format(GSingleton<StringTable>.UniqueInstance.GetString(pMail.nTextID), strRank);
                    NGUITools.SetActive(this.textureIcon.gameObject, false);
                    NGUITools.SetActive(this.labelQustionMark.gameObject, true);
                    string strHero = GSingleton<StringTable>.UniqueInstance.GetString(438);
                    string strNameHero = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_RANDOM_HERO_NAME);
                    // The label depends on grade and category. Grade 0 with category 6 gives the
                    // prefix and the random-hero name with no space. A positive grade with any
                    // other category gives the rank and a service text. Any other non-zero grade
                    // gives the rank and the random-hero name. Grade 0 with another category gives
                    // the job name for btCategoryRandom; for example, category 2 gives prefix, job
                    // string for 2, then the name.
                    if (pMail.btGradeRandom == 0 && pMail.btCategoryRandom == 6)
                    {
                        this.labelType.text = strHero + strNameHero;
                    }
                    else if (pMail.btGradeRandom > 0 && pMail.btCategoryRandom != 6)
                    {
                        this.labelType.text = strHero + " " + Util.GetStringByRank((Constant.COMMON_RANK)pMail.btGradeRandom) + " " + ServiceText.GetSerivceText(ServiceText.eTextID.STRID_HERO_WAR_2);
                    }
                    else if (pMail.btGradeRandom != 0)
                    {
                        this.labelType.text = strHero + " " + Util.GetStringByRank((Constant.COMMON_RANK)pMail.btGradeRandom) + " " + strNameHero;
                    }
                    else
                    {
                        this.labelType.text = strHero + " " + Util.GetStringByJob((Constant.JOB_CLASS)pMail.btCategoryRandom) + " " + strNameHero;
                    }
                }

                // Reached by both hero branches, so the frame is on whether the hero is fixed or
                // random.
                NGUITools.SetActive(this.spriteBackground1.gameObject, true);
                NGUITools.SetActive(this.spriteBackground2.gameObject, true);
                break;
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_EQUIPITEM:
                {
                    NGUITools.SetActive(this.spriteIcon.gameObject, false);
                    // Equipment follows the hero pattern, using the item table and the ItemIcon
                    // folder for a specific item.
                    CSVData pItemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
                    if (pMail.nPresentID != 0)
                    {
                        string strName = Util.GetTextFromCSV(pItemData, pMail.nPresentID, "NAME_ID");
                        this.labelType.text = strName;
                        NGUITools.SetActive(this.textureIcon.gameObject, true);
                        this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", Util.GetTextFromCSV(pItemData, pMail.nPresentID, "ICON"));
                        NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(this.textureIcon.gameObject, false);
                        NGUITools.SetActive(this.labelQustionMark.gameObject, true);
                        string strItem = GSingleton<StringTable>.UniqueInstance.GetString(438);
                        string strItemName = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_RANDOM_EQUIPITEM_NAME);
                        // Random equipment: grade and category both 0 give the generic name only.
                        // Both set gives rank, the item_type TYPE_NAME for the category, and the
                        // generic name. Only a non-zero grade gives rank and generic name.
                        // Otherwise the type name and the generic name are shown.
                        if (pMail.btGradeRandom == 0 && pMail.btCategoryRandom == 0)
                        {
                            this.labelType.text = strItem + strItemName;
                        }
                        else if (pMail.btGradeRandom > 0 && pMail.btCategoryRandom != 0)
                        {
                            CSVData pCSVItemType = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
                            string strGrade = Util.GetTextFromCSV(pCSVItemType, pMail.btCategoryRandom, "TYPE_NAME");
                            this.labelType.text = strItem + " " + Util.GetStringByRank((Constant.COMMON_RANK)pMail.btGradeRandom) + " " + strGrade + " " + strItemName;
                        }
                        else if (pMail.btGradeRandom != 0)
                        {
                            this.labelType.text = strItem + " " + Util.GetStringByRank((Constant.COMMON_RANK)pMail.btGradeRandom) + " " + strItemName;
                        }
                        else
                        {
                            CSVData pCSVItemType = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
                            string strGrade = Util.GetTextFromCSV(pCSVItemType, pMail.btCategoryRandom, "TYPE_NAME");
                            this.labelType.text = strItem + " " + strGrade + " " + strItemName;
                        }
                    }
                }
                break;
            // Consumables use the consume_item table for a specific item and the ItemIcon folder
            // for its icon.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_CONSUME:
                {
                    NGUITools.SetActive(this.spriteIcon.gameObject, false);
                    CSVData pConsumeData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
                    if (pMail.nPresentID != 0)
                    {
                        string strName = Util.GetTextFromCSV(pConsumeData, pMail.nPresentID, "NAME_ID");
                        this.labelType.text = strName;
                        NGUITools.SetActive(this.textureIcon.gameObject, true);
                        this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", Util.GetTextFromCSV(pConsumeData, pMail.nPresentID, "ICON"));
                        NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(this.textureIcon.gameObject, false);
                        NGUITools.SetActive(this.labelQustionMark.gameObject, true);
                        string strConsume = GSingleton<StringTable>.UniqueInstance.GetString(438);
                        // A random consumable with a category shows the prefix directly followed
                        // by the item_type TYPE_NAME, with no space. Category 0 falls back to the
                        // generic random-use-item name; the grade is not used.
                        if (pMail.btCategoryRandom != 0)
                        {
                            CSVData pCSVItemType = ClassSingleton<CSVDataManager>.Instance.GetData("item_type");
                            string strType = Util.GetTextFromCSV(pCSVItemType, pMail.btCategoryRandom, "TYPE_NAME");
                            this.labelType.text = strConsume + strType;
                        }
                        else
                        {
                            string strConsumeItemName = GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_RANDOM_USE_ITEM_NAME);
                            this.labelType.text = strConsume + strConsumeItemName;
                        }
                    }
                }
                break;
            // Runes show a specific rune from the rune table, or the prefix and the generic
            // random-rune name; grade and category play no part.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_RUNE:
                {
                    NGUITools.SetActive(this.spriteIcon.gameObject, false);
                    CSVData pRuneData = ClassSingleton<CSVDataManager>.Instance.GetData("rune");
                    if (pMail.nPresentID != 0)
                    {
                        string strName = Util.GetTextFromCSV(pRuneData, pMail.nPresentID, "NAME_ID");
                        this.labelType.text = strName;
                        NGUITools.SetActive(this.textureIcon.gameObject, true);
                        this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", Util.GetTextFromCSV(pRuneData, pMail.nPresentID, "ICON"));
                        NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(this.textureIcon.gameObject, false);
                        NGUITools.SetActive(this.labelQustionMark.gameObject, true);
                        string strRune = GSingleton<StringTable>.UniqueInstance.GetString(438);
                        this.labelType.text = strRune + GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_RANDOM_RUNE_NAME);
                    }
                }
                break;
            // Pieces take their name from the piece table but their portrait from the hero table.
            // The hero row is found through the piece row's COMPLETE_ID column.
            case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_PIECE:
                {
                    NGUITools.SetActive(this.spriteIcon.gameObject, false);
                    CSVData pPieceData = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
                    if (pMail.nPresentID != 0)
                    {
                        string strName = Util.GetTextFromCSV(pPieceData, pMail.nPresentID, "NAME_ID");
                        int nCompleteHero = pPieceData.GetIntValue(pMail.nPresentID, "COMPLETE_ID");
                        this.labelType.text = strName;
                        NGUITools.SetActive(this.textureIcon.gameObject, true);
                        // pHeroData was declared in the hero case. Every section of a C# switch
                        // shares one scope, so here it is only assigned, not declared again.
                        pHeroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
                        this.textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", Util.GetTextFromCSV(pHeroData, nCompleteHero, "PORTRAIT"));
                        NGUITools.SetActive(this.labelQustionMark.gameObject, false);
                    }
                    else
                    {
                        // A random piece shows the question mark, the prefix and the generic
                        // random-piece name.
                        NGUITools.SetActive(this.textureIcon.gameObject, false);
                        NGUITools.SetActive(this.labelQustionMark.gameObject, true);
                        string strRune = GSingleton<StringTable>.UniqueInstance.GetString(438);
                        this.labelType.text = strRune + GSingleton<StringTable>.UniqueInstance.GetString((int)StringMaster.STRING_ID.STRING_ID_MAIL_MENU_RANDOM_PIECE_NAME);
                    }
                }
                break;
        }
    }
}
