/*
 * Runs an instructions screen with three tabs and their pages, fading in and out through a black
 * image. Start fades in and selects the first tab. Update sends Escape to an exit that fades out
 * and loads the previous scene. A short tap with the first touch is raycast, and the tab item hit
 * is clicked.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class Instructions : MonoBehaviour, OnTabSelectedCallback
{
	public GameObject tabsContainer;
	public GameObject[] pages;
	
	public Instructions() {
		pages = new GameObject[3];
	}
	private GameObject currentPage;
	private GameObject currentTab;
	/// <summary>
	/// Tab names Tab1 to Tab3 map to pages 0 to 2. The previous page and the previous tab's Image
	/// child are hidden before the new ones are shown, so one tab highlight is visible at a time.
	/// </summary>
	public virtual void onTabSelected ( string tabName  ){
		GameObject page = null;
		GameObject tab = null;
		switch(tabName){
		case "Tab1":
			page = pages[0];
			break;
		case "Tab2":
			page = pages[1];
			break;
		case "Tab3":
			page = pages[2];
			break;
		}
		// The tab is found as a direct child of tabsContainer with the same name.
		tab = tabsContainer.transform.Find( tabName).gameObject;
		if( currentPage != null) currentPage.SetActive( false);
		if( currentTab != null) currentTab.transform.Find( "Image").gameObject.SetActive( false);
		page.SetActive( true);
		tab.transform.Find( "Image").gameObject.SetActive( true);
		this.currentPage = page;
		this.currentTab = tab;
	}
	
	public Image fadeImage;
	public virtual void fadeFromBlack (  ){
		var val = 1.2f;
		// The fade image is widened to 1.2 while it animates and collapsed to zero width once
		// clear.
		fadeImage.transform.localScale = fadeImage.transform.localScale.WithX( val);
		HOTween.To(fadeImage, ConstantContainer.fadeDuration,
			new TweenParms().Prop("color",
			new Color(0,0,0,0))
		.Ease(EaseType.EaseOutCubic).OnComplete(()=>
			{val = 0;fadeImage.transform.localScale = fadeImage.transform.localScale.WithX( val);}));
	}
	
	public virtual void backToGame (  ){
		var val = 1.2f;
		fadeImage.transform.localScale = fadeImage.transform.localScale.WithX( val);
		// The scene in Utils.previousScene loads only after the fade to opaque black finishes.
		HOTween.To(fadeImage, ConstantContainer.fadeDuration,
			new TweenParms().Prop("color",
			new Color(0,0,0,1))
			.Ease(EaseType.EaseOutCubic).OnComplete(()=>
				Application.LoadLevel( Utils.previousScene)));
	}
	
	public virtual void Start (  ){
		this.fadeFromBlack();
		this.onTabSelected("Tab1");
		// Screen logging runs only when an object named GAv3 is present.
		GameObject unityAnalyticsInstance = GameObject.Find("GAv3");
		if(GameObject.Find("GAv3") != null){
			GoogleAnalyticsV3 analahytics = (GoogleAnalyticsV3)unityAnalyticsInstance.GetComponent(typeof(GoogleAnalyticsV3));
			analahytics.LogScreen("Instructions");
			Kochava.FireEvent("Log Screen", "{\"screen\":\"Instructions\" }");
		}
	}
	
	public virtual void Awake (  ){
		Application.targetFrameRate = 60;
	}
	private Vector2 startTouchPosition;
	private void  processBackButton (  ){
		if(Input.GetKeyDown(KeyCode.Escape)){
			// backClicked keeps repeated Escape presses from starting a second exit fade.
			if(backClicked) return;
			this.backToGame();
			backClicked = true;
		}
	}
	
	public virtual void Update (  ){
		processBackButton();
		processTouch();
	}
	
	private bool backClicked;
	/// <summary>
	/// A touch counts as a tap when it ends within 30 pixels of where it began. Canceled touches
	/// reset the start point. Touches are read each frame, as their phases last one frame.
	/// </summary>
	private void processTouch (  ){
		if(Input.touchCount > 0){
			Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Began){
				startTouchPosition = touch.position;
			}
			else {
				if(touch.phase == TouchPhase.Ended){
					if(isClickAction( startTouchPosition, touch.position)) RayCastToObjectWithExecute( touch.position);
					startTouchPosition = Vector2.zero;
				}
				else if(touch.phase == TouchPhase.Canceled) startTouchPosition = Vector2.zero;
			}
		}
	}
	
	private bool isClickAction ( Vector2 start, Vector2 end  ){
		// A tap needs start and end to be strictly less than 30 pixels apart.
		return ( (start - end).magnitude<30);
	}
	
	private void  RayCastToObjectWithExecute ( Vector2 position  ){
		PointerEventData p = new PointerEventData(EventSystem.current);
		p.position = position;
		var results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(p, results);
		// Only the first result tagged TabItem gets OnClick.
		foreach(RaycastResult result in results){
			if(result.gameObject.tag == "TabItem"){
				((TabItem)result.gameObject.GetComponent(typeof(TabItem))).OnClick();
				return;
			}
		}
	}
}
