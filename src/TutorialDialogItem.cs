/*
 * Bundles the data for one tutorial dialog entry: its text, optional next and previous callbacks,
 * a flag for changing the text in a callback, an optional image with a size, and a text alignment.
 * Each shorter constructor forwards to the next longer one and adds one default. All fields are
 * therefore set in the seven-argument constructor and only read afterwards.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class TutorialDialogItem
{
	private String text;

	private ICallable onNextClickAction;

	private ICallable onPrevClickAction;

	private bool isChangeTextInCallback;

	private String imagePath;

	private TextAnchor textAncor;

	private Vector2 imageSize;

	/// <summary>
	/// With only text, the chain ends with no callbacks, no image path, a false callback flag,
	/// MiddleLeft alignment and a zero image size.
	/// </summary>
	public TutorialDialogItem(String text)
		: this(text, null, false)
	{
	}

	public TutorialDialogItem(String text, ICallable onNextClickAction, bool isChangeTextInCallback)
		: this(text, onNextClickAction, isChangeTextInCallback, null)
	{
	}

	public TutorialDialogItem(String text, ICallable onNextClickAction, bool isChangeTextInCallback, String imagePath)
		: this(text, onNextClickAction, isChangeTextInCallback, imagePath, null)
	{
	}

	public TutorialDialogItem(String text, ICallable onNextClickAction, bool isChangeTextInCallback, String imagePath, ICallable onPrevClickAction)
		: this(text, onNextClickAction, isChangeTextInCallback, imagePath, onPrevClickAction, TextAnchor.MiddleLeft)
	{
	}

	public TutorialDialogItem(String text, ICallable onNextClickAction, bool isChangeTextInCallback, String imagePath, ICallable onPrevClickAction, TextAnchor textAncor)
		: this(text, onNextClickAction, isChangeTextInCallback, imagePath, onPrevClickAction, textAncor, Vector2.zero)
	{
	}

	/// <summary>
	/// This is the only constructor that assigns fields, and every other overload reaches it. Null
	/// callbacks and a null image path are stored as given.
	/// </summary>
	public TutorialDialogItem(String text, ICallable onNextClickAction, bool isChangeTextInCallback, String imagePath, ICallable onPrevClickAction, TextAnchor textAncor, Vector2 imageSize)
	{
		this.text = text;
		this.onNextClickAction = onNextClickAction;
		this.isChangeTextInCallback = isChangeTextInCallback;
		this.imagePath = imagePath;
		this.onPrevClickAction = onPrevClickAction;
		this.textAncor = textAncor;
		this.imageSize = imageSize;
	}

	public virtual String getText()
	{
		return text;
	}

	public virtual ICallable getOnNextClickAction()
	{
		return onNextClickAction;
	}

	public virtual ICallable getOnPrevClickAction()
	{
		return onPrevClickAction;
	}

	public virtual bool getIsChangeTextInCallback()
	{
		return isChangeTextInCallback;
	}

	/// <summary>
	/// Returns the value stored from the imagePath argument.
	/// </summary>
	public virtual String getImageName()
	{
		return imagePath;
	}

	public virtual TextAnchor getTextAncor()
	{
		return textAncor;
	}

	public virtual Vector2 getImageSize()
	{
		return imageSize;
	}
}
