/*
 * Starts the app: sets the sleep timeout, makes sure an OptionManager object exists and
 * initializes it, creates the IGAWorks controller, and then loads the Splash scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStartSceneMain : MonoBehaviour
{
	void Awake()
	{
		Screen.sleepTimeout = 10;

		OptionManager optionManager = FindObjectOfType<OptionManager>();
		// A new OptionManager object is made only when none is found in the scene.
		if (optionManager == null)
		{
			GameObject optionObject = new GameObject("OptionManager");
			optionObject.AddComponent<OptionManager>();
		}

		Singleton<OptionManager>.Instance.Init();
		MonoSingleton<IGAWorksController>.UniqueInstance.Create();

		SceneManager.LoadScene("Splash");
	}
}
