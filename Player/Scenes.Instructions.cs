using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	static void InstructionsScene() {
		Camera();
	}
}
