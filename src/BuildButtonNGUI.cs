/*
 * Drives one entry in the build list. initButton reads the structure, type and castle_level tables
 * to show the name, build time, cost, price icon and built-versus-limit count, then decides
 * whether the button can build. CheckCondition repeats the count, limit and affordability checks
 * and relies on initButton having set _ID and _priceValue first. A click either starts placement
 * through the scene's BuildController, or, when the player lacks the resource, opens a buy popup
 * that is given OnClick as its callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildButtonNGUI : MonoBehaviour {
	public int _ID;
	[SerializeField]
	private UILabel	_Name			= null;	// 건축물이름
	[SerializeField]
	private UILabel	_Time			= null; // 건설시간
	[SerializeField]
	private UILabel	_Count			= null; // 건설갯수
	[SerializeField]
	private UILabel	_Cost			= null; // 건설가격
	[SerializeField]
	public UISprite[]	_PriceType		= null;	// 재화종류(식량,금,마나석,보석 순서 0,1,2,3)
	[SerializeField]
	private UITexture	_StructureIconSprite = null;
	[SerializeField]
	private UISprite	_disableMaxNumber = null;
	[SerializeField]
	private GameObject	_disableResources = null;

	/// <summary>
	/// Found by name in Start and used only by the normal build path of OnClick.
	/// </summary>
	BuildControl	controller		= null;
	UIButton		_Button;

	bool			canbuild		= false;	// 건설 가능 여부
	/// <summary>
	/// True when the price exceeds what the player holds of the price type; OnClick then offers a
	/// purchase instead of building.
	/// </summary>
	bool			_islessResource = false; 

	/// <summary>
	/// Price type code 1 to 4 as used by GetPrice; code 4 stops the purchase path in OnClick.
	/// </summary>
	int				_resourceType;
	int				_priceValue;

	TimeClass		_BuildingTime	= null;

	/// <summary>
	/// Hides both blocking overlays each time the button is enabled; initButton or CheckCondition
	/// shows the matching one again.
	/// </summary>
	public void OnEnable () {
		NGUITools.SetActive(_disableMaxNumber.gameObject, false);
		NGUITools.SetActive(_disableResources.gameObject, false);
	}

	void Start () {
		// 건축물 건설 컨트롤러
		GameObject obj = GameObject.Find("BuildController");
		if (obj == null)
		{
			Debug.LogError("Could not find BuildController");
		}

		controller = obj.GetComponent<BuildControl>();
	}

	// 건설버튼
	public void OnClick() {
		// The buy path needs the third ancestor to be the BuildingWindow; if any level is missing,
		// the click does nothing.
		if (_islessResource) {
			if (transform.parent == null)
				return;
			
			if (transform.parent.parent == null)
				return;
			
			if (transform.parent.parent.parent == null)
				return;
			
			if (transform.parent.parent.parent.GetComponent<BuildingWindow>() == null)
				return;
			// A gem shortfall cannot be bought here, so only an error popup is shown.
			if (_resourceType.Equals(4)) {
				Constants.PopupErrorMSG(Constant.ErrorCode.NOT_ENOUGH_GEM);
				return;
			}
			BuyResourceRaram b = new BuyResourceRaram();
			// Requests just the shortfall, e.g. a price of 1,500 gold with 1,200 held asks for
			// 300.
			b.Amount = _priceValue - GetPrice(_resourceType);
			b.ResourceType = _resourceType;
			// Passing OnClick as the callback lets the same click run again after a purchase.
			b._delOK = new PacketHandler.OnBuyResourceWithCustomAction(this.OnClick);

			LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUY_RESOURCE, b);

			Singleton<UIController>.Instance.TargetRefreshUI = null;
			// The building window's UpdateButtons becomes the refresh target, replacing whatever
			// was set before.
			Singleton<UIController>.Instance.TargetRefreshUI = new UIController.RefreshUI(transform.parent.parent.parent.GetComponent<BuildingWindow>().UpdateButtons);
			return;
		}

		// Reached only when the last check found no shortage, so a false canbuild here means the
		// count limit is reached.
		if (!canbuild) return;

		// Places a dummy building for _ID and hides the build UI before opening the building UI on
		// the placement indicator.
		controller.SetDummyBuilding(_ID);
		controller.SetOpenUI(false);
		controller._buttonPush = true;
		BuildingParam param = new BuildingParam()
		{
			targetObject = controller.GetIndicatorObject(),
		};
		LimitedSingleton<UIManager>.Instance.OpenWindow(UIWindow.BUILDING_UI, param);
	}

	/// <summary>
	/// 건축물 버튼 초기화
	/// </summary>
	/// <param name="ID">건축물ID</param>
	public void initButton(int ID) {
		// ID 0 is ignored and leaves the previous setup in place.
		if (ID == 0) return;

		_ID = ID;

		CSVData structureType	= ClassSingleton<CSVDataManager>.Instance.GetData ("structure_type");
		CSVData structureData	= ClassSingleton<CSVDataManager>.Instance.GetData ("structure");
		CSVData levelData 		= ClassSingleton<CSVDataManager>.Instance.GetData ("castle_level");

		_BuildingTime = new TimeClass();
		// A BUILD_TIME of -1 is shown as zero time.
		if (structureData.GetIntValue(_ID, "BUILD_TIME") == -1) {
			_BuildingTime.SetTime(0);
		} else {
			_BuildingTime.SetTime(structureData.GetIntValue(_ID, "BUILD_TIME"));
		}

		System.Collections.ArrayList TimeList = new System.Collections.ArrayList();

		// Only the largest nonzero unit is added, e.g. a nonzero Day shows just the day text, and
		// an all-zero time ends in the seconds text.
		if (_BuildingTime.Day != 0) {
			TimeList.Add( string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_DAY), _BuildingTime.Day));
		} else if (_BuildingTime.Hour != 0) {
			TimeList.Add( string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_HOUR), _BuildingTime.Hour));
		} else if (_BuildingTime.Minute != 0) {
			TimeList.Add( string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_MINETE), _BuildingTime.Minute));
		} else {
			TimeList.Add( string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.SOME_SECOND), _BuildingTime.Second));
		}

		if (TimeList.Count > 1) {
			for (int i = 0; i <= 1; i++) {
				_Time.text += TimeList[i].ToString();
			}
		} else if (TimeList.Count == 1) {
			_Time.text = TimeList[0].ToString();
		} else {
			_Time.text = string.Empty;
		}

		// 이름
		_Name.stringId = structureData.GetIntValue(_ID, "NAME_ID");
		
		// 가격
		_Cost.text = structureData.GetIntValue(_ID, "PRICE").ToString("N0");
		// Raw table price; type 9 replaces it below, and this value is what the affordability
		// checks compare against.
		_priceValue = structureData.GetIntValue(_ID, "PRICE");
		int typeID = structureData.GetIntValue(_ID, "TYPE_ID");
		
		// Type 9 cost doubles with each owned structure of that type: PRICE × 2^(count−2), so 2
		// owned gives ×1, 3 gives ×2 and 4 gives ×4.
		if (typeID == 9) {
			int count = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(9).Count;
			_priceValue = structureData.GetIntValue(_ID, "PRICE") * (int)Mathf.Pow(2, (count - 2));
			_Cost.text = _priceValue.ToString("N0");
		}

		// 갯수
		string Count = string.Empty;
		int buildLimit = 0;

		// A type limit above 1 comes from castle_level for the current castle level; otherwise the
		// limit is 1 and the label shows the type table's own text.
		if (structureType.GetIntValue(typeID, "BUILD_LIMIT") > 1) {
			// The castle is the first structure of type 28; while it upgrades, its level minus one
			// is used so the new level's limits do not apply yet.
			List<Structure> castles = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(28);
			int castleLevel = castles[0].Level;
			if (castles[0].IsUpgrading) {
				castleLevel--;
			}
			
			// The first row matching both type and castle level wins; with no match, buildLimit
			// stays 0 and the count label stays empty, which blocks the button below.
			for(int i=1; i<=levelData.Count; i++){
				if(levelData.GetIntValue(i, "TYPE_ID") == typeID){
					if(levelData.GetIntValue(i, "LORDCASTLE_LEVEL") == castleLevel){
						buildLimit = levelData.GetIntValue(i, "BUILD_LIMIT");
						Count = ClassSingleton<BuildingManger>.Instance.GetTypeCount(typeID) + "/" + buildLimit;
						break;
					}
				}
			}
		} else {
			// The label's built count comes from BuildingManger, while the limit check below
			// counts StructureManger's list.
			Count = ClassSingleton<BuildingManger>.Instance.GetTypeCount(typeID)	+ "/" + structureType.GetStringValue(typeID, "BUILD_LIMIT");
			buildLimit = 1;
		}

		int typeOfPrice	= structureType.GetIntValue (typeID, "PRICE_TYPE");
		ShowPriceTypeSprite(typeOfPrice);
		// Stored for OnClick's purchase path; CheckCondition does not update it.
		_resourceType = typeOfPrice;

		_StructureIconSprite.mainTexture 
			= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/StructureIcon", structureData.GetStringValue(_ID, "MODELING_PREFAB"), false);

		_Count.text = Count;

		_Button = GetComponent<UIButton>();
		// 건물 종류, 레벨에 해당되는 건물 숫자
		if (ClassSingleton<StructureManger>.Instance.GetCertainTypeList(typeID).Count >= buildLimit
			|| _priceValue > GetPrice(typeOfPrice)) {

			// Grey tint for a type at its limit; otherwise the block comes only from a shortage,
			// shown by the resource overlay and a negative-colour cost.
			if (ClassSingleton<StructureManger>.Instance.GetCertainTypeList(typeID).Count >= buildLimit) {
				NGUITools.SetActive(_disableMaxNumber.gameObject, true);
				_Button.GetComponent<UIButtonColor>().defaultColor = new Color(128/255f, 128/255f, 128/255f, 1);
				_Button.GetComponent<UIButtonColor>().hover = new Color(128/255f, 128/255f, 128/255f, 1);
				_Button.GetComponent<UIButtonColor>().pressed = new Color(160/255f, 160/255f, 160/255f, 1);
				_Button.GetComponent<UIButtonColor>().disabledColor = new Color(1f, 1f, 1f, 0.3f);
			} else {
				NGUITools.SetActive(_disableResources.gameObject, true);
				_Cost.color = Constants.NEGATIVE_COLOR;
			}

			if (_priceValue > GetPrice(typeOfPrice)) {
				// initButton only ever sets this flag to true, while CheckCondition recomputes it
				// both ways.
				_islessResource = true;
			}
			canbuild = false;
		} else {
			_Button.GetComponent<UIButtonColor>().defaultColor = Color.white;
			canbuild = true;
		}
	}

	// 건물종류 변화시 매번 호출됨
	public void CheckCondition () {
		// Needs initButton to have run first; for types other than 9 it reuses the _priceValue set
		// there.
		if (_ID == 0) return;
		
		CSVData structureType	= ClassSingleton<CSVDataManager>.Instance.GetData ("structure_type");
		CSVData structureData	= ClassSingleton<CSVDataManager>.Instance.GetData ("structure");
		CSVData levelData 		= ClassSingleton<CSVDataManager>.Instance.GetData ("castle_level");
		
		int typeID = structureData.GetIntValue(_ID, "TYPE_ID");
		
		if (typeID == 9) {
			int count = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(9).Count;
			_priceValue = structureData.GetIntValue(_ID, "PRICE") * (int)Mathf.Pow(2, (count - 2));
			_Cost.text = _priceValue.ToString("N0");
		}
		
		// 갯수
		string Count = string.Empty;
		int buildLimit = 0;
		
		if (structureType.GetIntValue(typeID, "BUILD_LIMIT") > 1) {
			List<Structure> castles = ClassSingleton<StructureManger>.Instance.GetCertainTypeList(28);
			int castleLevel = castles[0].Level;
			if (castles[0].IsUpgrading) {
				castleLevel--;
			}
			
			for(int i=1; i<=levelData.Count; i++){
				if(levelData.GetIntValue(i, "TYPE_ID") == typeID){
					if(levelData.GetIntValue(i, "LORDCASTLE_LEVEL") == castleLevel){
						buildLimit = levelData.GetIntValue(i, "BUILD_LIMIT");
						Count = ClassSingleton<BuildingManger>.Instance.GetTypeCount(typeID) + "/" + buildLimit;
						break;
					}
				}
			}
		} else {
			Count = ClassSingleton<BuildingManger>.Instance.GetTypeCount(typeID)	+ "/" + structureType.GetStringValue(typeID, "BUILD_LIMIT");
			buildLimit = 1;
		}
		
		int typeOfPrice	= structureType.GetIntValue (typeID, "PRICE_TYPE");
		ShowPriceTypeSprite(typeOfPrice);
		
		_StructureIconSprite.mainTexture 
			= MonoSingleton<AssetController>.UniqueInstance.GetAsset<Texture>("ArtAsset/UI/StructureIcon", structureData.GetStringValue(_ID, "MODELING_PREFAB"), false);
		_Count.text = Count;
		
		_Button = GetComponent<UIButton>();
		// 건물 종류, 레벨에 해당되는 건물 숫자
		if (ClassSingleton<StructureManger>.Instance.GetCertainTypeList(typeID).Count >= buildLimit
		    || _priceValue > GetPrice(typeOfPrice)) {
			
			if (ClassSingleton<StructureManger>.Instance.GetCertainTypeList(typeID).Count >= buildLimit) {
				NGUITools.SetActive(_disableMaxNumber.gameObject, true);
				_Button.GetComponent<UIButtonColor>().defaultColor = new Color(128/255f, 128/255f, 128/255f, 1);
				_Button.GetComponent<UIButtonColor>().hover = new Color(128/255f, 128/255f, 128/255f, 1);
				_Button.GetComponent<UIButtonColor>().pressed = new Color(160/255f, 160/255f, 160/255f, 1);
				_Button.GetComponent<UIButtonColor>().disabledColor = new Color(1f, 1f, 1f, 0.3f);
			} else {
				NGUITools.SetActive(_disableResources.gameObject, true);
				_Cost.color = Constants.NEGATIVE_COLOR;
			}
			
			_islessResource = _priceValue > GetPrice(typeOfPrice);
			canbuild = false;
		} else {
			// Clears a shortage state left by earlier checks by hiding the resource overlay and
			// restoring the cost colour.
			NGUITools.SetActive(_disableResources.gameObject, false);
			_Cost.color = Color.white;
			_Button.GetComponent<UIButtonColor>().defaultColor = Color.white;
			canbuild = true;
			_islessResource = false;
		}
	}

	private void ShowPriceTypeSprite ( int Type ) {
		// Price types 1 to 4 map to indexes 0 to 3; other values are clamped, so 0 shows the first
		// sprite and 7 the last.
		int index = Mathf.Clamp(Type - 1, 0, _PriceType.Length - 1);
		// 기존에 나와 있던 스프라이트 지운다.
		foreach (UISprite sprite in _PriceType) {
			sprite.gameObject.SetActive(false);
		}
		// 맞는 타입에 스프라이트를 나오게한다.
		_PriceType[index].gameObject.SetActive(true);
	}

	/// <summary>
	/// Returns the player's holding for a price type, truncated to int; unknown types give 0, so
	/// any positive price counts as unaffordable.
	/// </summary>
	private int GetPrice(int priceType) {
		switch (priceType) {
		case 1:
			return (int)ClassSingleton<LordManager>.Instance.Food;
		case 2:
			return (int)ClassSingleton<LordManager>.Instance.Gold;
		case 3:
			return (int)ClassSingleton<LordManager>.Instance.ManaStone;
		case 4:
			return (int)ClassSingleton<LordManager>.Instance.Gem;
		default:
			break;
		}
		return 0;
	}

	public void OpenBuildingInfo() {
		// Blocked until the tutorial grade reaches 12.
		if (GSingleton<UserManager>.UniqueInstance.UserInfo.TutorialGrade < 12)
			return;

		// Integer division keeps the hundreds and then adds 1, e.g. 1305 becomes 1301, so the
		// popup always shows the entry ending in 01 of that hundred.
		int structureID = _ID / 100 * 100 + 1;
        BuildingInfoPopupParam param = new BuildingInfoPopupParam(structureID);
		
		LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.BUILDING_INFO, param);
	}
}
