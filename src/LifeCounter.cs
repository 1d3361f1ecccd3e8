/*
 * Refills lives over time, 10 per 120-second interval, up to the CurrencyManager's lifeMaxCount.
 * While the app runs, FixedUpdate counts seconds and adds each batch; at start and when focus
 * returns, fromInitialStateStart credits the wall-clock time since the last saved timestamp. The
 * saved timestamp and seconds counter tie the two paths together, so pauses, quits and loop starts
 * write them. A single OnLifesCountListener hears when the loop starts, ticks, adds lives or ends,
 * and the object survives scene loads as a static instance.
 */
using UnityEngine;

[System.Serializable]
public class LifeCounter : MonoBehaviour {
    private CurrencyManager manager;
    /// <summary>
    /// Stays -1 until Awake reads the real maximum from CurrencyManager.
    /// </summary>
    private int maxLeafsCount;
    [System.NonSerialized]
    public static int timeNeedToEllipsed = 120;
    [System.NonSerialized]
    static private LifeCounter instance;
    private int timeInMilisecondsToAddCounter;
    private int addlifesCount;
    private OnLifesCountListener listener;
    private int currentLeafsCount;
    private float timeElapsed;
    private float innerTimeCounter;
    private int secondsCounter;
    private bool isElipsedTime;
    public bool isTimeTick;
    private bool focused;
    private bool paused;
    private GoogleAnalyticsV3 googleAnalytics;
    public LifeCounter() {
        maxLeafsCount = -1;
        // One life batch per in-game interval (timeNeedToEllipsed, 120 s) of real time, adding 10
        // lives, when settling time spent away.
        timeInMilisecondsToAddCounter = LifeCounter.timeNeedToEllipsed * 1000;
        addlifesCount = 10;
        isTimeTick = true;
        focused = true;
    }
    /// <summary>
    /// The manager and maximum must be set before fromInitialStateStart compares against them, and
    /// the change callback is registered so later life changes can start or stop the loop.
    /// </summary>
    public virtual void Awake() {
        Object.DontDestroyOnLoad(transform.gameObject);
        manager = CurrencyManager.getInstance();
        maxLeafsCount = manager.lifeMaxCount;
        manager.setLeafsCountCallback(new CompilerGenerated.ActionCallable(onLeafsCountChange));
        instance = this;
        fromInitialStateStart();
        GameObject gAv3 = GameObject.Find("GAv3");
        if (gAv3 != null) {
            googleAnalytics = (gAv3.GetComponent(typeof(GoogleAnalyticsV3)) as GoogleAnalyticsV3);
        }
    }
    public static LifeCounter getInstance() {
        return instance;
    }
    /// <summary>
    /// Settles time spent away, only when lives are below the maximum. The gap since the saved time
    /// plus the saved seconds is turned into whole batches. If those would overflow the maximum,
    /// lives are set to the maximum and the loop ends; otherwise the batches are added and the
    /// remainder sets secondsCounter. The current time and counter are saved at the end in every
    /// case.
    /// </summary>
    public virtual void fromInitialStateStart() {
        currentLeafsCount = manager.getLifes();
        System.DateTime timeNowGlobal = System.DateTime.Now;
        int timeElapsedLast = Utils.getLastSavedTimeSeconds();
        isElipsedTime = false;
        if (currentLeafsCount < maxLeafsCount) {
            long timeElapsedLastInMillis = Utils.getLastSavedTime();
            long timeElapsedNow = (long) new System.TimeSpan(System.DateTime.Now.Ticks).TotalMilliseconds;
            long timeNeedToWaitInMiliSeconds = timeElapsedNow - timeElapsedLastInMillis;
            if (timeNeedToWaitInMiliSeconds > 0) {
                // The gap adds the seconds already counted before saving, e.g. 330 000 ms away
                // plus 30 s saved gives 360 000 ms, which is 3 batches, or 30 lives.
                float timeNeedToWaitCommon = timeNeedToWaitInMiliSeconds + timeElapsedLast * 1000;
                float timeWaitInMillisecondsForOneLeaf = timeInMilisecondsToAddCounter;
                int needToAddLeafsCount = (int) (timeNeedToWaitCommon / timeWaitInMillisecondsForOneLeaf);
                // A refill landing exactly on the maximum takes the else branch and still restarts
                // the loop.
                if (currentLeafsCount + needToAddLeafsCount * addlifesCount > maxLeafsCount) {
                    manager.setLifes(maxLeafsCount);
                    if (listener != null) {
                        listener.timeLoopEnd();
                    }
                } else {
                    manager.AddLife(needToAddLeafsCount * addlifesCount, false);
                    // The leftover fraction of a batch becomes the in-game seconds counter,
                    // scaled to the 120-second in-game interval.
                    float timeAfterElipsedOnLastLeaf = timeNeedToWaitCommon - needToAddLeafsCount * timeInMilisecondsToAddCounter;
                    // E.g. 400 000 ms leaves 40 000 ms after 3 batches, a third of a batch, so
                    // secondsCounter becomes 40.
                    timeAfterElipsedOnLastLeaf /= timeWaitInMillisecondsForOneLeaf;
                    secondsCounter = (int) (timeAfterElipsedOnLastLeaf * LifeCounter.timeNeedToEllipsed);
                    innerTimeCounter = 0;
                    isElipsedTime = true;
                    if (listener != null) {
                        listener.timeLoopStart();
                    }
                }
            } else {
                // A zero or negative gap, such as a clock set back, restarts the loop with
                // secondsCounter unchanged.
                isElipsedTime = true;
                if (listener != null) {
                    listener.timeLoopStart();
                }
            }
        }
        currentLeafsCount = manager.getLifes();
        Utils.saveLastSavedLifeTime(timeNowGlobal, secondsCounter);
    }
    public virtual void setOnCountChangeListener(OnLifesCountListener listener) {
        UnityEngine.Debug.Log("Change");
        this.listener = listener;
    }
    /// <summary>
    /// Time.deltaTime inside FixedUpdate is the fixed step, so innerTimeCounter adds up real
    /// seconds; each whole second advances secondsCounter, and every 120 a batch is due. Example:
    /// with max 100 and 95 lives, only 5 are added, reported, and the loop ends; with 50 lives, 10
    /// are added and it keeps going. timeTick is sent on every fixed step while the loop runs.
    /// </summary>
    public virtual void FixedUpdate() {
        if (isElipsedTime && isTimeTick) {
            innerTimeCounter += Time.deltaTime;
            if (innerTimeCounter > 1) {
                innerTimeCounter -= 1;
                secondsCounter++;
                if (secondsCounter >= LifeCounter.timeNeedToEllipsed) {
                    secondsCounter -= LifeCounter.timeNeedToEllipsed;
                    currentLeafsCount = manager.getLifes();
                    if (currentLeafsCount + addlifesCount >= maxLeafsCount) {
                        if (currentLeafsCount < maxLeafsCount) {
                            manager.AddLife(maxLeafsCount - currentLeafsCount, false);
                            if (listener != null) {
                                listener.lifeAdded((maxLeafsCount - currentLeafsCount));
                                listener.lifesCountChange();
                            }
                        }
                        isElipsedTime = false;
                        if (listener != null) {
                            listener.timeLoopEnd();
                        }
                    } else {
                        manager.AddLife(addlifesCount, false);
                        if (listener != null) {
                            listener.lifeAdded(addlifesCount);
                            listener.lifesCountChange();
                        }
                    }
                }
            }
            if (listener != null) {
                listener.timeTick(secondsCounter);
            }
        }
    }
    /// <summary>
    /// Callback from CurrencyManager when lives change. A drop below the maximum starts a fresh
    /// cycle from zero and saves the time, reaching the maximum stops the loop, and the listener
    /// always hears of the change.
    /// </summary>
    public virtual void onLeafsCountChange() {
        currentLeafsCount = manager.getLifes();
        if (isElipsedTime == false && currentLeafsCount < maxLeafsCount) {
            isElipsedTime = true;
            innerTimeCounter = 0;
            secondsCounter = 0;
            Utils.saveLastSavedLifeTime(System.DateTime.Now, secondsCounter);
            if (listener != null) {
                listener.timeLoopStart();
            }
        }
        if (currentLeafsCount >= maxLeafsCount) {
            isElipsedTime = false;
            if (listener != null) {
                listener.timeLoopEnd();
            }
        }
        if (listener != null) {
            listener.lifesCountChange();
        }
    }
    public virtual bool getIsElipsedTime() {
        return isElipsedTime;
    }
    /// <summary>
    /// focusStatus false means focus was lost: the time and counter are saved and a notification is
    /// scheduled for when the deficit would be refilled. On regaining focus, the away time is
    /// settled through fromInitialStateStart and the listener refreshes its count.
    /// </summary>
    public virtual void OnApplicationFocus(bool focusStatus) {
        paused = focusStatus;
        if (paused == false) {
            Utils.saveLastSavedLifeTime(System.DateTime.Now, secondsCounter);
            int lifesLost = maxLeafsCount - manager.getLifes();
            if (lifesLost > 0) {
                // The notification delay rounds the deficit up to whole batches, e.g. a deficit of
                // 25 gives 3 * 120 = 360 and one of 100 gives 10 * 120 = 1200.
                lifesLost = ((lifesLost + addlifesCount - 1) / addlifesCount) * timeNeedToEllipsed;
                NotificationUtils.setPushNotificationToShow("Rune Guardian", "Etherian Crystals restored!", lifesLost);
            }
            if (googleAnalytics != null) {
                googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Game").SetEventAction("Pause"));
                Kochava.FireEvent("Pause", string.Empty);
            }
        } else {
            fromInitialStateStart();
            if (googleAnalytics != null) {
                googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Game").SetEventAction("Resume"));
                Kochava.FireEvent("Resume", string.Empty);
            }
            if (listener != null) {
                listener.updateLifesCount();
            }
        }
    }
    /// <summary>
    /// Saves the time and seconds counter so the next start can credit the time away.
    /// </summary>
    public virtual void OnApplicationQuit() {
        Utils.saveLastSavedLifeTime(System.DateTime.Now, secondsCounter);
    }
}
