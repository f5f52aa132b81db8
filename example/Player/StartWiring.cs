// What the start scenes and their prefabs hold besides the main scripts: the opening's pictures and
// captions, the notice lists' rows, the slow-connection warning's label.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The opening: three pictures, hidden until their turn, and nine captions, three to a picture.
public class OpeningWiring : SceneWiring
{
	const int SCENE_COUNT = 3;
	// the captions the opening scene's labels hold, in their order
	static readonly string[] Captions =
	{
		"Long ago the kingdom lived in peace.", "Then bandits came down from the hills.", "Villages burned and the roads fell silent.",
		"The king called on his last loyal lords.", "To you he gave a ruined keep at the valley's edge.", "Heroes gather where a lord stands firm.",
		"Build your territory and train your soldiers.", "Drive the bandits out of the valley.", "Your story begins now, my lord.",
	};

	void Awake()
	{
		OpeningMain main = FindObjectOfType<OpeningMain>();
		List<GameObject> scenes = Listed<GameObject>(main, "_sceneList");
		for (int i = 0; i < SCENE_COUNT; i++)
		{
			GameObject scene = new GameObject("Scene" + i);
			scene.transform.parent = main.transform;
			scene.SetActive(false);
			scenes.Add(scene);
		}

		List<UILabel> texts = Listed<UILabel>(main, "_textList");
		for (int i = 0; i < Captions.Length; i++)
		{
			UILabel text = new GameObject("Text" + i).AddComponent<UILabel>();
			text.text = Captions[i];
			text.transform.parent = main.transform;
			texts.Add(text);
		}
	}

	// a list the inspector fills, kept in a private field of the script
	static List<T> Listed<T>(Component main, string field)
	{
		return (List<T>)main.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
	}
}

// The notice windows, of the title and of the option popup prefab: their lists hold rows, each
// with the label a notice is shown in. The title's waits closed until the notices are downloaded.
public class NoticeWiring : SceneWiring
{
	const int ROW_COUNT = 5;

	void Awake()
	{
		Login main = FindObjectOfType<Login>();
		NoticeWindow notice = Part<NoticeWindow>(main, "_noticeWindow");
		AddRows(notice);
		notice.gameObject.SetActive(false);

		GameObject option = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "OptionPopupWindow");
		if (option != null)
			AddRows(option.transform.Find("_noticeWindow").GetComponent<NoticeWindow>());
	}

	static void AddRows(NoticeWindow window)
	{
		NoticeList list = window.transform.Find("_noticeList").GetComponent<NoticeList>();
		if (list.transform.childCount > 0)
			return;
		for (int i = 0; i < ROW_COUNT; i++)
		{
			NoticeListItem row = new GameObject("NoticeListItem" + i).AddComponent<NoticeListItem>();
			row.transform.parent = list.transform;
			row._labelNotice = new GameObject("_labelNotice").AddComponent<UILabel>();
			row._labelNotice.transform.parent = row.transform;
		}
	}
}

// The slow-connection warning prefab: a fading root with the alarm label NetworkChecker colours.
public class NetworkCheckerWiring : SceneWiring
{
	void Awake()
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>("Prefabs/UINetworkChecker", "NetworkChecker");
		if (prefab == null || prefab.transform.Find("Label_Alarm") != null)
			return;
		prefab.AddComponent<TweenAlpha>();
		UILabel alarm = new GameObject("Label_Alarm").AddComponent<UILabel>();
		alarm.transform.parent = prefab.transform;
	}
}

// The character name field: what the player types goes into the field's label, and the create
// button is tapped with it.
public class CreateCharacterWiring : SceneWiring
{
	void Update()
	{
		string typed = Program.Typed;
		if (typed == null)
			return;
		Program.Typed = null;
		CreateCharacter main = FindObjectOfType<CreateCharacter>();
		Part<UILabel>(main, "_nameInputLabel").text = typed;
		main.ClickCreateCharacterBtn();
	}
}
