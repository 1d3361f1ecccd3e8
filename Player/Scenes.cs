// The host's table of the game's scenes: for each, the objects and the scripts on them, the names
// that scripts look up with GameObject.Find, and the counts that matter. Everything else a scene
// held is a placeholder (see ../shared/design.md).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes {
	public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase) {
		{ "splash", SplashScene },
		{ "mainMenu", MainMenuScene },
		{ "instractions", InstructionsScene },
		{ "horizontal-levels-map", StageMapScene },
		{ "levels-map", LevelMapScene },
		{ "mainScene", GameScene },
		{ "shop", ShopScene },
	};

	/// Builds the named scene; false when the table doesn't hold it.
	public static bool Build(string name) {
		Action build;
		if (!Table.TryGetValue(name, out build)) return false;
		build();
		return true;
	}

	/// A scene object with the given components, under the given parent (a path of the scene) if any.
	public static GameObject Obj(string name, params Type[] components) {
		string[] path = name.Split('/');
		GameObject go = Engine.Placeholder(path[path.Length - 1]);
		if (path.Length > 2) go.transform.SetParent(GameObject.Find(path[0]).transform.Find(string.Join("/", path, 1, path.Length - 2)), false);
		else if (path.Length > 1) go.transform.SetParent(GameObject.Find(path[0]).transform, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// A button of the scene that calls the given script method, as the scene wired it.
	static GameObject GameButton(string path, UnityAction onClick) {
		GameObject go = Obj(path, typeof(Button));
		go.GetComponent<Button>().onClick.AddListener(onClick);
		return go;
	}

	internal static void Camera() { Obj("Main Camera", typeof(Camera)).tag = "MainCamera"; }

	static void SplashScene() {
		Camera();
		Obj("Splash", typeof(Image), typeof(AudioSource), typeof(Splash));
		Obj("GAv3", typeof(GoogleAnalyticsV3), typeof(SingletonObject2));
		// The plug-in keeps its object across scenes itself; SingletonObject belongs to the menu music.
		UnityEngine.Object.DontDestroyOnLoad(Obj("SponsorPayPluginPrefab", typeof(SponsorPayScript)));
		Obj("LifeCounter", typeof(LifeCounter));
		Obj("GrowHighway", typeof(Grow.Highway.GrowSync));
	}
}
