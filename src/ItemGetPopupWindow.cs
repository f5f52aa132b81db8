/*
 * Shows an item the player just received: its icon, its name and, for equipment, a rank sprite.
 * The parameter decides whether the item or the consume_item table is used.
 */
using UnityEngine;

public class ItemGetPopupWindow : PopupUIWindowBase
{
	private int _nID;
	public UITexture textureIcon;
	public UILabel labelName;
	[SerializeField]
	private UISprite _spriteGrade;

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}

	#region PopupUIWindowBase

	public override void Open( UIParam param )
	{
		_nID = (param as ItemGetPopupWindowParam).nID;
		bool bIsConsume = (param as ItemGetPopupWindowParam).bIsConsume;
		long srl = (param as ItemGetPopupWindowParam).nSrl;

		CSVData itemData = null;
		// bIsConsume picks the table, and that same table supplies both the icon and the NAME_ID
		// name below.
		if( !bIsConsume )
		{
			itemData  = ClassSingleton<CSVDataManager>.Instance.GetData("item");
		}else
		{
			itemData = ClassSingleton<CSVDataManager>.Instance.GetData("consume_item");
		}

		string sIconPath = itemData.GetStringValue(_nID, "ICON");
		textureIcon.mainTexture = MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture2D>("ArtAsset/UI/ItemIcon", sIconPath);

		if(!bIsConsume)
		{
			Constant.COMMON_RANK rank = Util.GetItemDataRank(_nID);
			string strRank = string.Empty;

			// When the serial belongs to an item in the inventory, that item's own current rank is
			// shown; otherwise the rank stored for the data id is used.
			if(ClassSingleton<ItemManager>.Instance.GetItem(srl)==null)
			{
				strRank = Util.GetTextureNameStringByRank(rank);
			}else
			{
				strRank = Constants.EnumToString<Constant.COMMON_RANK>(ClassSingleton<ItemManager>.Instance.GetItem(srl).LiquidData.Rank);
			}
			_spriteGrade.spriteName = strRank;
		}else
		{
			// Consumables have no rank, so the grade sprite is hidden.
			_spriteGrade.gameObject.SetActive(false);
		}
		labelName.text = Util.GetTextFromCSV(itemData, _nID, "NAME_ID");
	}

	public override void Close() 
	{
		
	}


	public void ClickConfirmBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickConfirmBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}

	#endregion
}
