/*
 * Holds the fixed setup of one tutorial level: the level data, dialog items, interface state, two
 * step counts, power-up counts and three optional callbacks, for a win, a failure and after a
 * step. The four constructors chain into the last one, and each shorter form passes null for the
 * arguments it leaves out. A caller therefore supplies only what a level needs and reads all of it
 * back through the getters.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using Object = System.Object;

[Serializable]
public class TutorialLevelInfoContainer {
	private UnityScript.Lang.Array level ;
	private TutorialDialogItem[] dialogItems ;
	private TutorialInterfaceViewState interfceState ;
	private int stepsNeedToAchievment ;
	private int stepsEdge ;
	private ICallable afterWinAction ;
	private int[] powerUpsCount ;
	private ICallable afterFaleAction ;
	private ICallable afterStepAction ;
	/// <summary>
	/// The five-argument form sets no callbacks and no power-up counts, so all three ICallable
	/// fields and powerUpsCount end up null.
	/// </summary>
	public TutorialLevelInfoContainer (UnityScript.Lang.Array level, TutorialDialogItem[] dialogItems, TutorialInterfaceViewState interfceState, int stepsNeedToAchievment, int stepsEdge) : this (level, dialogItems, interfceState, stepsNeedToAchievment, stepsEdge, null) {
	}
	public TutorialLevelInfoContainer (UnityScript.Lang.Array level, TutorialDialogItem[] dialogItems, TutorialInterfaceViewState interfceState, int stepsNeedToAchievment, int stepsEdge, ICallable afterWinAction) : this (level, dialogItems, interfceState, stepsNeedToAchievment, stepsEdge, afterWinAction, null) {
	}
	/// <summary>
	/// Passes null for both the failure callback and the step callback.
	/// </summary>
	public TutorialLevelInfoContainer (UnityScript.Lang.Array level, TutorialDialogItem[] dialogItems, TutorialInterfaceViewState interfceState, int stepsNeedToAchievment, int stepsEdge, ICallable afterWinAction, int[] powerUpsCount) : this (level, dialogItems, interfceState, stepsNeedToAchievment, stepsEdge, afterWinAction, powerUpsCount, null, null) {
	}
	/// <summary>
	/// The only constructor that assigns fields. It stores the references it is given, so later
	/// changes the caller makes to the level array or the other arrays show through the getters.
	/// </summary>
	public TutorialLevelInfoContainer (UnityScript.Lang.Array level, TutorialDialogItem[] dialogItems, TutorialInterfaceViewState interfceState, int stepsNeedToAchievment, int stepsEdge, ICallable afterWinAction, int[] powerUpsCount, ICallable afterFaleAction, ICallable afterStepAction){
		this.level = level;
		this.dialogItems = dialogItems;
		this.interfceState = interfceState;
		this.stepsNeedToAchievment = stepsNeedToAchievment;
		this.stepsEdge = stepsEdge;
		this.afterWinAction = afterWinAction;
		this.powerUpsCount = powerUpsCount;
		this.afterFaleAction = afterFaleAction;
		this.afterStepAction = afterStepAction;
	}

	public virtual UnityScript.Lang.Array GetLevel (){
		return this.level;
	}
	public virtual TutorialDialogItem[] GetDialogItems (){
		return this.dialogItems;
	}
	public virtual TutorialInterfaceViewState GetInterfceState (){
		return this.interfceState;
	}
	public virtual int GetStepsNeedToAchievment (){
		return this.stepsNeedToAchievment;
	}
	public virtual int GetStepsEdge (){
		return this.stepsEdge;
	}
	/// <summary>
	/// Null when a constructor without afterWinAction was used.
	/// </summary>
	public virtual ICallable GetAfterWinAction (){
		return this.afterWinAction;
	}
	/// <summary>
	/// Null unless the seven- or nine-argument constructor was used.
	/// </summary>
	public virtual int[] GetPowerUpsCount (){
		return this.powerUpsCount;
	}
	public virtual ICallable GetAfterFaleAction (){
		return this.afterFaleAction;
	}
	public virtual ICallable GetAfterStepAction (){
		return this.afterStepAction;
	}
}
