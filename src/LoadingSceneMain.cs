/*
 * Runs the loading screen. It picks a layout, logo and random tip, then loads SceneLoader's target
 * scene while driving the progress bar. Update works in stages across frames: the first frame
 * shows the tip, the next starts the async load, and later frames follow progress. Battle, replay
 * and territory scenes load additively, with this object registered as SceneLoader's
 * LoadingObject. For TerritoryManage01, territory01 loads after the first scene; when it is done,
 * the territory scene is told loading is complete and SceneLoader's DestroyLoadingObject is
 * called. OnDisable clears the loading flag, runs the end-of-loading callback once and frees
 * unused assets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneMain : MonoBehaviour
{
	[SerializeField]
	private UILabel _rightTip;
	[SerializeField]
	private UILabel _leftTip;
	public UISlider _progressBar;
	public UITexture _logoTex;

	private AsyncOperation _targetScene;
	private AsyncOperation _targetSceneSecond;
	private bool _isInit;
	private bool _isSceneChange;
	private int _loadingTextureIndex;

	public GameObject _objectCharacterContainer;

	private float fLoadPercent100;
	private bool _loadSecondScene;

	void Start()
	{
		_progressBar.value = 0.0f;

		// The first load uses index 2 and later loads use 1. The checks below compare this value
		// against eLoadingTexture.
		if (ClassSingleton<SceneLoader>.Instance.IsFirstLoading)
		{
			_loadingTextureIndex = 2;
		}
		else
		{
			_loadingTextureIndex = 1;
		}

		// The character container is hidden only for the OBJECT layout.
		if (_loadingTextureIndex == (int)eLoadingTexture.OBJECT)
		{
			_objectCharacterContainer.SetActive(false);
		}
		else
		{
			_objectCharacterContainer.SetActive(true);
		}


		if (Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.CHINA)
		{
			_logoTex.mainTexture = (Texture)Resources.Load<Texture2D>("ArtAsset/UI/NUIAssets/Loaded/Texture/logo_word_CN");
		}
		else if (Singleton<OptionManager>.Instance._eLanguage == StringTable.eLanguage.TAIWAN)
		{
            _logoTex.mainTexture = (Texture)Resources.Load<Texture2D>("ArtAsset/UI/NUIAssets/Loaded/Texture/logo_word_TW");
		}
		else
		{
            _logoTex.mainTexture = (Texture)Resources.Load<Texture2D>("ArtAsset/UI/NUIAssets/Loaded/Texture/logo_word");
		}
	}

	void OnDisable()
	{
		// The callback is set to null after it runs, so it fires once and not again on a later
		// load.
		ClassSingleton<SceneLoader>.Instance.IsLoading = false;

		if (_targetScene != null)
		{
			_progressBar.value = 1.0f;
			if (ClassSingleton<SceneLoader>.Instance.delStartWhenLoadingEnd != null)
			{
				ClassSingleton<SceneLoader>.Instance.delStartWhenLoadingEnd();
				ClassSingleton<SceneLoader>.Instance.delStartWhenLoadingEnd = null;
			}
			_targetScene = null;

		}

		if (_targetSceneSecond != null)
		{
			_targetSceneSecond = null;
		}

		// Frees assets no longer referenced after the switch, then forces a garbage collection.
		Resources.UnloadUnusedAssets();

		System.GC.Collect();
	}

	void Update()
	{
		if (!_isInit)
		{
			// random 텍스트를 뿌려주된다.
			_isInit = true;
			CSVData loadingTip = CSVDataManager.Instance.GetData("tip");
			// Integer Random.Range excludes its upper bound, so dataId runs from 1 to Count
			// inclusive.
			int dataId = Random.Range(1, loadingTip.Count + 1);
			string textKey = Util.GetTextFromCSV(loadingTip, dataId, "TIP_ID");
			// A missing tip logs an error and skips the layout setup. The load still starts next
			// frame because _isInit is already true.
			if (string.IsNullOrEmpty(textKey))
			{
				Debug.LogError("LoadingSceneMain.Update 1, dataid:" + dataId + ", key column:TIP_ID");
				return;
			}

			switch (_loadingTextureIndex)
			{
				case (int)eLoadingTexture.TEXT:
				case (int)eLoadingTexture.JUMP:
				case (int)eLoadingTexture.GIANT:
					NGUITools.SetActive(_rightTip.gameObject, true);
					NGUITools.SetActive(_leftTip.gameObject, false);

					_rightTip.text = textKey;
					break;
				case (int)eLoadingTexture.IMAGE:
				case (int)eLoadingTexture.OBJECT:
				case (int)eLoadingTexture.LONG:
					NGUITools.SetActive(_rightTip.gameObject, false);
					NGUITools.SetActive(_leftTip.gameObject, true);

					_leftTip.text = textKey;
					break;
				default: break;
			}

			// On the very first load, both tips are hidden again after the layout is chosen, and
			// the first-load flag is cleared.
			if (ClassSingleton<SceneLoader>.Instance.IsFirstLoading)
			{
				ClassSingleton<SceneLoader>.Instance.IsFirstLoading = false;
				NGUITools.SetActive(_rightTip.gameObject, false);
				NGUITools.SetActive(_leftTip.gameObject, false);
			}
		}
		else if (!_isSceneChange)
		{
			_isSceneChange = true;
			string targetScene = ClassSingleton<SceneLoader>.Instance.TargetSceneName;

			switch (targetScene)
			{
				case "ReplayScene":
				case "TerritoryManage01":
				case "BattleScene":
					ClassSingleton<SceneLoader>.Instance.LoadingObject = gameObject;
					// Additive mode keeps this loading scene in place alongside the new one.
					_targetScene = SceneManager.LoadSceneAsync(targetScene, LoadSceneMode.Additive);
					break;
				default:
					_targetScene = SceneManager.LoadSceneAsync(targetScene, LoadSceneMode.Single);
					break;
			}
		}
		else
		{
			if (_targetScene != null)
			{
				// fLoadPercent100 records when progress first reached 0.9, and the bar is filled
				// 0.3 seconds later. Example: 0.9 reached at 5.0s shows full on the first frame
				// after 5.3s.
				float fLoadPercent100TimePass = Time.time - fLoadPercent100;
				if (_progressBar.value >= 0.9f && fLoadPercent100TimePass > 0.3f)
				{
					_progressBar.value = 1.0f;
					fLoadPercent100 = 0.0f;
				}

				// The bar follows the operation only below 0.9, so it never drops back once the
				// hold has started.
				if (_progressBar.value < 0.9f)
				{
					_progressBar.value = _targetScene.progress;
					if (_progressBar.value >= 0.9f && fLoadPercent100 == 0.0f)
					{
						fLoadPercent100 = Time.time;
					}

				}
				// The second load starts only once, after the first has finished.
				if (_targetScene.isDone && _loadSecondScene == false)
				{
					LoadSecondScene();
					_loadSecondScene = true;
				}
			}

			// Same hold-then-fill logic for the second scene, sharing the same fLoadPercent100
			// timestamp.
			if (_targetSceneSecond != null)
			{
				float fLoadPercent100TimePass = Time.time - fLoadPercent100;
				if (_progressBar.value >= 0.9f && fLoadPercent100TimePass > 0.3f)
				{
					_progressBar.value = 1.0f;
					fLoadPercent100 = 0.0f;
				}

				if (_progressBar.value < 0.9f)
				{
					_progressBar.value = _targetSceneSecond.progress;
					if (_progressBar.value >= 0.9f && fLoadPercent100 == 0.0f)
					{
						fLoadPercent100 = Time.time;
					}
				}

				// Loading is finished from here only for two-stage loads, since _targetSceneSecond
				// is set only for TerritoryManage01.
				if (_targetSceneSecond.isDone)
				{
					if (ClassSingleton<SceneLoader>.Instance.TargetSceneName == "TerritoryManage01")
					{
						TerritoryLoadScene pScene = FindObjectOfType<TerritoryLoadScene>();
						if (pScene != null)
						{
							pScene.DoCompleteLoading();
						}
					}
					ClassSingleton<SceneLoader>.Instance.DestroyLoadingObject();
				}
			}

		}
	}

	private void LoadSecondScene()
	{
		string targetScene = ClassSingleton<SceneLoader>.Instance.TargetSceneName;
		// Every other target leaves _targetSceneSecond null.
		switch (targetScene)
		{
			case "TerritoryManage01":
				_targetSceneSecond = SceneManager.LoadSceneAsync("territory01", LoadSceneMode.Additive);
				break;
			default:
				break;
		}
	}
}
