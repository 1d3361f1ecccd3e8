using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	/// The objects of "mainScene" that only the tutorial looks up: the end view's level badge and
	/// its decorations, which the tutorial takes away for its own header. Its dialogs, arrows and
	/// pause-menu buttons are prefabs it loads (Resources/TutorialAssets), and the back button's
	/// other home is the scene's "Canvas/CanvasElementContainer".
	static void TutorialObjects() {
		Obj("Canvas/Dialogs/LevelEndView/padding/LvL_Container");
		Obj("Canvas/Dialogs/LevelEndView/padding/glass");
	}
}
