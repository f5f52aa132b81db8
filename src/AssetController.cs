using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the game's assets by bundle and asset name. A bundle is a folder under Resources, so
/// bundle "data" and asset "structure" load "data/structure", and bundle "Prefabs/UI" and asset
/// "BattleUI" load "Prefabs/UI/BattleUI". Bundle names are lower case, as asset bundle names are;
/// the bundles loaded at login name their Resources folder ("stringdata" is the StringData folder).
/// At login it runs the asset load that fills the ResourceLoadingController panel and reports
/// completion to it; the login waits on IsAllAssetDownOK before it connects.
/// </summary>
public class AssetController : MonoSingleton<AssetController>
{
	// The bundles the login needs before it can go on, with their Resources folder: the data tables
	// read by DlcManager and the string table read by StringTable.Init. Art and prefabs are read as
	// they are asked for, from the folder the bundle name gives.
	private static readonly string[] _loginBundles = { "data", "stringdata" };
	private static readonly string[] _loginBundleFolders = { "data", "StringData" };

	// Loaded assets by path, so a texture or prefab asked for again is not loaded twice.
	private Dictionary<string, Object> _assetCache = new Dictionary<string, Object>();

	private ResourceLoadingController _loadingController;

	private bool _bInit = false;
	private bool _bAllAssetDownOK = false;

	/// <summary>
	/// Finds the progress panel of the login scene and resets the load state. Run before
	/// StartAssetLoad.
	/// </summary>
	public IEnumerator Init()
	{
		_bAllAssetDownOK = false;
		_loadingController = FindObjectOfType<ResourceLoadingController>();

		if (_loadingController != null)
		{
			_loadingController.SetMaxIndex(_loginBundles.Length);
			_loadingController.SetCurrentIndex(0);
			_loadingController.SetProgressValue(0.0f);
		}

		_bInit = true;
		yield return null;
	}

	/// <summary>
	/// Goes through the login bundles one a frame, moving the panel's index and bar. When all are
	/// done the panel's Completed runs its callback, and IsAllAssetDownOK turns true with the tables.
	/// </summary>
	public IEnumerator StartAssetLoad()
	{
		if (_bInit == false)
		{
			yield return StartCoroutine(Init());
		}

		for (int i = 0; i < _loginBundles.Length; ++i)
		{
			if (_loadingController != null)
			{
				_loadingController.SetCurrentIndex(i + 1);
				_loadingController.SetProgressValue((float)(i + 1) / _loginBundles.Length);
			}
			yield return null;
		}

		// The flag is set before Completed, whose callback loads the data tables; IsAllAssetDownOK
		// turns true once they are loaded.
		_bAllAssetDownOK = true;

		if (_loadingController != null)
		{
			_loadingController.Completed();
		}
	}

	/// <summary>
	/// Also false while the data tables are not loaded (again, after a return to the start).
	/// </summary>
	public bool IsAllAssetDownOK()
	{
		return _bAllAssetDownOK && MonoSingleton<DlcManager>.UniqueInstance.bAllCompleted;
	}

	/// <summary>
	/// Loads asset assetName of bundle bundleName, or null when there is none. bNoCache is given for
	/// text tables, which their callers parse and keep: those are read anew each time and not kept
	/// here.
	/// </summary>
	public T GetAsset<T>(string bundleName, string assetName, bool bNoCache = false) where T : Object
	{
		string path = GetAssetPath(bundleName, assetName);

		Object cached;
		if (bNoCache == false && _assetCache.TryGetValue(path, out cached) && cached != null)
		{
			T cachedAsset = cached as T;
			if (cachedAsset != null)
			{
				return cachedAsset;
			}
		}

		T asset = Resources.Load<T>(path);
		if (asset == null)
		{
			Debug.LogWarning("AssetController.GetAsset, no asset : " + path);
			return null;
		}

		if (bNoCache == false)
		{
			_assetCache[path] = asset;
		}
		return asset;
	}

	private string GetAssetPath(string bundleName, string assetName)
	{
		if (string.IsNullOrEmpty(bundleName))
		{
			return assetName;
		}

		string folder = bundleName.TrimEnd('/');
		int index = System.Array.IndexOf(_loginBundles, folder);
		if (index >= 0)
		{
			folder = _loginBundleFolders[index];
		}
		return folder + "/" + assetName;
	}
}
