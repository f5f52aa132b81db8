// The Player's console commands, run on the frame thread between frames:
//   screen                  what is on screen: each open window, popup and scene panel with its
//                           labels and the tap methods its scripts offer, the player's resources
//   tap <Script> [n] [Method]  taps the n-th (from 1) active object carrying the game script (or
//                           UIButton/UIEventListener/UIToggle/UIPopupList for a button, toggle or
//                           popup list with none): NGUI's click message,
//                           as UICamera sends it, or the named public method; a tap on a territory
//                           building selects it as BuildControl does on a touch
//   drag <Building> [n] <dx> <dz>  holds the building, moves its grid spot dx, dz tiles and taps
//                           beside it, which settles it there (BuildControl.MoveBuilding, BuilidLocate);
//                           the building being placed only moves (its confirm button places it)
//   scroll <Script> [n] <rows>  drags the list the n-th object carrying the script is or lies in by
//                           rows (forward for rows above 0), as a finger drags it (UIWrapContent.Scroll)
//   touch <x> <z>           touches the screen where the camera shows the field's point x, z (a
//                           battle's field: an armed skill or item is used there, BattleUI.LateUpdate)
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class PlayerConsole
{
	static readonly Queue<string> s_Commands = new Queue<string>();
	// the rest of a drag, on the next frame, as the held building's menu starts in between
	static Action s_NextFrame;
	static readonly Assembly s_Game = typeof(UIWindowBase).Assembly;
	// the public methods a button's onClick calls, by the game's names for them
	static readonly Regex s_TapName = new Regex("^Click|Click$|^OnClick|Btn$|^Open.|^Close.|^Back|^Skip|Cubic$|^(Buy|SetBuild|SetNextText|ConfirmButton|ApplyData|ChangeLocale|ConnectUserCode)$");

	// takes a console line that is a command (from the console thread)
	public static bool Queue(string line)
	{
		if (line != "screen" && !line.StartsWith("tap ") && !line.StartsWith("drag ") && !line.StartsWith("touch ") && !line.StartsWith("scroll "))
			return false;
		lock (s_Commands)
			s_Commands.Enqueue(line);
		return true;
	}

	// runs the rest of a drag, then the queued commands (on the frame thread)
	public static void RunQueued()
	{
		Action next = s_NextFrame;
		s_NextFrame = null;
		if (next != null)
			Run("drag", next);
		while (true)
		{
			string line;
			lock (s_Commands)
			{
				if (s_Commands.Count == 0)
					return;
				line = s_Commands.Dequeue();
			}
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (line == "screen")
				Run(line, Screen);
			else if (line.StartsWith("drag "))
				Run(line, delegate { Drag(words); });
			else if (line.StartsWith("touch "))
				Run(line, delegate { Touch(words); });
			else if (line.StartsWith("scroll "))
				Run(line, delegate { Scroll(words); });
			else
				Run(line, delegate { Tap(words); });
		}
	}

	// a command's failure is printed, and the Player plays on
	static void Run(string line, Action command)
	{
		try
		{
			command();
		}
		catch (Exception e)
		{
			Console.WriteLine("[Player] " + line + ": " + (e.InnerException ?? e));
		}
	}

	// ---- screen ----

	// a window, a popup, or a scene's panel: a root object of a game script other than the game's
	// managers (UIManager, the singletons kept across scenes)
	static bool IsWindow(MonoBehaviour script)
	{
		if (script is UIWindowBase || script is PopupUIWindowBase)
			return true;
		Type root = script.GetType().BaseType;
		return script.transform.parent == null && !(script is UIManager) && !(root.IsGenericType && (root.GetGenericTypeDefinition() == typeof(Singleton<>) || root.GetGenericTypeDefinition() == typeof(MonoSingleton<>)));
	}

	static void Screen()
	{
		StringBuilder text = new StringBuilder();
		Dictionary<Type, int> counts = new Dictionary<Type, int>();
		Dictionary<MonoBehaviour, int> numbers = new Dictionary<MonoBehaviour, int>();
		List<MonoBehaviour> windows = new List<MonoBehaviour>();
		List<string> buildings = new List<string>();
		List<string> places = new List<string>();
		foreach (MonoBehaviour script in GameScripts())
		{
			int n;
			counts.TryGetValue(script.GetType(), out n);
			counts[script.GetType()] = numbers[script] = n + 1;
			if (script.GetType().Assembly == s_Game && IsWindow(script) && !windows.Exists(w => w.gameObject == script.gameObject))
				windows.Add(script);
			BuildingObject building = script as BuildingObject;
			Structure record = building == null || building._fixedData == null ? null : ClassSingleton<StructureManger>.Instance.GetStruct(building._fixedData.Srl);
			if (building != null)
				buildings.Add(Numbered(script, numbers) + (record == null ? "" : " (" + record._gridPos.x + "," + record._gridPos.y + ")"));
			// the field spots of a start window's hero markers and of the battle's heroes
			PropertyInfo coord = script.GetType().GetProperty("Coord");
			UnitController unit = script as UnitController;
			if (coord != null || unit != null && (object)unit.attribute != null && unit.attribute._isHero)
			{
				Vector3 at = coord != null ? (Vector3)coord.GetValue(script) : script.transform.position;
				places.Add(Numbered(script, numbers) + " (" + at.x.ToString("0.#") + "," + at.z.ToString("0.#") + ")");
			}
		}

		text.AppendLine("[Player] screen");
		UserInfo user = GSingleton<UserManager>.UniqueInstance.UserInfo;
		if (user != null && !string.IsNullOrEmpty(user.StrGameName))
			text.AppendLine("  " + user.StrGameName + " Lv" + user.Level + ": gold " + user.Gold + ", food " + user.Food + ", mana " + user.ManaStone + ", gems " + user.Gem);
		foreach (MonoBehaviour window in windows)
		{
			List<string> labels = new List<string>();
			List<string> taps = new List<string>();
			Collect(window.transform, true, labels, taps, numbers);
			if (labels.Count == 0 && taps.Count == 0)
				continue;
			text.AppendLine("  " + (window is PopupUIWindowBase ? "popup " : window is UIWindowBase ? "window " : "panel ") + window.GetType().Name);
			if (labels.Count > 0)
				text.AppendLine("    text: " + string.Join(" | ", labels));
			foreach (string tap in taps)
				text.AppendLine("    tap " + tap);
		}
		if (buildings.Count > 0)
			text.AppendLine("  buildings: " + string.Join(", ", buildings));
		if (places.Count > 0)
			text.AppendLine("  places: " + string.Join(", ", places));
		Console.Write(text.ToString());
	}

	// the active labels and the tap methods under a window, leaving out the windows inside it; the
	// labels under a tap script's object go with its tap line
	static void Collect(Transform t, bool top, List<string> labels, List<string> taps, Dictionary<MonoBehaviour, int> numbers)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		List<string> own = labels;
		int at = taps.Count;
		List<string> lines = new List<string>();
		foreach (MonoBehaviour script in t.GetComponents<MonoBehaviour>())
		{
			if (!top && (script is UIWindowBase || script is PopupUIWindowBase))
				return;
			if (numbers.ContainsKey(script) && !(script is BuildingObject) && script.GetType().Assembly == s_Game)
			{
				List<string> methods = TapMethods(script);
				if (methods.Count > 0)
					lines.Add(Numbered(script, numbers) + ": " + string.Join(", ", methods));
			}
		}
		// a button the scene wires with no game script of its own: tapped by its NGUI script
		foreach (MonoBehaviour script in t.GetComponents<MonoBehaviour>())
		{
			if (lines.Count == 0 && numbers.ContainsKey(script) && script.GetType().Assembly != s_Game && TakesClick(t.gameObject))
				lines.Add(Numbered(script, numbers) + ": OnClick [" + t.name + "]" + State(script));
		}
		if (lines.Count > 0 && !top)
			own = new List<string>();
		foreach (UILabel label in t.GetComponents<UILabel>())
		{
			if (label.enabled && !string.IsNullOrEmpty(label.text))
				own.Add(label.text.Replace("\n", " ").Trim());
		}
		for (int i = 0; i < t.childCount; i++)
			Collect(t.GetChild(i), false, own, taps, numbers);
		if (own != labels && own.Count > 0)
			lines[lines.Count - 1] += "  (" + string.Join(" | ", own) + ")";
		taps.InsertRange(at, lines);
	}

	// what a toggle or a popup list shows: on or off, the item picked
	static string State(MonoBehaviour script)
	{
		if (script is UIToggle)
			return ((UIToggle)script).value ? " on" : " off";
		return script is UIPopupList ? " " + ((UIPopupList)script).value : "";
	}

	static string Numbered(MonoBehaviour script, Dictionary<MonoBehaviour, int> numbers)
	{
		return script.GetType().Name + " " + numbers[script];
	}

	// OnClick when the object takes NGUI's click message, then the script's public tap methods
	static List<string> TapMethods(MonoBehaviour script)
	{
		List<string> names = new List<string>();
		if (TakesClick(script.gameObject))
			names.Add("OnClick");
		for (Type type = script.GetType(); type.Assembly == s_Game; type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (method.GetParameters().Length == 0 && method.ReturnType == typeof(void) && !method.IsSpecialName && s_TapName.IsMatch(method.Name) && !names.Contains(method.Name))
					names.Add(method.Name);
			}
		}
		return names;
	}

	static bool TakesClick(GameObject go)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			UIButton button = c as UIButton;
			if (button != null && button.onClick.Count > 0)
				return true;
			UIEventListener listener = c as UIEventListener;
			if (listener != null && listener.onClick != null || c is UIToggle || c is UIPopupList)
				return true;
			if (c.GetType().Assembly == s_Game && FindMethod(c.GetType(), "OnClick") != null)
				return true;
		}
		return false;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		return type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
	}

	// the active game scripts and NGUI click scripts, in the scene's order
	static List<MonoBehaviour> GameScripts()
	{
		List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if ((script.GetType().Assembly == s_Game || script is UIButton || script is UIEventListener || script is UIToggle || script is UIPopupList) && script.enabled)
				scripts.Add(script);
		}
		return scripts;
	}

	// ---- tap ----

	static void Tap(string[] words)
	{
		int n = 1;
		int next = 2;
		if (words.Length > 2 && int.TryParse(words[2], out n))
			next = 3;
		else
			n = 1;
		string method = words.Length > next ? words[next] : null;

		MonoBehaviour target = OnScreen("tap", words[1], n);
		if (target == null)
			return;

		if (TutorialPanelTakes(target.gameObject))
			Console.WriteLine("[Player] tap: a blocking panel lies over " + words[1] + " " + n + " and takes the tap");
		else if (method != null)
		{
			MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (info == null)
				Console.WriteLine("[Player] tap: " + words[1] + " has no public method " + method + "()");
			else
				info.Invoke(target, null);
		}
		else if (target is BuildingObject && UnityEngine.Object.FindObjectOfType<BuildControl>() != null)
			SelectBuilding((BuildingObject)target);
		else if (TakesClick(target.gameObject))
			target.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		else
			Console.WriteLine("[Player] tap: " + words[1] + " " + n + " takes no click; tap it with one of: " + string.Join(", ", TapMethods(target)));
	}

	// Whether a panel lies over the object and takes a touch meant for it: a tutorial's dark panel
	// (the territory's or a battle's) over all but what the tutorial raised into its own panel (and
	// its dialogue box), BasicUI's input block (BasicUI.BlockInput) over the base UI and the
	// territory, under the windows; the popups' panels lie above both (UIManager.OpenPopupWindow).
	static bool TutorialPanelTakes(GameObject go)
	{
		List<MonoBehaviour> tutorials = new List<MonoBehaviour>(UnityEngine.Object.FindObjectsOfType<BattleTutorial>());
		tutorials.Add(UnityEngine.Object.FindObjectOfType<TerritoryTutorial>());
		tutorials.RemoveAll(t => t == null);
		if (tutorials.Exists(t => go.transform.IsChildOf(t.transform)) || go.GetComponentsInParent<PopupUIWindowBase>().Length > 0)
			return false;
		BasicUI basic = UnityEngine.Object.FindObjectOfType<BasicUI>();
		GameObject block = basic == null ? null : (GameObject)Field(basic, "_tutorialPanel");
		return tutorials.Exists(t => ((UISprite)Field(t, "_disablePanel")).gameObject.activeInHierarchy) || (block != null && block.activeInHierarchy && go.GetComponentsInParent<UIWindowBase>().Length == 0);
	}

	// the n-th object on screen carrying the script, or null (said)
	static MonoBehaviour OnScreen(string command, string name, int n)
	{
		int seen = 0;
		foreach (MonoBehaviour script in GameScripts())
		{
			if (script.GetType().Name == name && ++seen == n)
				return script;
		}
		Console.WriteLine("[Player] " + command + ": no " + name + " " + n + " on screen");
		return null;
	}

	static void Drag(string[] words)
	{
		int dx, dz, n = 1;
		if (words.Length < 4 || !int.TryParse(words[words.Length - 2], out dx) || !int.TryParse(words[words.Length - 1], out dz) || (words.Length > 4 && !int.TryParse(words[2], out n)))
		{
			Console.WriteLine("[Player] drag <Building> [n] <dx> <dz>");
			return;
		}
		BuildingObject building = OnScreen("drag", words[1], n) as BuildingObject;
		if (building == null || UnityEngine.Object.FindObjectOfType<BuildControl>() == null || !SelectBuilding(building))
			return;
		// the game's drag moves only what can move (BuildControl's MouseEvent.Move)
		if (!building._fixedData.CanMove)
		{
			Console.WriteLine("[Player] drag: " + words[1] + " can't move; it stays where it is");
			return;
		}
		s_NextFrame = delegate
		{
			// the grid runs against the world's axes (BuildControl.ConvertGridToVector3)
			building.transform.position -= new Vector3(dx, 0, dz);
			// the indicator follows it at the frame's end, and the next frame's physics step tells
			// it what it overlaps; then the tap beside it (the building being placed waits there
			// for its confirm button)
			s_NextFrame = delegate
			{
				s_NextFrame = delegate
				{
					BuildControl control = UnityEngine.Object.FindObjectOfType<BuildControl>();
					if (Field(control, "indicatorOpen").Equals(true) ? !((GameObject)Field(control, "_IndicatorTile")).GetComponent<Indicator>().IsCanbulid() : !control.BuilidLocate())
						Console.WriteLine("[Player] drag: " + words[1] + " can't stand there; drag it again");
				};
			};
		};
	}

	static void Touch(string[] words)
	{
		float x, z;
		if (words.Length != 3 || !float.TryParse(words[1], out x) || !float.TryParse(words[2], out z) || Camera.main == null)
		{
			Console.WriteLine("[Player] touch <x> <z> (a point of the field the camera shows)");
			return;
		}
		EngineHost.Touch(Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z)));
	}

	static void Scroll(string[] words)
	{
		int rows, n = 1;
		if (words.Length < 3 || !int.TryParse(words[words.Length - 1], out rows) || (words.Length > 3 && !int.TryParse(words[2], out n)))
		{
			Console.WriteLine("[Player] scroll <Script> [n] <rows>");
			return;
		}
		MonoBehaviour target = OnScreen("scroll", words[1], n);
		UIWrapContent[] lists = target == null ? null : target.GetComponentsInParent<UIWrapContent>();
		if (lists != null && lists.Length == 0)
			Console.WriteLine("[Player] scroll: " + words[1] + " " + n + " lies in no list");
		else if (lists != null)
			Console.WriteLine("[Player] scroll: " + lists[0].GetType().Name + " moved " + lists[0].Scroll(rows) + " of " + rows + " rows");
	}

	// what BuildControl.HighlightObject does when a touch ends on a building
	static bool SelectBuilding(BuildingObject building)
	{
		BuildControl control = UnityEngine.Object.FindObjectOfType<BuildControl>();
		Transform selected = (Transform)Field(control, "objectTm");
		// the building being placed is the only one a touch holds then (BuildControl.HighlightObject);
		// a touch on the tutorial's full-screen dark panel is dropped (BuildControl.CheckUITouch)
		if (Field(control, "openUI").Equals(true) || (Field(control, "indicatorOpen").Equals(true) && selected != building.transform) || TutorialPanelTakes(building.gameObject))
		{
			Console.WriteLine("[Player] tap: the territory takes no touch now");
			return false;
		}
		if (selected == building.transform)
			return true;
		if (selected != null)
		{
			typeof(BuildControl).GetMethod("ChangeIndicatorObject", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { building.gameObject });
		}
		else
		{
			SetField(control, "objectTm", building.transform);
			control.IndicatorObject = building.gameObject;
			GameObject tile = (GameObject)Field(control, "_IndicatorTile");
			tile.GetComponent<Indicator>().SetTargetObject(building.gameObject);
			tile.SetActive(true);
			building.Select();
		}
		SetField(control, "buildingPicking", true);
		SetField(control, "_prePostion", building.transform.position);
		return true;
	}

	static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
