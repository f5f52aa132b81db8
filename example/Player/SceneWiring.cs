// What a scene asset holds besides its main scripts: the tween callbacks and the references that
// NGUI's inspector links to the scripts. Each wired scene gets one of these after its main scripts.
using UnityEngine;

public abstract class SceneWiring : MonoBehaviour
{
	// a part of the scene that the inspector links to a script's field, found by the field's name
	protected static T Part<T>(Component main, string field) where T : Component
	{
		return main.transform.Find(field).GetComponent<T>();
	}

	// a tween that waits in the scene until a script enables it, then calls the script back
	protected static void Then(UITweener tween, MonoBehaviour target, string method, bool playing)
	{
		tween.enabled = playing;
		tween.onFinished.Add(new EventDelegate(target, method));
	}

	protected static T NewTween<T>(Component parent) where T : UITweener
	{
		T tween = new GameObject(typeof(T).Name).AddComponent<T>();
		tween.transform.parent = parent.transform;
		return tween;
	}
}

// The background fades in, then the logo scales in, then SplashMain fills the second logo.
public class SplashWiring : SceneWiring
{
	void Awake()
	{
		SplashMain main = FindObjectOfType<SplashMain>();
		Then(main.GetComponentInChildren<TweenScale>(true), main, "SplashAmatiFinish", false);
		Then(NewTween<TweenAlpha>(main), main, "SplashBackgroundFinish", true);
	}
}

// The title: background, logo, sword 1, sword 2, then the logo moves up and the loading starts.
public class LoginWiring : SceneWiring
{
	void Awake()
	{
		Login main = FindObjectOfType<Login>();
		GameObject logo = main.transform.Find("_logoTex").gameObject;
		logo.SetActive(false);
		Then(logo.AddComponent<TweenScale>(), main, "LogoBeginFinish", true);
		Then(Part<TweenPosition>(main, "_twSword1"), main, "Sword1BeginFinish", false);
		Then(Part<TweenPosition>(main, "_twSword2"), main, "Sword2BeginFinish", false);
		Then(Part<TweenPosition>(main, "_twLogoTexPos"), main, "LogoMoveFinish", false);
		Part<TweenAlpha>(main, "_loginWidget").gameObject.SetActive(false);
		Then(NewTween<TweenAlpha>(main), main, "BgTexFinish", true);
	}
}

// The territory's loader starts the BuildControl of the same scene.
public class TerritoryWiring : SceneWiring
{
	void Awake()
	{
		TerritoryLoadScene loader = FindObjectOfType<TerritoryLoadScene>();
		Destroy(loader._BuildController);
		loader._BuildController = FindObjectOfType<BuildControl>().gameObject;
	}
}
