/*
 * Shows the detail panel for one develop item. Open activates the panel, builds a
 * DevelopItemInfoData from the id, closes all three type-specific sub-containers and fills the
 * shared main info. It then fills only the sub-container that matches the item type and registers
 * ClickCloseBtn as the back-button handler. An item type other than siege weapon, scroll or potion
 * leaves every sub-container closed.
 */
using UnityEngine;

public class DevelopItemInfoPanel : MonoBehaviour
{
	[SerializeField] DevelopItemMainInfo _mainInfo;
	[SerializeField] DevelopSiegeWeaponInfoSubContainer _siegeWeaponInfoSubContainer;
	[SerializeField] DevelopScrollInfoSubContainer _scrollInfoSubContainer;
	[SerializeField] DevelopPotionInfoSubContainer _potionInfoSubContainer;
	
	public void Open(int id)
	{
		NGUITools.SetActive(gameObject, true);
		
		DevelopItemInfoData data = new DevelopItemInfoData();
		data.SetData(id);
		
		// Closing every sub-container first clears whichever one an earlier Open filled, so only
		// the one the switch below picks is shown.
		_siegeWeaponInfoSubContainer.Close();
		_scrollInfoSubContainer.Close();
		_potionInfoSubContainer.Close();
		
		_mainInfo.SetData(data);
		
		switch (data.ItemType)
		{
		case Constant.ITEM_TYPE.IT_SIEGEWEAPON:
			_siegeWeaponInfoSubContainer.SetData(data);
			break;
		case Constant.ITEM_TYPE.IT_SCROLL:
			_scrollInfoSubContainer.SetData(data);
			break;
		case Constant.ITEM_TYPE.IT_POTION:
			_potionInfoSubContainer.SetData(data);
			break;
		}
		
		Singleton<OptionManager>.Instance.ImportFuncProcessingBackBtn(ClickCloseBtn, gameObject.name); // 핸들 함수 패널에 넘겨줌
	}
	
	public void Close()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	public void ClickCloseBtn()
	{
		// Removes the same delegate that Open registered; calling Close directly leaves it
		// registered.
		Singleton<OptionManager>.Instance.RemoveFuncProcessingBackBtn(ClickCloseBtn); // 핸들 함수 패널에서 삭제
		Close();
	}
}
