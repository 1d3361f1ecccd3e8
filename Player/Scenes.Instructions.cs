using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {
	/// The instructions: three tabs (tagged for the script's tap test, each with its "Image" mark)
	/// over three pages, the event system that the tap test asks, and the fade overlay.
	static void InstructionsScene() {
		Camera();
		Obj("EventSystem", typeof(EventSystem));
		Instructions instructions = Obj("Instructions", typeof(Instructions)).GetComponent<Instructions>();
		instructions.tabsContainer = Obj("Tabs");
		Obj("Pages");
		for (int i = 1; i <= 3; i++) {
			GameObject tab = Obj("Tabs/Tab" + i, typeof(Image), typeof(TabItem));
			tab.tag = "TabItem";
			tab.GetComponent<TabItem>().listener = instructions;
			Obj("Tabs/Tab" + i + "/Image", typeof(Image)).SetActive(false);
			instructions.pages[i - 1] = Obj("Pages/Page" + i);
			instructions.pages[i - 1].SetActive(false);
		}
		instructions.fadeImage = Obj("FadeImage", typeof(Image)).GetComponent<Image>();
		instructions.fadeImage.color = Color.black;
	}
}
