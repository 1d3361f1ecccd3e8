/*
 * Builds the main menu scene in code. MainMenuScene creates each object by path with Obj and
 * GameButton and stores the pieces in the MainMenu component's fields. MenuDialog supplies the
 * settings and quit dialogs, each a BuyDialog with OK and Cancel buttons. The bonus, settings and
 * quit dialogs are hidden only in the last step, after all their children are built and wired.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	/// The main menu: the fade overlays, the containers of the light rays and leaves, the menu music
	/// (kept across scenes), the play, settings and instructions buttons, the daily bonus, settings
	/// and quit dialogs and the frame counter.
	static void MainMenuScene() {
		Camera();
		// The object carries two AudioSources; GetComponent returns the first, so the volume, the
		// loop and menu.music all refer to that same one.
		GameObject music = Obj("Music", typeof(AudioSource), typeof(AudioSource), typeof(SingletonObject));
		music.GetComponent<AudioSource>().volume = 0.25f;
		music.GetComponent<AudioSource>().loop = true;

		MainMenu menu = Obj("MainMenu", typeof(MainMenu)).GetComponent<MainMenu>();
		menu.music = music.GetComponent<AudioSource>();
		menu.lightsContainer = Obj("Lights").transform;
		// Sized to cover the whole screen.
		menu.lightsContainer.sizeDelta = new Vector2(Screen.width, Screen.height);
		menu.leafMainContainer = Obj("Leafs").transform;
		menu.leafCrystalContainer = Obj("CrystalLeafs").transform;
		menu.textShadow = Obj("TextShadow").transform;
		// Expects the Play button to have a child named PressEffect; if Find returns null, reading
		// .gameObject throws.
		menu.pressEffectImage = GameButton("Play", menu.openStagesScene).transform.Find("PressEffect").gameObject;
		GameButton("Settings", menu.openSettingsDialog);
		GameButton("Instructions", menu.openInstructions);
		GameObject fps = Obj("FpsCounter", typeof(Text), typeof(FpsCounter));
		fps.GetComponent<FpsCounter>().text = fps.GetComponent<Text>();
		// Sprites made in code that carry only their names, one for each kind of bonus.
		menu.spritesArray = Array.ConvertAll(new[] { "power_up", "undo", "hint", "skip_level", "render" }, n => new Sprite { name = n });

		// The daily bonus: a rune for each day of the streak, revealed when clicked.
		menu.bonusDialog = Obj("BonusDialog", typeof(BuyDialog), typeof(Animator));
		Obj("BonusDialog/Bonuses");
		// Four slots, Bonus1 to Bonus4.
		for (int day = 1; day <= 4; day++) {
			string slot = "BonusDialog/Bonuses/Bonus" + day;
			Obj(slot);
			// Each slot starts locked.
			GameButton(slot + "/Container", menu.onRuneClick).GetComponent<Button>().interactable = false;
			GameObject content = Obj(slot + "/Container/content", typeof(Animator), typeof(RuneScript));
			content.GetComponent<RuneScript>().mainMenu = menu;
			// The rune clip's length is in the missing art; it ends with the event that reveals the award.
			Animator rune = content.GetComponent<Animator>();
			rune.endState = "RuneAnim"; rune.endLength = 1f; rune.endEvent = "OnAnimationComplete";
			Obj(slot + "/Container/content/back");
			Obj(slot + "/Container/content/icon");
			Obj(slot + "/Container/content/Image", typeof(Animator)).GetComponent<Animator>().enabled = false;
			// Alpha 0 hides the award; Host.Texts skips any text under a CanvasGroup with zero
			// alpha, so these texts are not listed.
			Obj(slot + "/Container/Award", typeof(CanvasGroup)).GetComponent<CanvasGroup>().alpha = 0;
			Obj(slot + "/Container/Award/Image", typeof(Image));
			Obj(slot + "/Container/Award/Text", typeof(Text));
			Obj(slot + "/Container/CoinsAward", typeof(CanvasGroup)).GetComponent<CanvasGroup>().alpha = 0;
			Obj(slot + "/Container/CoinsAward/Text", typeof(Text));
			Obj(slot + "/Container/fade");
			Obj(slot + "/Day");
			Obj(slot + "/Day/On").SetActive(false);
			Text dayText = Obj(slot + "/Day/Text", typeof(Text)).GetComponent<Text>();
			dayText.text = "Day " + day;
			// Each day label starts grey, with full alpha.
			dayText.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}
		Obj("BonusDialog/Buttons");
		GameObject bonusOk = Obj("BonusDialog/Buttons/Ok", typeof(Image), typeof(Button));
		// The bonus OK button starts grey and locked, like the slots.
		bonusOk.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
		bonusOk.GetComponent<Button>().interactable = false;
		// Wired here rather than by MenuDialog, and the bonus dialog gets no Cancel button.
		menu.bonusDialog.GetComponent<BuyDialog>().okButton = bonusOk.GetComponent<Button>();

		menu.settingsDialog = MenuDialog("SettingsDialog");
		menu.soundsToggle = Obj("SettingsDialog/SoundsToggle", typeof(Toggle)).GetComponent<Toggle>();
		menu.musicToggle = Obj("SettingsDialog/MusicToggle", typeof(Toggle)).GetComponent<Toggle>();
		menu.quitDialog = MenuDialog("QuitDialog");

		menu.fadeImage2 = Obj("FadeImage2", typeof(Image)).transform;
		// Zero width and clear, so this overlay covers nothing at the start.
		menu.fadeImage2.localScale = new Vector3(0, 1, 1);
		menu.fadeImage2.GetComponent<Image>().color = Color.clear;
		menu.fadeImage = Obj("FadeImage", typeof(Image)).GetComponent<Image>();
		// Starts black over the whole menu.
		menu.fadeImage.color = Color.black;

		menu.bonusDialog.SetActive(false);
		menu.settingsDialog.SetActive(false);
		menu.quitDialog.SetActive(false);
	}

	/// A dialog with OK and Cancel buttons, closed by BuyDialog.
	static GameObject MenuDialog(string name) {
		GameObject dialog = Obj(name, typeof(BuyDialog), typeof(Animator));
		Obj(name + "/Buttons");
		BuyDialog buy = dialog.GetComponent<BuyDialog>();
		// These buttons carry no Image of their own.
		buy.okButton = Obj(name + "/Buttons/Ok", typeof(Button)).GetComponent<Button>();
		buy.cancelButton = Obj(name + "/Buttons/Cancel", typeof(Button)).GetComponent<Button>();
		return dialog;
	}
}
