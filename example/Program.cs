// The host: plays Unity's part. Starts the engine at build index 0 and turns typed commands into frames, touches and
// keys (see README.md for the commands).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Installs the scene builders before starting at build index 0, then reads commands until
	/// input ends. Blank lines are skipped, so Execute always gets at least one word.
	/// </summary>
	public static void Main()
	{
		Scenes.Install();
		Engine.Start(0);
		Console.WriteLine("scene " + Application.loadedLevelName + " (type 'help' for commands)");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			Console.WriteLine(Execute(line));
			// Checked after the reply is printed, so "bye" still appears before the loop ends.
			if (Engine.QuitRequested) break;
		}
	}

	// Runs one command and returns what it did.
	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string cmd = words[0].ToLowerInvariant();
		// drag (and click, when given) end in DX DY; a path may end in #N for the N-th object (from 0) it names
		float dx = 0, dy = 0;
		// The single & parses both numbers, so dx and dy are both set. Example: "drag Panel/Item
		// 10 -5" has four words and two numeric tails, giving offsetWords 2, path "Panel/Item", dx
		// 10 and dy -5. With three words, as in "click Button 5", the number stays part of the
		// path.
		int offsetWords = (cmd == "drag" || cmd == "click") && words.Length > 3 && Num(words[words.Length - 2], out dx) & Num(words[words.Length - 1], out dy) ? 2 : 0;
		string path = words.Length > 1 ? string.Join(" ", words.Skip(1).Take(words.Length - 1 - offsetWords)) : "";
		int nth = 0, hash = path.LastIndexOf('#');
		// "Row/Item#2" becomes path "Row/Item" with nth 2. A '#' at index 0, or a non-numeric
		// tail, leaves the path whole.
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
		GameObject go = path.Length > 0 ? Engine.FindAny(path, nth) : null;
		switch (cmd)
		{
			case "wait":
				float s;
				if (words.Length < 2 || !Num(words[1], out s)) return "usage: wait S";
				Engine.Run(s);
				return "waited " + s + " s, scene " + Application.loadedLevelName;
			case "key":
				if (words.Length < 2) return "usage: key NAME";
				Engine.Press(words[1]);
				// One frame runs so the key's effect is applied before the reply.
				Engine.Frame();
				return "pressed " + words[1];
			case "click":
			case "press":
			case "release":
			case "drag":
				// These checks run in order, so the reply names the first reason the touch cannot
				// land.
				if (go == null) return "no object " + path;
				if (!go.activeInHierarchy) return path + " is not active";
				if (go.collider != null && !go.collider.enabled) return path + " cannot be touched (collider off)";
				if (cmd == "click") UICamera.Click(go, new Vector2(dx, dy));
				else if (cmd == "drag") UICamera.Drag(go, new Vector2(dx, dy));
				else UICamera.Press(go, cmd == "press");
				// Advances one frame so the touch's handlers run before the reply.
				Engine.Frame();
				return cmd + " " + path;
			case "show":
				return go == null ? "no object " + path : Show(go);
			case "prefs":
				// Sorted by key so the listing order does not depend on storage order.
				return string.Join(Environment.NewLine, PlayerPrefs.All.OrderBy(kv => kv.Key).Select(kv => kv.Key + " = " + kv.Value));
			case "scene":
				return "scene " + Application.loadedLevel + " " + Application.loadedLevelName;
			case "quit":
				Engine.QuitRequested = true;
				return "bye";
			default:
				return "commands: wait S | click PATH [DX DY] | press PATH | release PATH | drag PATH DX DY | key NAME | show PATH | prefs | scene | quit";
		}
	}

	static bool Num(string s, out float f)
	{
		// The invariant culture makes "0.5" parse the same on any system locale.
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}

	static string Show(GameObject go)
	{
		// Appends one clause per UI component present on the object and skips absent ones.
		string s = go.name + (go.activeInHierarchy ? " active" : " inactive");
		UILabel label = go.GetComponent<UILabel>();
		UISprite sprite = go.GetComponent<UISprite>();
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (label != null) s += ", text \"" + label.text + "\"";
		// "0.##" prints at most two decimals, so 0.5 shows as "0.5" and 1 as "1".
		if (sprite != null) s += ", sprite " + sprite.spriteName + ", fill " + sprite.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
		if (bar != null) s += ", value " + bar.value.ToString("0.##", CultureInfo.InvariantCulture);
		if (toggle != null) s += ", value " + toggle.value;
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null && !widget.enabled) s += ", hidden";
		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer != null) s += string.Format(CultureInfo.InvariantCulture, ", color {0:0.##} {1:0.##} {2:0.##}", renderer.sharedMaterial.color.r, renderer.sharedMaterial.color.g, renderer.sharedMaterial.color.b);
		return s;
	}
}
