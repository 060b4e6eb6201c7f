// Stands in for the Unity scenes and prefabs, which are not written: each builder creates the objects, components,
// names, tags, layers and inspector values that the scripts look up, and no more. Art is blank.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Build order: Logo 0, Intro 1, WaitingRoom 2, then Stage1..StageN with N =
	/// GameDefine.StageMexCount, then Tutorial, ShowTime and NonStop. With N = 10, Tutorial is
	/// index 13.
	/// </summary>
	public static readonly string[] BuildList = BuildNames();

	static string[] BuildNames()
	{
		var names = new System.Collections.Generic.List<string> { "Logo", "Intro", "WaitingRoom" };
		for (int i = 1; i <= GameDefine.StageMexCount; i++) names.Add("Stage" + i);
		names.AddRange(new[] { "Tutorial", "ShowTime", "NonStop" });
		return names.ToArray();
	}

	public static void Install()
	{
		// Must run before Engine.Start, as Main does, so the scene list and builder are set when
		// index 0 loads.
		Engine.Scenes = BuildList;
		Engine.SceneBuilder = Build;
		RegisterPrefabs();
	}

	static void Build(string scene)
	{
		switch (scene)
		{
			case "Logo": Logo(); break;
			case "Intro": Intro(); break;
			case "WaitingRoom": WaitingRoom(); break;
			case "Tutorial": Tutorial(); break;
			// Every StageN, as well as ShowTime and NonStop, goes through Stage.
			default: Stage(scene); break;
		}
	}

	static void RegisterPrefabs()
	{
		Engine.RegisterPrefab("Prefabs/UI/UI Root", UIRoot);
		LobbyPrefabs();
		FigurePrefabs();
		StagePrefabs();
	}

	// ---- building blocks ----
	static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		// worldPositionStays false keeps the new object's local position, rotation and scale
		// relative to the parent.
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		// Returns an existing component instead of adding a second one, so repeated Add calls on
		// one object are harmless.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return Add<T>(Obj(name, parent));
	}

	// A button as the project wires them: a collider for the touch, UIPelnevanSendMessage to the target, and its sound.
	static GameObject Button(string name, Transform parent, Component target, string function, bool sound = true)
	{
		GameObject go = Obj(name, parent);
		Wire(go, target, function, sound);
		return go;
	}

	static UIPelnevanSendMessage Wire(GameObject go, Component target, string function, bool sound = true)
	{
		Add<BoxCollider>(go);
		UIPelnevanSendMessage msg = Add<UIPelnevanSendMessage>(go);
		msg._msgTarget = target.transform;
		msg._szFunction = function;
		msg._bUseSound = sound;
		if (sound) Add<UIPelnevanEffectSound>(go);
		return msg;
	}

	static Camera Camera(string name, Transform parent, string tag, int layer = -1)
	{
		Camera cam = Add<Camera>(name, parent);
		cam.tag = tag;
		// A negative layer, which is what NameToLayer returns for an unknown name, leaves the
		// culling mask as it was.
		if (layer >= 0) cam.cullingMask = 1 << layer;
		return cam;
	}

	static bool IsPlaceholderType(Type t)
	{
		return t == typeof(GameObject) || t.Assembly == typeof(GameObject).Assembly
			|| typeof(UIWidget).IsAssignableFrom(t) || typeof(UITweener).IsAssignableFrom(t)
			|| t == typeof(UIProgressBar) || t.IsSubclassOf(typeof(UIProgressBar)) || t == typeof(UIToggle) || t == typeof(UIPanel);
	}

	// Fills each unassigned public field of an engine or NGUI type with a blank placeholder named after the field:
	// a child object (with that component) for objects and components, a blank asset for clips and textures.
	static T Fill<T>(T c) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			// Skips types not covered by IsPlaceholderType, fields already holding an object, and
			// HideInInspector fields.
			if (!IsPlaceholderType(t) || (f.GetValue(c) as UnityEngine.Object) != null || f.IsDefined(typeof(HideInInspector), true)) continue;
			object value;
			if (typeof(Component).IsAssignableFrom(t))
			{
				GameObject child = Obj(f.Name, c.transform);
				// Collider and Renderer cannot be added as such, so BoxCollider and MeshRenderer
				// stand in for them.
				Type ct = t == typeof(Collider) ? typeof(BoxCollider) : t == typeof(Renderer) ? typeof(MeshRenderer) : t;
				// A Transform cannot be added; the child's own Transform is used.
				value = ct == typeof(Transform) ? child.transform : AddType(child, ct);
			}
			else if (t == typeof(GameObject)) value = Obj(f.Name, c.transform);
			else if (!t.IsAbstract && typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var asset = (UnityEngine.Object)Activator.CreateInstance(t);
				asset.name = f.Name;
				value = asset;
			}
			else continue;
			f.SetValue(c, value);
		}
		return c;
	}

	static Component AddType(GameObject go, Type t)
	{
		return go.GetComponent(t) ?? go.AddComponent(t);
	}

	// ---- build index 0: the logo and the story cuts ----
	static void Logo()
	{
		Camera("Main Camera", null, "MainCamera");
		UIStory story = Add<UIStory>("Story", null);
		story._BILogo = Obj("BILogo", story.transform);
		story._StoryCut = new GameObject[3];
		for (int i = 0; i < story._StoryCut.Length; i++)
		{
			story._StoryCut[i] = Obj("Cut" + (i + 1), story.transform);
			// Every cut but the last gets Next/NextCut; the last gets Start/EndCut. None of them
			// plays a sound.
			Button(i < story._StoryCut.Length - 1 ? "Next" : "Start", story._StoryCut[i].transform, story, i < story._StoryCut.Length - 1 ? "NextCut" : "EndCut", false);
		}
	}

	// ---- "Intro": the game tables and the save are loaded ----
	static void Intro()
	{
		Camera("Main Camera", null, "MainCamera");
		GameObject intro = Obj("Intro");
		Add<DBLoader>(intro);
		Add<PlayerData>(intro);
		Add<IntroLoader>(intro)._LoadingBar = Add<UISlider>("LoadingBar", intro.transform);
	}

	// ---- the persistent UI: "Prefabs/UI/UI Root" ----
	static GameObject UIRoot()
	{
		GameObject root = Obj("UI Root");
		// This camera renders only the UI layer.
		Camera cam = Camera("Camera", root.transform, "Untagged", LayerMask.NameToLayer("UI"));
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		// Depth 1 draws after cameras at the default depth 0, so the UI is on top.
		cam.depth = 1;
		UIManager manager = Add<UIManager>("UI", root.transform);
		manager._eStartingUI = UIManager.eUI.UI_WaitingRoom;
		Transform ui = manager.transform;
		manager._uiList = new System.Collections.Generic.List<UIBase>
		{
			TopMenu(ui), WaitingRoomUI(ui), FigureShelfUI(ui), FigureDescriptionUI(ui), GameUI(ui), GamePauseUI(ui),
			GameResultUI(ui), LoadingUI(ui), PetShelfUI(ui), WorldMapUI(ui), ShopUI(ui), NonStopResultUI(ui)
		};
		manager._ScreenFade = Add<UISprite>("ScreenFade", ui).gameObject;
		manager._ScreenFade.SetActive(false);
		manager._NoticeBox = NoticeBox(ui).gameObject;
		// Run after the whole tree is built so every screen is on the UI layer.
		NGUITools.SetLayer(root, LayerMask.NameToLayer("UI"));
		return root;
	}

	// a screen or popup that starts hidden, its unassigned fields filled with placeholders
	static T Screen<T>(string name, Transform parent) where T : MonoBehaviour
	{
		// Filled first, then deactivated, so the placeholders are created under the hidden screen.
		T screen = Fill(Add<T>(name, parent));
		screen.gameObject.SetActive(false);
		return screen;
	}

	// a label whose number counts up (TweenCount) and reports its end to the receiver
	static UILabel Counter(string name, Transform parent, Component receiver, string finished)
	{
		UILabel label = Add<UILabel>(name, parent);
		TweenCount count = Add<TweenCount>(label.gameObject);
		// Disabled until the count is started; on finish it sends callWhenFinished to the
		// receiver.
		count.enabled = false;
		count.eventReceiver = receiver.gameObject;
		count.callWhenFinished = finished;
		return label;
	}
}
