/*
 * Forwards an animation-complete event to the main menu's rune handler.
 */
using System;
using UnityEngine;

[Serializable]
public class RuneScript : MonoBehaviour {
	public MainMenu mainMenu;

	public virtual void OnAnimationComplete() {
		mainMenu.OnRuneAnimComplited();
	}

}
