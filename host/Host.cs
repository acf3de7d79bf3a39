// The start's engine part: loads the scene, runs the frame loop and carries out typed commands.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the built scene from text commands. Start loads the scene, Run parses one command, Find
/// locates objects by name or path among the active ones, and Show prints their state. Clicks and
/// typing reach only objects inside the most recently shown Cover, and each command that changes
/// state runs one frame of 1/30 s.
/// </summary>
public static class Host
{
	public const float FrameTime = 1f / 30f;

	/// <summary>A new session: the prefs file (none keeps them in memory), the internet-time address, the scene.</summary>
	public static void Start(string prefsFile, string timeUrl)
	{
		// Reset comes before everything else; without a prefs file, PlayerPrefs stay in memory
		// only.
		Engine.Reset();
		if (prefsFile != null) PlayerPrefs.UseFile(prefsFile);
		Pet.InternetTime.url = timeUrl;
		Application.identifier = "com.example.colorrace";
		Engine.AddScene("Game", GameScene.Build);
		Engine.LoadScene("Game");
		Engine.RunFrame(FrameTime);
	}

	public static void Wait(float seconds)
	{
		// The frame count is rounded to whole frames with a minimum of one: wait 1 runs 30 frames,
		// wait 0.5 runs 15, and wait 0.01 rounds to 0 but still runs 1.
		for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameTime)); i++) Engine.RunFrame(FrameTime);
	}

	/// <summary>Runs one command line and returns what it prints; null after quit.</summary>
	public static string Run(string line)
	{
		// Splits the line into the command word and the rest, so the argument can itself hold
		// spaces, as type needs.
		string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return "";
		string arg = parts.Length > 1 ? parts[1] : null;
		switch (parts[0])
		{
			case "click":
				Engine.StartPending();
				// Only an active object with an enabled Collider under the topmost cover counts,
				// so a button behind an open dialog is not found.
				GameObject target = Find(arg, go => Clickable(go) && OnTop(go));
				if (target == null) return "Nothing to click named " + arg;
				target.SendMessage("OnClick");
				Engine.RunFrame(FrameTime);
				return "";
			case "type":
				Engine.StartPending();
				// The argument is a field name followed by the text; with no text, the field is
				// set to empty before Submit.
				string[] nameText = (arg ?? "").Split(new[] { ' ' }, 2);
				GameObject field = Find(nameText[0], go => go.GetComponent<UIInput>() != null && OnTop(go));
				if (field == null) return "No input field named " + nameText[0];
				UIInput input = field.GetComponent<UIInput>();
				input.value = nameText.Length > 1 ? nameText[1] : "";
				input.Submit();
				Engine.RunFrame(FrameTime);
				return "";
			case "wait":
				float seconds;
				// Seconds are parsed with the invariant culture, so 0.5 is read the same way under
				// any system locale.
				if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) return "wait SECONDS";
				Wait(seconds);
				return "";
			case "show":
				return Show(arg);
			case "pause":
			case "resume":
				// Pause and resume share one broadcast, passing true for pause and false for
				// resume.
				Engine.Broadcast("OnApplicationPause", parts[0] == "pause");
				Engine.RunFrame(FrameTime);
				return "";
			case "quit":
				Engine.Broadcast("OnApplicationQuit");
				PlayerPrefs.Save();
				// Null, unlike an empty string, tells the caller that the session has ended; prefs
				// are saved after the quit broadcast, so values written on quit are kept.
				return null;
			default:
				return "Commands: click NAME, type NAME TEXT, wait SECONDS, show [NAME], pause, resume, quit";
		}
	}

	static bool Clickable(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		return c != null && c.enabled;
	}

	/// <summary>Whether go lies inside the most recently shown cover, or no cover is shown.</summary>
	static bool OnTop(GameObject go)
	{
		// With no cover shown, every object counts as on top. Otherwise the object or one of its
		// ancestors must be the last cover enabled, so a dialog's own Close button passes while
		// the menu below it does not.
		if (Cover.shown.Count == 0) return true;
		Transform top = Cover.shown[Cover.shown.Count - 1].transform;
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t == top) return true;
		return false;
	}

	static IEnumerable<GameObject> All()
	{
		// A depth-first walk in hierarchy order: roots and children are pushed in reverse so they
		// pop in order, and an inactive object is skipped along with its whole subtree.
		Stack<Transform> stack = new Stack<Transform>();
		GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
		for (int i = roots.Length - 1; i >= 0; i--) stack.Push(roots[i].transform);
		while (stack.Count > 0)
		{
			Transform t = stack.Pop();
			if (!t.gameObject.activeInHierarchy) continue;
			yield return t.gameObject;
			for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
		}
	}

	public static string PathOf(GameObject go)
	{
		string path = go.name;
		// For example, this gives Scene/UI/Shop/Close.
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	/// <summary>The first active object, in hierarchy order, whose name or path ends with nameOrPath.</summary>
	public static GameObject Find(string nameOrPath, Func<GameObject, bool> accept = null)
	{
		if (string.IsNullOrEmpty(nameOrPath)) return null;
		foreach (GameObject go in All())
		{
			string path = PathOf(go);
			// Matches the plain name, the full path or a trailing part after a slash, so
			// "Shop/Close" finds Scene/UI/Shop/Close but no Close under another parent. The first
			// match in walk order that accept passes wins.
			if ((go.name == nameOrPath || path == nameOrPath || path.EndsWith("/" + nameOrPath)) && (accept == null || accept(go)))
				return go;
		}
		return null;
	}

	static string Show(string name)
	{
		StringBuilder text = new StringBuilder();
		// With no name, the output lists every active label that has text, one path per line.
		if (name == null)
		{
			foreach (GameObject go in All())
			{
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && label.text != "") text.AppendLine(PathOf(go) + ": " + label.text);
			}
			return text.ToString().TrimEnd();
		}
		GameObject top = Find(name);
		if (top == null) return "No active object named " + name;
		Describe(top.transform, 0, text);
		return text.ToString().TrimEnd();
	}

	static void Describe(Transform t, int depth, StringBuilder text)
	{
		// Inactive children are left out together with their subtrees.
		if (!t.gameObject.activeSelf) return;
		List<string> state = new List<string>();
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			// Sprites are reported only for a colour other than white, a named sprite, or a fill
			// below 1.
			if (c is UILabel label) state.Add("\"" + label.text + "\"");
			else if (c is UI2DSprite sprite)
			{
				if (sprite.color != Color.white) state.Add("colour " + sprite.color);
				if (sprite.sprite2D != null) state.Add("sprite " + sprite.sprite2D.name);
				if (sprite.fillAmount < 1f) state.Add("fill " + sprite.fillAmount.ToString("0.00"));
			}
			else if (c is UIInput input) state.Add("input \"" + input.value + "\"");
			else if (c is AudioSource audio && audio.clip != null)
				state.Add(string.Format("{0} {1} at {2:0.0}s of {3:0}s, volume {4:0.00}", audio.isPlaying ? "playing" : "stopped", audio.clip.name, audio.time, audio.clip.length, audio.volume));
			else if (c is Collider collider && !collider.enabled) state.Add("disabled");
		}
		// Each level is indented by two spaces per depth, followed by the name and, after a colon,
		// its state list.
		text.AppendLine(new string(' ', depth * 2) + t.name + (state.Count > 0 ? ": " + string.Join(", ", state) : ""));
		for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), depth + 1, text);
	}
}
