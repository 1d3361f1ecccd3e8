/*
 * Runs the in-level user interface for the BoxColtroller held in mainScript. Init must run first:
 * it stores mainScript and derives interfaceScale and dialogsScale from the screen size, and both
 * stay zero until then. The end-of-level view is shared by the complete, failed and pause dialogs.
 * Opening one sets alpha 1 and full dialog scale, then enables interaction after a one-second
 * delay; closing disables interaction first, shrinks it to 80% with HOTween and finally collapses
 * it to zero scale. The virtual bool hooks default to true, and the click handlers and dialog
 * methods consult them, so an override can switch features off. setStepsCount writes
 * finalBackgroundHeight, which the flash effect later reads.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using UnityEngine.UI;
using Array = UnityScript.Lang.Array;

[Serializable]
public class AbsInterface
{
	/// <summary>
	/// Set only by Init; every method below reaches the scene objects, counters and shop through
	/// it.
	/// </summary>
	public BoxColtroller mainScript;
	/// <summary>
	/// Cleared by processLevelFaildButtons after it resizes the button row, so
	/// isShowSkipLevelButton returns false on later calls while the flag stays false.
	/// </summary>
	protected bool isSkipLevelShowing = true;
	
	/// <summary>
	/// Both scales stay zero until Init runs, so any tween aimed at them before that would shrink
	/// its target to nothing.
	/// </summary>
	protected Vector3 interfaceScale = Vector3.zero;
	protected Vector3 dialogsScale = Vector3.zero;
	/// <summary>
	/// Tracks which colour the power colb currently shows, so setStepsCount tweens the colour only
	/// when the threshold is crossed, not on every step.
	/// </summary>
	protected bool isColbRed = false;
	/// <summary>
	/// Height of the step indicator bar computed by the latest setStepsCount call;
	/// createFlashFunction uses it as the target of the upward flash.
	/// </summary>
	public float finalBackgroundHeight = 0;
	
	/// <summary>
	/// Must be called before any other method, because it fills mainScript and the two scale fields
	/// that the tweens use.
	/// </summary>
	public virtual void Init(BoxColtroller mainScript)
	{
		this.mainScript = mainScript;
		float screenHeight = Screen.height;
		float screeenWidth = Screen.width;
		
		// Worked example for a 1920x1080 screen: 1.7778 / 1.33333334 / 1.33333334 gives 1.0, and
		// times 1.15 gives a dialogScale of 1.15.
		float dialogScale = (screeenWidth / screenHeight) / 1.33333334f / 1.33333334f * 1.15f;
		
		// Scales the interface by screen height against 768: a height of 1080 gives 1.40625 on
		// each axis.
		interfaceScale = Vector3.one * ( (float)Screen.height) / 768;
		
		// Continuing the 1920x1080 example, dialogsScale is 1.40625 * 1.15, about 1.617, so
		// dialogs also grow on wider screens.
		dialogsScale = interfaceScale * dialogScale;
		
		// The rune counter is shown only when the loaded level marker contains a rune, as reported
		// by the overridable isShowRune.
		this.mainScript.RuneContainer.SetActive(isShowRune());
	}
	
	public virtual Array getCurrentLevelMarkerDescription()
	{
		return Levels.getLevelMarkerDescription(BoxColtroller.levelToLoad, BoxColtroller.markerToLoad);
	}

	/// <summary>
	/// Empty hook that an override can fill.
	/// </summary>
	public virtual void OnAwake(){}
	
	/// <summary>
	/// Feature toggles that default to true; the handlers below check them, so an override
	/// returning false turns the matching button or dialog off.
	/// </summary>
	public virtual bool showLevelNumberOnPause(){ return true; }
	public virtual bool showLevelFaildDialog(){ return true; }
	public virtual bool showCompliteDialog(){ return true; }
	public virtual bool isStepCounterUse(){ return true; }
	public virtual bool isAddPowerEnabled(){ return true; }
	public virtual bool isSkipLevelEnabled(){ return true; }
	public virtual bool isHintEnabled(){ return true; }
	public virtual bool isUndoEnabled(){ return true; }
	public virtual bool isShopEnabled(){ return true; } 
	/// <summary>
	/// Unlike the other toggles, this one asks Levels about the current level and marker instead of
	/// returning a constant.
	/// </summary>
	public virtual bool isShowRune(){ return Levels.getIsLevelContainsRune(BoxColtroller.levelToLoad, BoxColtroller.markerToLoad); }
	public virtual bool isSaveCheatChangeToDB(){ return true; }
	
	/// <summary>
	/// Marker 12 counts on isSkipLevelShowing alone. Any other marker must already be passed and
	/// also have isSkipLevelShowing and showLevelFaildDialog true.
	/// </summary>
	protected virtual bool isShowSkipLevelButton()
	{		
		bool isShowSkipButton = BoxColtroller.markerToLoad == 12;
		if(isShowSkipButton) isShowSkipButton = isSkipLevelShowing;
		if(!isShowSkipButton)
		{
			isShowSkipButton = LevelMarker.isLevelMarkerPassed(BoxColtroller.levelToLoad, BoxColtroller.markerToLoad);
			if(isShowSkipButton) isShowSkipButton = isSkipLevelShowing;
			if(isShowSkipButton) isShowSkipButton = showLevelFaildDialog();
		}
		return isShowSkipButton;
	}
	
	public virtual void processLevelNumber()
	{
		// Looked up once, so that the else branch can destroy the number block when it exists.
		Transform levelNumberRoot = mainScript.levelEndView.transform.Find("padding").Find("1-25");
		if(showLevelNumberOnPause())
		{		
			Text stepNumberLabel = (Text)mainScript.levelEndView.transform.Find("padding").Find("1-25").Find("levelCount").gameObject.GetComponent(typeof(Text));
			Text levelNumberLabel = (Text)mainScript.levelEndView.transform.Find("padding").Find("1-25").Find("levelWraper").Find("levelNumber").gameObject.GetComponent(typeof(Text));		
			
			// Level and marker indices are zero-based, so they are shown plus one: markerToLoad 0
			// is displayed as "1".
			stepNumberLabel.text = string.Empty+(BoxColtroller.markerToLoad+1);
			levelNumberLabel.text = string.Empty+(BoxColtroller.levelToLoad+1);
		}
		else if(levelNumberRoot != null)
		{
			UnityEngine.Object.Destroy(levelNumberRoot.gameObject);
		}
	}
	
	public virtual Array getCompleteSequence(int stage, int level) {
		return  Levels.getCompleteSequence(stage, level);   
	}
	
	/// <summary>
	/// When isShowSkipLevelButton is true, the dialog button row is narrowed to two buttons and the
	/// skip button is hidden.
	/// </summary>
	public virtual void processLevelFaildButtons()
	{
		if(isShowSkipLevelButton())
		{	
			// Splits the current width into three buttons with 10-unit gaps, then keeps two plus
			// one gap. For a width of 320, each button is 100 wide and the container becomes 210.
			float buttonWidth = (mainScript.dialogButtonContainerTransform.sizeDelta.x - 20) / 3;
			float containerWidth = (buttonWidth * 2) + 10;
			
			Vector2 currentSize = mainScript.dialogButtonContainerTransform.sizeDelta;
			currentSize.x = containerWidth;
			mainScript.dialogButtonContainerTransform.sizeDelta = currentSize;
			
			mainScript.dialogSkipLevelButton.SetActive(false);
			// Clearing the flag makes later calls skip this resize, so the container is not
			// narrowed twice.
			isSkipLevelShowing = false;
		}
	}
	
	/// <summary>
	/// Fades the swap button fully in and grows it back to the interface scale over 0.5 seconds;
	/// hideSwapBoxesButton is the reverse, ending at 80% scale.
	/// </summary>
	public virtual void showSwapBoxesButton()
	{
		Image swapButtonImage = (Image)mainScript.swapBoxesButton.GetComponent(typeof(Image));		
		HOTween.To(swapButtonImage, 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.EaseInCubic));	
		HOTween.To(mainScript.swapBoxesButton.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(EaseType.EaseInCubic));
	}
	
	public virtual void hideSwapBoxesButton()
	{
		Image swapButtonImage = (Image)mainScript.swapBoxesButton.GetComponent(typeof(Image));		
		
		HOTween.To(swapButtonImage, 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutCubic));	
		HOTween.To(mainScript.swapBoxesButton.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale*0.8f).Ease(EaseType.EaseOutCubic));
	}
	
	/// <summary>
	/// Same as openCompliteDialog, except that it also plays the "CompliteContainer" animation.
	/// Returns false, changing nothing, when showCompliteDialog is off.
	/// </summary>
	public virtual bool openCompliteDialogWithAnim()
	{
		bool isOpenCompliteDialog = false;
		
		if(showCompliteDialog())
		{
			mainScript.failedContainer.SetActive(false);
			mainScript.completeContainer.SetActive(true);
			mainScript.pauseContainer.SetActive(false);
			
			mainScript.levelEndViewCanvasGroup.alpha = 1;
			mainScript.levelEndView.transform.localScale = dialogsScale;
	        									
			// Clicks are enabled only after one second, so the dialog cannot be tapped while it is
			// still appearing.
			mainScript.CallDellayed(mainScript, new CompilerGenerated.BoolFunc(() => mainScript.levelEndViewCanvasGroup.interactable = true), 1.0f);
			mainScript.playAnimation(mainScript.levelEndView, "CompliteContainer");	
			
			isOpenCompliteDialog = true;
		}
		
		return isOpenCompliteDialog;
	}
	
	public virtual bool openCompliteDialog()
	{
		bool isOpenCompliteDialog = false;
		
		if(showCompliteDialog())
		{
			mainScript.failedContainer.SetActive(false);
			mainScript.completeContainer.SetActive(true);
			mainScript.pauseContainer.SetActive(false);
			
			mainScript.levelEndViewCanvasGroup.alpha = 1;
			mainScript.levelEndView.transform.localScale = dialogsScale;
	        									
			mainScript.CallDellayed(mainScript, new CompilerGenerated.BoolFunc(() => mainScript.levelEndViewCanvasGroup.interactable = true), 1.0f);
			
			isOpenCompliteDialog = true;
		}
		
		return isOpenCompliteDialog;
	}
	
	/// <summary>
	/// Interaction is switched off before the 0.5-second fade, so buttons ignore clicks during it.
	/// The completion callback then collapses the view to zero scale.
	/// </summary>
	public virtual void hideLevelCompletedView()
	{
		mainScript.levelEndViewCanvasGroup.interactable = false;
		HOTween.To(mainScript.levelEndViewCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
		HOTween.To(mainScript.levelEndView.transform, 0.5f, new TweenParms().Prop("localScale", dialogsScale * 0.8f).Ease(EaseType.EaseOutCubic).OnComplete(() => {mainScript.levelEndView.transform.localScale = Vector3.zero; }));
	}
	
	/// <summary>
	/// Counterpart of hideInterface: fades the back button, money, cheat button, step counter and
	/// rune container back to full alpha and interface scale. The money container is always
	/// included here, even if it was left visible.
	/// </summary>
	public virtual void restoreInterface()
	{       
		mainScript.InterfaceCanvasGroup.interactable = true;			
        
		EaseType easeTypeInOut = EaseType.EaseInCubic;
		
		HOTween.To((CanvasGroup)mainScript.backButton.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 1).Ease(easeTypeInOut));
		HOTween.To(mainScript.backButton.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(easeTypeInOut));
		
		HOTween.To((CanvasGroup)mainScript.moneyContainer.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 1).Ease(easeTypeInOut));
		HOTween.To(mainScript.moneyContainer.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(easeTypeInOut));
		
		HOTween.To((CanvasGroup)mainScript.cheatButtonContainer.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 1).Ease(easeTypeInOut));
		HOTween.To(mainScript.cheatButtonContainer.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(easeTypeInOut));
		
		HOTween.To((CanvasGroup)mainScript.StepCounter.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 1).Ease(easeTypeInOut));
		HOTween.To(mainScript.StepCounter.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(easeTypeInOut));
		
		HOTween.To((CanvasGroup)mainScript.RuneContainer.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 1).Ease(easeTypeInOut));
		HOTween.To(mainScript.RuneContainer.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(easeTypeInOut));		
		
	}
	
	/// <summary>
	/// lockInterface is converted with Boo's runtime truth test. A true value leaves the main
	/// interface non-interactable while its parts fade to zero and shrink to 80%.
	/// </summary>
	public virtual void hideInterface(bool hideMoney, object lockInterface)
	{
		float scaleFactor = 0.8f;
		
		mainScript.InterfaceCanvasGroup.interactable = !Boo.Lang.Runtime.RuntimeServices.ToBool(lockInterface);	
        
		EaseType easeTypeInOut = EaseType.EaseOutCubic;
		
		HOTween.To((CanvasGroup)mainScript.backButton.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 0).Ease(easeTypeInOut));
		HOTween.To(mainScript.backButton.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale * scaleFactor).Ease(easeTypeInOut));
		
		// Callers pass false when the money display should stay visible, as openFailedDialog does.
		if(hideMoney)
		{
			HOTween.To((CanvasGroup)mainScript.moneyContainer.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 0).Ease(easeTypeInOut));
			HOTween.To(mainScript.moneyContainer.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale * scaleFactor).Ease(easeTypeInOut));
		}
		
		HOTween.To((CanvasGroup)mainScript.cheatButtonContainer.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 0).Ease(easeTypeInOut));
		HOTween.To(mainScript.cheatButtonContainer.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale * scaleFactor).Ease(easeTypeInOut));
		
		HOTween.To((CanvasGroup)mainScript.StepCounter.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 0).Ease(easeTypeInOut));
		HOTween.To(mainScript.StepCounter.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale * scaleFactor).Ease(easeTypeInOut));		
		
		HOTween.To((CanvasGroup)mainScript.RuneContainer.GetComponent(typeof(CanvasGroup)), 0.5f, new TweenParms().Prop("alpha", 0).Ease(easeTypeInOut));
		HOTween.To(mainScript.RuneContainer.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale * scaleFactor).Ease(easeTypeInOut));		
		
	}
	
	/// <summary>
	/// Keeps the text's colour before the tween so it can be put back. The text then tweens to blue
	/// over one second for five loops, and the saved colour is restored when the tween finishes.
	/// </summary>
	public virtual void animateStepAdded()
	{		
		Color color = mainScript.stepCounterEdgeText.color;
		
		HOTween.To(mainScript.stepCounterEdgeText, 1.0f, new TweenParms().Prop("color", new Color(0f, 0.5f, 1f, 1f)).Loops(5).OnComplete(()=>{ mainScript.stepCounterEdgeText.color = color;}));
	}
	
	/// <summary>
	/// Variant of the failed dialog that offers the power-up button instead of undo and shows the
	/// out-of-moves image. Returns whether the dialog was opened, which depends only on
	/// showLevelFaildDialog.
	/// </summary>
	public virtual bool showOutOfMovesDialog()
	{		
		bool isShowedDialog = false;
	
		if(showLevelFaildDialog())
		{	
			mainScript.dialogUndoButton.SetActive(false);
			mainScript.dialogPowerUpButton.SetActive(true);
			mainScript.dialogFailImage.SetActive(false);
			mainScript.dialogOutOfMovesImage.SetActive(true);
			
			mainScript.playsSound(new int[]{ 12 });
			
			openFailedDialog();
			
			isShowedDialog = true;
		}
		
		return isShowedDialog;
	}
	
	/// <summary>
	/// Mirror of showOutOfMovesDialog: undo button and fail image on, power-up button and
	/// out-of-moves image off.
	/// </summary>
	public virtual bool showFailDialog()
	{
		bool isShowedDialog = false;
		
		if(showLevelFaildDialog())
		{	
			mainScript.dialogUndoButton.SetActive(true);
			mainScript.dialogPowerUpButton.SetActive(false);
			mainScript.dialogFailImage.SetActive(true);
			mainScript.dialogOutOfMovesImage.SetActive(false);
			mainScript.playsSound(new int[]{ 12 });
			
			openFailedDialog();
			
			isShowedDialog = true;
		}
		
		return isShowedDialog;
	}
	
	/// <summary>
	/// Plays the End state on the three box animators, then hides the interface but keeps the money
	/// visible and locks input. After that it shows the failed container and refreshes the four
	/// count labels.
	/// </summary>
	protected virtual void openFailedDialog()
	{
        mainScript.gameBoxAnimator.Play("End");
		mainScript.smallBax1Animator.Play("End");
		mainScript.smallBax2Animator.Play("End");
	
		// Passing true as the lock leaves InterfaceCanvasGroup non-interactable until
		// restoreInterface or another caller switches it back on.
		hideInterface(false, true);
	
		if(showLevelFaildDialog())
			mainScript.failedContainer.SetActive(true);
		
		if(showCompliteDialog())	
			mainScript.completeContainer.SetActive(false);
			
		mainScript.pauseContainer.SetActive(false);
		
		mainScript.dialogHintCountText.text = string.Empty+mainScript.getHintCount();
		mainScript.dialogSkipCountText.text = string.Empty+mainScript.getSkipCount();
		mainScript.dialogUndoCountText.text = string.Empty+mainScript.getUndoCount();
		mainScript.dialogPowUpCountText.text = string.Empty+mainScript.getAddPowerCount();
		
		mainScript.levelEndViewCanvasGroup.alpha = 1;
		mainScript.levelEndView.transform.localScale = dialogsScale;
		mainScript.CallDellayed(mainScript, new CompilerGenerated.BoolFunc(() => mainScript.levelEndViewCanvasGroup.interactable = true), 1.0f);
		mainScript.playAnimation(mainScript.levelEndView, "FailContainer");
		
		
	}
	
	/// <summary>
	/// Uses a shorter 0.35-second fade than the complete view. Only after the shrink finishes does
	/// it clear the restart flag, collapse the view and invoke callback with no arguments. Callers
	/// use this to open the shop once the dialog is gone. A null callback is allowed.
	/// </summary>
	public virtual void hideFailedDialog(ICallable callback)
	{			
		mainScript.levelEndViewCanvasGroup.interactable = false;
		
		HOTween.To(mainScript.levelEndViewCanvasGroup, 0.35f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
		HOTween.To(mainScript.levelEndView.transform, 0.35f, new TweenParms().Prop("localScale", dialogsScale *0.8f).Ease(EaseType.EaseOutCubic).OnComplete(delegate() 
		{  
			mainScript.setIsRestart(false);
			mainScript.levelEndView.transform.localScale = Vector3.zero;
			if(callback != null)
				callback.Call(new object[0]);
		}));
		
		
	}
	
	/// <summary>
	/// Marks the game as paused right away. Dialog clicks and the outside-click catcher are enabled
	/// only after one second.
	/// </summary>
	public virtual void openPauseDialog()
	{
		if(showLevelFaildDialog())
			mainScript.failedContainer.SetActive(false);
		
		if(showCompliteDialog())	
			mainScript.completeContainer.SetActive(false);
		
		mainScript.pauseContainer.SetActive(true);
		
		mainScript.levelEndViewCanvasGroup.alpha = 1;
		mainScript.levelEndView.transform.localScale = dialogsScale;
		mainScript.InterfaceCanvasGroup.interactable = false;
		mainScript.setIsGamePauseOpen(true);
		
		mainScript.CallDellayed(mainScript, new CompilerGenerated.ActionCallable(() 
				  => { 
					  mainScript.levelEndViewCanvasGroup.interactable = true;
					  mainScript.PauseOutsideClick.SetActive(true);  
				  }), 1.0f);
									
		mainScript.playAnimation(mainScript.levelEndView, "PauseContainer");
	}
	
	/// <summary>
	/// The outside-click catcher goes off at once, and sound is restored immediately rather than
	/// after the tween. Interface interaction and the pause flag are restored only when
	/// isRestoreInterface is true, and only after the 0.35-second shrink ends.
	/// </summary>
	public virtual void closePauseDialog(bool isRestoreInterface)
	{
		mainScript.PauseOutsideClick.SetActive(false);
		
		mainScript.levelEndViewCanvasGroup.interactable = false;
		
		HOTween.To(mainScript.levelEndViewCanvasGroup, 0.35f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
		HOTween.To(mainScript.levelEndView.transform, 0.35f, new TweenParms().Prop("localScale", dialogsScale *0.8f).Ease(EaseType.EaseOutCubic).OnComplete(delegate() 
		{  
			if(isRestoreInterface)
			{
				mainScript.InterfaceCanvasGroup.interactable = true;
				mainScript.setIsGamePauseOpen(false);
			}
			
			mainScript.levelEndView.transform.localScale = Vector3.zero;
		}));
		
		mainScript.restoreSound();
	}
	
	/// <summary>
	/// Updates the step labels and the indicator bar. Returns true exactly when the used steps
	/// equal stepCountEdge plus powerUpAddedCount and the game is not already won.
	/// </summary>
	public virtual bool setStepsCount(int steps, int colbMaxHeight, int stepCountEdge, int stepNeedToAchivment, int powerUpAddedCount)
	{
		mainScript.stepCounterText.text = string.Empty + steps;
		// Shows the remaining steps. For example, an edge of 20 with 5 added and 12 steps used
		// shows "13".
		mainScript.stepCounterEdgeText.text = string.Empty + ((stepCountEdge+powerUpAddedCount) - steps);
		
		float iindicatorHeight = colbMaxHeight;
		float maxStepsCount = stepCountEdge;
		// The indicator height is divided evenly over stepCountEdge. A colb 400 high with an edge
		// of 20 gives 20 per step.
		float stepHeight = (iindicatorHeight/maxStepsCount);
		
		// Steps granted by power-ups are subtracted, so the bar in the example is (12 - 5) * 20 =
		// 140 high.
		finalBackgroundHeight = ((float)(steps-powerUpAddedCount)) * stepHeight;
		
		HOTween.To(mainScript.stepIndicatorTransform, 0.5f, new TweenParms().Prop("sizeDelta", new Vector2(mainScript.stepIndicatorTransform.sizeDelta.x, finalBackgroundHeight)).Ease(EaseType.EaseOutCubic));
		
		// Turns red when the adjusted step count passes stepNeedToAchivment. Any running colour
		// tween on the colb is killed first, so the two tweens cannot fight.
		if(!isColbRed && (steps-powerUpAddedCount) > stepNeedToAchivment)
		{
			isColbRed = true;
			HOTween.Kill(mainScript.powerColbImage);
			HOTween.To(mainScript.powerColbImage, 0.5f, new TweenParms().Prop("color", new Color(0.5f, 0, 0, 1)).Ease(EaseType.EaseOutCubic));
			
			// Index 1 of flayersSprites pairs with the red state, and index 0 with the blue state
			// below.
			mainScript.blinkImage.sprite = mainScript.flayersSprites[1];
			
		}
		
		// Switches back to blue once the adjusted count is at or under the threshold again, for
		// example after power-ups are added.
		if(isColbRed && (steps-powerUpAddedCount) <= stepNeedToAchivment)
		{
			isColbRed = false;
			HOTween.Kill(mainScript.powerColbImage);
			HOTween.To(mainScript.powerColbImage, 0.5f, new TweenParms().Prop("color", new Color(0, 0.388f, 0.773f, 1)).Ease(EaseType.EaseOutCubic));

			mainScript.blinkImage.sprite = mainScript.flayersSprites[0];
		}
		
		// Example: an edge of 20, 5 added and 25 steps gives true, unless gameStatus is GAME_WIN.
		return (stepCountEdge+powerUpAddedCount == steps) && (mainScript.gameStatus != BoxColtroller.GAME_WIN);
	}

	public virtual void setRuneCollectedCount(int runeCollectedCount, int runeCount)
	{
		// Written as collected over total, e.g. "2/3".
		mainScript.RuneCountText.text = string.Empty + runeCollectedCount + "/" + runeCount;
		
		// A count of zero only updates the text. Any other count snaps the label to full scale and
		// shrinks it to half, giving a pulse on each pickup.
		if(runeCollectedCount != 0)
		{
			mainScript.RuneCountText.transform.localScale = Vector3.one;
			HOTween.To(mainScript.RuneCountText.transform, 0.5f, 
			   		   new TweenParms().Prop("localScale", Vector3.one * 0.5f)
			       			.Ease(EaseType.EaseOutCubic));
		}		
	}

	/// <summary>
	/// The parameters go unused; the award checks read the step and rune values from mainScript.
	/// currentMarkerRate is a bit mask: bit 0 means completed, bit 1 means step goal met, bit 2
	/// means all runes collected.
	/// </summary>
	public virtual void playLevelCompleteAnimation(int stepsCount, int stepNeedToAchivment)
	{
		mainScript.showLevelCompletedView();
		mainScript.completeDialogMoneyText.text = "0";
		
		int currentMarkerRate = LevelMarker.getLevelMarkerRate(BoxColtroller.levelToLoad, BoxColtroller.markerToLoad);
				
		// Awards with animation
		if((1 & (currentMarkerRate >> 0)) == 0)// Complitet LM 
		{
			CurrencyManager.getInstance().Award(2);
			mainScript.awardedCountToSave = mainScript.awardedCountToSave + 2;
		}
		
		if((1 & (currentMarkerRate >> 1)) == 0 && (mainScript.stepsCount - mainScript.powerUpAddedCount) <= mainScript.stepNeedToAchivment)// USE 3 steps by level LM
		{
			CurrencyManager.getInstance().Award(3);
			mainScript.awardedCountToSave = mainScript.awardedCountToSave + 3;
		}
		
		// The rune award also requires isShowRune, so levels without runes never pay it even when
		// the counts are equal.
		if(isShowRune() && (1 & (currentMarkerRate >> 2)) == 0 && mainScript.runeCollectedCount >= mainScript.runeCount)// COLLECTED ALL STONES LM
		{
			CurrencyManager.getInstance().Award(5);
			mainScript.awardedCountToSave = mainScript.awardedCountToSave + 5;
		}
		
		mainScript.cancelAnimation = false;
		mainScript.playAnimation(mainScript.levelEndView, "CompliteContainer");
	}
	
	/// <summary>
	/// The how-to mode only restarts. A real win builds winLevelCode from 1, adds 2 for meeting a
	/// positive step goal and 4 when all runes are collected; for example, both together give 7.
	/// </summary>
	public virtual void afterWinAction(int stepNeedToAchivment, int stepsCount, bool isPlayHowTo, int powerUpAddedCount)
	{				
		if(isPlayHowTo)
			mainScript.restart(true);
		else
		{
			int winLevelCode = 1;
			if(stepNeedToAchivment > 0 && (stepsCount-powerUpAddedCount) <= stepNeedToAchivment)
				winLevelCode += 2;
			
			if(mainScript.isAllRuneCollected())
				winLevelCode += 4;
			
			hideInterface(false, true);
			
			// This runs before markLevelMarkerPassed, so the award checks compare against the rate
			// stored before this win.
			playLevelCompleteAnimation(stepsCount, stepNeedToAchivment);
		
			LevelMarker.markLevelMarkerPassed(BoxColtroller.levelToLoad, BoxColtroller.markerToLoad, winLevelCode);
			
		LevelsMap.complitedMarkerNumber = BoxColtroller.markerToLoad;

		}
	}
	
	/// <summary>
	/// Returns true only when steps were actually added. The refusal cases are: the feature is off,
	/// how-to mode is on, no power-ups are left (this opens the shop), or fewer than 5 adjusted
	/// steps have been used. Example: 7 steps with 3 added gives 4, which is refused without any
	/// message.
	/// </summary>
	public virtual bool OnAddStepsClick(int stepsCount, int powerUpAddedCount, bool isShowDialog, int addPowerCount, bool smallBoxesMode)
	{
		bool isAddActionSuccess;
		
		if(!isAddPowerEnabled() || mainScript.isPlayHowTo){
			isAddActionSuccess = false;
		} else if(addPowerCount <= 0){
			
			// When the game is in GAME_FALE, the failed dialog is closed first and the shop opens
			// from its completion callback. Otherwise the shop opens directly, but only when
			// isSaveCheatChangeToDB is true.
			if(isSaveCheatChangeToDB() && mainScript.gameStatus == BoxColtroller.GAME_FALE)
				hideFailedDialog(new CompilerGenerated.ActionCallable(() 
				                 => mainScript.openShop("You have no Actions left.\nDo you want to get more?")));
			else if(isSaveCheatChangeToDB())
				mainScript.openShop("You have no Actions left.\nDo you want to get more?");
			
			isAddActionSuccess = false;
			
		} else if(stepsCount - powerUpAddedCount < 5){ 
			isAddActionSuccess = false;
		} else {
			
			// When called from the failed dialog, it closes the dialog, restores the interface and
			// restarts the box animation. gameStatus returns to IN_GAME after 0.2 seconds.
			if(isShowDialog)
			{
				mainScript.hideFailedDialog(null);
				mainScript.restoreInterface();
				
				
				mainScript.CallDellayed(mainScript, new CompilerGenerated.GameStatusSetterDelegate(()
					=> mainScript.gameStatus = BoxColtroller.IN_GAME), 0.2f);
				
				mainScript.gameBoxAnimator.Play("Start");
				if(smallBoxesMode)
				{
					Animator smallBoxAnimator = (Animator)mainScript.activeBox.GetComponent(typeof(Animator));
					smallBoxAnimator.Play("Start");
				}
			}
			
			mainScript.playsSound(new int[]{ 14 });
			mainScript.addMorePower(isSaveCheatChangeToDB());
			
			createFlashFunction();
			
			isAddActionSuccess = true;
		} 
		
		return isAddActionSuccess;
	}
	
	/// <summary>
	/// Builds the power-up flash effect. One flash rises to the top of the filled bar, a glow fades
	/// in and out on the step counter, and six flashes run down the bar at shrinking intervals.
	/// Every spawned object destroys itself when its tween completes.
	/// </summary>
	private void createFlashFunction()
		{
			RectTransform flashContainer = (mainScript.StepCounter.transform.Find("FlashEffectContainer") as RectTransform);
			
			GameObject flashToUp = UnityEngine.Object.Instantiate((GameObject)UnityEngine.Resources.Load("LevelInterface/FlashToUp", typeof(GameObject)));
			flashToUp.transform.parent = flashContainer;
			flashToUp.transform.localScale = Vector3.one;
			flashToUp.transform.localPosition = new Vector3(0, -30, 0);
			// Starts 30 units below the container and travels to its height minus
			// finalBackgroundHeight plus 30, so the flash ends in line with the bar value from the
			// last setStepsCount.
			HOTween.To(flashToUp.transform, 1.0f, new TweenParms()
			           .Prop("localPosition", new Vector3(0, (flashContainer.sizeDelta.y - finalBackgroundHeight + 30), 0))
			           .Ease(EaseType.EaseOutCubic)
			           .OnComplete(delegate ()
			{
				UnityEngine.Object.Destroy(flashToUp);
			}));
			
			GameObject flashGlowEffect = UnityEngine.Object.Instantiate((GameObject)UnityEngine.Resources.Load("LevelInterface/FlashGlowEffect", typeof(GameObject)));
			flashGlowEffect.transform.parent = mainScript.StepCounter.transform;
			flashGlowEffect.transform.localScale = Vector3.one;
			flashGlowEffect.transform.localPosition = new Vector3(44.5f, 6.2f, 0);
			Image flashGlowEffectImage = (Image)flashGlowEffect.GetComponent(typeof(Image));
			
			flashGlowEffectImage.color = new Color(1, 1, 1, 0);
			
			// The glow fades in over 0.3 seconds and, when finished, starts its 0.7-second
			// fade-out, whose completion destroys it.
			HOTween.To(flashGlowEffectImage, 0.3f, new TweenParms().
			           Prop("color", new Color(1, 1, 1, 1))
			           .Ease(EaseType.EaseInCubic).OnComplete(delegate()
			{
				HOTween.To(flashGlowEffectImage, 0.7f, new TweenParms().
			           Prop("color", new Color(1, 1, 1, 0))
			           .Ease(EaseType.EaseOutCubic).OnComplete(delegate()
			           {
					UnityEngine.Object.Destroy(flashGlowEffect.gameObject);
				})
		        );
				
			})
		    );
			
			// Delays come from (1 - orderFactor / 64) * 0.3 with orderFactor halving from 64. The
			// six flashes start at 0, 0.15, 0.225, 0.2625, 0.28125 and 0.290625 seconds.
			float orderFactor = 64;
			int index;
			for(index = 0; index < 6; index ++)
			{
				mainScript.CallDellayed(mainScript, new CompilerGenerated.ActionCallable(()
				=> {
					GameObject flashToDown = UnityEngine.Object.Instantiate((GameObject)Resources.Load("LevelInterface/FlashToDown", typeof(GameObject)));
					// Read inside the delayed callback, so each flash uses the indicator's height
					// at the moment it spawns, while the resize tween may still be running.
					float targetY = flashContainer.sizeDelta.y - mainScript.stepIndicatorTransform.sizeDelta.y;
					flashToDown.transform.parent = flashContainer;
					flashToDown.transform.localScale = Vector3.one;
					flashToDown.transform.localPosition = new Vector3(0, targetY, 0);
					
					HOTween.To(flashToDown.transform, 0.5f, new TweenParms()
				           .Prop("localPosition", Vector3.zero)
				           .Ease(EaseType.Linear)
				           .OnComplete(delegate ()
					{
						UnityEngine.Object.Destroy(flashToDown);
					})
				    );
				
					// Runs beside the 0.5-second move, so the flash has faded out after 0.3
					// seconds, before the move ends.
					HOTween.To((Image)flashToDown.GetComponent(typeof(Image)), 0.3f, new TweenParms()
				           .Prop("color", new Color(1, 1, 1, 0))
				           .Ease(EaseType.Linear)
				           .OnComplete(delegate ()
					{
						UnityEngine.Object.Destroy(flashToDown);
					})
				    );
				}), (1 - orderFactor / 64) * 0.3f
		        );
				
				orderFactor *= 0.5f;	
			}
		}
	
	/// <summary>
	/// Does nothing when undo is disabled, a hint is playing or an animation is running. With no
	/// undos left it opens the shop, routed through hideFailedDialog in GAME_FALE status. Otherwise
	/// it asks mainScript to undo.
	/// </summary>
	public virtual void OnUndoClick(int undoCount, bool isHintPlay)
	{		
		if(!isUndoEnabled() || isHintPlay) return;
		if(mainScript.gameStatus == BoxColtroller.ANIMATION) return;		
		
		if(undoCount<=0)
		{			
			if(isSaveCheatChangeToDB() && mainScript.gameStatus == BoxColtroller.GAME_FALE)
				hideFailedDialog(new CompilerGenerated.ActionCallable(() => mainScript.openShop("You have no Actions left.\nDo you want to get more?")));
			else if(isSaveCheatChangeToDB())
				mainScript.openShop("You have no Actions left.\nDo you want to get more?");
		}
		else mainScript.DoUndoTurn(isSaveCheatChangeToDB());
	}
	
	/// <summary>
	/// Checks for at least 100 crystals without spending them. When short, it closes the failed
	/// dialog and opens the shop on tab 2.
	/// </summary>
	public virtual void onNextLevel()
	{
		if(CurrencyManager.getInstance().getLifes() < 100)
			hideFailedDialog(new CompilerGenerated.ActionCallable(() => {
				Utils.selectedShopTab = 2;
				mainScript.openShop("You don’t have enough crystals for this action.\nDo you want to get more?");
				}));
		else
			mainScript.openNextLevel();
	}
	
	/// <summary>
	/// Returns true only when a hint actually starts. That needs a non-null completeMap, no how-to
	/// mode, hints enabled and a positive hintCount. The failed dialog is hidden before the hint
	/// plays.
	/// </summary>
	public virtual bool OnHintClick(Array completeMap, bool isPlayHowTo, int hintCount)
	{
		bool isHintPlay;
		if(!(completeMap == null) && !isPlayHowTo && isHintEnabled()){
			if(hintCount<=0)
			{
				if(isSaveCheatChangeToDB() && mainScript.gameStatus == BoxColtroller.GAME_FALE)
					hideFailedDialog(new CompilerGenerated.ActionCallable(() => mainScript.openShop("You have no Actions left.\nDo you want to get more?")));
				else if(isSaveCheatChangeToDB())
					mainScript.openShop("You have no Actions left.\nDo you want to get more?");
					
				isHintPlay = false;
			}else{
				hideFailedDialog(null);
				mainScript.DoShowHowTo(isSaveCheatChangeToDB());
				isHintPlay = true;
			}
		} else {
			isHintPlay = false;
		}
		
		return isHintPlay;
	}
	
	/// <summary>
	/// Sets GAME_PAUSED before opening the dialog. Sound is hidden here and brought back by
	/// closePauseDialog.
	/// </summary>
	public virtual void OnPauseClick()
	{
		mainScript.gameStatus = BoxColtroller.GAME_PAUSED;
		
		Debug.Log("GAME STATUS "+mainScript.gameStatus);

		openPauseDialog();
		mainScript.hideSound();
	}
	
	/// <summary>
	/// On the first three markers of level 0, outside the tutorial scene, a fall shows an
	/// explanatory dialog and undoes the move instead of failing. In all other cases it shows the
	/// regular fail dialog.
	/// </summary>
	public virtual void afterFaleAction()
	{
		if(BoxColtroller.levelToLoad == 0 && BoxColtroller.markerToLoad < 3 && !BoxColtroller.isTutorialScene)
		{
			GameObject dialogPrefab;
			CanvasGroup dialogCanvasGroup = null;
			Transform dialogTransform = null;
			
			// The block type the box fell from decides which prefab is loaded.
			if(mainScript.faleFromBlockType == BoxColtroller.EMPTY_AREA)
				dialogPrefab = UnityEngine.Object.Instantiate(
					(GameObject)Resources.Load("Stage1/EdgesDialog", typeof(GameObject)));
			else dialogPrefab = UnityEngine.Object.Instantiate(
				(GameObject)Resources.Load("Stage1/WoodDialog", typeof(GameObject)));
			
			dialogTransform = dialogPrefab.transform;
			dialogCanvasGroup = (CanvasGroup)dialogPrefab.GetComponent(typeof(CanvasGroup));
			
			// Parented beside the end-of-level view and scaled to 80% of the dialog scale, so that
			// the grow tween below can bring it to full size.
			dialogTransform.parent = mainScript.levelEndView.transform.parent;
			dialogTransform.localScale = 0.8f * dialogsScale;
			dialogTransform.localPosition = Vector3.zero;
			
			Transform dialogButton = dialogTransform.Find("padding/OkButton");
			((Button)dialogButton.GetComponent(typeof(Button))
			 ).onClick.AddListener( delegate 
			              {
				// The OK button fades and shrinks the dialog. When that finishes, it unlocks the
				// interface, clears the pause flag and destroys the dialog.
				HOTween.To(dialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
				HOTween.To(dialogTransform, 0.5f, 
				           new TweenParms()
				           .Prop("localScale", dialogsScale * 0.8f)
				           .Ease(EaseType.EaseOutCubic)
				           .OnComplete(delegate() {
					mainScript.InterfaceCanvasGroup.interactable = true;
					mainScript.setIsGamePauseOpen(false);
					UnityEngine.Object.Destroy(dialogTransform.gameObject);
				}));
			});
			
			dialogCanvasGroup.alpha = 0;
			
			// Undoes the losing move without saving the change. The interface is locked and marked
			// paused until OK is pressed.
			mainScript.DoUndoTurn(false);
			
			mainScript.InterfaceCanvasGroup.interactable = false;
			mainScript.setIsGamePauseOpen(true);
			HOTween.To(dialogCanvasGroup, 0.5f, 
			           new TweenParms()
			           .Prop("alpha", 1)
			           .Ease(EaseType.EaseInCubic)
			           );
			
			HOTween.To(dialogTransform, 0.5f, 
			           new TweenParms()
			           .Prop("localScale", dialogsScale)
			           .Ease(EaseType.EaseInCubic)
			           );
		}
		else mainScript.showFailDialog();
	}
	
	public virtual void afterOutOfMovesAction()
	{
		mainScript.showOutOfMovesDialog();
	}
	
	/// <summary>
	/// Spends 100 crystals through SpendLife and restarts only if that succeeds. Otherwise it
	/// closes the failed dialog and opens the shop on tab 2.
	/// </summary>
	public virtual void OnRestartClick()
	{
		if(CurrencyManager.getInstance().SpendLife(100))
			mainScript.restart(true);
		else
			hideFailedDialog(new CompilerGenerated.ActionCallable(() => {
			Utils.selectedShopTab = 2;
			mainScript.openShop("You don’t have enough crystals for this action.\nDo you want to get more?");
		}));
	}
	
	public virtual void OnQuitClick()
	{
		mainScript.backToLobby();
	}
	
	/// <summary>
	/// These count getters delegate to Utils; an override can supply other counts.
	/// </summary>
	public virtual int GetHintCount()
	{
		return Utils.getHintCount();
	}

	public virtual int GetUndoCount()
	{
		return Utils.getUndoCount();
	}

	public virtual int GetPowerUpCount()
	{
		return Utils.getPowerUpCount();
	}

	public virtual int GetSkipLevelCount()
	{
		return Utils.getSkipLevelCount();
	}
}
