/*
 * Builds and runs the 3D level-select map for one stage: scene startup, the background, path dots,
 * markers, lights, fog and parallax layers, and the fades into other scenes and the shop and rate
 * dialogs. Awake picks the stage and can move on to the next one once the last marker of a stage
 * has just been finished. Start then scales the draw root, calls load3DLevelsMap and places
 * everything. load3DLevelsMap loads prefab templates from Resources, bakes their scale into mesh
 * vertices through recalculateObject or recalculateObjectWithChilds, clones them per path point
 * and marker, and then destroys the templates. The results go into shared fields
 * (points3DContainer, levels3DMarkers, lights, paralaxHeightDelta, newMapMaxY) that later
 * scrolling and animation code reads.
 */
using DG.Tweening;
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.UI;

public partial class LevelsMap : MonoBehaviour, OnLifesCountListener
{
	/// <summary>
	/// Counts the entries of pointIndexes[level], which is one point index per marker;
	/// getCompletedLevelCount loops up to this value.
	/// </summary>
	public static int getLevelMarkersCount(int level)
	{
		return MyConverter.ToArray(pointIndexes[level]).Count;
	}

	/// <summary>
	/// Stage numbers are zero-based but resource names are one-based, so level 0 gives
	/// "levels-map/Level1".
	/// </summary>
	public static string getLevelBgImage(int level)
	{
		return "levels-map/Level" + (level + 1);
	}

	/// <summary>
	/// The scene is loaded only in OnComplete, so the switch happens after the fade image has
	/// turned fully opaque black.
	/// </summary>
	public virtual void loadBigLevelSceneAfterFade()
	{
		fadeImage.transform.localScale = new Vector3(2f, 2f, 2f);
		
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms()
				.Prop("color", new Color(0f, 0f, 0f, 1f))
				.Ease(EaseType.EaseOutCubic)
				.OnComplete(delegate
					{
						Application.LoadLevel("horizontal-levels-map");
					}
				));
	}

	/// <summary>
	/// Expects a MeshFilter on the object and another on its first child. The child's
	/// localToWorldMatrix includes the scale set on the object beforehand, so the new mesh keeps
	/// the current size in its vertices. The scale is then reset to one so that size is not applied
	/// twice.
	/// </summary>
	public virtual void recalculateObject(GameObject backGround3D)
	{

		MeshFilter old = (MeshFilter)backGround3D.transform.GetChild(0).GetComponent(typeof(MeshFilter));
		CombineInstance combInstanceOld = new CombineInstance ();
		combInstanceOld.mesh = old.sharedMesh;
		combInstanceOld.transform = old.transform.localToWorldMatrix;
		// DestroyImmediate removes the child at once, so only the baked mesh is left when the
		// method returns.
		DestroyImmediate(old.gameObject);
		backGround3D.transform.GetComponent<MeshFilter>().mesh = new Mesh ();
		backGround3D.transform.GetComponent<MeshFilter>().mesh.CombineMeshes(new CombineInstance[]{combInstanceOld});
		backGround3D.transform.localScale = Vector3.one;

	}

	/// <summary>
	/// Recursive form of the bake that keeps child offsets correct. Each object's localPosition is
	/// zeroed so no translation gets baked. Children are baked while the ancestor scales are still
	/// in place. Afterwards each child's old offset is multiplied by its parent's lossyScale.
	/// Example: a child at (1,0,0) under a parent with lossyScale 3 is restored at (3,0,0), which
	/// matches its old offset once the parent's scale becomes one.
	/// </summary>
	public virtual void recalculateObjectWithChilds(GameObject backGround3D, GameObject parent)
	{
		Vector3 pos = new Vector3();
		if(parent != null)
		{
			Vector3 scale = parent.transform.lossyScale;
			pos = backGround3D.transform.localPosition;
			pos.x = pos.x * scale.x;
			pos.y = pos.y * scale.y;
			pos.z = pos.z * scale.z;
		}
		else
		{
			pos = backGround3D.transform.localPosition;
		}
		// Zeroing this before recursing keeps this object's position out of the children's
		// localToWorldMatrix.
		backGround3D.transform.localPosition = Vector3.zero;
		if (backGround3D.transform.childCount > 0) {
			IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(backGround3D.transform);
			while (enumerator.MoveNext()) {
				object current = enumerator.Current;
				Transform child = (Transform)current;
				recalculateObjectWithChilds (child.gameObject, backGround3D);
				UnityScript.Lang.UnityRuntimeServices.Update (enumerator, current);
			}
		}
		MeshFilter old = (MeshFilter)backGround3D.GetComponent(typeof(MeshFilter));
		TextMesh oldTextMesh = (TextMesh)backGround3D.GetComponent(typeof(TextMesh));
		if(old != null)
		{
			CombineInstance combInstanceOld = new CombineInstance ();
			combInstanceOld.mesh = old.sharedMesh;
			combInstanceOld.transform = old.transform.localToWorldMatrix;
			// The filter gets a fresh mesh built from its own shared mesh and world matrix, so the
			// scale is baked in place and no child is destroyed.
			old.mesh = new Mesh ();
			old.mesh.CombineMeshes(new CombineInstance[]{combInstanceOld});
		}
		else
		{
			if(oldTextMesh != null)
			{
				// A text mesh has no vertices to bake, so its size is carried into characterSize
				// instead; only the x component of lossyScale is used.
				oldTextMesh.characterSize *= backGround3D.transform.lossyScale.x;
			}
		}
		// Scale and position are restored only after the bake, because the bake reads the
		// transform while the scale is still in place.
		backGround3D.transform.localScale = Vector3.one;
		backGround3D.transform.localPosition = pos;
	}

	public virtual void load3DLevelsMap (int level)
	{
		float mainCameraSize = Camera.main.orthographicSize;
		float actualCameraWidth = calculateActualCameraWidth();

		// This factor (about 0.81) multiplies every map coordinate and the marker, tutorial and
		// light template scales.
		float mull = 800 / 988f;
		// The containers must be found and placed first, because the lines, markers, lights and
		// parallax below are parented to them.
		processContainers(actualCameraWidth, mainCameraSize);

		createBackGround(actualCameraWidth, mainCameraSize, level);

		prepareWarFog(level);

		GameObject markerTemplate = createMarkerTemplate(mull, actualCameraWidth);
		GameObject lineRoundTemplate = createLineRoundTemplate(actualCameraWidth);

		UnityScript.Lang.Array levelPointsArray = MyConverter.ToArray(pointsPositions[level]);

		// One renderer per path point. Every dot starts inactive, and only the segments between
		// playable markers are switched on later in the marker loop.
		points3DContainer = new MeshRenderer[levelPointsArray.Count];
		int dotIndex = 0;
		Hashtable pointDictionary;
		foreach(object point in levelPointsArray)
		{
			pointDictionary = MyConverter.Tohashtable(point);
			GameObject tmpLine = Instantiate(lineRoundTemplate);
			tmpLine.transform.SetParent(lines3DContainer, false);
			// The "y" key is read before "x" here, but the two are placed the same way as in the
			// marker loop below.
			float pointY = (float)pointDictionary["y"];
			float pointX = (float)pointDictionary["x"];

			// Source coordinates are in a 2048-unit-wide map space with y growing downward from
			// 5000; the point is flipped and scaled to world units. Example: x=1000 with
			// actualCameraWidth 10 gives 1000*0.81/2048*10 ≈ 3.96.
			tmpLine.transform.localPosition = new Vector3(
				pointX * mull / 2048f * actualCameraWidth,
				(5000 - pointY) * mull / 2048f * actualCameraWidth,
				0);
			points3DContainer[dotIndex] = (MeshRenderer)tmpLine.GetComponent(typeof(MeshRenderer));
			tmpLine.SetActive(false);
			dotIndex++;
		}

		int markerIndex = 0;
		UnityScript.Lang.Array markerIndexesArray = MyConverter.ToArray(pointIndexes[level]);

		levels3DMarkers = new LevelMarker[markerIndexesArray.Count];
		// Sized for the number of passed markers plus one; entries are filled in order by
		// lightIndex.
		lights = new LevelsMap.LightContainer[getCompletedLevelCount(level) + 1];
		GameObject lightTemplate = createLightOnMapTemplate(mull, actualCameraWidth);

		GameObject lightBackgroungTemplate = createLightBackgroundTemplate();
		int lightIndex = 0;
		bool nextMarkerJustOpened = false;
		GameObject backTemplate = null;

		foreach(int index in markerIndexesArray)
		{
			// markerIndex is the marker's ordinal on this stage, while index is its position in the path
			// point list.
			LevelMarker marker = new LevelMarker (markerTemplate, buttons3DContainer.gameObject, markerIndex, level, LevelMarker.GetLevelAchieveCount (level, markerIndex), actualCameraWidth);
			// index is the marker's position in the path point list, so its coordinates are looked
			// up there.
			float markerX = (float)( ((Hashtable)levelPointsArray[index]) ["x"] );
			float markerY = (float)( ((Hashtable)levelPointsArray[index]) ["y"] );

			marker.SetMarkerPosition(
				new Vector3(
					markerX * mull / 2048f * actualCameraWidth,
					(5000 - markerY) * mull / 2048f * actualCameraWidth,
					0));

			marker.SetCrystalRate(LevelMarker.getLevelMarkerRate(level, markerIndex));

			if((marker.GetMarkerState() == LevelMarker.MarkerState.PASSED) ||
				(marker.GetMarkerState() == LevelMarker.MarkerState.NEED_TO_PASSED))
			{
				GameObject tempLight = Instantiate(lightTemplate);
				tempLight.transform.SetParent(lights3DContainer, false);
				// The phase offset markerIndex*PI/6.5 spreads lights so they do not pulse in step.
				lights[lightIndex] = new LevelsMap.LightContainer(tempLight.transform, 1.8f, markerIndex * Mathf.PI / 6.5f, .35f, marker.GetMarkerPosition());
				lightIndex++;

				backTemplate = Instantiate(lightBackgroungTemplate);
				// Maps the marker's world position into the mask container's space. Example: a
				// marker at x 3.96 with width 10 gives 3.96*0.1*2.8 ≈ 1.11.
				Vector3 markerContainerPosition = marker.GetMarkerPosition() * (1/actualCameraWidth) * 2.8f;
				backTemplate.transform.SetParent(spritesForMaskContainer.transform, false);
				backTemplate.transform.localPosition = markerContainerPosition;
				// Each light background is pushed 0.01 further toward negative z than the one
				// before, so later ones stack in front.
				backTemplate.transform.localPosition = new Vector3(backTemplate.transform.localPosition.x, backTemplate.transform.localPosition.y, lightIndex * -0.01f);
			}

			// Set when this marker is the one recorded in complitedMarkerNumber, it is not the
			// last marker, and the next marker is not yet passed. The flag is never reset inside
			// the loop.
			if(markerIndex != markerIndexesArray.length - 1 && markerIndex == complitedMarkerNumber && !LevelMarker.isLevelMarkerPassed(level, markerIndex +1))
			{
				nextMarkerJustOpened = true;
			}

			if(marker.GetMarkerState() == LevelMarker.MarkerState.NEED_TO_PASSED)
			{
				myCompletedMarkerNumber = markerIndex;

				if(nextMarkerJustOpened)
				{
					// backTemplate is the one created above in this pass, because a NEED_TO_PASSED
					// marker always creates one. Its scale is set to zero so it can be animated
					// growing from nothing.
					backTemplate.transform.localScale = Vector3.zero;
					newBackroundAnimatedTransform = backTemplate.transform;
					// lights is indexed by markerIndex here but was filled by lightIndex, so the two must
					// match for this entry to be the marker's light.
					animatedLight = lights[markerIndex];
				}
			}

			// The dots from this marker's point index through the next marker's point index,
			// inclusive, are shown only when both markers are playable. Example: point indexes
			// [0,5,9] with markers 0 and 1 playable turns on dots 0 to 5.
			if(LevelMarker.canPlayLevelMarker(level, markerIndex))
			{
				if(markerIndexesArray.Count > markerIndex + 1)
				{
					if(LevelMarker.canPlayLevelMarker(level, markerIndex + 1))
					{
						int markerEnd = (int)markerIndexesArray[markerIndex + 1];
						for(int i = index; i < markerEnd + 1; i++)
						{


							points3DContainer [i].transform.gameObject.SetActive (true);

						}
					}
				}
			}

			levels3DMarkers[markerIndex] = marker;


			// markerIndex is advanced before the fog update, so the fog code sees the marker number, not
			// the loop counter.
			markerIndex++;

			if(marker.GetMarkerState() == LevelMarker.MarkerState.PASSED ||
				(marker.GetMarkerState() == LevelMarker.MarkerState.NEED_TO_PASSED))
			{
				// The second argument is true only for the marker still to be passed, and never
				// for the first marker.
				updateFogPosition(marker.GetMarkerNumber(), (marker.GetMarkerState() == LevelMarker.MarkerState.NEED_TO_PASSED) && (marker.GetMarkerNumber() != 0));


			}
		}
		// The map is twice the width tall. paralaxHeightDelta is the absolute difference from the
		// parallax height. Example: width 10 and parallaxMul 1.2 give 24 - 20 = 4;
		// setScrollPosition spreads this over the scroll range.
		var newMapHeigth = actualCameraWidth * 2 * parallaxMul;
		paralaxHeightDelta = newMapHeigth - actualCameraWidth * 2;
		if(paralaxHeightDelta < 0)
		{
			paralaxHeightDelta *= -1;
		}
		// Each stage adds its own parallax images; the last argument rises by 0.001 per layer in
		// call order.
		if(level == 0)
		{
			addImageTo3DParalax(0.5f, 1, "levels-map/Level1Background/NewBackground/ParallaxLevel1/Parallax1", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.001f);
			addImageTo3DParalax(0, 0.5f, "levels-map/Level1Background/NewBackground/ParallaxLevel1/Parallax2", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.002f);
			addImageTo3DParalax(1, 0.7f, "levels-map/Level1Background/NewBackground/ParallaxLevel1/Parallax3", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.003f);
		}
		if(level == 1)
		{
			addImageTo3DParalax(0, 1, "levels-map/Level1Background/NewBackground/ParallaxLevel2/Parallax1", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.001f);
			addImageTo3DParalax(1, 0.2f, "levels-map/Level1Background/NewBackground/ParallaxLevel2/Parallax4", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.002f);
			addImageTo3DParalax(1, 0.9f, "levels-map/Level1Background/NewBackground/ParallaxLevel2/Parallax5", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.003f);
			addImageTo3DParalax(0, 0.7f, "levels-map/Level1Background/NewBackground/ParallaxLevel2/Parallax2", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.004f);
			addImageTo3DParalax(0, 0.3f, "levels-map/Level1Background/NewBackground/ParallaxLevel2/Parallax3", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.005f);
		}
		if(level == 2)
		{
			addImageTo3DParalax(0.5f, 1.223f, "levels-map/Level1Background/NewBackground/ParallaxLevel3/Parallax1", new Vector2(actualCameraWidth, newMapHeigth), actualCameraWidth, 0.001f);
			// Only stage 2 moves the parallax container to z 6.
			paralax3DContainer.localPosition = new Vector3(paralax3DContainer.localPosition.x, paralax3DContainer.localPosition.y, 6f);
		}
		if(level == 0)
		{
			GameObject tutorialMarker = createTutorialTemplate(mull, actualCameraWidth);
			tutorialMarker.name = "" + -100;
			tutorialMarker.transform.SetParent(buttons3DContainer, false);
			tutorialMarker.transform.localPosition = new Vector3 (
				2000f * mull / 2048f * actualCameraWidth,
				400f * mull / 2048f * actualCameraWidth,
				-6.5f);
		}

		// The templates are destroyed only after every clone has been made.
		Destroy(markerTemplate);
		Destroy(lineRoundTemplate);
		Destroy(lightTemplate);
		Destroy(lightBackgroungTemplate);
		// The scroll limit is the map height minus the visible height. Example: width 10 and
		// camera size 5 give 20 - 10 = 10.
		newMapMaxY = actualCameraWidth * 2 - 2 * mainCameraSize;
		this.mainCameraSize = mainCameraSize;

	}

	/// <summary>
	/// Visible width of the orthographic main camera in world units, which is twice the size times
	/// the aspect ratio. Example: size 5 at 1920x1080 gives 5*1.778*2 ≈ 17.78.
	/// </summary>
	public virtual float calculateActualCameraWidth()
	{
		float halfSceenHeight = Camera.main.orthographicSize;
		float screenRatio = Screen.width / (float)Screen.height;
		return halfSceenHeight * screenRatio * 2;
	}

	/// <summary>
	/// Every template builder follows the same pattern: scale the prefab to the screen width, bake
	/// that scale into the mesh, and return the object at unit scale.
	/// </summary>
	public virtual GameObject createLineRoundTemplate(float actualWidth)
	{
		GameObject tempTemplate = Instantiate((GameObject)Resources.Load ("levels-map/Level1Background/NewBackground/LineRoundTemplate", typeof(GameObject)));
		tempTemplate.transform.localScale = new Vector3 (
			actualWidth/2.048f,
			actualWidth/2.048f,
			1f);
		recalculateObject (tempTemplate);
		tempTemplate.transform.localScale = Vector3.one;
		return tempTemplate;
	}

	/// <summary>
	/// The marker template uses the recursive bake so that its child meshes and text meshes keep
	/// their layout.
	/// </summary>
	public virtual GameObject createMarkerTemplate (float mull, float actualWidth)
	{

		GameObject tempTemplate = Instantiate((GameObject)Resources.Load ("levels-map/Level1Background/NewBackground/Marker3DTemplate", typeof(GameObject)));
		tempTemplate.transform.localScale = new Vector3 (
			mull * actualWidth/2.048f,
			mull * actualWidth/2.048f,
			mull * actualWidth/2.048f);
		recalculateObjectWithChilds (tempTemplate, null);
		tempTemplate.transform.localScale = new Vector3 (1f, 1f, 1f);
		return tempTemplate;
	}
	public virtual GameObject createTutorialTemplate (float mull, float actualWidth)
	{

		GameObject tempTemplate = Instantiate((GameObject)Resources.Load ("levels-map/Level1Background/NewBackground/TutorialTemplate", typeof(GameObject)));
		tempTemplate.transform.localScale = new Vector3 (
			mull * actualWidth/2.048f,
			mull * actualWidth/2.048f,
			mull * actualWidth/2.048f);
		recalculateObject (tempTemplate);
		tempTemplate.transform.localScale = new Vector3 (1f, 1f, 1f);
		return tempTemplate;
	}
	public virtual GameObject createLightOnMapTemplate (float mull, float actualWidth)
	{
		GameObject tempTemplate = Instantiate((GameObject)Resources.Load ("levels-map/Level1Background/NewBackground/LightTemplate", typeof(GameObject)));
		tempTemplate.transform.localScale = new Vector3 (
			mull * actualWidth/2.048f,
			mull * actualWidth/2.048f,
			1f);
		recalculateObject (tempTemplate);
		tempTemplate.transform.localScale = new Vector3 (1f, 1f, 1f);
		return tempTemplate;
	}
	/// <summary>
	/// This one is baked at the prefab's own scale, with no width factor.
	/// </summary>
	public virtual GameObject createLightBackgroundTemplate ()
	{
		GameObject tempTemplate = Instantiate((GameObject)Resources.Load ("levels-map/Level1Background/NewBackground/BackLight", typeof(GameObject)));
		recalculateObject (tempTemplate);
		tempTemplate.transform.localScale = new Vector3 (1f, 1f, 1f);
		return tempTemplate;
	}
	/// <summary>
	/// Scaled to the visible width and twice that height, then shifted down by the camera size and
	/// placed at z 3.
	/// </summary>
	public virtual void createBackGround (float actualWidth, float cameraSize, int level)
	{
		backGround3D = Instantiate((GameObject)Resources.Load ("levels-map/Level1Background/NewBackground/Level" + (level + 1), typeof(GameObject)));
		backGround3D.transform.localScale = new Vector3 (actualWidth,
			actualWidth * 2,
			1);
		recalculateObject (backGround3D);
		backGround3D.transform.SetParent (levelMap3dTransform, false);
		backGround3D.transform.localPosition = new Vector3 (0, -cameraSize, 3f);
	}

	/// <summary>
	/// Each container is a named child of levelMap3dTransform. Each one is moved left by half the
	/// width and down by the camera size, and its z is kept.
	/// </summary>
	public virtual void processContainers (float actualWidth, float cameraSize)
	{
		lines3DContainer = levelMap3dTransform.Find ("LinesContainer");
		buttons3DContainer = levelMap3dTransform.Find ("ButtonsContainer");
		lights3DContainer = levelMap3dTransform.Find ("LightsContainer");
		paralax3DContainer = levelMap3dTransform.Find ("ParalaxContainer");
		fog3DContainer = levelMap3dTransform.Find ("FogContainer");

		lines3DContainer.localPosition = new Vector3 (-actualWidth / 2, -cameraSize, lines3DContainer.localPosition.z);
		buttons3DContainer.localPosition = new Vector3 (-actualWidth / 2, -cameraSize, buttons3DContainer.localPosition.z);
		lights3DContainer.localPosition = new Vector3 (-actualWidth / 2, -cameraSize, lights3DContainer.localPosition.z);
		paralax3DContainer.localPosition = new Vector3 (-actualWidth / 2, -cameraSize, paralax3DContainer.localPosition.z);
		fog3DContainer.localPosition = new Vector3 (-actualWidth / 2, -cameraSize, fog3DContainer.localPosition.z);
	}

	/// <summary>
	/// Counts passed markers one by one; load3DLevelsMap uses this count to size the lights array.
	/// </summary>
	public virtual int getCompletedLevelCount(int level)
	{
		int count = 0;
		for(int i = 0; i < getLevelMarkersCount(level); i++)
		{
			if(LevelMarker.isLevelMarkerPassed(level, i))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Tweens the transform's localScale toward toScale after the delay, with a cubic ease-out.
	/// </summary>
	public virtual void animateBackgroundColor(float delay, Transform objectTransform, Vector3 toScale, float time)
	{
		DOTween.To(() => objectTransform.localScale, delegate(Vector3 x) {
			objectTransform.localScale = x;
		}, toScale, time).SetEase(Ease.OutCubic).SetDelay(delay);
	}

	/// <summary>
	/// Scales the draw root so that levelImageSize.x fills the screen width, and stretches the
	/// overlay to the full screen size.
	/// </summary>
	public virtual void setLevelsMapScale()
	{
		allDrawObjects.transform.localScale = Vector3.one * (Screen.width / levelImageSize.x);
		if(overlay != null)
		{
			overlay.sizeDelta = new Vector2(Screen.width, overlay.sizeDelta.y);
			overlay.sizeDelta = new Vector2(overlay.sizeDelta.x, Screen.height);
		}
		prevDeviceOrientation = Input.deviceOrientation;
	}

	/// <summary>
	/// The map follows pos.y, offset by 0.4. The parallax moves by the fraction pos.y /
	/// getMapYMin() of paralaxHeightDelta below -5. Example: pos.y equal to getMapYMin() with a
	/// delta of 4 puts the parallax at -9.
	/// </summary>
	public virtual void setScrollPosition(Vector2 pos)
	{

		levelMap3dTransform.localPosition = new Vector3(levelMap3dTransform.localPosition.x, pos.y - 0.4f, levelMap3dTransform.localPosition.z);
		float delta = pos.y / getMapYMin();
		paralax3DContainer.localPosition = new Vector3(paralax3DContainer.localPosition.x, -5 - delta * paralaxHeightDelta, paralax3DContainer.localPosition.z) ;
	}

	public virtual void Awake()
	{
		Application.targetFrameRate = 60;
		Input.multiTouchEnabled = false;

		// Reached when the stage is shown for the first time and its last marker is the completed
		// one. It clears the first-show flag, queues the video, resets the completed marker and
		// turns off auto-play.
		bool isFirstShow = Utils.isFirstLevelShow(currentLevel);
		if(isFirstShow && complitedMarkerNumber == getLevelMarkersCount(currentLevel) - 1)
		{
			Utils.disableFirstLevelShow(currentLevel);
			isShowVideo = true;
			complitedMarkerNumber = -1;
			autoPlayNewLevel = false;

			// Stage 0 moves on to 1 and stage 1 to 2, but only while the target stage is still
			// locked.
			if(currentLevel + 1 < pointIndexes.length)
			{
				HorizontalLevelsMap.openStageNumber = currentLevel + 1;

				if(currentLevel == 0 && !Utils.isStage2Unlocked())
				{
					currentLevel = 1;
					Utils.unlockStage2();
				}
				else if(currentLevel == 1 && !Utils.isStage3Unlocked())
				{
					currentLevel = 2;
					Utils.unlockStage3();
				}

			}
		}
		else if(Utils.isShowWatchAdOnLevel(currentLevel))
		{
			// Otherwise a level with the watch-ad flag requests an interstitial once and clears
			// the flag. GameObject.Find returns null when the object is absent, and the next line
			// would then throw.
			Debug.Log("Show ad first time");
			var sponsorPayGameObject = GameObject.Find("SponsorPayPluginPrefab");
			var sponsorPayController = sponsorPayGameObject.GetComponent("SponsorPayScript");
			sponsorPayController.SendMessage("RequestInterstitial", this);
			Utils.setIsShowWatchAdOnLevel(currentLevel, false);
		}

		// Read after currentLevel may have changed above, so the skins belong to the stage
		// actually shown.
		levelMapCurrentSkin = (LevelMapSkin)LevelMapSkin.skins[currentLevel];
		currentSkin = StagesSkins.getSkin(currentLevel);
		// Interface elements scale with screen height relative to 768 pixels; a 1536-pixel-high
		// screen gives 2.
		interfaceScale = Vector3.one * (Screen.height / 768f);
	}


	public virtual void fadeFromBlack()
	{
		// Fades the black image to transparent, then hands off to HideFadeAndMaybeShowRate.
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f))
				.Ease(EaseType.EaseOutCubic)
				.OnComplete(HideFadeAndMaybeShowRate));
	}
	public virtual void showRateDialog()
	{
		// Yes opens the store page and turns the prompt off. No clears the first-prompt flag and
		// records the current time in minutes. The third button turns the prompt off.
		AndroidNativePopups.OpenAlertDialog
		(
			"Rate Rune Guardian", // Title
			"If you like Rune Guardian, please take a moment to rate it on the App Store. Thanks!", // Message
			"Rate", // Yes button
			"Not Now", // No buton
			"Never Ask Again", // Cancel button
			delegate{
				Application.OpenURL("market://details?id=com.example.runeguardian");
				Utils.disableShowRate();
			}, // yes button calback 
			delegate{
				Utils.disableFirstShowRate();
				// Asks again a day from now.
				Utils.setFistRunTime(Utils.getTimeInMinutes());
			}, // no buton callback
			delegate{
				Utils.disableShowRate();
			} 
		);

	}
	public virtual void fadeToBlack()
	{
		Transform bgMap3DParent = this.levelMap3dTransform.transform.parent;
		fadeImage.transform.localScale = new Vector3(2f, 2f, 2f);
		// mapHidden runs when the fade ends, while the zoom to 1.2, which takes twice as long, is
		// still running.
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 1f))
				.Ease(EaseType.EaseOutCubic)
				.OnComplete(mapHidden));
		HOTween.To(bgMap3DParent , ConstantContainer.fadeDuration * 2, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1f))
			.Ease(EaseType.EaseOutCubic));
	}

	public virtual void openShop()
	{
		// Pauses interface input until the dialog is canceled or submitted.
		pauseInterface = true;
		Utils.selectedShopTab = 2;
		goToShopDialog.SetActive(true);
		((Animator)goToShopDialog.GetComponent(typeof(Animator))).Play("Start");
	}

	public virtual void openShopForFreeCoins()
	{
		// Skips the dialog and goes straight to the shop on tab 0.
		Utils.selectedShopTab = 0;
		openShopDialogSubmitted();
	}

	public virtual void openShopDialogCanceled()
	{
		pauseInterface = false;
		goToShopDialog.SetActive(false);
	}

	/// <summary>
	/// The shop scene loads only after the fade to black completes.
	/// </summary>
	public virtual void openShopDialogSubmitted()
	{
		fadeImage.transform.localScale = new Vector3(2f, 2f, 2f);
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 1f))
				.Ease(EaseType.EaseOutCubic)
				.OnComplete(delegate
					{
						Application.LoadLevel("shop");
					}
				));
	}

	private void processMusic()
	{
		var musicGameObject = GameObject.Find("Music");
		if(musicGameObject != null)
		{
			AudioSource source = (AudioSource)musicGameObject.GetComponent(typeof(AudioSource));
			// Resumes the music only if it is not already playing and music is enabled.
			if (!source.isPlaying && Utils.isMusicActive())
			{
				((AudioSource)musicGameObject.GetComponent(typeof(AudioSource))).Play();
			}
		}
	}

	public virtual void Start()
	{
		processMusic();
		// All DOTween tweens are cleared before any new ones are created for this map.
		DG.Tweening.DOTween.Clear();
		levelTransform = levelsMap.transform;
		paralaxTransform = parallaxContainer.transform;
		allDrawObjects = levelTransform.parent.gameObject;
		// parallaxMul must be set before load3DLevelsMap, which uses it to compute
		// paralaxHeightDelta.
		parallaxMul = levelMapCurrentSkin.paralaxMul;
		setLevelsMapScale();
		if(!levelMapCurrentSkin.paralaxForegroud)
		{
			// Detaching and reattaching the transform moves it to the last child position under
			// the draw root.
			levelTransform.parent = null;
			levelTransform.parent = allDrawObjects.transform;
		}
		load3DLevelsMap(currentLevel);
		allDrawObjects.transform.position = Vector3.zero;
		// Shifts the draw root left by half the screen width and down by half the screen height,
		// then zeroes its z.
		allDrawObjects.transform.localPosition = new Vector3(-Screen.width / 2 + allDrawObjects.transform.localPosition.x, allDrawObjects.transform.localPosition.y) ;
		allDrawObjects.transform.localPosition = new Vector3(allDrawObjects.transform.localPosition.x, -Screen.height / 2 + allDrawObjects.transform.localPosition.y );
		allDrawObjects.transform.localPosition = new Vector3(allDrawObjects.transform.localPosition.x, allDrawObjects.transform.localPosition.y, 0);

		// The map starts at the top scroll position. The scroll to the start and the fade-in are
		// skipped while a video is pending.
		setScrollPosition(new Vector2(0, getMapYMax()));
		if(!isShowVideo)
		{
			NewScrollToStart();
			fadeFromBlack();
		}
		backButton.transform.localScale = interfaceScale;
		MoneyContainer.transform.localScale = interfaceScale;
		((Text)MoneyContainer.transform.Find("CoinContainer/CoinCount").GetComponent(typeof(Text))).text = "" + CurrencyManager.getInstance().getCurrentCurrency();
		// The tutorial button is hidden on stages other than 0 by giving it a zero scale.
		TutorialButton.transform.localScale = (currentLevel != 0) ? Vector3.zero : Vector3.one;
		Utils.previousScene = "levels-map";

		// The screen view is logged only if the analytics object exists in the scene.
		var gAObject = GameObject.Find("GAv3");
		if(gAObject != null)
		{
			var gA = (GoogleAnalyticsV3)gAObject.GetComponent(typeof(GoogleAnalyticsV3));
			gA.LogScreen("Levels map");
			Kochava.FireEvent("Log Screen", "{\"screen\":\"Levels map\" }");
		}

		processLifeCounter();
		processUsersShowDialog();
	}
}
