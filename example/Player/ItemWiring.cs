// What the territory's item, soldier and deck windows' prefabs hold for the item jobs.
using System.Collections;
using System.Reflection;
using UnityEngine;

// What the inspector gave these prefabs: the workshops' windows a slot per place in the building's
// making line (three); the soldier preferment's two soldier infos and the squad info's one five
// defence types and four stats; the dwarf village's windows a base and a material slot; the cubic
// list its grid in a scroll view; the magic tower's rune window three rune slots; the academy's
// soldier research trees a step per level; the deck editor's deck list one item per deck (0 to 4),
// each with its deck index.
public class ItemWiring : SceneWiring
{
	const int MakingSlots = 3;
	const int Decks = 5;
	const int ResearchLevels = 5;
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

	void Awake()
	{
		MakingLine("EquipItemProduceWindow", "_producingEquipItemPanel", "_producingEquipItemList");
		MakingLine("ConsumeItemProduceWindow", "_producingConsumeItemPanel", "_producingConsumeItemList");
		MakingLine("TrainingSoldierWindow", "_producingSoldierPanel", "_producingSoldierList");

		GameObject preferment = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "SoldierPrefermentWindow");
		foreach (string info in new[] { "_currentSoldierInfo", "_nextSoldierInfo" })
		{
			object soldierInfo = Get(preferment.GetComponent<SoldierPrefermentWindow>(), info);
			Labels(preferment, soldierInfo, "_defenceElementalLabel", 5);
			Labels(preferment, soldierInfo, "_defenceElementalValueLabel", 5);
			Labels(preferment, soldierInfo, "_statusLabelList", 4);
		}
		// the same rows in the squad info's soldier info (where the cap is raised)
		GameObject squad = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "SquadInfoWindow");
		foreach (SoldierInfoSubWindow soldierInfo in squad.GetComponentsInChildren<SoldierInfoSubWindow>(true))
		{
			Labels(squad, soldierInfo, "_defenceElementalLabel", 5);
			Labels(squad, soldierInfo, "_defenceElementalValueLabel", 5);
			Labels(squad, soldierInfo, "_statusLabelList", 4);
		}
		// its cap popup lies deeper than the placeholders reach: its labels
		foreach (IncreaseSoldierMaxCountPopupWindow increase in squad.GetComponentsInChildren<IncreaseSoldierMaxCountPopupWindow>(true))
		{
			foreach (FieldInfo f in typeof(IncreaseSoldierMaxCountPopupWindow).GetFields(Fields))
			{
				if (f.FieldType == typeof(UILabel) && f.GetValue(increase) == null)
				{
					UILabel label = new GameObject(f.Name).AddComponent<UILabel>();
					label.transform.parent = increase.transform;
					f.SetValue(increase, label);
				}
			}
		}

		// the dwarf village's windows: a base and a material slot
		foreach (string[] w in new[] { new[] { "EquipmentEnchantWindow", "_equipmentEnchantPanel" }, new[] { "EquipmentMixWindow", "_equipmentMixPanel" }, new[] { "EquipmentTranscendWindow", "_equipmentTranscendPanel" } })
		{
			GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, w[0]);
			Parts(prefab, Get(prefab.GetComponent(w[0]), w[1]), "_equipmentContainerList", 2);
		}

		// the cubic list: one grid in one scroll view
		GameObject cubics = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_POPUPUIWINDOW_PATH, "CubicListPopupWindow");
		CubicListPopupWindow cubicList = cubics.GetComponent<CubicListPopupWindow>();
		if (((UIPanel[])Get(cubicList, "_scrollview")).Length == 0)
		{
			UIPanel scroll = new GameObject("_scrollview0").AddComponent<UIPanel>();
			scroll.transform.parent = cubics.transform;
			scroll.gameObject.AddComponent<UIScrollView>();
			UIWrapContent grid = new GameObject("_gird0").AddComponent<UIWrapContent>();
			grid.transform.parent = scroll.transform;
			typeof(CubicListPopupWindow).GetField("_scrollview", Fields).SetValue(cubicList, new UIPanel[] { scroll });
			typeof(CubicListPopupWindow).GetField("_gird", Fields).SetValue(cubicList, new UIWrapContent[] { grid });
		}

		// the magic tower's three rune slots
		GameObject runes = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "EquipRuneWindow");
		Parts(runes, Get(runes.GetComponent<EquipRuneWindow>(), "_equipRunePanel"), "_runeInfoContainerList", 3);

		// the academy's soldier research trees: a step per research level
		GameObject academy = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "AcademyWindow");
		foreach (SoldierDevelopContainer tree in academy.GetComponentsInChildren<SoldierDevelopContainer>(true))
			Parts(academy, tree, "_soldierDevelopmentList", ResearchLevels);
		// its list of research types centres on a child
		foreach (DevelopmentTypeList types in academy.GetComponentsInChildren<DevelopmentTypeList>(true))
		{
			if (types.GetComponent<UICenterOnChild>() == null)
				types.gameObject.AddComponent<UICenterOnChild>();
		}

		GameObject deckEdit = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, "DeckEditWindow");
		// its hero list: a page of eight heroes, each sliding in with its tween
		HeroList heroList = (HeroList)Get(deckEdit.GetComponent<DeckEditWindow>(), "_heroList");
		Parts(deckEdit, heroList, "listHeroObject", 8);
		foreach (HeroListItem item in heroList.listHeroObject)
		{
			if (item.GetComponent<TweenPosition>() == null)
				item.gameObject.AddComponent<TweenPosition>();
		}
		DeckSelectList decks = (DeckSelectList)Get(deckEdit.GetComponent<DeckEditWindow>(), "_deckSelectList");
		if (decks.GetComponentInChildren<DeckSelectListItem>(true) != null)
			return;
		if (decks.GetComponent<UICenterOnChild>() == null)
			decks.gameObject.AddComponent<UICenterOnChild>();
		for (int i = 0; i < Decks; i++)
		{
			GameObject deck = new GameObject("Deck" + i);
			deck.transform.parent = decks.transform;
			DeckSelectListItem item = deck.AddComponent<DeckSelectListItem>();
			typeof(DeckSelectListItem).GetField("_deckIndex", Fields).SetValue(item, i);
		}
	}

	static object Get(object owner, string field)
	{
		return owner.GetType().GetField(field, Fields).GetValue(owner);
	}

	// a row of labels the inspector filled (an array or a list), children of the prefab
	static void Labels(GameObject prefab, object owner, string field, int count)
	{
		FieldInfo f = owner.GetType().GetField(field, Fields);
		IList row = (IList)f.GetValue(owner);
		if (row != null && row.Count >= count)
			return;
		if (f.FieldType.IsArray)
			row = new UILabel[count];
		else
			row = new System.Collections.Generic.List<UILabel>(new UILabel[count]);
		for (int i = 0; i < count; i++)
		{
			row[i] = new GameObject(field + i).AddComponent<UILabel>();
			((UILabel)row[i]).transform.parent = prefab.transform;
		}
		f.SetValue(owner, row);
	}

	static void MakingLine(string window, string panelField, string listField)
	{
		GameObject prefab = MonoSingleton<AssetController>.UniqueInstance.GetAsset<GameObject>(Constants.PREFABS_UI_PATH, window);
		Parts(prefab, Get(prefab.GetComponent(window), panelField), listField, MakingSlots);
	}

	// a list of parts the inspector filled, each a child of the prefab from its own prefab
	static void Parts(GameObject prefab, object panel, string listField, int count)
	{
		FieldInfo f = panel.GetType().GetField(listField, Fields);
		IList list = (IList)f.GetValue(panel);
		if (list == null)
		{
			list = (IList)System.Activator.CreateInstance(f.FieldType);
			f.SetValue(panel, list);
		}
		System.Type part = f.FieldType.GetGenericArguments()[0];
		for (int i = list.Count; i < count; i++)
		{
			Component c = (Component)Resources.Load(Constants.PREFABS_UI_PATH + "/" + prefab.name + "/" + part.Name + i, part);
			c.transform.parent = prefab.transform;
			list.Add(c);
		}
	}
}
