/*
 * Holds loading state shared across scenes as a plain lazily created singleton. LoadScene records
 * the destination, marks loading, optionally starts that scene's BGM, and switches to
 * "LoadingScene". DestroyLoadingObject destroys the registered loading object and runs
 * delStartWhenLoadingEnd once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : ClassSingleton<SceneLoader>
{
	string _targetSceneName = string.Empty;

	public string TargetSceneName{ get{ return _targetSceneName; } }

	public bool IsFirstLoading
	{
		get;set;
	}

	public System.Action delStartWhenLoadingEnd;

	GameObject _loadingObject = null;
	public GameObject LoadingObject
	{
		set{ _loadingObject = value; }
	}

	public SceneLoader()
	{
		IsLoading = false;
		IsFirstLoading = false;
		IsBattle = false;
		IsFirstStart = false;
		StartPingCheck = false;
	}

	public bool IsBattle
	{
		get;set;
	}

	public void LoadScene(string sceneName)
	{
		IsLoading = true;
		IsBattle = false;
		_targetSceneName = sceneName;
		// Target-scene BGM starts here only when IsFirstLoading is false.
		if (Instance.IsFirstLoading == false)
			SoundManager.UniqueInstance.PlayBGMForScene(sceneName, true);
		SceneManager.LoadScene("LoadingScene");
	}

	public bool IsLoading
	{
		get;set;
	}

	public bool IsFirstStart
	{
		get;set;
	}

	public bool DoTerritoryBGMWhenOpen = false;

	public void DestroyLoadingObject()
	{
		UnityEngine.Object.Destroy(_loadingObject);
		_loadingObject = null;
		
		// Cleared after the call, so each assigned callback runs at most once per loading end.
		if (Instance.delStartWhenLoadingEnd != null)
		{
			Instance.delStartWhenLoadingEnd();
			Instance.delStartWhenLoadingEnd = null;
		}
	}

	public bool StartPingCheck
	{
		get;set;
	}
}
