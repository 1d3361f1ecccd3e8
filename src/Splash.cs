/*
 * Runs the startup scene. Start assigns the store and sync event handlers, initializes the store
 * and profile, logs a launch event when an analytics object is present, plays a full-screen movie
 * and schedules a flag 0.2 s later. The main menu loads only after that flag has been seen in
 * Update and state sync has ended in finishScene; whichever happens second does the load. Purchase
 * results reach other code through the two listener fields. Awake stores this object as the static
 * instance that getInstance returns.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Object = System.Object;
using Soomla.Store;
using Grow.Highway;
using CompilerGenerated;

[Serializable]
public class Splash : MonoBehaviour {
	private Image image ;
	public Image fadeImage ;
	public AudioSource sound ;
	[NonSerialized] private static Splash instance;
	/// <summary>
	/// Called with the purchased item id after every purchase, including ids that OnItemPurchased
	/// does not match.
	/// </summary>
	public ICallable onItemBoughtListener ;
	/// <summary>
	/// Called with no arguments on a cancelled purchase, on billing not being supported, and on a
	/// store error.
	/// </summary>
	public ICallable onItemCancelListener ;
	private bool isPlayVideo ;
	private GoogleAnalyticsV3 googleAnalytics ;
	/// <summary>
	/// Set once state sync has ended, whether it succeeded or failed.
	/// </summary>
	private bool isSyncFinish ;
	private bool isVideoShow ;
	/// <summary>
	/// Set by Update when it sees the delayed flag, so that finishScene can load the menu if sync
	/// ends later.
	/// </summary>
	private bool videoFinished ;
	public Splash (){
		onItemBoughtListener = null;
		onItemCancelListener = null;
		isPlayVideo = false;
		isSyncFinish = false;
		isVideoShow = false;
		videoFinished = false;
	}
	public virtual void Awake (){
		Application.targetFrameRate = 60;
		instance = this;
	}
	public static Splash getInstance (){
		return instance;
	}
	/// <summary>
	/// Shows pictures[1] through the last element, one picture per 1/fps seconds, then fades out
	/// and loads the menu; index 0 is never shown. Example with 5 pictures: counters 1, 2 and 3
	/// show indices 1 to 3. At counter 4, which equals length-1, done is set, index 4 is shown, and
	/// the loop exits after its wait.
	/// </summary>
	public virtual IEnumerator PlayVideo(float fps, UnityScript.Lang.Array pictures){
		var counter = 1;
		var done = false ;
		sound.Play();
		while(!done){
			if(counter >= pictures.length - 1)done = true;
			image.sprite = pictures[counter] as Sprite;
			counter += 1;
			yield return new WaitForSeconds(1.0f / fps);;
		}
		// Fades fadeImage to opaque black over ConstantContainer.fadeDuration with a cubic
		// ease-out. The menu load waits for the tween's OnComplete.
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0.0f, 0.0f, 0.0f, 1.0f)).Ease(EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(delegate 
		{
			Application.LoadLevel("mainMenu" );
		})));
	}
	public virtual void onGrowSyncInitialized (){
		Debug.Log("GROW Sync has been initialized.");
	}
	public virtual void onModelSyncFinished (System.Collections.Generic.IList<string> modules){
		Debug.Log("GROW Model Sync has finished.");
	}
	/// <summary>
	/// Both the finished and the failed state-sync paths end in finishScene, so a failed sync still
	/// lets the menu load.
	/// </summary>
	public virtual void onStateSyncFinished (System.Collections.Generic.IList<string> changedComponents, System.Collections.Generic.IList<string> failedComponents){
		Debug.Log("GROW State Sync has finished.");
		finishScene();
	}
	public virtual void onModelSyncStarted (){
		Debug.Log("GROW onModelSyncStarted");
	}
	public virtual void onModelSyncFailed (Grow.Highway.ModelSyncErrorCode errorCode, string failReason){
		Debug.Log(RuntimeServices.op_Addition("GROW onModelSyncFailed.", failReason));
	}
	public virtual void onStateSyncStarted (){
		Debug.Log("GROW onStateSyncStarted");
	}
	public virtual void onStateSyncFailed (Grow.Highway.StateSyncErrorCode errorCode, string failReason){
		Debug.Log(RuntimeServices.op_Addition("GROW onStateSyncFailed.", failReason));
		finishScene();
	}
	/// <summary>
	/// Records that sync has ended, restores stage unlocks from the store's item balances, and
	/// loads the menu only if Update has already seen the video flag. Otherwise Update does the
	/// load.
	/// </summary>
	private void finishScene (){
		isSyncFinish = true;
		try{
			var stage2 = StoreInventory.GetItemBalance("stage_desert") > 0;
			var stage3 = StoreInventory.GetItemBalance("stage_island") > 0;
			if(stage2)Utils.unlockStage2();
			if(stage3)Utils.unlockStage3();
		}catch(System.Exception ){
			Debug.Log("CRUSH");
		}
		if(videoFinished)Application.LoadLevel("mainMenu" );
	}
	public virtual void Start (){
		// Each handler is assigned with =, not added, so it replaces any handler set earlier on
		// the same event.
		Social.localUser.Authenticate(new System.Action<System.Boolean>(this.ProcessAuthentication));
		StoreEvents.OnGoodBalanceChanged = new System.Action<VirtualGood, Int32, Int32>(this.onGoodBalanceChanged);
		StoreEvents.OnCurrencyBalanceChanged = new System.Action<VirtualCurrency, Int32, Int32>(this.onCurrencyBalanceChanged);
		StoreEvents.OnItemPurchased = new System.Action<PurchasableVirtualItem, String>(this.OnItemPurchased);
		StoreEvents.OnMarketPurchaseCancelled = new System.Action<PurchasableVirtualItem>(this.onMarketPurchaseCancelled);
		StoreEvents.OnBillingNotSupported = new StoreEvents.Action(this.onBillingNotSupported);
		StoreEvents.OnUnexpectedStoreError = new System.Action<Int32>(this.onUnexpectedErrorInStore);
		HighwayEvents.OnGrowSyncInitialized = new System.Action(this.onGrowSyncInitialized);
		HighwayEvents.OnModelSyncFinished = new System.Action<System.Collections.Generic.IList<System.String>>(this.onModelSyncFinished);
		HighwayEvents.OnStateSyncFinished = new System.Action<System.Collections.Generic.IList<System.String>, System.Collections.Generic.IList<System.String>>(this.onStateSyncFinished);
		HighwayEvents.OnModelSyncStarted = new System.Action(this.onModelSyncStarted);
		HighwayEvents.OnModelSyncFailed = new System.Action<Grow.Highway.ModelSyncErrorCode, System.String>(this.onModelSyncFailed);
		HighwayEvents.OnStateSyncStarted = new System.Action(this.onStateSyncStarted);
		HighwayEvents.OnStateSyncFailed = new System.Action<Grow.Highway.StateSyncErrorCode, System.String>(this.onStateSyncFailed);
		SoomlaStore.Initialize(new MyStoreAssets());
		Soomla.Profile.SoomlaProfile.Initialize();
		image = (RuntimeServices.Coerce(GetComponent(typeof(Image)), typeof(Image)) as Image);
		// Analytics is optional. Without an object named GAv3, no launch event is logged and
		// trackCoinsBy later logs nothing.
		var gav3 = GameObject.Find("GAv3");
		if(gav3 != null ){
			googleAnalytics = (RuntimeServices.Coerce(gav3.GetComponent(typeof(GoogleAnalyticsV3)), typeof(GoogleAnalyticsV3)) as GoogleAnalyticsV3);
			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Application").SetEventAction("Launch"));
			Kochava.FireEvent("Launch" , "" ); 
		}
		Handheld.PlayFullScreenMovie("TALRETOR.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
		// SetVideoShown runs through the delay coroutine and sets the flag that Update reacts to.
		CallDellayed(new BoolFunc(this.SetVideoShown), 0.2f);
		NotificationUtils.Init();
		AdWorksHelper.registerReciever();

	}
	public virtual void Update (){
		// The flag is cleared in the same frame, so the menu load runs once per flag set; before the
		// sync has finished, finishScene loads it.
		if(isVideoShow){
			if(isSyncFinish)Application.LoadLevel("mainMenu" );
			isVideoShow = false;
			videoFinished = true;
		}
	}
	public virtual void ProcessLoadedAchievements(IAchievement[] achievements){
		if(achievements.Length == 0)Debug.Log("Error: no achievements found"); else Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Got ", achievements.Length), " achievements"));
		// Progress is reported whenever level marker (0, 0) is passed, however many achievements
		// were loaded.
		if(LevelMarker.isLevelMarkerPassed(0, 0))Social.ReportProgress("first_level_passed", 100f, new System.Action<System.Boolean>(delegate( bool result){
			if(result)Debug.Log("Successfully reported achievement progress"); else Debug.Log("Failed to report achievement");
		}));
	}
	public virtual void ProcessAuthentication(bool success){
		if(success){
			Debug.Log("Authenticated, checking achievements");
			// Achievements are loaded only after a successful authentication.
			Social.LoadAchievements(new System.Action<IAchievement[]>(this.ProcessLoadedAchievements));
		}else Debug.Log("Failed to authenticate");
	}
	public virtual void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded){
		Debug.Log("onGoodBalanceChanged");
	}
	public virtual void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded){
		Debug.Log("onCurrencyBalanceChanged");
	}
	/// <summary>
	/// Each coin pack awards and tracks its own amount. stage_island unlocks stage 2 as well as
	/// stage 3. An unmatched id awards nothing but still reaches the listener.
	/// </summary>
	public virtual void OnItemPurchased(PurchasableVirtualItem pvi, string payload){
		Debug.Log(RuntimeServices.op_Addition("onMarketPurchase ", pvi.ItemId));
		var itemId = pvi.ItemId;
		if(itemId == "100_coins"){
			CurrencyManager.getInstance().Award(100);
			trackCoinsBy(100);
		}else if(itemId == "250_coins"){
			CurrencyManager.getInstance().Award(250);
			trackCoinsBy(250);
		}else if(itemId == "650_coins"){
			CurrencyManager.getInstance().Award(650);
			trackCoinsBy(650);
		}else if(itemId == "stage_desert"){
			Utils.unlockStage2();
		}else if(itemId == "stage_island"){
			Utils.unlockStage2();
			Utils.unlockStage3();
		}
		if(!RuntimeServices.EqualityOperator(onItemBoughtListener, null))onItemBoughtListener.Call((new Object[] {pvi.ItemId}));
	}
	/// <summary>
	/// Example: 250 gives the label "250 COINS PURCHASE CONFIRMED". The second event carries the
	/// same text inside a JSON-shaped string.
	/// </summary>
	public virtual void trackCoinsBy(int coinsCount){
		if(googleAnalytics != null ){
			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Store").SetEventAction("Bought Coins").SetEventLabel(RuntimeServices.op_Addition(RuntimeServices.op_Addition("", coinsCount), " COINS PURCHASE CONFIRMED")));
			Kochava.FireEvent("Shop Event" , RuntimeServices.op_Addition(RuntimeServices.op_Addition("{\"action\":\"Bought Coins\", \"status\":\"", coinsCount), " COINS PURCHASE CONFIRMED\"}")); 
		}
	}
	public virtual void onMarketPurchaseCancelled(PurchasableVirtualItem pvi){
		if(!RuntimeServices.EqualityOperator(onItemCancelListener, null))onItemCancelListener.Call((new object[0]));
	}
	public virtual void onBillingNotSupported(){
		if(!RuntimeServices.EqualityOperator(onItemCancelListener, null))onItemCancelListener.Call((new object[0]));
	}
	public virtual void onUnexpectedErrorInStore(int message){
		if(!RuntimeServices.EqualityOperator(onItemCancelListener, null))onItemCancelListener.Call((new object[0]));
	}
	/// <summary>
	/// A null func starts no coroutine.
	/// </summary>
	public virtual void CallDellayed(Boo.Lang.ICallable func, float delay){
		if(!RuntimeServices.EqualityOperator(func, null))StartCoroutine(MakeDellayAndCall(func, delay));
	}
	/// <summary>
	/// Polls Time.time once per fixed update. Because currentTime is read before each yield, the
	/// loop yields once more after the target time is reached. For example, a delay of 0.2 starting
	/// at Time.time 3.0 exits at the first check after a read of at least 3.2.
	/// </summary>
	private IEnumerator MakeDellayAndCall(Boo.Lang.ICallable func, float delay){
		var currentTime = Time.time ;
		var destinationTime = Time.time + delay ;
		while(currentTime < destinationTime){
			currentTime = Time.time;
			yield return new WaitForFixedUpdate();;
		}
		if(!RuntimeServices.EqualityOperator(func, null))func.Call((new Object[] {}));
	}
	/// <summary>
	/// Returns the assigned value, true, which gives it the bool-returning shape needed to be
	/// wrapped in BoolFunc for CallDellayed.
	/// </summary>
	internal bool SetVideoShown(){
		return isVideoShow = true;
	}
}
