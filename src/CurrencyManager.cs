/*
 * Keeps the player's currency and life counts in Unity PlayerPrefs, reached through one lazily
 * created shared instance. Each change reads the stored value, adjusts it and writes it back with
 * an immediate Save. Optional Boo callbacks report awards and life changes, and life changes can
 * skip them by passing false.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class CurrencyManager
{
	[NonSerialized]
	private static CurrencyManager instance;

	private ICallable awardCallback;

	private ICallable lifesCountChangeCallback;

	private string currencyKey;

	private string lifesKey;

	public readonly int lifeMaxCount;

	public CurrencyManager()
	{
		currencyKey = "currency";
		lifesKey = "lifes";
		lifeMaxCount = 1500;
	}

	/// <summary>
	/// The first call creates the instance, and later calls return that same object.
	/// </summary>
	public static CurrencyManager getInstance()
	{
		if (instance == null)
		{
			instance = new CurrencyManager();
		}
		return instance;
	}

	public virtual void setAwardCallback(ICallable callback)
	{
		awardCallback = callback;
	}

	public virtual void setLeafsCountCallback(ICallable callback)
	{
		lifesCountChangeCallback = callback;
	}

	public virtual int getCurrentCurrency()
	{
		return getFromPrefs(currencyKey);
	}

	public virtual void setLifes(int lifes)
	{
		PlayerPrefs.SetInt(lifesKey, lifes);
		PlayerPrefs.Save();
	}

	public virtual int getLifes()
	{
		int result;
		// A missing lives key is seeded with lifeMaxCount, so a first run starts with 1500 lives.
		if (PlayerPrefs.HasKey(lifesKey))
		{
			result = PlayerPrefs.GetInt(lifesKey);
		}
		else
		{
			PlayerPrefs.SetInt(lifesKey, lifeMaxCount);
			PlayerPrefs.Save();
			result = lifeMaxCount;
		}
		return result;
	}

	public virtual void saveToPrefs(string key, int count)
	{
		PlayerPrefs.SetInt(key, count);
		PlayerPrefs.Save();
	}

	public virtual int getFromPrefs(string key)
	{
		// -100 marks a missing key, so a fresh currency reads as 20 and that default is stored. A
		// saved value of exactly -100 is also reset to 20.
		int count = PlayerPrefs.GetInt(key, -100);
		if (count == -100)
		{
			count = 20;
			saveToPrefs(key, count);
		}
		return count;
	}

	public virtual void Award(int count)
	{
		saveToPrefs(currencyKey, getFromPrefs(currencyKey) + count);
		if (awardCallback != null)
		{
			// The callback receives the amount awarded, not the new balance: 20 plus 5 stores 25
			// and passes 5.
			awardCallback.Call(new object[] { count });
		}
	}

	public virtual void Spend(int count)
	{
		saveToPrefs(currencyKey, getFromPrefs(currencyKey) - count);
	}

	public virtual void AddLife(int lifes)
	{
		AddLife(lifes, true);
	}

	public virtual bool SpendLife(int lifes)
	{
		return SpendLife(lifes, true);
	}

	public virtual void AddLife(int lifes, bool notify)
	{
		setLifes(getLifes() + lifes);
		if (notify && lifesCountChangeCallback != null)
		{
			lifesCountChangeCallback.Call(new object[0]);
		}
	}

	public virtual bool SpendLife(int lifes, bool notify)
	{
		int currentLifes = getLifes();
		bool result;
		// With 3 lives, spending 5 returns false and leaves the count unchanged without calling
		// the callback.
		if (currentLifes < lifes)
		{
			result = false;
		}
		else
		{
			setLifes(getLifes() - lifes);
			if (notify && lifesCountChangeCallback != null)
			{
				lifesCountChangeCallback.Call(new object[0]);
			}
			result = true;
		}
		return result;
	}
}
