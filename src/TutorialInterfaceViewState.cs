/*
 * Groups the display states of several interface elements with one flag for the failed dialog, all
 * fixed at construction and read through virtual getters. The overloads chain toward the
 * six-argument constructor, which alone assigns fields.
 */
using System;

[Serializable]
public class TutorialInterfaceViewState
{
	private ItemViewState powerBar;

	private ItemViewState buttons;

	private ItemViewState hintButton;

	private ItemViewState undoButton;

	private bool isShowFailedDialog;

	private ItemViewState runeCounter;

	/// <summary>
	/// Hint and undo default to all-false ItemViewState instances. The chain then adds false for
	/// the failed dialog and an all-false rune counter.
	/// </summary>
	public TutorialInterfaceViewState(ItemViewState powerBar, ItemViewState buttons)
		: this(powerBar, buttons, new ItemViewState(false, false, false), new ItemViewState(false, false, false))
	{
	}

	public TutorialInterfaceViewState(ItemViewState powerBar, ItemViewState buttons, ItemViewState hintButton, ItemViewState undoButton)
		: this(powerBar, buttons, hintButton, undoButton, false)
	{
	}

	public TutorialInterfaceViewState(ItemViewState powerBar, ItemViewState buttons, ItemViewState hintButton, ItemViewState undoButton, bool isShowFailedDialog)
		: this(powerBar, buttons, hintButton, undoButton, isShowFailedDialog, new ItemViewState(false, false, false))
	{
	}

	/// <summary>
	/// Arguments are stored as given, so a null state passed here is returned by its getter.
	/// </summary>
	public TutorialInterfaceViewState(ItemViewState powerBar, ItemViewState buttons, ItemViewState hintButton, ItemViewState undoButton, bool isShowFailedDialog, ItemViewState runeCounter)
	{
		this.powerBar = powerBar;
		this.buttons = buttons;
		this.hintButton = hintButton;
		this.undoButton = undoButton;
		this.isShowFailedDialog = isShowFailedDialog;
		this.runeCounter = runeCounter;
	}

	/// <summary>
	/// Returns the whole ItemViewState, not a bool, so callers read the flags from it.
	/// </summary>
	public virtual ItemViewState getIsShowPowerBar()
	{
		return powerBar;
	}

	public virtual ItemViewState getIsButtonsShow()
	{
		return buttons;
	}

	public virtual ItemViewState getHintState()
	{
		return hintButton;
	}

	public virtual ItemViewState getUndoState()
	{
		return undoButton;
	}

	public virtual bool getIsShowFailedDialog()
	{
		return isShowFailedDialog;
	}

	public virtual ItemViewState getRuneCounterState()
	{
		return runeCounter;
	}
}
