/*
 * Offers to finish a running construction at once for gems. Open scans the structure manager's
 * upgrading list for the building with the least remaining time, prices it in whole minutes
 * rounded up with a floor of one, and stores the target and the cost. ClickYesBtn checks the
 * user's gem count and sends a boost packet for that building. When a structure ID was passed in,
 * it also sends a create packet at the stored grid cell. ClickNoBtn and the back button just close
 * the window.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

public class BuildBoostPopupWindow : PopupUIWindowBase 
{	
	[SerializeField]
	private UILabel _textLabel;
	[SerializeField]
	private UILabel _GetCost;
	/// <summary>
	/// Set only when Open finds an upgrading structure; while it stays null, ClickYesBtn sends
	/// nothing.
	/// </summary>
	private BuildingObject _targetObject = null;
	private int _cost = 0;
	private int _structureID;
	private int _gridX;
	private int _gridY;
	public override void Open(UIParam param)
	{
		if(param != null)
		{
			_structureID= (param as BuildBosstPopupWindowParm).TargetID;
			_gridX = (param as BuildBosstPopupWindowParm).x;
			_gridY = (param as BuildBosstPopupWindowParm).y;
		}
		
		_textLabel.text = ServiceText.GetSerivceText(ServiceText.eTextID.IMMEDIATELY_CONSTRUCT_MESSAGE);
		
		List<Structure> upGradingStList =  ClassSingleton<StructureManger>.Instance.GetUpGradingList() ;
		// With nothing upgrading, the cost stays 0 and neither the scale-in animation nor the
		// disable panel is shown.
		if( upGradingStList.Count != 0)
		{
			float remainTime = 0;
			int findIdx = 0;
			// This is a linear minimum search. The first entry seeds remainTime, and later entries
			// replace it only when strictly smaller, so a tie keeps the earlier index.
			for(int i = 0; i < upGradingStList.Count; i++)
			{
				if(i == 0)
				{
					remainTime = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(upGradingStList[i].FixedData.Srl)._remaintotalTime;
					findIdx = 0;
				}
				else
				{	
					if(ClassSingleton<BuildingManger>.Instance.FindBuildingObject(upGradingStList[i].FixedData.Srl)._remaintotalTime < remainTime)
					{
						remainTime = ClassSingleton<BuildingManger>.Instance.FindBuildingObject(upGradingStList[i].FixedData.Srl)._remaintotalTime;
						findIdx = i;
					}
				}
			}
			
			_targetObject =  ClassSingleton<BuildingManger>.Instance.FindBuildingObject(upGradingStList[findIdx].FixedData.Srl);
			// CeilToInt rounds the minute count up, and a result of 0 is raised to 1, so even a
			// nearly finished build costs one gem.
			int gemcost =Mathf.CeilToInt(_targetObject._remaintotalTime/60);//1분에 1젬 이니깐
			if(gemcost ==0)
				gemcost = 1;
			_cost =gemcost;
			_GetCost.text = gemcost.ToString("N0");
			
			iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0.9f, 0.9f, 0.9f), "time", 0.2f, "easetype", "easeInOutBack"));
			LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(true);
		}
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(this.ClickNoBtn, gameObject.name);
	}

	public override void Close()
	{
		LimitedSingleton<BasicUI>.Instance.SetActiveDisablePanel(false);
	}
	
	public void ClickYesBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(this.ClickNoBtn);
		if(_cost > GSingleton<UserManager>.UniqueInstance.UserInfo.Gem )
		{
			MessagePopupWindowParam param = new MessagePopupWindowParam();
			param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.INSUFFICIENT_GEMS);
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
		}
		else
		{
			if(_targetObject != null)
			{
				OutPacket spacket = new OutPacket(PacketProtocol.ECLIENTINTER.CI_BoostStructure);
				spacket.Encode8(_targetObject._fixedData.Srl);
				MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(spacket);
				// A nonzero structure ID from the param makes the same click also send a create
				// request for that structure, after the boost packet. Convert.ToInt16 throws on
				// grid values outside the short range.
				if(_structureID != 0)
				{
					OutPacket spacket2 = new OutPacket(PacketProtocol.ECLIENTINTER.CI_CreateStructure);
					spacket2.Encode4((int)_structureID);
					spacket2.Encode2((short)System.Convert.ToInt16(_gridX));
					spacket2.Encode2((short)System.Convert.ToInt16(_gridY));
					MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(spacket2);
				}
			}
			LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
		}
	}
	
	public void ClickNoBtn()
	{
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(this.ClickNoBtn);
		LimitedSingleton<UIManager>.Instance.ClosePopupWindow(this);
	}
}
