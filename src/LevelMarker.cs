/*
 * Builds one level-select marker on a levels map and keeps each marker's progress in PlayerPrefs.
 * The constructor clones a template and picks LOCK, PASSED or NEED_TO_PASSED from the saved pass
 * flags of this marker and its neighbours. It then sets the background material, lock, number text
 * and a row of hidden crystals to match that state. SetCrystalRate shows crystals from a bitmask,
 * and ChangeMarkerState swaps the visuals at once, while the Animate methods and CrystalDropAnim
 * run DOTween tweens. The static helpers build the PlayerPrefs keys, merge rate bits when a marker
 * is passed and decide which markers can be played.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine.UI;
using Array = UnityScript.Lang.Array;

[Serializable]
public class LevelMarker {
	private TextMesh markerNumberText;
	/// <summary>
	/// After construction this points at the inner ButtonElementsConatiner child, not at the
	/// instantiated root, which is kept in mainContainer.
	/// </summary>
	public GameObject marker;
	public int markerIndex;
	public int level;
	private GameObject crystallContainer;
	private GameObject glass;
	private MeshRenderer background;
	private GameObject lockContainer;
	private Color hidedColor;
	private MeshRenderer flashRenderer;
	private MeshRenderer brightnessRenderer;
	public GameObject clickHelper;
	public GameObject mainContainer;
	/// <summary>
	/// Set to this in the constructor, and members read and write state through it.
	/// </summary>
	public LevelMarker self;
	/// <summary>
	/// Holds a boxed bool from canPlayLevelMarker, which the constructor reads back through
	/// ToString and Boolean.Parse.
	/// </summary>
	public object isMarkerEnable;
	public MarkerState state;
	/// <summary>
	/// Last bitmask given to SetCrystalRate, reset to 0 at the end of construction.
	/// </summary>
	public int crystalCount;
	public GameObject crystalContainer;
	/// <summary>
	/// Crystal objects in left-to-right order, so index i matches bit i of a rate mask.
	/// </summary>
	public Array crystals;
	
	[Serializable]
	public enum MarkerState : int
	{
		
		LOCK,
		
		PASSED,
		
		NEED_TO_PASSED,
	}
	
	/// <summary>
	/// A playable marker becomes PASSED when the next marker is also playable, which holds once
	/// this marker is passed, and NEED_TO_PASSED otherwise. An unplayable marker stays LOCK. For
	/// example, with markers 0 and 1 passed, marker 2 is playable but marker 3 is not, so marker 2
	/// gets NEED_TO_PASSED and the animated background.
	/// </summary>
	public LevelMarker(GameObject template, GameObject markerContainer, int markerIndex, int level, int crystalsCount, float scale)
	{
		hidedColor = new Color(0.32941177f, 0.32941177f, 0.32941177f, 1f);
		self = this;
		self.state = MarkerState.@LOCK;
		self.markerIndex = markerIndex;
		self.level = level;
		self.isMarkerEnable = LevelMarker.canPlayLevelMarker(level, markerIndex);
		string __materialPath = "levels-map/Level1Background/NewBackground/Material/ButtonLockMaterial";
		if (System.Boolean.Parse(self.isMarkerEnable.ToString()))
		{
			__materialPath = "levels-map/Level1Background/NewBackground/Material/ButtonBackMaterial";
			if (LevelMarker.canPlayLevelMarker(level, markerIndex + 1))
			{
				self.state = MarkerState.@PASSED;
			}
			else
			{
				self.state = MarkerState.@NEED_TO_PASSED;
				__materialPath = "levels-map/Level1Background/NewBackground/Material/AnimationBackground";
			}
		}
		self.marker = (UnityEngine.Object.Instantiate(template) as GameObject);
		self.clickHelper = self.marker.transform.Find("ClickHelper").gameObject;
		self.marker.transform.parent = markerContainer.transform;
		// The clone is named by the zero-based index, while the displayed number is markerIndex +
		// 1.
		self.marker.name = RuntimeServices.op_Addition("", (object)markerIndex);
		self.mainContainer = self.marker;
		// From here marker refers to the inner elements container, and every later Find searches
		// under it.
		self.marker = self.marker.transform.Find("ButtonElementsConatiner").gameObject;
		self.lockContainer = self.marker.transform.Find("LockContainer").gameObject;
		GameObject __markerNumberObject = self.marker.transform.Find("MarkerNumber").gameObject;
		self.markerNumberText = (TextMesh)__markerNumberObject.GetComponent(typeof(TextMesh));
		markerNumberText.text = RuntimeServices.op_Addition("", (object)(markerIndex + 1));
		if (!System.Boolean.Parse(self.isMarkerEnable.ToString()))
		{
			self.markerNumberText.transform.gameObject.SetActive(false);
			self.lockContainer.SetActive(true);
		}
		if (self.state == MarkerState.@PASSED)
		{
			// Passed markers never show a lock, so the lock object is destroyed rather than
			// hidden.
			UnityEngine.Object.Destroy(self.lockContainer);
		}
		self.crystals = new Array();
		self.background = (MeshRenderer)self.marker.transform.Find("BackGround").GetComponent(typeof(MeshRenderer));
		self.background.sharedMaterial = (Resources.Load(__materialPath, typeof(Material)) as Material);
		brightnessRenderer = (MeshRenderer)self.marker.transform.Find("BritnessHelper").GetComponent(typeof(MeshRenderer));
		flashRenderer = (MeshRenderer)self.marker.transform.Find("Flash").GetComponent(typeof(MeshRenderer));
		if (self.state == MarkerState.@NEED_TO_PASSED)
		{
			LevelsMapMarkerAnimator __animator = (LevelsMapMarkerAnimator)self.background.gameObject.AddComponent(typeof(LevelsMapMarkerAnimator));
		__animator.maxItems = 56;
		}
		self.glass = self.marker.transform.Find("Glass").gameObject;
		crystalContainer = self.marker.transform.Find("CrystalContainer").gameObject;
		if (self.state == MarkerState.@PASSED)
		{
			glass.SetActive(true);
			// The container stays active during layout in every state, and non-passed markers
			// switch it off once the crystals are placed.
			crystalContainer.SetActive(true);
		}
		else
		{
			glass.SetActive(false);
			crystalContainer.SetActive(true);
		}
		Array __crystalHoles = new Array();
		GameObject __firstCrystallHole = crystalContainer.transform.Find("Hole").gameObject;
		__crystalHoles.Push(__firstCrystallHole);
		GameObject __firstCrystall = __firstCrystallHole.transform.Find("Crystal").gameObject;
		self.crystals.Push(__firstCrystall);
		// The template already holds one hole, so only crystalsCount - 1 clones are made. A count
		// of zero or less still leaves that one crystal.
		for (int __i = 0; __i < (crystalsCount - 1); __i++)
		{
			GameObject __crystallHole = (UnityEngine.GameObject.Instantiate(__firstCrystallHole) as GameObject);
			__crystalHoles.Push(__crystallHole);
			self.crystals.Push(__crystallHole.transform.Find("Crystal").gameObject);
		}
		int __k = 0;
		float crystalWidth = (0.020019531f * scale);
		float crystalMargin = (0 * scale);
		// Centres the row on the container. With 3 crystals of width w and zero margin, the row is
		// 3w wide and starts at -1.5w, so the holes land at -w, 0 and +w.
		float containerWidth = (crystalWidth * crystalsCount) + ((crystalsCount - 1) * crystalMargin);
		float startX = -containerWidth / 2;
		foreach (GameObject __crystal in crystals)
		{
			GameObject __hole = (__crystalHoles[__k] as GameObject);
			// Passing false keeps local values, so each hole is reset to the container origin
			// before it is offset.
			__hole.transform.SetParent(crystalContainer.transform, false);
			__hole.transform.localPosition = Vector3.zero;
			__hole.transform.Translate(new Vector3(startX + crystalWidth / 2, -0.017578125f * scale, (float)0));
			startX += crystalWidth + crystalMargin;
			// Crystals start hidden until SetCrystalRate or AnimateStateChangeToPassed shows them.
			__crystal.SetActive(false);
			__k++;
		}
		if (self.state != MarkerState.@PASSED)
		{
			crystalContainer.SetActive(false);
		}
		self.crystalCount = 0;
		self.mainContainer.transform.localScale = Vector3.one;
		self.marker.transform.localScale = Vector3.one;
	}
	
	public virtual void AddOnClickCallback(CompilerGenerated.ActionCallable callback)
	{
	}
	
	public virtual void ClickAnimationPlay()
	{
		// Plays the ClickAnimation state on the Animator of the ClickHelper child found in the
		// constructor.
		Animator __animator = (Animator)self.clickHelper.GetComponent(typeof(Animator));
		__animator.Play("ClickAnimation");
	}
	
	/// <summary>
	/// Returns the inner elements container, whereas GetMainMarkerButton returns the root that
	/// SetMarkerPosition moves.
	/// </summary>
	public virtual GameObject GetMarkerButton()
	{
		return self.marker;
	}
	
	public virtual GameObject GetMainMarkerButton()
	{
		return self.mainContainer;
	}
	
	public virtual MarkerState GetMarkerState()
	{
		return self.state;
	}
	
	public virtual void SetMarkerPosition(Vector3 position)
	{
		self.mainContainer.transform.localPosition = position;
	}
	
	public virtual Vector3 GetMarkerPosition()
	{
		return self.mainContainer.transform.localPosition;
	}
	
	public virtual int GetLevel()
	{
		return self.level;
	}
	
	public virtual int GetMarkerNumber()
	{
		return self.markerIndex;
	}
	
	/// <summary>
	/// Bit i of rate shows crystal i. For example, rate 5 (binary 101) with three crystals shows
	/// crystals 0 and 2 and hides crystal 1. Bits beyond the crystal count are ignored.
	/// </summary>
	public virtual void SetCrystalRate(int rate)
	{
		self.crystalCount = rate;
		int __count = self.crystals.Count;
		for (int __i = 0; __i < __count; __i++)
		{
			GameObject __crystall = (self.crystals[__i] as GameObject);
			if ((rate >> __i & 1) == 1)
			{
				__crystall.SetActive(true);
			}
			else
			{
				__crystall.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Switches visuals instantly. Any LevelsMapMarkerAnimator is destroyed first, so only the
	/// chosen branch decides the background, glass, crystal container and number alpha. The number
	/// is fully visible except in LOCK, where its alpha drops to 0 and the lock is shown again.
	/// </summary>
	public virtual void ChangeMarkerState(MarkerState newState)
	{
		LevelsMapMarkerAnimator __animator = (LevelsMapMarkerAnimator)self.background.gameObject.GetComponent(typeof(LevelsMapMarkerAnimator));
		if (__animator != null)
		{
			UnityEngine.Object.Destroy(__animator);
		}
		if (newState == MarkerState.@PASSED)
		{
			self.glass.SetActive(true);
			self.background.sharedMaterial = (Resources.Load("levels-map/Level1Background/NewBackground/Material/ButtonBackMaterial", typeof(Material)) as Material);
			self.crystalContainer.SetActive(true);
			Color __color = self.markerNumberText.color;
			__color.a = 1f;
			self.markerNumberText.color = __color;
		}
		else if (newState == MarkerState.@NEED_TO_PASSED)
		{
			self.background.sharedMaterial = (Resources.Load("levels-map/Level1Background/NewBackground/Material/AnimationBackground", typeof(Material)) as Material);
			self.glass.SetActive(false);
			self.crystalContainer.SetActive(false);
			Color __color = self.markerNumberText.color;
			__color.a = 1f;
			self.markerNumberText.color = __color;
		}
		else if (newState == MarkerState.@LOCK)
		{
			self.glass.SetActive(false);
			Color __color = self.markerNumberText.color;
			__color.a = 0f;
			self.markerNumberText.color = __color;
			self.background.sharedMaterial = (Resources.Load("levels-map/Level1Background/NewBackground/Material/ButtonLockMaterial", typeof(Material)) as Material);
			self.crystalContainer.SetActive(false);
			self.lockContainer.SetActive(true);
		}
		self.state = newState;
	}
	
	public virtual void makeLockStateDarker()
	{
	}
	
	/// <summary>
	/// Tweens x from GetStartValue's 0 to 1 over one second with OutCubic easing. Each step sets
	/// every crystal's _Alpha to x and shrinks its scale from 2 toward 1, so at x = 0.5 the scale
	/// is 1.5.
	/// </summary>
	public virtual void CrystalDropAnim()
	{
		int i;
		GameObject __crystall;
		int __crystallCount = self.crystals.Count;
		Vector3 __crystallScaleTo = Vector3.one * 2f;
		Material[] __crystallMaterials = new Material[__crystallCount];
		Transform[] __crystallTransforms = new Transform[__crystallCount];
		for (i = 0; i < __crystallCount; i++)
		{
			__crystall = (self.crystals[i] as GameObject);
			// Reading .material gives each renderer its own material instance, so the alpha
			// changes affect only these crystals.
			__crystallMaterials[i] = (__crystall.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material;
			__crystallTransforms[i] = __crystall.transform;
		}
		DOTween.To(new DOGetter<float>(GetStartValue), delegate(float x) {
		for (
		int __i = 0;
		__i < __crystallCount;
		__i++)
		{
			__crystallMaterials[__i].SetFloat("_Alpha", x);
			__crystallTransforms[__i].localScale = (Vector3.Lerp(__crystallScaleTo, Vector3.one, x));
		}
		}, 1f, 1f).SetEase(Ease.OutCubic);
	}
	
	/// <summary>
	/// Shows every crystal with its Image alpha at 0 and marks the state PASSED, leaving any
	/// fade-in to other code.
	/// </summary>
	public virtual void AnimateStateChangeToPassed()
	{
		int __crystallCount = self.crystals.Count;
		for (int __i = 0; __i < __crystallCount; __i++)
		{
			GameObject __crystall = (self.crystals[__i] as GameObject);
			__crystall.SetActive(true);
			Image __image = (Image)__crystall.GetComponent(typeof(Image));
			Color ___color = __image.color;
			___color.a = 0f;
			__image.color = ___color;
		}
		self.state = MarkerState.@PASSED;
	}
	
	public virtual void AnimateStateChangeToNeedToPassed()
	{
		object duration = 1f;
		Material __flashMaterial = flashRenderer.material;
		Material __brightnessMaterial = brightnessRenderer.material;
		var __materioalStagesUrvposWidth = (1 / 16f);
		var __materioalStagesLength = 4;
		var __materioalStagesuvposHeight = 0.25f;
		var __brigtennesMatrialShowed = false;
		flashRenderer.transform.gameObject.SetActive(true);
		brightnessRenderer.transform.gameObject.SetActive(true);
		// The tween runs from 0 to 1 over duration, and x picks a frame of a 4-by-4 flash sheet:
		// stage = floor(x * 16), column = stage % 4, row = stage / 4, offset = (column * 0.25, 1 -
		// row * 0.25). For example, x = 0.4 gives stage 6 and offset (0.5, 0.75).
		DOTween.To(new DOGetter<float>(GetEndValue), delegate(float x) {
		int __stage = (int)(x / __materioalStagesUrvposWidth);
		int __row = __stage / __materioalStagesLength;
		int __next = __stage % __materioalStagesLength;
		Vector2 __uv = new Vector2((float)__next * __materioalStagesuvposHeight, 1 - __row * __materioalStagesuvposHeight);
		__flashMaterial.SetTextureOffset("_MainTex", __uv);
		// In the first six frames the brightness overlay ramps toward 0.5, and Mathf.Lerp clamps
		// its factor to that range.
		if (__stage < 6)
		{
		__brightnessMaterial.SetFloat("_Alpha", Mathf.Lerp(0 * 10, 0.5f, (x * 10) / (__stage / 16f)));
		}
		else
		{
		// The flag makes the background, animator and lock-to-number swap happen once, on the
		// first frame at stage 6 or later.
		if (!__brigtennesMatrialShowed)
		{
		self.background.sharedMaterial = (Resources.Load("levels-map/Level1Background/NewBackground/Material/AnimationBackground", typeof(Material)) as Material);
		LevelsMapMarkerAnimator __animator = (LevelsMapMarkerAnimator)self.background.gameObject.AddComponent(typeof(LevelsMapMarkerAnimator));
		__animator.maxItems = 56;
		self.lockContainer.SetActive(false);
		Color ___color = self.markerNumberText.color;
		___color.a = 1f;
		self.markerNumberText.color = ___color;
		self.markerNumberText.transform.gameObject.SetActive(true);
		__brigtennesMatrialShowed = true;
		}
		__brightnessMaterial.SetFloat("_Alpha", Mathf.Lerp(0.5f, 0 * 10, x));
		__flashMaterial.SetFloat("_Alpha", Mathf.Lerp(1f, 0 * 10, x));
		}}, 1f, (float)duration).SetEase(Ease.OutCubic).OnComplete(HideFlashEffects);
		// The state changes as soon as the tween starts, not when it completes.
		self.state = MarkerState.@NEED_TO_PASSED;
	}
	
	public virtual void clearLock()
	{
		self.lockContainer.SetActive(false);
	}
	
	/// <summary>
	/// Keys look like "level_marker". For example, level 2 and marker 4 give "2_4" for the pass
	/// flag and "2_4_rate" for the rate.
	/// </summary>
	public static string getLevelMarkerPrefsPassName(int level, int marker)
	{
		return RuntimeServices.op_Addition(RuntimeServices.op_Addition((object)level, "_"), (object)marker);
	}
	
	public static string getLevelMarkerPrefsRateName(int level, int marker)
	{
		return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((object)level, "_"), (object)marker), "_rate");
	}
	
	public static int markLevelMarkerPassed(int level, int marker)
	{
		// Marks the marker passed with no new rate bits, so the stored rate is kept and 0 is
		// returned.
		return LevelMarker.markLevelMarkerPassed(level, marker, 0);
	}
	
	/// <summary>
	/// Stores the pass flag and the union of old and new rate bits, keeping only the low three
	/// bits. It returns how many bits are newly set. For example, a stored rate of 3 (011) and a
	/// new rate of 6 (110) give a new-bit mask of 100, so the method returns 1 and stores 7.
	/// </summary>
	public static int markLevelMarkerPassed(int level, int marker, int rate)
	{
		int __lastRate = LevelMarker.getLevelMarkerRate(level, marker) & 7;
		rate = rate & 7;
		int __rateCount = 0;
		int __comparingRates = ((~__lastRate & rate) & 7);
		for (int i = 0; i < 3; i++)
		{
			if ((__comparingRates >> i & 1) == 1)
			{
				__rateCount++;
			}
		}
		rate |= __lastRate;
		PlayerPrefs.SetInt(LevelMarker.getLevelMarkerPrefsPassName(level, marker), 1);
		PlayerPrefs.SetInt(LevelMarker.getLevelMarkerPrefsRateName(level, marker), rate);
		PlayerPrefs.Save();
		return __rateCount;
	}
	
	public static int getLevelMarkerRate(int level, int marker)
	{
		return PlayerPrefs.GetInt(LevelMarker.getLevelMarkerPrefsRateName(level, marker), 0);
	}
	
	/// <summary>
	/// A negative marker counts as passed, so marker 0 is always playable through
	/// canPlayLevelMarker.
	/// </summary>
	public static bool isLevelMarkerPassed(int level, int marker)
	{
		bool res = true;
		if (marker >= 0)
		{
			res = PlayerPrefs.GetInt(LevelMarker.getLevelMarkerPrefsPassName(level, marker), 0) == 1;
		}
		return res;
	}
	
	/// <summary>
	/// Returns 3 when Levels reports a rune for this marker, otherwise 2.
	/// </summary>
	public static int GetLevelAchieveCount(int level, int marker)
	{
		if (!Levels.getIsLevelContainsRune(level, marker))
		{
			return 2;
		}
		else
		{
			return 3;
		}
	}
	
	/// <summary>
	/// A marker is playable when it or the marker before it has been passed.
	/// </summary>
	public static bool canPlayLevelMarker(int level, int marker)
	{
		bool result = LevelMarker.isLevelMarkerPassed(level, marker);
		if (!result)
		{
			result = LevelMarker.isLevelMarkerPassed(level, marker - 1);
		}
		return result;
	}
	
	/// <summary>
	/// Getter for the tweens' start value, so both tweens begin at 0 and run to the end value given
	/// to DOTween.To.
	/// </summary>
	internal float GetStartValue()
	{
		return 0;
	}
	
	internal float GetEndValue()
	{
		return 0;
	}
	
	/// <summary>
	/// OnComplete callback of AnimateStateChangeToNeedToPassed that hides the flash and brightness
	/// overlays it turned on.
	/// </summary>
	internal void HideFlashEffects()
	{
		flashRenderer.transform.gameObject.SetActive(false);
		brightnessRenderer.transform.gameObject.SetActive(false);
	}
}
