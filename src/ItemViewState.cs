/*
 * Holds three flags that are set once by the constructor and exposed only through virtual getters;
 * no member of the class changes them afterwards.
 */
using System;

[Serializable]
public class ItemViewState
{
	private bool isActive;

	private bool isShow;

	private bool isNeedToShow;

	public ItemViewState(bool isActive, bool isShow, bool isNeedToShow)
	{
		this.isActive = isActive;
		this.isShow = isShow;
		this.isNeedToShow = isNeedToShow;
	}

	public virtual bool getIsActive()
	{
		return isActive;
	}

	public virtual bool getIsShow()
	{
		return isShow;
	}

	public virtual bool getIsNeedToShow()
	{
		return isNeedToShow;
	}
}
