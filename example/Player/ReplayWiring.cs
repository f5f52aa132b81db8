// What the replay scene's asset holds besides its main script: the unit manager and the effect
// pools beside the replay manager, and the replay UI (a UIRoot with the children ReplayUI finds by path).
using UnityEngine;

public class ReplayWiring : SceneWiring
{
	// the children ReplayUI finds by path, with the parts they carry
	static readonly object[] ReplayUIParts =
	{
		"HUDObject", null, "BgPanel", null,
		"WhiteEffectSprite", typeof(UISprite),
		"WhiteEffectSprite", typeof(TweenAlpha),
		"ResultSprite", typeof(BattleResult),
		"HUDObject/TimeBackgroundSprite/TimeLabel", typeof(UILabel),
		"HUDObject/TimeBackgroundSprite/Star1Sprite", typeof(UISprite),
		"HUDObject/TimeBackgroundSprite/Star2Sprite", typeof(UISprite),
		"HUDObject/TimeBackgroundSprite/Star3Sprite", typeof(UISprite),
		"HUDObject/RedHealthSprite", typeof(UIProgressBar),
		"HUDObject/BlueHealthSprite", typeof(UIProgressBar),
		"HUDObject/RedHealthSprite/NameLabel", typeof(UILabel),
		"HUDObject/BlueHealthSprite/NameLabel", typeof(UILabel),
		"BigPortrait", typeof(SelectedPortrait),
		"GiveUpButton", typeof(UIButton),
		"PopupSprite", typeof(BattlePopup),
		"DisconnectPopupSprite", typeof(BattlePopup),
		"AutoButton", typeof(UIButton),
	};

	void Awake()
	{
		ReplaySceneManager main = FindObjectOfType<ReplaySceneManager>();
		// the effect pools the unit manager fills, kept with it across the map load
		main.gameObject.AddComponent<dfPoolManager>();
		main.gameObject.AddComponent<ReplayUnitControllerManager>();
		// the result panel's children and the units' health bars, as the battle's
		BattleInfoWiring.BattleUIPrefab();
		GameObject prefab = ((Component)Resources.Load("Prefabs/UI/ReplayUI", typeof(ReplayUI))).gameObject;
		if (prefab.GetComponent<UIRoot>() == null)
			prefab.AddComponent<UIRoot>();
		if (prefab.transform.Find("HUDObject") == null)
		{
			for (int i = 0; i < ReplayUIParts.Length; i += 2)
				AddPart(prefab, (string)ReplayUIParts[i], (System.Type)ReplayUIParts[i + 1]);
		}
		Instantiate(prefab);
	}

	// a child at the path (made as needed); the last one comes from the part's prefab
	static void AddPart(GameObject root, string path, System.Type part)
	{
		string[] names = path.Split('/');
		Transform at = root.transform;
		for (int i = 0; i < names.Length; i++)
		{
			Transform child = at.Find(names[i]);
			if (child == null)
			{
				if (i == names.Length - 1 && part != null)
					child = Instantiate(((Component)Resources.Load("Prefabs/UI/" + part.Name, part)).gameObject, at).transform;
				else
					child = Instantiate((GameObject)Resources.Load("Prefabs/UI/" + names[i], typeof(GameObject)), at).transform;
				child.name = names[i];
				child.parent = at;
			}
			at = child;
		}
		if (part != null && at.GetComponent(part) == null)
			at.gameObject.AddComponent(part);
	}
}
