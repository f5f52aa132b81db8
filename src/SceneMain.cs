using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main object of the stand-alone "DeckEdit" scene: it holds the stands, the effect and the
/// cameras the deck, squad and soldier windows use there instead of the village's
/// (VillageController). Each TurnOn leaves only its own camera enabled.
/// </summary>
public class SceneMain : LimitedSingleton<SceneMain>
{
	[SerializeField] Camera _mainCamera = null;
	[SerializeField] Camera _heroCamera = null;
	[SerializeField] Camera _soldierCamera = null;

	[SerializeField] GameObject _heroInfoPosition = null;
	[SerializeField] List<GameObject> _deckHeroPositionList = null;
	[SerializeField] GameObject _deckEmptyHeroPositionEffect = null;
	[SerializeField] List<GameObject> _soldierPositionList = null;

	[SerializeField] TweenRotation _mainCameraTweenRotation = null;

	public Camera HeroCamera { get { return _heroCamera; } }
	public GameObject HeroInfoPosition { get { return _heroInfoPosition; } }

	public List<GameObject> DeckHeroPositionList { get { return _deckHeroPositionList; } }
	public GameObject DeckEmptyHeroPositionEffect { get { return _deckEmptyHeroPositionEffect; } }

	public List<GameObject> SoldierPositionList { get { return _soldierPositionList; } }

	#region Camera
	public void TurnOnMainCamera()
	{
		EnableCamera(_mainCamera);
	}

	public void TurnOnHeroCamera()
	{
		EnableCamera(_heroCamera);
	}

	public void TurnOnSoldierCamera()
	{
		EnableCamera(_soldierCamera);
	}

	/// <summary>
	/// Plays the main camera's rotation back to its start (the major stands).
	/// </summary>
	public void RotateCameraToMajor()
	{
		NGUITools.SetActive(_mainCameraTweenRotation.gameObject, true);
		_mainCameraTweenRotation.PlayReverse();
	}

	/// <summary>
	/// Plays the main camera's rotation to its end (the minor stands).
	/// </summary>
	public void RotateCameraToMinor()
	{
		NGUITools.SetActive(_mainCameraTweenRotation.gameObject, true);
		_mainCameraTweenRotation.PlayForward();
	}
	#endregion

	private void EnableCamera(Camera target)
	{
		if (_mainCamera != null)
			_mainCamera.enabled = (_mainCamera == target);
		if (_heroCamera != null)
			_heroCamera.enabled = (_heroCamera == target);
		if (_soldierCamera != null)
			_soldierCamera.enabled = (_soldierCamera == target);
	}
}
