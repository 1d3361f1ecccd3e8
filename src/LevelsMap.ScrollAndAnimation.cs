/*
 * Runs the levels map: touch scrolling with inertia, taps on 3D markers that start a level or the
 * tutorial, and the unlock animation played when a new marker has been reached. NewScrollToStart
 * decides from complitedMarkerNumber and myCompletedMarkerNumber whether to jump, tween or
 * animate. When it animates, it builds fog pieces with addNewFogForAnimation and then calls
 * curentMarkerComplited, which tweens the path dots, scroll, background, light and fog.
 * isToNewLevelAnimationPlay is shared with Update, which ignores input while it is set. Rate and
 * interstitial prompts run from processUsersShowDialog on the way into that animation.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using Holoville.HOTween;
using DG.Tweening.Plugins.Options;

public partial class LevelsMap : MonoBehaviour, OnLifesCountListener {
	public virtual void processUsersShowDialog ()
	{
		// Marker 5 shows the rate prompt once per stage (0 to 2). The Utils flag is set right
		// after sending, so later visits skip it.
		if (myCompletedMarkerNumber == 5) {
			switch(currentLevel) {
			case(0): 
				if (!Utils.isRateForStage1WasShown()) {
					helpShiftRateScript.SendMessage("Rate");
					Utils.rateForStage1WasShown();
				}
				break;
			case(1): 
				if (!Utils.isRateForStage2WasShown()) {
					helpShiftRateScript.SendMessage("Rate");
					Utils.rateForStage2WasShown();
				}
				break;
			case(2):
				if (!Utils.isRateForStage3WasShown()) {
					helpShiftRateScript.SendMessage("Rate");
					Utils.rateForStage3WasShown();
				}
				break;
			}
		}
		// NewScrollToStart sets myCompletedMarkerNumber to complitedMarkerNumber just before
		// calling here, so this equality holds on that path. The ad is then requested once, and
		// the per-marker flag is cleared.
		if (myCompletedMarkerNumber == 3 || myCompletedMarkerNumber == 7) 
		{
			if (complitedMarkerNumber == myCompletedMarkerNumber && Utils.isShowWatchAdOnLevelWithMarker(currentLevel, myCompletedMarkerNumber)) {
				Component sponsorPayScript = GameObject.Find("SponsorPayPluginPrefab").GetComponent("SponsorPayScript");
				sponsorPayScript.SendMessage("RequestInterstitial", this);
				Utils.setIsShowWatchAdOnLevelWithMarker(currentLevel, myCompletedMarkerNumber, false);
			}
		}
	}
	public virtual void processLifeCounter()
	{
		
	}
	
	public virtual void timeLoopStart ()
	{
	}
	
	public virtual void timeTick (int secondsLeft)
	{
	}
	
	public virtual void lifeAdded (object lifesCount)
	{
	}
	
	public virtual void timeLoopEnd ()
	{
	}

	public virtual void lifesCountChange ()
	{
	}

	public virtual void updateLifesCount ()
	{
	}
	/// <summary>
	/// Sets the static tutorial flag and stage-0 skin before the fade, so the loaded scene sees
	/// them. The fade image is scaled up to 1.2 so it covers the screen while its colour tweens to
	/// opaque black.
	/// </summary>
	public virtual void openTutorial ()
	{
		BoxColtroller.isTutorialScene = true;
		currentSkin = StagesSkins.getSkin(0);
		fadeImage.transform.localScale = 1.2f*Vector3.one;
		Holoville.HOTween.HOTween.To(
			fadeImage,
			ConstantContainer.fadeDuration, 
			new TweenParms().Prop("color", new Color(0,0,0,1)).Ease(EaseType.EaseOutCubic).
			OnComplete(() => Application.LoadLevel("mainScene")));
		
	}
	/// <summary>
	/// The height keeps one screen's worth of map (width times screen aspect) and scales only the
	/// rest by parallaxMul. Example: map 1000x4000 on a 1080x1920 screen with parallaxMul 0.5 gives
	/// (4000 - 1777.8) * 0.5 + 1777.8 = 2888.9.
	/// </summary>
	public virtual void initializeParalax()
	{
		RectTransform paralaxRectTransform = (RectTransform)paralaxTransform;
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		paralaxRectTransform.sizeDelta = new Vector2(levelImageSize.x, ((levelImageSize.y - levelImageSize.x*(screenHeight/screenWidth)) * parallaxMul + levelImageSize.x*(screenHeight/screenWidth)));
		paralaxTransform.position = allDrawObjects.transform.position;
	}
	/// <summary>
	/// x and y are fractions of the parallax rect's size, so 0.5 places the image halfway along
	/// that axis. The pivot chosen from center decides which edge of the image sits on that point.
	/// </summary>
	public virtual void addImageToParalax(float x, float y, string img, ImageCenter center, bool needMul, bool isRaw, Vector2 sizeView)
	{
		RectTransform paralaxRectTransform = (RectTransform)paralaxTransform;
		GameObject tempGObject = new GameObject();
		
		tempGObject.transform.parent = paralaxTransform;
		tempGObject.AddComponent(typeof(RawImage));
		((RawImage)tempGObject.GetComponent(typeof(RawImage))).texture = (Texture) Resources.Load(img, typeof(Texture));
		
		RectTransform tempRectTransform = (RectTransform)tempGObject.transform;
		tempRectTransform.sizeDelta = sizeView;
		
		if(center == ImageCenter.TOP)
			tempRectTransform.pivot = new Vector2(0.5f, 1);
		else if (center == ImageCenter.BOTTOM)
			tempRectTransform.pivot = new Vector2(0.5f, 0);
		else if (center == ImageCenter.LEFT)
			tempRectTransform.pivot = new Vector2(0, 0.5f);
		else if (center == ImageCenter.RIGHT)
			tempRectTransform.pivot = new Vector2(1, 0.5f);
		else if (center == ImageCenter.CENTER)
			tempRectTransform.pivot =  new Vector2(0.5f, 0.5f);
		
		
		// Position is set after parenting, so it is local to paralaxTransform. The y gets an extra
		// +1 unit.
		Vector3 localPosition = tempGObject.transform.localPosition;
		localPosition.x = paralaxRectTransform.sizeDelta.x*x;
		localPosition.y = paralaxRectTransform.sizeDelta.y*y+1;
		localPosition.z = 0;
		tempGObject.transform.localPosition = localPosition;
		
		tempGObject.transform.localScale = Vector3.one;
	}
	/// <summary>
	/// Loads a prefab from Resources and scales it by actualWidth / 2.048 only while
	/// recalculateObject runs. The scale is then reset to one, and the object is parented without
	/// keeping its world position. It ends at sizeView times the x and y fractions, pushed back by
	/// zOffset on z.
	/// </summary>
	public virtual void addImageTo3DParalax(float x, float y, string img, Vector2 sizeView, float actualWidth, float zOffset)
	{
		GameObject tempGObject = UnityEngine.Object.Instantiate((GameObject)Resources.Load(img, typeof(GameObject)));
		var tScale = tempGObject.transform.localScale;
		tempGObject.transform.localScale = new Vector3(tScale.x*actualWidth/2.048f, tScale.y*actualWidth/2.048f, 1);
		recalculateObject(tempGObject);
		tempGObject.transform.localScale = Vector3.one;
		tempGObject.transform.SetParent(paralax3DContainer, false);

		tempGObject.transform.localPosition = new Vector3(sizeView.x*x, sizeView.y*y, -zOffset);
	}
	/// <summary>
	/// Picks one of four openings. A marker just reached, with playAnimationToNewLevel set, gets
	/// the full unlock animation. Any other completed marker gets an instant jump with a crystal
	/// drop. Otherwise a 3-second tween runs to the last completed marker, or to the bottom of the
	/// map.
	/// </summary>
	public virtual void NewScrollToStart()
	{
		UnityScript.Lang.Array rangePoints = MyConverter.ToArray(pointIndexes[currentLevel]);
		
		
		DOSetter<Vector3> scrollSetter = x => setScrollPosition(new Vector2(x.x, x.y));
		
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		// Assigned but not read in this method.
		float realLevelMapY = levelImageSize.x * (screenHeight / screenWidth);
		
		// Order matters. addNewFogForAnimation must run while myCompletedMarkerNumber still points
		// at the new marker. The number is then stepped back, so processUsersShowDialog and
		// curentMarkerComplited treat the completed marker as current and animate toward
		// myCompletedMarkerNumber + 1.
		if (complitedMarkerNumber != -1 && complitedMarkerNumber == myCompletedMarkerNumber-1 && playAnimationToNewLevel) {
			LevelMarker complitedMarker = levels3DMarkers[complitedMarkerNumber];
			LevelMarker myCompletedMarker = levels3DMarkers[myCompletedMarkerNumber];
			
			addNewFogForAnimation();
			
			
			myCompletedMarkerNumber = complitedMarkerNumber;
			
			myCompletedMarker.ChangeMarkerState(LevelMarker.MarkerState.LOCK);
			
			// Scroll target is the marker's negated y plus mainCameraSize, clamped to
			// [getMapYMin(), 0]. Example: marker y 10 and camera size 5 give -5.
			scrollSetter(new Vector3( 0, (Mathf.Clamp(-complitedMarker.GetMarkerPosition().y + mainCameraSize, getMapYMin(), getMapYMax())), 0)); 
			
			processUsersShowDialog();
			curentMarkerComplited();
		} else if (complitedMarkerNumber != -1) {
			LevelMarker complitedMarker = levels3DMarkers[complitedMarkerNumber];
			
			scrollSetter(new Vector3( 0, (Mathf.Clamp(-complitedMarker.GetMarkerPosition().y + mainCameraSize, getMapYMin(), getMapYMax())), 0));
			
			complitedMarker.CrystalDropAnim();
		} else if (myCompletedMarkerNumber >= 0 && myCompletedMarkerNumber < rangePoints.Count) {
			LevelMarker myCompletedMarker = levels3DMarkers[myCompletedMarkerNumber];
			
			DOTween.To(()=> { return levelMap3dTransform.localPosition;}, scrollSetter, 
			           new Vector3( 0, (Mathf.Clamp(-myCompletedMarker.GetMarkerPosition().y + mainCameraSize, getMapYMin(), getMapYMax())), 0), 3).SetEase(Ease.OutCubic);
			
		} else {
			DOTween.To(()=> { return levelMap3dTransform.localPosition;}, scrollSetter, new Vector3(0, getMapYMin(), 0), 3).SetEase(Ease.OutCubic);
		}
		
		// Reset so a later call without a fresh completion takes one of the other branches.
		complitedMarkerNumber = -1;
	}
	
	/// <summary>
	/// Places a fan of fog pieces around a point one unit back from the new marker toward the
	/// completed one. Each piece stores its outward direction and start position for FogAnimator.
	/// </summary>
	public virtual void addNewFogForAnimation()
	{
		Debug.Log("Add new Fog");
		
		float minDirectionAngle = 45;
		int newFogMaxCount = 7;
		int newFogMinCount = 3;
		int stepsToAddAllCircles = 1;
		float minSuperSmallCirclRadius = 1f;
		float maxSuperSmallCirclRadius = 3f;
		
		float actualCameraWidth = calculateActualCameraWidth();
		
		LevelMarker complitedMarker = levels3DMarkers[complitedMarkerNumber];
		LevelMarker myCompletedMarker = levels3DMarkers[myCompletedMarkerNumber];
		
		Vector3 myCompletedMarkerPosition = myCompletedMarker.GetMarkerPosition();
		Vector3 complitedMarkerPosition = complitedMarker.GetMarkerPosition();
		
		Vector3 lineToCompletedMarker = myCompletedMarkerPosition - complitedMarkerPosition;
		
		lineToCompletedMarker.z = 0; 
		
		lineToCompletedMarker.Normalize();
		
		// Vector3.Angle returns 0 to 180, so a downward direction is mirrored to give a full 0 to
		// 360 bearing from +x.
		float angleBase = Vector3.Angle(new Vector3(1,0,0), lineToCompletedMarker);
		
		if(lineToCompletedMarker.y < 0)
			angleBase = 360 - angleBase;
		
		int fogCount;
		// Truncation gives 3 to 6 pieces, with 7 only when Random.value returns exactly 1.
		fogCount = (int)(newFogMinCount + UnityEngine.Random.value*(newFogMaxCount - newFogMinCount));
		animatedFogs = new AnimatedFogObject[fogCount];
		
		// The fan starts 45 degrees before the bearing and spreads over 90 degrees in equal steps.
		// Example: with 3 pieces the angles are bearing -45, -15 and +15.
		float startAngle = angleBase - minDirectionAngle;
		float endAngle = 2*minDirectionAngle;
		float angleStep = endAngle/fogCount;
		Vector3 startFogPosition = myCompletedMarkerPosition - lineToCompletedMarker.normalized*stepsToAddAllCircles;
		// A single template is prepared once: the child's material becomes the root's shared
		// material, the Animator is removed, and recalculateObject runs. Every piece is then
		// cloned from it, and the template is destroyed after the loop.
		GameObject fogTemplate = new FogObject(0.8192f, actualCameraWidth, currentLevel).getGameObject();
		Material mainMaterial = ((MeshRenderer)fogTemplate.transform.GetChild(0).gameObject.GetComponent(typeof(MeshRenderer))).material;
		((MeshRenderer)fogTemplate.GetComponent(typeof(MeshRenderer))).sharedMaterial = mainMaterial;
		UnityEngine.Object.DestroyImmediate((Animator)fogTemplate.GetComponent(typeof(Animator)));
		recalculateObject(fogTemplate);
		for(int i=0; i<fogCount; i++)
		{
			float angle = (startAngle + i*angleStep)*Mathf.PI/180;
			Vector3 additionalFogPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0)*(minSuperSmallCirclRadius + UnityEngine.Random.value*(maxSuperSmallCirclRadius-minSuperSmallCirclRadius));
			additionalFogPosition = startFogPosition+additionalFogPosition;
			animatedFogs[i] = new AnimatedFogObject(UnityEngine.Object.Instantiate(fogTemplate));
			animatedFogs[i].fogGameObjectTransform.SetParent(fog3DContainer);
			// Each piece gets a slightly smaller z (-0.7, -0.701, …), so no two share a depth.
			animatedFogs[i].fogGameObjectTransform.localPosition = new Vector3(additionalFogPosition.x, additionalFogPosition.y, -0.7f - 0.001f*i);
			animatedFogs[i].fogTranslateVector = (animatedFogs[i].fogGameObjectTransform.localPosition - startFogPosition).normalized;
			animatedFogs[i].fogStartedPosition = animatedFogs[i].fogGameObjectTransform.localPosition;
		}
		animatedFogMaterial = mainMaterial;
		UnityEngine.Object.Destroy(fogTemplate);
	}
	
	/// <summary>
	/// Only y is kept. x and z are zero, pinning the map horizontally.
	/// </summary>
	public virtual Vector3 clampMapPosition(Vector2 pos) {
		return new Vector3 {
			y = Mathf.Clamp (pos.y, getMapYMin(), getMapYMax())
		}; 
	}
	
	public virtual float getMapYMax() {
		return 0;
	}
	
	public virtual float getMapYMin() {
		return -newMapMaxY;
	}
	
	public virtual Vector3 clampMapShift(Vector2 delta) {
		return clampMapPosition (new Vector2 (0, levelMap3dTransform.localPosition.y + delta.y));
	}
	
	public virtual void setFadeToBlackZero()
	{
		fadeImage.transform.localScale = new Vector3(0,0,0);
	}
	
	/// <summary>
	/// backClicked makes a second Escape press do nothing once the fade has started. With the shop
	/// dialog open, Escape closes the dialog instead of leaving.
	/// </summary>
	private void processBackButton()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(backClicked)
				return;
			
			if(goToShopDialog.active)
				openShopDialogCanceled();
			else
				{
				loadBigLevelSceneAfterFade();
				backClicked = true;
			}
		}
	}
	
	/// <summary>
	/// Input is ignored while the shop dialog is open, while the unlock animation plays, or while a
	/// UI Button is selected. Only the first touch is read.
	/// </summary>
	public virtual void Update()
	{
		processBackButton();
		animateRounds();
		if (isShowVideo)
			Application.LoadLevel("horizontal-levels-map");
		else {
			if(goToShopDialog.active) 
				return;
			if(isToNewLevelAnimationPlay)
				return;
			if(Input.deviceOrientation != prevDeviceOrientation)
				setLevelsMapScale();
			if (eventSystem.currentSelectedGameObject && eventSystem.currentSelectedGameObject.GetComponent(typeof(Button)) != null)
				return;
			
			
			
			Vector2 position=new Vector2();
			
			bool isDragging = false;
			bool isFinished = false;
			float screenHeight = Screen.height;
			if(Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				switch(touch.phase)
				{
				case TouchPhase.Began:
					inertioning = false;
					startTouchPosition = touch.position;
					initialTouchPosition = touch.position;
					
					// A hit marker turns the touch into a pending tap. Scrolling is held back
					// until the finger moves past the swipe tolerance.
					clicked3DNumber = RayCastToObjectWithExecute(startTouchPosition);
					if(clicked3DNumber != -1)
					{
						isPointerClicked = true;
						onPointerDownTouchPosition = startTouchPosition;
					}
					break;
				case TouchPhase.Moved:
					position = touch.position;
					isDragging = true;
					
					// startTouchPosition is moved to the current position in the drag branch, so
					// each sample is the last frame's movement times deltaTime. Only the newest
					// maxVelocities samples are kept.
					velocities.Add((position - startTouchPosition)*Time.deltaTime);
					
					while(velocities.Count > maxVelocities)
						velocities.RemoveAt(0);
					break;
				case TouchPhase.Ended:
					position = touch.position;
					isFinished = true;
					
					if(isPointerClicked)
					{
						isPointerClicked = false;
						isPointerClickedFinaly = true;
						// -100 is treated as the tutorial button. Any other number indexes
						// levels3DMarkers.
						if(clicked3DNumber == -100)
							openTutorial();
						else
							startLevelFromUI(levels3DMarkers[clicked3DNumber].GetLevel(), levels3DMarkers[clicked3DNumber].GetMarkerNumber());
						clicked3DNumber = -1;
					}

					break;
				}
			}
			
			// While a tap is pending, moving within tolerance returns early so the map doesn't
			// move. Moving beyond it cancels the tap and restarts drag tracking from here.
			if(isPointerClicked)
			{
				Vector2 difference = new Vector2();
				if(isDragging)
					difference = onPointerDownTouchPosition - position;
				else
					difference = onPointerDownTouchPosition - startTouchPosition;
				if(difference.magnitude > ConstantContainer.levelMapMarkerSwipeTolerance)
				{
					startTouchPosition = position;
					velocities.Clear();
					isPointerClicked = false;
				}
				else
					return;
			}
			else if(isPointerClickedFinaly)
			{
				isDragging = false;
				isFinished = false;
				inertioning = false;
				velocities.Clear();
				isPointerClickedFinaly = false;
			}
			
			
			if(isDragging)
			{
				// Finishes and clears running tweens so a drag overrides any scroll animation,
				// except while the lock-button animation plays.
				if(!isLockButtonAnimationPlay)
					DG.Tweening.DOTween.Clear(true);
				setFadeToBlackZero();
				Vector2 diff = position - startTouchPosition;
				
				startTouchPosition = position;
				
				// Pixels become map units by treating 2 * mainCameraSize as the screen height.
				// Example: size 5 on a 1000-pixel screen turns 100 pixels into 1 unit.
				setScrollPosition(clampMapShift(diff * (2*mainCameraSize/screenHeight)));
			}
			else if (isFinished){ 
				// A fling needs more than 50 pixels between first touch and release. Its speed is
				// the average of the stored samples and must exceed 0.25 to start inertia.
				if((initialTouchPosition - position).magnitude > 50)
				{
					
					if(velocities.Count > 0)
					{
						inertia = new Vector2(0, 0);
						for(int i=0; i<velocities.Count; i++)
						{
							inertia += (Vector2)velocities[i];
						}
						inertia /= velocities.Count;
					}
					else
						inertia = (position - startTouchPosition)*Time.deltaTime;
					
					if(inertia.magnitude > 0.25f)
						inertioning = true;
				}
				velocities.Clear();
				isDragging = false;
				isFinished = false;
			}
			
			if(inertioning)
			{
				// Dividing by this frame's deltaTime turns the stored per-frame value back into a
				// shift. It decays by 0.98 each frame. Example: 0.5 drops under 0.001 after about
				// 308 frames and stops.
				setScrollPosition(clampMapShift(inertia/Time.deltaTime * (2*mainCameraSize/screenHeight)));
				inertia = inertia*0.98f;
				if(Mathf.Abs(inertia.x) < 0.001f && Mathf.Abs(inertia.y) < 0.001f)
				{
					inertioning = false;
					inertiaTime = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Cubic ease-in-out over duration d from b by c. t is measured in half-durations. Example: t =
	/// d/2 gives t = 1, then -1 after the subtraction, returning b + c/2.
	/// </summary>
	public virtual float easeInOutCubic(float t, float b, float c, float d) {
		t /= d/2;
		if (t < 1) return c/2*t*t*t + b;
		t -= 2;
		return c/2*(t*t*t + 2) + b;
	}
	
	/// <summary>
	/// Looks only at the first hit returned. A TutorialButton's own name is parsed; otherwise the
	/// name of the hit object's grandparent is parsed. No hit returns -1.
	/// </summary>
	private int RayCastToObjectWithExecute(Vector2 screenPosition)
	{
		Ray ray = sceneCamera.ScreenPointToRay (screenPosition);
		RaycastHit[] hits;
		hits = Physics.RaycastAll(ray);
		foreach(RaycastHit hit in hits)
			if(hit.transform.tag == "TutorialButton")
				return int.Parse(hit.transform.name);
			else
				return int.Parse(hit.transform.parent.parent.name);
		return -1;
	}
	
	/// <summary>
	/// Each light circles its start position. Sine drives x and cosine drives y, so phase 0 begins
	/// at the top of the circle. Time advances only while lights is set.
	/// </summary>
	public virtual void animateRounds()
	{
		if(lights != null)
		{
			foreach(LightContainer lightContainer in lights)
			{
				if(lightContainer == null)
					continue;
				Vector3 startLightPosition = lightContainer.getStartPosition();
				float correctSpeed = lightContainer.getSpeed();
				float startPhase = lightContainer.getPhase();
				float radius = lightContainer.getRadius();
				lightContainer.getTransform().localPosition = new Vector3(startLightPosition.x + radius*Mathf.Sin(ellipsedTime*correctSpeed+startPhase), 
				                                                          startLightPosition.y + radius*Mathf.Cos(ellipsedTime*correctSpeed+startPhase), 
				                                                          0);
			}
			
			ellipsedTime+= Time.deltaTime;
		}
	}
	
	public virtual void showLevelsMap()
	{
		float toLocation = getToLocation();
		float fromLocation = getFromLocation();
		
		allDrawObjects.transform.position = new Vector3(allDrawObjects.transform.position.x, fromLocation, allDrawObjects.transform.position.z);
		
		HOTween.To(allDrawObjects.transform, 3, new TweenParms().Prop("position", new Vector3(0, toLocation, 0)).Ease(EaseType.EaseOutCubic).Delay(0.3f));
	}
	
	/// <summary>
	/// Without a target marker the map settles at 0. Otherwise the marker is offset by half a
	/// screen height and clamped.
	/// </summary>
	public virtual float getToLocation()
	{
		return (markerNeedToPath != null) ? Mathf.Clamp(initialObjectPositionY - levelTransform.position.y - markerNeedToPath.transform.position.y + Screen.height/2f,
		                                                initialObjectPositionY + Screen.height, 0) : 0;
	}
	
	/// <summary>
	/// Without a source marker the map starts at initialObjectPositionY + Screen.height.
	/// </summary>
	public virtual float getFromLocation()
	{
		return (markerFromPath != null) ? Mathf.Clamp(initialObjectPositionY - levelTransform.position.y - markerFromPath.transform.position.y + Screen.height/2f,
		                                              initialObjectPositionY + Screen.height, 0) : initialObjectPositionY + Screen.height;
	}
	
	/// <summary>
	/// Material 0 gets _EffectAmount 1. Each of materials 1 to 3 then tweens its stretch and move
	/// toward the values its predecessor had when this ran. Start values and deltas are captured
	/// first, so at x = 1 material i matches the old material i-1.
	/// </summary>
	public virtual void processBackgroundAnimation()
	{
		if(newBackground != null)
		{
			materialUnlockedBackground[0].SetFloat("_EffectAmount", 1f);
			float firstSctretch = 0, firstMove = 0, firstDSctretch = 0, firstDMove = 0;
			float middleSctretch = 0, middleMove = 0, middleDSctretch = 0, middleDMove = 0;
			float lastSctretch = 0, lastMove = 0, lastDSctretch = 0, lastDMove = 0;
			if(materialUnlockedBackground[1] != null)
			{
				firstSctretch = materialUnlockedBackground[1].GetFloat("_ColorSctretch");
				firstMove = materialUnlockedBackground[1].GetFloat("_ColorMove");

				firstDSctretch = materialUnlockedBackground[0].GetFloat("_ColorSctretch") - materialUnlockedBackground[1].GetFloat("_ColorSctretch");
				firstDMove = materialUnlockedBackground[0].GetFloat("_ColorMove") - materialUnlockedBackground[1].GetFloat("_ColorMove");
			}
			
			if(materialUnlockedBackground[2] != null)
			{
				middleSctretch = materialUnlockedBackground[2].GetFloat("_ColorSctretch");
				middleMove = materialUnlockedBackground[2].GetFloat("_ColorMove");
				
				middleDSctretch = materialUnlockedBackground[1].GetFloat("_ColorSctretch") - materialUnlockedBackground[2].GetFloat("_ColorSctretch");
				middleDMove = materialUnlockedBackground[1].GetFloat("_ColorMove") - materialUnlockedBackground[2].GetFloat("_ColorMove");
			}
			
			if(materialUnlockedBackground[3] != null)
			{
				lastSctretch = materialUnlockedBackground[3].GetFloat("_ColorSctretch");
				lastMove = materialUnlockedBackground[3].GetFloat("_ColorMove");
				
				lastDSctretch = materialUnlockedBackground[2].GetFloat("_ColorSctretch") - materialUnlockedBackground[3].GetFloat("_ColorSctretch");
				lastDMove = materialUnlockedBackground[2].GetFloat("_ColorMove") - materialUnlockedBackground[3].GetFloat("_ColorMove");
			}
			
			DOTween.To(GetZoomMaximum, x => {
				if(materialUnlockedBackground[1] != null)
				{
					materialUnlockedBackground[1].SetFloat("_ColorSctretch", firstSctretch + firstDSctretch*x);
					materialUnlockedBackground[1].SetFloat("_ColorMove", firstMove + firstDMove*x);
				}
				if(materialUnlockedBackground[2] != null)
				{
					materialUnlockedBackground[2].SetFloat("_ColorSctretch", middleSctretch + middleDSctretch*x);
					materialUnlockedBackground[2].SetFloat("_ColorMove", middleMove + middleDMove*x);
				}
				if(materialUnlockedBackground[3] != null)
				{
					materialUnlockedBackground[3].SetFloat("_ColorSctretch", lastSctretch + lastDSctretch*x);
					materialUnlockedBackground[3].SetFloat("_ColorMove", lastMove + lastDMove*x);
				}
			}, 1.0f, 3).SetEase(Ease.OutCubic).SetDelay(0.5f);
			
			materialunlockedBorder.SetFloat("_Alpha", 1.0f);
			float endValue = 1.0f;
			
			DOTween.To(() => endValue, SetBorderAlpha, 0, 3).SetEase(Ease.OutCubic).SetDelay(0.5f);
		}
	}
	
	/// <summary>
	/// Animates the path from myCompletedMarkerNumber to the next marker. Both indexes must exist
	/// in levels3DMarkers and in the stage's pointIndexes.
	/// </summary>
	public virtual void curentMarkerComplited()
	{
		// Guards against a second run while the path animation is playing. The callback clears the
		// flag, before the delayed start when a level auto-starts.
		if(isToNewLevelAnimationPlay == true)
			return;
		isToNewLevelAnimationPlay = true;
		
		LevelMarker currentLevelMarker = levels3DMarkers[myCompletedMarkerNumber];
		LevelMarker nextLevelMarker = levels3DMarkers[myCompletedMarkerNumber+1];
		
		currentLevelMarker.CrystalDropAnim();
		
		markerFromPath = currentLevelMarker.GetMarkerButton();
		markerNeedToPath = nextLevelMarker.GetMarkerButton();
		
		UnityScript.Lang.Array points = MyConverter.ToArray(pointIndexes[currentLevel]);
		int nextPoint = (int) points[myCompletedMarkerNumber+1];
		int curPoint = (int) points[myCompletedMarkerNumber];

		// The dots between the two markers' point indexes get a red tint that ramps up. Example: 4
		// dots get 0.25, 0.5, 0.75 and 1.
		float newAlpha = 1.0f / (nextPoint - curPoint);

		Vector3 newPointScale = Vector3.one * 3;

		Transform[] tempObj = new Transform[nextPoint - curPoint];
		Material[] tempMats = new Material[nextPoint - curPoint];
		int dotIndex = 0;
		for(int i = curPoint; i < nextPoint; i++)
		{
			tempObj[dotIndex] = points3DContainer[i].transform;
			tempMats[dotIndex] = points3DContainer[i].material;
			dotIndex++;
		}

		// autoPlayNewLevel is captured here because it is reset to false at the end of this
		// method, before the tween finishes.
		bool startsLevelAfter = autoPlayNewLevel;
		LevelCompleteCallback levelComplete = new LevelCompleteCallback(new MarkerAnimationState { Marker = nextLevelMarker, StartsLevelAfter = startsLevelAfter }, this);
		// Without an auto start, the callback releases the input lock. It may then roll the
		// autoplay chance and reload through the fade. With an auto start, it only moves the fog
		// one marker further.
		TweenCallback onPathAnimated = () => { 
			levelComplete.Invoke();
			if(startsLevelAfter == false) { 
				isToNewLevelAnimationPlay = false;
				if(autoPlayAfterCrystaledAnimation == true)
				{
					if(Utils.randomRange00To100() <= ConstantContainer.chanceToAutoplay)
					{
						autoPlayNewLevel = true;
					}
					else
						autoPlayNewLevel = false;
					loadBigLevelSceneAfterFade();
				}
				
			}
			else
			{
				updateFogPosition(nextLevelMarker.GetMarkerNumber()+1, true);
			}
		}; 

		DOTween.To(GetScrollLowerBound, x => {
				for(int i = 0; i < tempObj.Length; i++)
				{
					tempMats[i].SetColor("_TintColor", new Color((i + 1) * newAlpha, 0.2235294f, 0.01960784f, 0.5f));
					// Vector3.Lerp clamps its factor, so once x reaches 1 the dots stay at
					// pointScaleValue for the rest of the tween to 2.
					tempObj[i].transform.localScale = Vector3.Lerp(pointScaleValue, newPointScale, 1.0f - x);
				}
			}, 2.0f, 3).SetEase(Ease.OutCubic).OnComplete(onPathAnimated);

		updateFogPosition(nextLevelMarker.GetMarkerNumber()+1, true);
		
		isToNewLevelAnimationPlay = true;
		
		if(autoPlayNewLevel)
			DOTween.To(GetScrollPositionVector, SetScrollPositionVector, 
			           new Vector3( 0, (Mathf.Clamp(-nextLevelMarker.GetMarkerPosition().y + mainCameraSize, getMapYMin(), getMapYMax())), 0), 3).SetEase(Ease.OutCubic);
		else
			DOTween.To(GetScrollPositionVector, SetScrollPositionVector, 
			           new Vector3( 0, (Mathf.Clamp(-nextLevelMarker.GetMarkerPosition().y + mainCameraSize, getMapYMin(), getMapYMax())),0), 3).SetEase(Ease.OutCubic);
		
		// The new background and its light start at zero scale and grow in, while the fog opens.
		if(newBackroundAnimatedTransform != null)
		{
			newBackroundAnimatedTransform.localScale = Vector3.zero;
			animatedLight.getTransform().localScale = Vector3.zero;
			animateBackgroundColor(0, newBackroundAnimatedTransform, Vector3.one, 3);
			animateLightAdd(animatedLight);
			animateFogOnOpen();
		}
		
		autoPlayNewLevel = false;
	}
	
	/// <summary>
	/// Tweens the fog edge from 5 to -NEW_FOG_SIZE / 3 over 2 seconds with an accelerating ease.
	/// </summary>
	private void animateFogOnOpen()
	{
		float startPosition = 5;
		
		DOTween.To(GetZoomMinimum, x => {
			setFogPosition(startPosition + ((-NEW_FOG_SIZE/3)-startPosition)*(x)); 
		}, 1, 2).SetEase(Ease.InCubic);
	}

	/// <summary>
	/// Sets the opening fog by where animateFogOnOpen has its edge, from 5 (closed: the pieces at
	/// their start) to -NEW_FOG_SIZE / 3 (open). FogAnimator gets the share of that run covered so
	/// far: each piece slides out along its own vector by up to NEW_FOG_SIZE while they fade out.
	/// </summary>
	private void setFogPosition(float position)
	{
		float closedPosition = 5;
		// Example: with NEW_FOG_SIZE 6 the run is 5 to -2, so position 1.5 gives (5 - 1.5) / (5 +
		// 2) = 0.5.
		new FogAnimator(this, new FogOpenState { TravelScale = NEW_FOG_SIZE }).Invoke((closedPosition - position) / (closedPosition + NEW_FOG_SIZE / 3));
	}
	
	private void animateLightAdd(LightContainer light)
	{
		Transform lightTransform = light.getTransform();
		Vector3 fromVector = Vector3.zero;
		Vector3 toVector = Vector3.one;
		float fromRadius = light.getRadius();
		// The radius shrinks by 10%, for example 2 to 1.8. It is stored at once, then the tween
		// sets it again each step while the light scales from zero to one.
		float toRadius = fromRadius - 0.1f*fromRadius;
		lightTransform.localScale = fromVector;
		light.setRadius(toRadius);
		DOTween.To(GetScrollUpperBound, x => {lightTransform.localScale = Vector3.Lerp(fromVector, toVector, x); 
			light.setRadius(fromRadius + (toRadius-fromRadius)*x);}, 1.0f, 3).SetEase(Ease.OutCubic);
	}
	
	private void mapHidden(TweenEvent data)
	{
		Application.LoadLevel("mainScene");
	}
	
	public virtual void hideLevelsMap()
	{
		fadeToBlack();
	}
	
	/// <summary>
	/// index selects among the AudioSource components on sounds in component order. Nothing plays
	/// while sound is off.
	/// </summary>
	public virtual void playSound(int index) {
		if(!Utils.isSoundActive())
			return;
		
		AudioSource audioSource = (AudioSource) sounds.GetComponents(typeof(AudioSource))[index];
		UnityEngine.Debug.Log(audioSource);
		audioSource.Play();
	}
}
