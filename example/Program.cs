// The host: plays Unity's part. Starts the engine at build index 0 and turns typed commands into frames, touches and
// keys (see README.md for the commands).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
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
			if (Engine.QuitRequested) break;
		}
	}

	// Runs one command and returns what it did.
	public static string Execute(string line)
	{
		string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string cmd = a[0].ToLowerInvariant();
		string path = a.Length > 1 ? string.Join(" ", a.Skip(1).Take(cmd == "drag" ? a.Length - 3 : a.Length - 1)) : "";
		GameObject go = path.Length > 0 ? Engine.FindAny(path) : null;
		switch (cmd)
		{
			case "wait":
				float s = float.Parse(a[1], CultureInfo.InvariantCulture);
				Engine.Run(s);
				return "waited " + s + " s, scene " + Application.loadedLevelName;
			case "key":
				Engine.Press(a[1]);
				Engine.Frame();
				return "pressed " + a[1];
			case "click":
			case "press":
			case "release":
			case "drag":
				if (go == null) return "no object " + path;
				if (!go.activeInHierarchy) return path + " is not active";
				if (go.collider != null && !go.collider.enabled) return path + " cannot be touched (collider off)";
				if (cmd == "click") UICamera.Click(go);
				else if (cmd == "drag") UICamera.Drag(go, new Vector2(float.Parse(a[a.Length - 2], CultureInfo.InvariantCulture), float.Parse(a[a.Length - 1], CultureInfo.InvariantCulture)));
				else UICamera.Press(go, cmd == "press");
				Engine.Frame();
				return cmd + " " + path;
			case "show":
				return go == null ? "no object " + path : Show(go);
			case "prefs":
				return string.Join(Environment.NewLine, PlayerPrefs.All.OrderBy(kv => kv.Key).Select(kv => kv.Key + " = " + kv.Value));
			case "scene":
				return "scene " + Application.loadedLevel + " " + Application.loadedLevelName;
			case "quit":
				Engine.QuitRequested = true;
				return "bye";
			default:
				return "commands: wait S | click PATH | press PATH | release PATH | drag PATH DX DY | key NAME | show PATH | prefs | scene | quit";
		}
	}

	static string Show(GameObject go)
	{
		string s = go.name + (go.activeInHierarchy ? " active" : " inactive");
		UILabel label = go.GetComponent<UILabel>();
		UISprite sprite = go.GetComponent<UISprite>();
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (label != null) s += ", text \"" + label.text + "\"";
		if (sprite != null) s += ", sprite " + sprite.spriteName + ", fill " + sprite.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
		if (bar != null) s += ", value " + bar.value.ToString("0.##", CultureInfo.InvariantCulture);
		if (toggle != null) s += ", value " + toggle.value;
		return s;
	}
}
