using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs and saved at every change: the currency, the atomic
/// bombs owned, each level's stars and score, and the planes bought.
/// </summary>
public static class ProgressManager
{
	private const string _currencyKey	= "Currency";
	private const string _atomicKey		= "Atomic";
	private const string _starsSuffix	= ".stars";
	private const string _scoreSuffix	= ".score";
	private const string _unlockedSuffix	= ".unlocked";

	//-------------------------------------------------------------------
	public static int GetCurrency()
	{
		return PlayerPrefs.GetInt(_currencyKey, 0);
	}

	public static void SetCurrency(int currency)
	{
		SetAndSave(_currencyKey, currency);
	}

	//-------------------------------------------------------------------
	public static int GetAtomic()
	{
		return PlayerPrefs.GetInt(_atomicKey, 0);
	}

	public static void SetAtomic(int count)
	{
		SetAndSave(_atomicKey, count);
	}

	//-------------------------------------------------------------------
	/// <summary>
	/// The stars stored for a level (its scene name), 0 for a level never finished.
	/// </summary>
	public static int GetStars(string level)
	{
		return PlayerPrefs.GetInt(level + _starsSuffix, 0);
	}

	public static void SetStars(string level, int stars)
	{
		SetAndSave(level + _starsSuffix, stars);
	}

	//-------------------------------------------------------------------
	/// <summary>
	/// The score stored for a level, 0 for a level never finished. RateThisAppManager looks for
	/// this key.
	/// </summary>
	public static int GetScore(string level)
	{
		return PlayerPrefs.GetInt(level + _scoreSuffix, 0);
	}

	public static void SetScore(string level, int score)
	{
		SetAndSave(level + _scoreSuffix, score);
	}

	//-------------------------------------------------------------------
	/// <summary>
	/// A plane that costs nothing is always unlocked; any other once it has been bought.
	/// </summary>
	public static bool IsPlaneUnlocked(string key, int price)
	{
		if (price <= 0)
		{
			return true;
		}
		return PlayerPrefs.GetInt(key + _unlockedSuffix, 0) != 0;
	}

	public static void UnlockPlane(Planes.PlaneInfo plane)
	{
		SetAndSave(plane.Key + _unlockedSuffix, 1);
	}

	//-------------------------------------------------------------------
	private static void SetAndSave(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
