/*
 * Static helpers that keep the game's settings and progress in PlayerPrefs, one key per value.
 * Most setters call PlayerPrefs.Save at once, so a value survives even if the app is killed right
 * after. Counters use a negative default to detect a missing key, then seed and save a starting
 * value on first read. Per-level flags are packed as bits of a single int, one key per mask.
 * Minute and millisecond time stamps support once-a-day prompts and the saved lives time.
 */
using System;
using UnityEngine;

[Serializable]
public class Utils : MonoBehaviour {
	private static string rateActiveString = "rateActive";
	private static string firstRunTimeString = "firstRunTime";
	private static string firstShowRateString = "firstShowRate";

	private const string hintString = "hints_count";
	private const string undoString = "undo_count";
	private const string powerUPString = "powerUP_count";
	private const string skipLevelString = "skipLevel_count";
	private const string tutorialString = "is_tutorial_plaied";
	private const string stage2String = "stage2_locked";
	private const string stage3String = "stage3_locked";
	private const string musicActiveString = "music_active";
	private const string soundActiveString = "sound_active";
	private const string facebookString = "facebook_posted";
	private const string twitterString = "twitter_posted";
	private const string lastAppOpenDateString = "last_app_open_date";
	private const string bonusDialogOpenedCount = "bonus_dialog_opened_count";
	private const string awardedBonusesString = "awarded_bonuses";
	private const string firstLevelShowString = "firstLevelShowString";
	private const string firstTimeShowIntro = "firstTimeShowIntro";
	private const string firstLevelTime = "firstLevelTime";

	private const string lifesTimeString = "lifesTimeToString";
	private const string lifesTimeSecondsString = "lifesTimeSecondsString";

	private const string rateForStage1Strint = "rateForStage1Strint";
	private const string rateForStage2Strint = "rateForStage2Strint";
	private const string rateForStage3Strint = "rateForStage3Strint";

	private const string firstShowAdOnLevelsMapString = "firstShowAdOnLevelsMapString";
	private const string firstShowAdOnLevelsMapMarkerString = "firstShowAdOnLevelsMapMarkerString";

	/// <summary>
	/// A static field, so the chosen shop tab survives scene loads for the life of the process. It
	/// starts at 1.
	/// </summary>
	public static int selectedShopTab = 1;

	/// <summary>
	/// Null until some code stores a scene name. It is static, like selectedShopTab.
	/// </summary>
	public static string previousScene = null;

	/// <summary>
	/// A random float from 0 to 100 inclusive, for comparing with a chance given in percent.
	/// </summary>
	public static float randomRange00To100() {
		return UnityEngine.Random.Range(0f, 100f);
	}

	public static bool showFPSCounter() {
		return false;
	}

	/// <summary>
	/// Each stage has its own key. A stored value above 0 means that stage's rate prompt was
	/// already shown; only 1 is ever written.
	/// </summary>
	public static bool isRateForStage1WasShown() {
		return PlayerPrefs.GetInt(rateForStage1Strint) > 0;
	}

	public static bool rateForStage1WasShown() {
		PlayerPrefs.SetInt(rateForStage1Strint, 1);
		PlayerPrefs.Save();
		return false;
	}

	public static bool isRateForStage2WasShown() {
		return PlayerPrefs.GetInt(rateForStage2Strint) > 0;
	}

	public static bool rateForStage2WasShown() {
		PlayerPrefs.SetInt(rateForStage2Strint, 1);
		PlayerPrefs.Save();
		return false;
	}

	public static bool isRateForStage3WasShown() {
		return PlayerPrefs.GetInt(rateForStage3Strint) > 0;
	}

	public static bool rateForStage3WasShown() {
		PlayerPrefs.SetInt(rateForStage3Strint, 1);
		PlayerPrefs.Save();
		return false;
	}

	/// <summary>
	/// The string is stored as one opaque value, and getAwardedBonuses returns string.Empty when
	/// nothing was saved.
	/// </summary>
	public static void setAwardedBonuses(String awardedBonuses) {
		PlayerPrefs.SetString(awardedBonusesString, awardedBonuses);
		PlayerPrefs.Save();
	}

	public static String getAwardedBonuses() {
		return PlayerPrefs.GetString(awardedBonusesString, string.Empty);
	}

	/// <summary>
	/// The count cycles through four values. From 3, adding 1 gives 4, which exceeds 3, so 0 is
	/// stored. The saved count therefore stays within 0..3.
	/// </summary>
	public static void bonusDialogOpened() {
		int i = getBonusDialogOpenedCount();
		i++;
		PlayerPrefs.SetInt(bonusDialogOpenedCount, i > 3 ? 0 : i);
		PlayerPrefs.Save();
	}

	public static int resetBonusDialogOpenedCount() {
		PlayerPrefs.SetInt(bonusDialogOpenedCount, 0);
		PlayerPrefs.Save();
		return 0;
	}	

	public static int getBonusDialogOpenedCount() {
		return PlayerPrefs.GetInt(bonusDialogOpenedCount, 0);
	}

	public static void appOpened() {
		// The "f" format gives the long date with a short time in the current culture. The stored
		// text is meant for display and varies by locale.
		String time = DateTime.Now.ToString("f");
		PlayerPrefs.SetString(lastAppOpenDateString, time);
		PlayerPrefs.Save();
	}

	public static String getLastAppOpenDate() {
		return PlayerPrefs.GetString(lastAppOpenDateString);
	}

	/// <summary>
	/// The -10 default marks a missing key. The first read saves and returns a starting stock of 1
	/// hint, and later reads return the saved count. The undo (3), power-up (3) and skip-level (0)
	/// getters below follow the same pattern.
	/// </summary>
	public static int getHintCount() {
		int res = PlayerPrefs.GetInt(hintString, -10);

		if (res == -10) {
			res = 1;
			saveHintCount(res);
		}

		return res;
	}

	public static void saveHintCount(int count) {
		PlayerPrefs.SetInt(hintString, count);
		PlayerPrefs.Save();
	}

	public static int getUndoCount() {
		int res = PlayerPrefs.GetInt(undoString, -10);

		if (res == -10) {
			res = 3;
			saveUndoCount(res);
		}

		return res;
	}

	public static void saveUndoCount(int count) {
		PlayerPrefs.SetInt(undoString, count);
		PlayerPrefs.Save();
	}

	public static int getPowerUpCount() {
		int res = PlayerPrefs.GetInt(powerUPString, -10);

		if (res == -10) {
			res = 3;
			savePowerUpCount(res);
		}

		return res;
	}

	public static void savePowerUpCount(int count) {
		PlayerPrefs.SetInt(powerUPString, count);
		PlayerPrefs.Save();
	}

	public static int getSkipLevelCount() {
		int res = PlayerPrefs.GetInt(skipLevelString, -10);

		if (res == -10) {
			res = 0;
			saveSkipLevelCount(res);
		}

		return res;
	}

	public static void saveSkipLevelCount(int count) {
		PlayerPrefs.SetInt(skipLevelString, count);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A missing key or 0 means the tutorial auto-plays. setAutoPlayTutorial writes the inverse of
	/// its argument, so passing false stores 1.
	/// </summary>
	public static bool isAutoPlayTutorial() {
		int isTutorialPlaied = PlayerPrefs.GetInt(tutorialString, 0);
		return isTutorialPlaied == 0;
	}

	public static void setAutoPlayTutorial(bool isAutoPlayTutorial) {
		PlayerPrefs.SetInt(tutorialString, isAutoPlayTutorial ? 0 : 1);
		PlayerPrefs.Save();
	}

	public static void setSoundActive(bool isActive) {
		PlayerPrefs.SetInt(soundActiveString, isActive ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool setMusicActive(bool isActive) {
		PlayerPrefs.SetInt(musicActiveString, isActive ? 1 : 0);
		PlayerPrefs.Save();
		return false;
	}

	/// <summary>
	/// Music and sound default to on. With no stored value, the default of 1 makes these return
	/// true.
	/// </summary>
	public static bool isMusicActive() {
		return PlayerPrefs.GetInt(musicActiveString, 1) > 0;
	}

	public static bool isSoundActive() {
		return PlayerPrefs.GetInt(soundActiveString, 1) > 0;
	}

	/// <summary>
	/// Stages stay locked until unlockStage2 or unlockStage3 writes 1, and nothing here locks them
	/// again.
	/// </summary>
	public static bool isStage2Unlocked() {
		return PlayerPrefs.GetInt(stage2String, 0) > 0;
	}

	public static void unlockStage2() {
		PlayerPrefs.SetInt(stage2String, 1);
		PlayerPrefs.Save();
	}

	public static bool isStage3Unlocked() {
		return PlayerPrefs.GetInt(stage3String, 0) > 0;
	}

	public static void unlockStage3() {
		PlayerPrefs.SetInt(stage3String, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The flag is inverted: 0 or a missing key means the rate dialog may show. disableShowRate
	/// stores 1, and nothing here clears it.
	/// </summary>
	public static bool isShowRateDialog() {
		return PlayerPrefs.GetInt(rateActiveString, 0) == 0;
	}

	public static void disableShowRate() {
		PlayerPrefs.SetInt(rateActiveString, 1);
		PlayerPrefs.Save();
	}

	public static bool isFirstShowRateDialog() {
		return PlayerPrefs.GetInt(firstShowRateString, 0) == 0;
	}

	public static void disableFirstShowRate() {
		PlayerPrefs.SetInt(firstShowRateString, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Uses the same 0-means-not-yet pattern as the rate flags; disableFirstShowIntro writes 1.
	/// </summary>
	public static bool isFirstShowIntro() {
		return PlayerPrefs.GetInt(firstTimeShowIntro, 0) == 0;
	}

	public static void disableFirstShowIntro() {
		PlayerPrefs.SetInt(firstTimeShowIntro, 1);
	}

	/// <summary>
	/// The -100 default marks a missing key. On the first call, the current minute count becomes
	/// the first-run time and is saved. Later calls return that same value unless setFistRunTime
	/// replaces it.
	/// </summary>
	public static int getFistRunTime() {
		int res = PlayerPrefs.GetInt(firstRunTimeString, -100);

		if (res == -100) {
			res = getTimeInMinutes();
			setFistRunTime(res);
		}

		return res;
	}

	public static void setFistRunTime(int time) {
		PlayerPrefs.SetInt(firstRunTimeString, time);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Whole minutes since 1 January 1970 (UTC), the unit of the first-run time: an int holds them
	/// for thousands of years, so a day (24 * 60) can pass between two readings.
	/// </summary>
	public static int getTimeInMinutes() {
		// The cast truncates, so 90.9 elapsed minutes reads as 90.
		return (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMinutes;
	}

	/// <summary>
	/// For example, if the first run was stored at minute 1,000,000, this returns true from minute
	/// 1,001,441 on, because the difference must exceed 1,440.
	/// </summary>
	public static bool isTimeToFirstShowRate() {
		// A day has passed since the first run, or since "Not Now" stored a new time.
		return getTimeInMinutes() - getFistRunTime() > 24 * 60;
	}

	/// <summary>
	/// Runs the same test as isTimeToFirstShowRate, against the same stored first-run time.
	/// </summary>
	public static bool isTimeToNotNowShowAgain() {
		return getTimeInMinutes() - getFistRunTime() > 24 * 60;
	}

	public static bool isPostedToFacebook() {
		return PlayerPrefs.GetInt(facebookString, 0) > 0;
	}

	public static void postedToFacebook() {
		PlayerPrefs.SetInt(facebookString, 1);
		PlayerPrefs.Save();
	}

	public static bool isPostedToTwitter() {
		return PlayerPrefs.GetInt(twitterString, 0) > 0;
	}

	public static void postedToTwitter() {
		PlayerPrefs.SetInt(twitterString, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// One bit per level is packed into a single int; a set bit n means level n was already shown.
	/// After disableFirstLevelShow(3), the value gains 1 &lt;&lt; 3 = 8, so (value &gt;&gt; 3)
	/// &amp; 1 = 1 and this returns false. Only levels 0 to 31 fit in the int.
	/// </summary>
	public static bool isFirstLevelShow(int level) {
		return (PlayerPrefs.GetInt(firstLevelShowString, 0) >> level & 1) == 0;
	}

	public static void disableFirstLevelShow(int level) {
		// Reading, ORing in the new bit and writing back keeps every other level's bit.
		PlayerPrefs.SetInt(firstLevelShowString, PlayerPrefs.GetInt(firstLevelShowString, 0) | (1 << level));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The time is stored as decimal text because PlayerPrefs has no long setter. If the key is
	/// missing, a fresh time is saved and read back, so the result is always a parsed stored value.
	/// Int64.Parse throws if the stored text is not a number.
	/// </summary>
	public static long getLastSavedTime() {
		long time = Int64.Parse(PlayerPrefs.GetString(lifesTimeString, "-1"));

		if (time == -1) {
			saveLastSavedLifeTime(DateTime.Now, 0);
			time = getLastSavedTime();
		}

		return time;
	}

	public static int getLastSavedTimeSeconds() {
		return PlayerPrefs.GetInt(lifesTimeSecondsString, 0);
	}

	public static void saveLastSavedLifeTime(DateTime time, int seconds) {
		// DateTime.Now.Ticks counts 100-nanosecond units of local time from 1 January of year 1.
		// TotalMilliseconds is therefore ticks divided by 10,000, and getLastSavedTime later
		// parses that value.
		TimeSpan ts = new TimeSpan(DateTime.Now.Ticks);
		long someTime = (long) ts.TotalMilliseconds;

		PlayerPrefs.SetString(lifesTimeString, someTime.ToString());
		PlayerPrefs.SetInt(lifesTimeSecondsString, seconds);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The default mask of 1 sets bit 0. With nothing stored, level 0 reads as not to show and
	/// every other level as to show. A clear bit means show. For example,
	/// setIsShowWatchAdOnLevel(2, false) turns 1 into 1 | 4 = 5, after which level 2 is not shown.
	/// </summary>
	public static bool isShowWatchAdOnLevel(int level) {
		return (PlayerPrefs.GetInt(firstShowAdOnLevelsMapString, 1) >> level & 1) == 0;
	}

	public static void setIsShowWatchAdOnLevel(int level, bool show) {
		if (show) {
			// AND NOT clears only this level's bit, which means show. The else branch sets it with
			// OR, which means hide.
			PlayerPrefs.SetInt(firstShowAdOnLevelsMapString, PlayerPrefs.GetInt(firstShowAdOnLevelsMapString, 1) & ~(1 << level));
			PlayerPrefs.Save();
		} else {
			PlayerPrefs.SetInt(firstShowAdOnLevelsMapString, PlayerPrefs.GetInt(firstShowAdOnLevelsMapString, 1) | (1 << level));
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Each level gets its own key: the marker key text followed by the level number. Each key
	/// holds one bit per marker, and its default of 0 means every marker shows until its bit is
	/// set.
	/// </summary>
	public static bool isShowWatchAdOnLevelWithMarker(int level, int marker) {
		return (PlayerPrefs.GetInt(firstShowAdOnLevelsMapMarkerString + level, 0) >> marker & 1) == 0;
	}

	public static void setIsShowWatchAdOnLevelWithMarker(int level, int marker, bool show) {
		if (show) {
			PlayerPrefs.SetInt(firstShowAdOnLevelsMapMarkerString + level, PlayerPrefs.GetInt(firstShowAdOnLevelsMapMarkerString + level, 0) & ~(1 << marker));
			PlayerPrefs.Save();
		} else {
			PlayerPrefs.SetInt(firstShowAdOnLevelsMapMarkerString + level, PlayerPrefs.GetInt(firstShowAdOnLevelsMapMarkerString + level, 0) | (1 << marker));
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Stage numbers 0, 1 and 2 map to their names. Any other number, including a negative one,
	/// falls back to stage 0's name.
	/// </summary>
	public static String getStageName(int stageNumber) {
		switch (stageNumber) {
			case 0: {
				return "UNDERGROUND";
			}
			case 1: {
				return "DESERT";
			}
			case 2: {
				return "ISLAND";
			}
			default: {
				return "UNDERGROUND";
			}
		}
	}
}
