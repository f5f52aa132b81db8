/*
 * Shows one battle reward in one of six prefab panels, chosen by reward type. SetData hides every
 * panel first, then calls a per-type method that turns one panel on and fills it from the CSV row
 * whose ID is the reward value, loading icons and portraits through AssetController. For the five
 * resource types, the value is an amount instead of an ID. Cubic and cubic-remover rewards reuse
 * the rune panel, and piece rewards choose between the hero-soul and item-piece panels by the
 * piece row's ITEM_TYPE. Because each call resets the panels first, the same instance can be
 * refilled for any number of rewards.
 */
using UnityEngine;

public class BattleReward : MonoBehaviour
{
	/// <summary>
	/// Root objects of the six panels. SetData turns them all off and the chosen Set method turns
	/// one back on, so at most one is visible after a call.
	/// </summary>
	[SerializeField] private GameObject _rewardResource; 
	[SerializeField] private GameObject _rewardItem; 
	[SerializeField] private GameObject _rewardHero; 
	[SerializeField] private GameObject _rewardRune;
    [SerializeField] private GameObject _rewardHeroSoul;
    [SerializeField] private GameObject _rewardItemPiece;

	/// <summary>
	/// Resource panel widgets. The sprite name is the reward type run through EnumToString, so the
	/// case that picks this panel also picks the icon.
	/// </summary>
	[SerializeField] private UISprite _resourceSprite;         
	[SerializeField] private UILabel _resourceValueLabel;
	
	[SerializeField] private UITexture _itemIconTexture;
	[SerializeField] private UISprite _itemRankSprite;
    [SerializeField] private UILabel _itemNameLabel;  
	
	[SerializeField] private UITexture _heroPortraitTexture;
	[SerializeField] private UISprite _heroRankSprite;
	[SerializeField] private UISprite _heroClassSprite;
	[SerializeField] private UILabel _heroNameLabel;
	
	/// <summary>
	/// Rune panel widgets, also filled by SetCubicReward and SetCubicRemoverReward.
	/// </summary>
	[SerializeField] private UITexture _runeIconTexture;
    [SerializeField] private UILabel _runeNameLabel;

    /// <summary>
    /// Hero-soul panel, filled from the hero row that the piece's COMPLETE_ID points to rather than
    /// from the piece row itself.
    /// </summary>
    [SerializeField] private UITexture _heroSoulPortraitTexture;
    [SerializeField] private UISprite _heroSoulRank;
    [SerializeField] private UILabel _heroSoulNameLabel;

    /// <summary>
    /// Item-piece panel, filled from the item row that the piece's COMPLETE_ID points to.
    /// </summary>
    [SerializeField] private UITexture _itemPieceTexture;
    [SerializeField] private UISprite _itemPieceRank;
    [SerializeField] private UILabel _itemPieceNameLabel;

	/// <summary>
	/// For the five resource types, value is an amount. For every other type it is a CSV row ID. A
	/// type that is not in the switch leaves every panel hidden.
	/// </summary>
	public void SetData(Constant.BATTLE_REWARD_TYPE type, long value)
	{
        // Hiding all six panels before choosing keeps a previous reward's panel from staying
        // visible when this instance is reused for another type.
        NGUITools.SetActive(_rewardResource, false);
        NGUITools.SetActive(_rewardItem, false);
        NGUITools.SetActive(_rewardHero, false);
        NGUITools.SetActive(_rewardRune, false);
        NGUITools.SetActive(_rewardHeroSoul, false);
        NGUITools.SetActive(_rewardItemPiece, false);

		switch(type)
		{
		case Constant.BATTLE_REWARD_TYPE.BRT_EXP:
		case Constant.BATTLE_REWARD_TYPE.BRT_GOLD:
		case Constant.BATTLE_REWARD_TYPE.BRT_FOOD: 
		case Constant.BATTLE_REWARD_TYPE.BRT_MANASTONE:
		case Constant.BATTLE_REWARD_TYPE.BRT_GEM:
			{
				SetResourceReward(type, value);
			}
			break;
        case Constant.BATTLE_REWARD_TYPE.BRT_EQUIPITEM:
            {
                SetItemReward(value);
            }
            break;
        case Constant.BATTLE_REWARD_TYPE.BRT_HERO:
            {
                SetHeroReward(value);
            }
            break;
        case Constant.BATTLE_REWARD_TYPE.BRT_RUNE:
            {
                SetRuneReward(value);
            }
            break;
        case Constant.BATTLE_REWARD_TYPE.BRT_PIECE:
            {
                SetHeroSoulReward(value);
            }
            break;
        case Constant.BATTLE_REWARD_TYPE.BRT_CUBIC:
            {
                SetCubicReward(value);
            }
            break;
        case Constant.BATTLE_REWARD_TYPE.BRT_CUBIC_REMOVER:
            {
                SetCubicRemoverReward(value);
            }
            break;
		}
	}

	/// <summary>
	/// value is cast to int before ConvertCommaNnumber formats it for the label.
	/// </summary>
	private void SetResourceReward(Constant.BATTLE_REWARD_TYPE type, long value)
	{
        NGUITools.SetActive(_rewardResource, true);
		_resourceSprite.spriteName = Constants.EnumToString<Constant.BATTLE_REWARD_TYPE>(type);  
		_resourceValueLabel.text = Constants.ConvertCommaNnumber((int)value);
	}

    /// <summary>
    /// value is the item row ID. Instead of reading a stored rank, it reads the item's stats and
    /// lets RankManager compute a rank from them.
    /// </summary>
    private void SetItemReward(long value)
    {
        NGUITools.SetActive(_rewardItem, true);
        CSVData itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
        Constant.ITEM_TYPE itemType = (Constant.ITEM_TYPE)itemData.GetIntValue((int)value, "ITEM_TYPE");
        int hp = itemData.GetIntValue((int)value, "HP");
        int atk = itemData.GetIntValue((int)value, "ATK");
        int def = itemData.GetIntValue((int)value, "DEF");
        int dex = itemData.GetIntValue((int)value, "DEX");
        int moveSpeed = itemData.GetIntValue((int)value, "MOVE_SPEED");
        int atRange = itemData.GetIntValue((int)value, "AT_RANGE");
        // Resistance columns are stored around 100, and subtracting 100 passes only the offset: a
        // stored 120 becomes 20, 100 becomes 0 and 80 becomes -20.
        int impact = itemData.GetIntValue((int)value, "RES_IMPACT") - 100;
        int holy = itemData.GetIntValue((int)value, "RES_HOLY") - 100;
        int fire = itemData.GetIntValue((int)value, "RES_FIRE") - 100;
        int ice = itemData.GetIntValue((int)value, "RES_ICE") - 100;
        int lightning = itemData.GetIntValue((int)value, "RES_LIGHTNING") - 100;  
        string iconName = itemData.GetStringValue((int)value, "ICON");

        // Arguments follow GetItemRank's order: item type, then six stats, then the five
        // resistance offsets.
        Constant.COMMON_RANK itemRank = ClassSingleton<RankManager>.Instance.GetItemRank(
                                                                                         itemType, 
                                                                                         hp, 
                                                                                         atk, 
                                                                                         def,
                                                                                         dex,
                                                                                         moveSpeed,
                                                                                         atRange,
                                                                                         impact,
                                                                                         holy,
                                                                                         fire, 
                                                                                         ice, 
                                                                                         lightning);

        // The icon is loaded by the row's ICON name from ArtAsset/UI/ItemIcon and cast to Texture
        // for UITexture.mainTexture.
        _itemIconTexture.mainTexture = (Texture)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName, false);
        _itemRankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(itemRank);
        // The label gets the NAME_ID as its stringId rather than text assigned here.
        _itemNameLabel.stringId = itemData.GetIntValue((int)value, "NAME_ID"); 
    }

    /// <summary>
    /// Same rank computation as SetItemReward, except the hero's CLASS takes the item type's place
    /// and also chooses the class sprite.
    /// </summary>
    private void SetHeroReward(long value)
    {
        NGUITools.SetActive(_rewardHero, true);
        CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
        Constant.JOB_CLASS jobClass = (Constant.JOB_CLASS)heroData.GetIntValue((int)value, "CLASS");
        int hp = heroData.GetIntValue((int)value, "HP");
        int atk = heroData.GetIntValue((int)value, "ATK");
        int def = heroData.GetIntValue((int)value, "DEF");
        int dex = heroData.GetIntValue((int)value, "DEX");
        int moveSpeed = heroData.GetIntValue((int)value, "MOVE_SPEED");
        int atRange = heroData.GetIntValue((int)value, "AT_RANGE");
        // Same 100 offset on resistances as for items, e.g. a stored 130 is passed as 30.
        int impact = heroData.GetIntValue((int)value, "RES_IMPACT") - 100;
        int holy = heroData.GetIntValue((int)value, "RES_HOLY") - 100;
        int fire = heroData.GetIntValue((int)value, "RES_FIRE") - 100;
        int ice = heroData.GetIntValue((int)value, "RES_ICE") - 100;
        int lightning = heroData.GetIntValue((int)value, "RES_LIGHTNING") - 100; 
        string portraitName = heroData.GetStringValue((int)value, "PORTRAIT");

        Constant.COMMON_RANK heroRank = ClassSingleton<RankManager>.Instance.GetHeroRank(
                                                                                         jobClass, 
                                                                                         hp, 
                                                                                         atk, 
                                                                                         def, 
                                                                                         dex, 
                                                                                         moveSpeed, 
                                                                                         atRange, 
                                                                                         impact, 
                                                                                         holy, 
                                                                                         fire, 
                                                                                         ice, 
                                                                                         lightning);

        // Hero portraits come from the ArtAsset/UI/portraitui108 folder, not the item icon folder.
        _heroPortraitTexture.mainTexture = (Texture)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", portraitName, false);
        _heroRankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(heroRank);
        _heroClassSprite.spriteName = Constants.EnumToString<Constant.JOB_CLASS>(jobClass);
        _heroNameLabel.stringId = heroData.GetIntValue((int)value, "NAME_ID"); 
    }

    /// <summary>
    /// value is a row ID in the rune table. Only the icon and name are shown; no rank is computed.
    /// </summary>
    private void SetRuneReward(long value)
    {
        NGUITools.SetActive(_rewardRune, true);
        CSVData runeData = ClassSingleton<CSVDataManager>.Instance.GetData("rune");  
        string iconName = runeData.GetStringValue((int)value, "ICON");   
        _runeIconTexture.mainTexture = (Texture)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName, false);   
        _runeNameLabel.stringId = runeData.GetIntValue((int)value, "NAME_ID"); 
    }

    /// <summary>
    /// Shows a cubic reward in the rune panel. It differs from SetRuneReward only in reading the
    /// cubic_item table.
    /// </summary>
    private void SetCubicReward(long value)
    {
        NGUITools.SetActive(_rewardRune, true);
        CSVData runeData = ClassSingleton<CSVDataManager>.Instance.GetData("cubic_item");  
        string iconName = runeData.GetStringValue((int)value, "ICON");   
        _runeIconTexture.mainTexture = (Texture)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName, false);   
        _runeNameLabel.stringId = runeData.GetIntValue((int)value, "NAME_ID"); 
    }

    /// <summary>
    /// Shows a cubic remover in the rune panel, read from the consume_item table.
    /// </summary>
    private void SetCubicRemoverReward(long value)
    {
        NGUITools.SetActive(_rewardRune, true);
        CSVData runeData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");  
        string iconName = runeData.GetStringValue((int)value, "ICON");   
        _runeIconTexture.mainTexture = (Texture)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", iconName, false);   
        _runeNameLabel.stringId = runeData.GetIntValue((int)value, "NAME_ID"); 
    }

    /// <summary>
    /// value is a row in the piece table. COMPLETE_ID points to the hero or item the piece belongs
    /// to, and ITEM_TYPE decides which panel is used.
    /// </summary>
    private void SetHeroSoulReward(long value)
    {
        CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("piece");
        
        int item_type = data.GetIntValue((int)value, "ITEM_TYPE");
        int completeId = data.GetIntValue((int)value, "COMPLETE_ID");
        // The name is resolved here as text through Util.GetTextFromCSV, not assigned as a
        // stringId, so its emptiness can be checked first.
        string name = Util.GetTextFromCSV(data, (int)value, "NAME_ID");
        
        // A missing name is logged and no panel is activated, so all six stay hidden from SetData.
        if (string.IsNullOrEmpty(name)) 
        {
            Debug.LogError("BattleReward.SetHeroSoulReward, dataid:" + (int)value + ", key column:NAME_ID");
            return;
        }
        
        // Only ITEM_TYPE.IT_HERO_PIECE picks the hero-soul panel. Every other item type falls through to
        // the item-piece panel.
        if (item_type == (int)Constant.ITEM_TYPE.IT_HERO_PIECE)
        {
            NGUITools.SetActive(_rewardHeroSoul, true);
            _heroSoulNameLabel.text = name;
            
            CSVData heroData = ClassSingleton<CSVDataManager>.Instance.GetData("hero");
            // The rank is read straight from the hero table's RANK column, unlike SetHeroReward,
            // which derives it from stats through RankManager.
            Constant.COMMON_RANK rank = (Constant.COMMON_RANK)heroData.GetIntValue(completeId, "RANK");
            
            _heroSoulRank.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(rank);
            
            string portraitName = heroData.GetStringValue(completeId, "PORTRAIT");
            _heroSoulPortraitTexture.mainTexture = (Texture)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/portraitui108", portraitName, false);
        }
        else
        {
            NGUITools.SetActive(_rewardItemPiece, true);
            _itemPieceNameLabel.text = name;
            
            CSVData itemData = ClassSingleton<CSVDataManager>.Instance.GetData("item");
            
            string texturename = itemData.GetStringValue(completeId, "ICON");
            _itemPieceTexture.mainTexture = (Texture)MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", texturename, false); 
            
            // The piece's rank comes from Util.GetItemDataRank for the completed item.
            // Util.GetTextureNameStringByRank turns it into the sprite name instead of
            // EnumToString.
            Constant.COMMON_RANK rank = Util.GetItemDataRank(completeId);
            string textureName = Util.GetTextureNameStringByRank(rank); 
            _itemPieceRank.spriteName = textureName; 
        }
    }
}
