/*
 * Renders one cubic item as a button and equips it after confirmation. SetData stores the item,
 * target item serial and slot, then fills the name, rank sprite, reinforce count, icon and an info
 * line that MakeInfoString builds from the cubic_reinforcement table. EquipCubic opens a yes/no
 * popup whose Yes callback is SendPacket. SendPacket sends the insert request, shows a loading
 * popup if the send succeeded, and closes any open CubicListPopupWindow.
 */
using UnityEngine;
using NetworkModule;

public class CubicInfoButton : MonoBehaviour 
{
	[SerializeField]
	private UILabel _cubicNameLabel;
	
	[SerializeField]
	private UILabel _infoTextLabel;
	
	[SerializeField]
	private UISprite _rankSprite;
	
	[SerializeField]
	private UILabel _reinforceCountLabel;	

	[SerializeField]
	private UITexture _CubicTexture;

	CubicItem _cubic = null;
	long _targetItemSrl;
	long _slotIndex;
	public void SetData(CubicItem item, long targetItemSrl , int slotIndex)
	{
		_cubic = item;
		_targetItemSrl = targetItemSrl;
		_slotIndex = slotIndex;
		_cubicNameLabel.text = item.FixedData.Name;
		_rankSprite.spriteName = Constants.EnumToString<Constant.COMMON_RANK>(item.FixedData.Rank);
		// A reinforce count of 0 hides the label; otherwise it reads like +3.
		if(item.LiquidData.Reinforcecount == 0)
		{
			NGUITools.SetActive(_reinforceCountLabel.gameObject , false);
		}
		else
		{
			NGUITools.SetActive(_reinforceCountLabel.gameObject , true);
			_reinforceCountLabel.text = string.Format("+{0}",item.LiquidData.Reinforcecount);
		}
		Texture tmp= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>( "ArtAsset/UI/ItemIcon", item.FixedData.CubicIconName);
		_CubicTexture.mainTexture = tmp;
		_infoTextLabel.text = MakeInfoString();
	}

	public void EquipCubic()
	{
		// Before SetData has run there is nothing to equip, so the click does nothing.
		if(_cubic == null)
			return;
		MessageYesNoPopupWindowParam param = new MessageYesNoPopupWindowParam();
		param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.ASK_EQUIP_CUBIC);
		param.FuncClickYesBtn = SendPacket;
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE_YES_NO, param);
	}

	public void SendPacket()
	{
		OutPacket spacket = new OutPacket(PacketProtocol.ECLIENTINTER.CI_InsertCubicRequest );
		spacket.Encode8(_targetItemSrl);
		spacket.Encode8(_cubic.FixedData.Srl);
		// The slot index is written as a single byte, so only values 0 to 255 survive the cast.
		spacket.Encode1((byte)_slotIndex);
		if(MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(spacket) )
		{
			LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
		}
		// The cubic list is closed whether or not the send succeeded.
		CubicListPopupWindow window = FindObjectOfType<CubicListPopupWindow>();
		if(window != null)
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow(window);
	}

	string MakeInfoString()
	{
		string retString = string.Empty;
		if(_cubic == null)
			return retString;
		int x = 0;
		var table = ClassSingleton<CSVDataManager>.Instance.GetData("cubic_reinforcement");
		var data = table.GetRowWithGroup("CUBIC_ID", _cubic.FixedData.ID);
		if(data.Count == 0)
		{
			Debug.Log("CubicMakeInfoString::LoadCSV, "+_cubic.FixedData.ID + " group not exist");
			return retString;
		}
		// Only the first row of the group is read. Column 4 becomes x if it parses as an int;
		// otherwise TryParse leaves x at 0.
		foreach(var item in data)
		{
			if(int.TryParse(item.Value[4] , out x))
			{
				x = System.Convert.ToInt32(item.Value[4]);
			}
			break;
		}
		// Only effect ID 1 yields text, naming the stat chosen by EffectParam 0 to 5 followed by
		// +x. Other effects or params return an empty string.
		if(_cubic.FixedData.EffectID == 1)
		{
			switch(_cubic.FixedData.EffectParam)
			{		
			case 0:
				retString = string.Format("{0} +{1}", ServiceText.GetSerivceText(ServiceText.eTextID.STRING_HP), x);
				break;
			case 1:
				retString = string.Format("{0} +{1}", ServiceText.GetSerivceText(ServiceText.eTextID.STRING_ATK), x);
				break;
			case 2:
				retString = string.Format("{0} +{1}", ServiceText.GetSerivceText(ServiceText.eTextID.STRING_DEF), x);
				break;
			case 3:
				retString = string.Format("{0} +{1}", ServiceText.GetSerivceText(ServiceText.eTextID.STRING_DEX), x);
				break;
			case 4:
				retString = string.Format("{0} +{1}", ServiceText.GetSerivceText(ServiceText.eTextID.STRING_MOVESPEED), x);
				break;
			case 5:
				retString = string.Format("{0} +{1}", ServiceText.GetSerivceText(ServiceText.eTextID.STRING_RANGE), x);
				break;
			default:break;
			}
		}
		return retString;
	}
}
