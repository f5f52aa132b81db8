/*
 * Asks the user to buy a missing amount of a resource with gems. Open reads the resource type,
 * amount and success callback from a BuyResourceRaram, sets the title and message text per type,
 * and computes the gem price. ClickYesBtn checks the user's gems, sends a custom-count buy request
 * and places the success callback on the PacketHandler singleton. ClickNoBtn closes the window and
 * clears BasicUI's refresh target. An optional _doCloseAction runs before either close except the
 * gem-shortfall path.
 */
using UnityEngine;
using NetworkModule;

public class BuyResourcePopupWindow : PopupUIWindowBase 
{
	public delegate void OnCloseAction();
	/// <summary>
	/// Open does not set this; a caller must assign it on the instance for it to run when the
	/// window closes.
	/// </summary>
	public OnCloseAction _doCloseAction = null;
	public PacketHandler.OnBuyResourceWithCustomAction _doYesAction = null;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _explainLabel;

	[SerializeField]
	private UILabel _CostLebel;

	private int _productID;
	private byte _resourceType;
	private long _amount;
	private int _GemCost;

	public override void Open(UIParam param)
	{
		_resourceType =(byte)(param as BuyResourceRaram).ResourceType;
		_amount = (param as BuyResourceRaram).Amount;
		_doYesAction = (param as BuyResourceRaram)._delOK;
		
		string restype = string.Empty;
		// Types 1 to 3 get a warning title and a resource name for the message, while type 4 gets
		// only a title. Any other value leaves the title unchanged and formats the message with an
		// empty resource name.
		switch(_resourceType)
		{
		case 1:
			_titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_FOODS_WARNING);
			restype = ServiceText.GetSerivceText(ServiceText.eTextID.FOOD_STRING);
			break;
		case 2:
			_titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_GOLDS_WARNING);
			restype = ServiceText.GetSerivceText(ServiceText.eTextID.GOLD_STRING);
			break;
		case 3:
			_titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_MANA_WARNING);
			restype = ServiceText.GetSerivceText(ServiceText.eTextID.MANA_STRING);
			break;
		case 4:
			_titleLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_GEMS);
			break;
		}
		if(_resourceType == 4)
			_explainLabel.text = string.Format("");
		else
			_explainLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.CONFIRM_BUY_MESSAGE), restype, _amount);
		// Type 3 costs one gem per 100 units and other types one per 1000, rounded up. For
		// example, 2500 units cost 3 gems, or 25 gems for type 3.
		int tmp = _resourceType ==3?Mathf.CeilToInt(_amount/100f):Mathf.CeilToInt(_amount/1000f);
		_CostLebel.text = tmp.ToString("N0");
		
		_GemCost = tmp;
		
		this.GetComponent<UIPanel>().sortingOrder = 1;
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(this.ClickNoBtn, gameObject.name);
	}

	public override void Close()
	{
	}
	
	public void ClickYesBtn()
	{
		if(_GemCost > GSingleton<UserManager>.UniqueInstance.UserInfo.Gem)
		{
			MessagePopupWindowParam param = new MessagePopupWindowParam();
			param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_GEMS);
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
		}
		else
		{
			Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(this.ClickNoBtn);
			if(_doCloseAction!=null)
			{
				_doCloseAction();
			}
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
			OutPacket spacket = new OutPacket(PacketProtocol.ECLIENTINTER.CI_BuyResourceWithCustomCountRequest);
			spacket.Encode1(_resourceType);
			spacket.Encode4((int)_amount);
			MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(spacket);
			// Hands the success callback to the PacketHandler singleton, replacing any callback
			// stored there before.
			GSingleton<PacketHandler>.UniqueInstance._delBuyResourceWithCustomAction = _doYesAction;
			Destroy(gameObject);
		}
	}
	
	public void ClickNoBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(this.ClickNoBtn);
		if(_doCloseAction!=null)
		{
			_doCloseAction();
		}
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
		if(LimitedSingleton<BasicUI>.Instance != null)
			LimitedSingleton<BasicUI>.Instance.TargetRefreshUI = null;
	}
}
