/*
 * Scene singleton that switches which camera and which village scene is live. It holds the main,
 * hero, deck-edit and soldier cameras plus the elf and dwarf village roots. Other code reads its
 * hero, deck and soldier position objects and effects through read-only properties. Opening a
 * village disables the main camera and hides the base UI, and closing it re-enables both. The
 * studio methods enable one camera and disable the others; the deck-edit prop is visible only
 * between OpenDeckEditCamera and CloseDeckEditCamera.
 */
using System.Collections.Generic;
using UnityEngine;

public class VillageController : LimitedSingleton<VillageController>
{
	[SerializeField] Camera _mainCamera = null;

	[SerializeField] GameObject _elfVillage = null;
	[SerializeField] List<GameObject> _heroPositionList = null;
	[SerializeField] GameObject _succHeroPosition = null;
	[SerializeField] GameObject _heroMixEnchantEffect = null;

	[SerializeField] GameObject _dwarfVillage = null;

	[SerializeField] GameObject _equipmentMixEnchantEffect = null;

	[SerializeField] Camera _heroCamera = null;
	[SerializeField] GameObject _heroInfoPosition = null;

	[SerializeField] Camera _DeckEditCamera = null;
	[SerializeField] Camera _soldierPrefermentCamera = null;
	[SerializeField] List<GameObject> _deckHeroPositionList = null;
	[SerializeField] GameObject _deckEmptyHeroPositionEffect = null;

	[SerializeField] List<GameObject> _soldierPositionList = null;

	[SerializeField] TweenRotation _mainCameraTweenRotation = null;

	[SerializeField] GameObject _objectDeckEditProp = null;

	public List<GameObject> HeroPositionList { get { return _heroPositionList; } }

	public List<GameObject> DeckHeroPositionList { get { return _deckHeroPositionList; } }
	public GameObject DeckEmptyHeroPositionEffect { get { return _deckEmptyHeroPositionEffect; } }

	public GameObject SuccHeroPosition { get { return _succHeroPosition; } }
	public GameObject HeroMixEnchantEffect { get { return _heroMixEnchantEffect; } }
	public GameObject EquipmentMixEnchantEffect { get { return _equipmentMixEnchantEffect; } }

	public GameObject HeroInfoPosition { get { return _heroInfoPosition; } }
	public Camera HeroCamera { get { return _heroCamera; } }

	public Camera DeckEditCamera { get{ return _DeckEditCamera; } }

	public List<GameObject> SoldierPositionList { get{ return _soldierPositionList; } }

	public void Awake()
	{
		// The prop starts hidden so it appears only while the deck-edit camera is open.
		NGUITools.SetActive( _objectDeckEditProp, false );
	}
	#region Open, Close
	/// <summary>
	/// Each close call restores the main camera and base UI unconditionally, whichever view was
	/// open before.
	/// </summary>
	public void OpenElfVillage()
	{
		_mainCamera.enabled = false;
		_elfVillage.SetActive(true);

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);
	}

	public void CloseElfVillage()
	{
		_mainCamera.enabled = true;
		_elfVillage.SetActive(false);

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
	}

	public void OpenDwarfVillage()
	{
		_mainCamera.enabled = false;
		_dwarfVillage.SetActive(true);

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(false);
	}

	public void CloseDwarfVillage()
	{
		_mainCamera.enabled = true;
		_dwarfVillage.SetActive(false);

		LimitedSingleton<BasicUI>.Instance.VisibleBaseUI(true);
	}

	public void OpenHeroInfoStudio()
	{
		_mainCamera.enabled = false;
		_heroCamera.enabled = true;
		_DeckEditCamera.enabled = false;
		_soldierPrefermentCamera.enabled = false;
	}

	public void CloseHeroInfoStudio( bool bIsNormal )
	{
		// Returns to the main camera when bIsNormal is true and to the deck-edit camera otherwise;
		// the soldier camera is left as it is.
		if( bIsNormal == true )
			_mainCamera.enabled = true;
		else
			_DeckEditCamera.enabled = true;
		
		_heroCamera.enabled = false;
	}

	public void CloseMainCamera()
	{
		// Disables only the main camera and enables nothing in its place.
		_mainCamera.enabled = false;
	}

	public void RotateCameraToMajor()
	{
		// The tween object is activated first so the tween can run; reverse play rotates back
		// toward its starting value.
		NGUITools.SetActive(_mainCameraTweenRotation.gameObject, true);
		_mainCameraTweenRotation.PlayReverse();
	}

	public void RotateCameraToMinor()
	{
		NGUITools.SetActive(_mainCameraTweenRotation.gameObject, true);
		// Forward play rotates toward the tween's end value.
		_mainCameraTweenRotation.PlayForward();
	}

	public void OpenSoldierCamera()
	{
		// Leaves the deck-edit prop object as it is.
		_mainCamera.enabled = false;
		_DeckEditCamera.enabled = false;
		_heroCamera.enabled = false;
		_soldierPrefermentCamera.enabled = true;
	}

	public void OpenDeckEditCamera()
	{
		NGUITools.SetActive( _objectDeckEditProp, true );

		_mainCamera.enabled = false;
		_DeckEditCamera.enabled = true;
		_heroCamera.enabled = false;
		_soldierPrefermentCamera.enabled = false;
	}

	public void CloseDeckEditCamera()
	{
		NGUITools.SetActive( _objectDeckEditProp, false );
		
		// Returns to the main camera regardless of which camera was active before.
		_mainCamera.enabled = true;
		_DeckEditCamera.enabled = false;
		_heroCamera.enabled = false;
		_soldierPrefermentCamera.enabled = false;
	}
	#endregion
}
