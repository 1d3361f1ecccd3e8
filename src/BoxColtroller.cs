/*
 * Runs one level of a block-rolling puzzle: a tall block, or two small blocks after a split, rolls
 * over a grid of cell codes in fieldArr in response to swipes or to a replayed stored solution.
 * Awake picks a tutorial or game interface helper and derives the move limit and move goal from
 * the solution length. Start builds the scene and then either starts fresh or restores the static
 * currentSceneState saved before a trip to the shop or instructions. Each move goes through
 * callBoxActoinForMove, which snapshots prevSceneState for a single undo, updates boxPoistion and
 * classifies the landing with checkFaleState and checkBoxFieldPlacement. Update swings the block
 * over its edge frame by frame and, when the roll ends, runs checkPostMotion for wins, button
 * presses and merges, or starts a fall. Timing relies on HOTween and DOTween tweens plus
 * CallDellayed coroutines, and gameStatus gates input throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using DG.Tweening;

[Serializable]
public partial class BoxColtroller : MonoBehaviour
{
	/// <summary>
	/// Coin reward written into the saved scene state by saveSceneState, so a restored completed
	/// dialog can show it. restart sets it back to 0.
	/// </summary>
	public int awardedCountToSave = 0;
	/// <summary>
	/// Values for gameStatus. Update accepts swipes and hint moves only in IN_GAME. ANIMATION locks
	/// input while scripted tweens run, and the other three mark end or pause states that reopen
	/// dialogs after a restore.
	/// </summary>
	[NonSerialized]
	public static int IN_GAME = 1;
	[NonSerialized]
	public static int GAME_WIN = 2;
	[NonSerialized]
	public static int GAME_FALE = 3;
	[NonSerialized]
	public static int GAME_PAUSED = 4;
	[NonSerialized]
	public static int ANIMATION = 5;
	/// <summary>
	/// Cell codes stored in fieldArr and returned by getFieldVal. Closed bridges (4, 5) and open
	/// bridges (6, 7) differ by exactly 2, which checkButtons relies on when it toggles them. The
	/// two crystal codes revert to 1 and 8 once their rune is collected.
	/// </summary>
	[NonSerialized]
	public static int SIMPLE_BLOCK = 1;
	[NonSerialized]
	public static int RESULT_HOLE = 2;
	[NonSerialized]
	public static int PART_BUTTON = 3;
	[NonSerialized]
	public static int CLOSED_LEFT_BRIDGE = 4;
	[NonSerialized]
	public static int CLOSED_RIGHT_BRIDGE = 5;
	[NonSerialized]
	public static int OPENED_LEFT_BRIDGE = 6;
	[NonSerialized]
	public static int OPENED_RIGHT_BRIDGE = 7;
	[NonSerialized]
	public static int WOOD_ELEMENT = 8;
	[NonSerialized]
	public static int FULL_BUTTON = 9;
	[NonSerialized]
	public static int BUTTON_DEVIDER = 10;
	[NonSerialized]
	public static int SIMPLE_BLOCK_WITH_CRYSTAL = 11;
	[NonSerialized]
	public static int WOOD_ELEMENT_WITH_CRYSTAL = 12;
	/// <summary>
	/// Static so it survives a scene load. saveSceneState fills it before leaving for the shop or
	/// instructions, and Start hands it to restoreFromSavedScene when it is not null.
	/// </summary>
	[NonSerialized]
	public static SceneState currentSceneState = null;
	/// <summary>
	/// Single-level undo snapshot. callBoxActoinForMove refills it before every move,
	/// startAnimationCompleted seeds the resting pose, and DoUndoTurn reads it back.
	/// </summary>
	private SceneState prevSceneState = new SceneState();

	public Skin currentSkin;
	public GameObject environment;
	public UnityEngine.UI.Button UndoBtn;
	public bool buttonDownPressed = false;
	public GameObject box;
	public Transform boxTransform;

	/// <summary>
	/// The position gizmo is created in createParentObjects and parents the big block, the follow
	/// light and the active small block. Moving it moves all of them, and Update writes its
	/// position during a roll.
	/// </summary>
	public GameObject boxPositionGizmo;
	/// <summary>
	/// An empty object that only holds the target orientation. Each roll rotates it by 90 degrees
	/// first, then Update lerps the visible block's rotation toward it.
	/// </summary>
	public GameObject boxRotationGizmo;
	/// <summary>
	/// Grid coordinates of the moving block: x is the column and y maps to world z. A .5 on one
	/// axis means a tall block lying across two cells along that axis. For example, (3.5, 3) covers
	/// cells (3, 3) and (4, 3).
	/// </summary>
	public Vector2 boxPoistion = new Vector2();
	/// <summary>
	/// Start cell of the level. restart copies it back into boxPoistion.
	/// </summary>
	public Vector2 levelboxPosition = new Vector2();
	public Vector2 boxRotation = new Vector2();
	/// <summary>
	/// Nonzero while Update interpolates a roll. startBoxAnimation sets it to 1, and it returns to
	/// 0 when the roll time has run out or when afterFaleAnimation runs.
	/// </summary>
	public float isAnimation = 0;
	/// <summary>
	/// Roll duration in seconds. It is 0.3 for normal moves and 0.7 for a tipping fall. The hint
	/// replay also uses it as the interval between replayed moves.
	/// </summary>
	public float animationSpeed = 0;

	/// <summary>
	/// Rotation at the start of a roll and its target; Update blends between them with the eased
	/// factor k.
	/// </summary>
	public Quaternion boxRotationFrom = new Quaternion();
	public Quaternion boxRotationTo = new Quaternion();

	/// <summary>
	/// World position of the position gizmo at the start of a roll and at its target height; Update
	/// slerps between them before the swing projection.
	/// </summary>
	public Vector3 boxTranslationFrom = new Vector3();
	public Vector3 boxTranslationTo = new Vector3();

	public float startTime = 0;
	/// <summary>
	/// World size of one grid cell. Start sets it to 1, and grid coordinates are multiplied by it
	/// to get world x and z.
	/// </summary>
	public float cellSize = 0;
	public Camera mCamera = null;
	/// <summary>
	/// Jagged grid of cell codes, indexed fieldArr[x][y]. getFieldVal reads it with bounds checks,
	/// while checkButtons and collectRune write new codes into it directly.
	/// </summary>
	public UnityScript.Lang.Array fieldArr = null;
	/// <summary>
	/// Every spawned interactive tile (buttons, bridges, wood, runes). destroyLevel destroys each
	/// entry.
	/// </summary>
	public UnityScript.Lang.Array fieldGameElements = null;

	/// <summary>
	/// Values for faleType. SIMPLE_FALE has no initializer, so it holds the default 0. That keeps
	/// it distinct from COMPLEX_FALE (1) and from the unset value -1 that restart writes.
	/// </summary>
	[NonSerialized]
	public static int COMPLEX_FALE = 1;
	[NonSerialized]
	public static int EMPTY_AREA = 0;
	[NonSerialized]
	public static int SIMPLE_FALE;

	/// <summary>
	/// AudioSources taken from the GameAudioSource object in Start. playsSound treats its int ids
	/// as indexes into this list.
	/// </summary>
	public UnityScript.Lang.Array sounds = null;
	/// <summary>
	/// Keyed by a button object's name. A value is either four ints (the two split cells as y1, x1,
	/// y2, x2) or a list of [y, x, state] entries naming bridges to toggle.
	/// </summary>
	public System.Collections.Hashtable switchersData;
	public GameObject smallBox1;
	public GameObject smallBox2;
	/// <summary>
	/// The small block that rolls while in split mode. setActiveBox parents it under the position
	/// gizmo.
	/// </summary>
	public GameObject activeBox;
	public bool smallBoxesMode = false;
	public bool connectingBoxes = false;
	/// <summary>
	/// Cell (x, y) of the small block that is not moving. checkBoxFieldPlacement measures the merge
	/// distance from the active block to this cell.
	/// </summary>
	public Vector2 smallBox2FieldLocation = new Vector2();

	/// <summary>
	/// -1 until a move sets a fall. Update reads it to choose between an immediate drop and a
	/// tipping fall, and to decide whether post-motion checks still run after the move limit is
	/// hit.
	/// </summary>
	private int faleType = -1;
	public GameObject lightFollow;
	public GameObject globalLight;

	public GameObject levelEndView;
	public CanvasGroup levelEndViewCanvasGroup;

	public GameObject failedContainer;
	public GameObject completeContainer;
	public GameObject pauseContainer;

	public UnityEngine.UI.Text dialogHintCountText;
	public UnityEngine.UI.Text dialogSkipCountText;
	public UnityEngine.UI.Text dialogUndoCountText;
	public UnityEngine.UI.Text dialogPowUpCountText;
	
	public GameObject dialogUndoButton;
	public GameObject dialogPowerUpButton;
	public GameObject dialogFailImage;
	public GameObject dialogOutOfMovesImage;
	public RectTransform dialogButtonContainerTransform;
	public GameObject dialogSkipLevelButton;

	public GameObject backButton;
	public GameObject swapBoxesButton;

	/// <summary>
	/// Set when this level is finished (or skipped) for the first time. openNextLevel passes it to
	/// the map so it can play its new-level animation.
	/// </summary>
	protected bool isCompleteNewLevel = false;

	/// <summary>
	/// Stage and marker indexes of the level to build. They are static so they are already set when
	/// this scene's Awake reads them.
	/// </summary>
	[NonSerialized]
	public static int levelToLoad;
	[NonSerialized]
	public static int markerToLoad;

	public GameObject levelEndViewSteps;

	public GameObject moneyContainer;
	public GameObject cheatButtonContainer;
	public GameObject StepCounter;
	public CanvasGroup InterfaceCanvasGroup;

	public UnityEngine.UI.Text stepCounterText;
	public UnityEngine.UI.Text stepCounterEdgeText;
	public RectTransform stepIndicatorTransform;
	public RectTransform stepAchieveIndicator;
	public UnityEngine.UI.Image powerColbImage;

	public UnityEngine.UI.Text hintCountText;
	public UnityEngine.UI.Text undoCountText;
	public UnityEngine.UI.Text addStepCountText;
	public UnityEngine.UI.Text coinCountText;

	public Sprite UndoNormalSprite;
	public Sprite UndoLockSprite;

	public GameObject Hole1;
	public GameObject Hole2;

	/// <summary>
	/// Moves made in this attempt, including bonus steps. It is compared against the move limit
	/// and, net of powerUpAddedCount, against the move goal.
	/// </summary>
	public int stepsCount = 0;
	/// <summary>
	/// Bonus steps earned in this attempt: 5 per addMorePower call and up to 2 per collected rune.
	/// They are subtracted from stepsCount when judging the move goal.
	/// </summary>
	public int powerUpAddedCount = 0;

	private bool isMapDragging = false;
	private Vector3 dragPosition = Vector3.zero;
	private float mapMaxXPosition = 0;
	private float mapMaxYPosition = 0;

	/// <summary>
	/// Stored solution for the level, read from the interface helper. Its Count sets the step goal
	/// and limit in Awake, and DoShowHowTo replays a copy of it.
	/// </summary>
	private UnityScript.Lang.Array completeMap;
	/// <summary>
	/// Reversed copy of completeMap that Update pops one move from per replay step.
	/// </summary>
	private UnityScript.Lang.Array howToStepContainer;
	public bool isPlayHowTo = false;
	private bool isHowToStartMove = false;
	private float howToAnimation = 0;
	private Vector3 interfaceScale = Vector3.zero;
	/// <summary>
	/// Move goal for the second crystal. A negative value hides Hole2 in Awake.
	/// </summary>
	public int stepNeedToAchivment = 0;
	/// <summary>
	/// Move limit passed to the helper's step counter. originalStepCountEdge keeps the value from
	/// Awake or setStepCountEdge so restart can return to it.
	/// </summary>
	private int stepCountEdge = 0;
	private int originalStepCountEdge = 0;
	/// <summary>
	/// Pixel height of the step bar, read once in Awake. It is used both for drawing the counter
	/// and for placing the goal marker.
	/// </summary>
	private int colbMaxHeight = 0;
	/// <summary>
	/// Result of the helper's last setStepsCount call. While it is true, Update ignores input.
	/// </summary>
	private bool isStepCountEnded = false;

	/// <summary>
	/// Cached power-up stocks, loaded by getPowerUpsCount and decremented locally when a hint,
	/// undo, power-up or skip is used.
	/// </summary>
	private int hintCount = 0;
	private int undoCount = 0;
	private int addPowerCount = 0;
	private int skipCount = 0;
	
	public Animator gameBoxAnimator;
	public Animator smallBax1Animator;
	public Animator smallBax2Animator;

	
	/// <summary>
	/// True while a fail, out-of-moves or completed dialog is open. DoUndoTurn closes the dialog
	/// when it is set, and addSteps passes it on.
	/// </summary>
	private bool isShowDialog = false;
	private bool isSkipLevelShowing = true;

	/// <summary>
	/// World offsets from a roll's target back to the edge the block pivots on.
	/// callBoxActoinForMove sets their size and sign, and startBoxAnimation snaps them to ±0.5 when
	/// the block ends upright.
	/// </summary>
	private float deltaToXMove = 0;
	private float deltaToYMove = 0;
	/// <summary>
	/// Local y of the goal marker at the bottom of the bar. setAchievePosition offsets from it.
	/// </summary>
	private float achieveDelayBottomBorder = 0;
	private bool isGamePauseOpen = false;

	/// <summary>
	/// Tutorial or game variant chosen in Awake from isTutorialScene. Dialogs, counters, purchases
	/// and level flow are delegated to it.
	/// </summary>
	private AbsInterface userInterfaceHelper = null;

	[NonSerialized]
	public static bool isTutorialScene = false;

	private int portalX = 0;
	private int portalY = 0;
	/// <summary>
	/// Moves issued since the scene started. fadeToBlack refunds a life when fewer than 3 were made
	/// and the level was not restarted.
	/// </summary>
	private int stepsFromStart = 0;
	private bool isLevelRestarted = false;

	public GameObject goToShopDialog;
	public UnityEngine.UI.Toggle soundsToggle;
	public UnityEngine.UI.Toggle musicToggle;

	/// <summary>
	/// Buttons pressed by the last landing, as tables holding "name" and "pos". A non-empty list
	/// blocks input until checkButtons or hideBoxAndShowSmallBoxes clears it.
	/// </summary>
	public UnityScript.Lang.Array buttonPressed = new UnityScript.Lang.Array();
	/// <summary>
	/// Name of the wood tile broken by a standing block. startFaleAnimation animates it, and it is
	/// emptied on start, undo and restart.
	/// </summary>
	public string destroyWood;
	public int gameStatus;
	public bool isfaleAnimation = false;
	public GameObject cameraTarget;
	public UnityEngine.UI.Image blinkImage;
	public GameObject PauseOutsideClick;
	public GameObject RuneContainer;
	public UnityEngine.UI.Text RuneCountText;
	private bool soundActive = true;
	private bool musicActive = true;

	public GameObject socialContainer;

	private UnityEngine.UI.Text levelCompliteMoves;
	public int runeCount = 0;

	public int runeCollectedCount = 0;

	public GameObject backgroundMusicWrapper;
	public AudioSource backgroundMusic;

	/// <summary>
	/// Swipe-versus-drag threshold as a fraction of screen height. It is computed in Awake and used
	/// when a touch begins.
	/// </summary>
	private float mullForSwipe = 0;

	public Sprite[] flayersSprites;
	/// <summary>
	/// Cell type a fall started from. checkFaleState sets it to EMPTY_AREA or WOOD_ELEMENT.
	/// </summary>
	public int faleFromBlockType = -1;

	private AudioSource mainMenuMusic;

	public GoogleAnalyticsV3 googleAnalytics;

	public GameObject toCombineObjectTiles;
	public GameObject toCombineObjectCollumns;

	public GameObject backgroundBaseGameObject;

	/// <summary>
	/// World height at which tiles, buttons and open bridges are placed.
	/// </summary>
	public float cellYposition = -0.1f;

	/// <summary>
	/// Next rune prefab number (1 to 8), advanced per rune built.
	/// </summary>
	private int runeNumber = 1;

	/// <summary>
	/// Small block currently playing its highlight animation. connectBoxes clears it when the
	/// blocks merge.
	/// </summary>
	public GameObject blinkedObject;

	/// <summary>
	/// Creates the undo snapshot so it exists before Awake and Start touch it.
	/// </summary>
	public BoxColtroller ()
	{
		prevSceneState = new SceneState ();
	}

	/// <summary>
	/// Delegates to the interface helper, so it works only after Awake has created the helper.
	/// </summary>
	public virtual UnityScript.Lang.Array getCurrentLevelMarkerDescription()
	{
		return this.userInterfaceHelper.getCurrentLevelMarkerDescription();
	}

	public virtual void OnFacebookSocialItemClick()
	{
	}
	
	public virtual void OnTwitterSocialItemClick()
	{
	}

	/// <summary>
	/// Returns control to the player. It is also used as a tween and delayed-call completion
	/// callback after scripted camera or bridge moves.
	/// </summary>
	public virtual void unlockInterface()
	{
		this.gameStatus = BoxColtroller.IN_GAME;
	}

	public virtual void startAnimationCompleted()
	{
		// A half-unit sum of coordinates means the block is lying, so its centre height is 0.5
		// cellSize; upright it is 1.0.
		float value = 1;
		// Sum of both coordinates: exactly one of them is fractional when the block lies, so a
		// fractional sum marks a lying block. For example, (3.5, 3) sums to 6.5.
		var sumXY = boxPoistion.x + boxPoistion.y;

		if (sumXY - Mathf.Floor(sumXY) > 0)
		{
			value = 0;
		}

		// Seeds the undo snapshot with the resting pose. callBoxActoinForMove overwrites it before
		// the next move.
		this.prevSceneState.prevBoxPosition = new Vector3(this.boxPoistion.x, cellSize * (0.5f + value / 2), this.boxPoistion.y);
		this.prevSceneState.prevBoxRotation = this.boxRotationGizmo.transform.rotation;
		
		// Input unlocks only after the bounce finishes.
		this.unlockInterface ();
	}

	/// <summary>
	/// Drops the big block onto boxPoistion. Input is locked, split mode ends, the camera pans to
	/// the cell over 2 s and the block bounces for 1 s from two cells up to height y.
	/// startAnimationCompleted then records the pose and unlocks input. Callers pass cellSize for
	/// an upright block, or the saved height on undo.
	/// </summary>
	public virtual void playStartAnimation (float y)
	{
		this.gameStatus = BoxColtroller.ANIMATION;

		this.box.transform.position = new Vector3(boxPoistion.x, this.box.transform.position.y, this.box.transform.position.z);
		this.box.transform.position = new Vector3(this.box.transform.position.x, this.box.transform.position.y, boxPoistion.y);
		// Flashes the block white and fades it back to grey, marking a fresh start.
		this.actientToBox();
		this.smallBoxesMode = false;
		this.smallBox2.renderer.enabled = false;
		this.smallBox1.renderer.enabled = false;
		this.box.renderer.enabled = true;

		// The camera pan takes twice as long as the bounce, so input unlocks while the camera is
		// still moving.
		HOTween.To (this.cameraTarget.transform, 2, new TweenParms().Prop("position", new Vector3(this.boxPoistion.x, 0, this.boxPoistion.y)).Ease(EaseType.EaseOutCubic));
		
		// The block starts two cells high and bounces down to y.
		this.box.transform.position = new Vector3(this.box.transform.position.x, cellSize * 2, this.box.transform.position.z);

		HOTween.To (this.box.transform, 1, new TweenParms().Prop("position", new Vector3(this.boxPoistion.x, y, this.boxPoistion.y)).Ease(EaseType.EaseOutBounce).OnComplete(new TweenDelegate.TweenCallback(this.startAnimationCompleted)));
		playsSound (new int [] {0});
	}

	/// <summary>
	/// Sets the material to white, then tweens its _Color to mid grey over one second with an
	/// out-cubic ease.
	/// </summary>
	private void actientToBox()
	{
		box.renderer.material.color = new Color(1, 1, 1, 1);
		var globeMat = this.box.renderer.material;
		var fromColor = new Color(1, 1, 1, 1);
		
		DOTween.To (()=>fromColor, (x)=>globeMat.SetColor("_Color", x), new Color(0.5f, 0.5f, 0.5f, 1), 1).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// Tweens the block's _Color from its current colour to toColor over one second. checkButtons
	/// uses it to darken the block before a split.
	/// </summary>
	private void actientToBox(Color toColor)
	{
		var globeMat = this.box.renderer.material;
		var fromColor = this.box.renderer.material.color;
		
		DOTween.To (()=>fromColor, (x)=>globeMat.SetColor("_Color", x), toColor, 1).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// Tweens the follow light's intensity over one second. A split dims it to 0, and the split
	/// completion or an undo raises it back to the skin value.
	/// </summary>
	private void changeLightIntensity(float intensity)
	{
		var lf = this.lightFollow.light;
		var fromValue = lf.intensity;

		DOTween.To (()=>fromValue, (x)=> {lf.intensity = x;}, intensity, 1).SetEase(Ease.OutCubic);
	}

	/// <summary>
	/// Tweens an AudioSource's volume. Despite its name, delay is the tween length in seconds. The
	/// optional callback runs once the tween completes.
	/// </summary>
	private void changeSoundsVolume(AudioSource audioSource, float fromVolume, float toVolume, float delay, Boo.Lang.ICallable callbackOnComplete)
	{
		DOTween.To (()=>fromVolume, (x)=> {audioSource.volume = x;}, toVolume, delay).SetEase(Ease.OutCubic).OnComplete(
			()=>{ 
					if(callbackOnComplete != null)
						callbackOnComplete.Call(new object[0]);
				});
	}

	/// <summary>
	/// Used when no saved state is restored. It places the gizmo one cell up at the start cell,
	/// plays the drop, and clears button presses, pending wood breaks, fall animation and split
	/// mode.
	/// </summary>
	public virtual void startGame ()
	{
		Debug.Log ("Start Game Function");
		boxPositionGizmo.transform.position = new Vector3 (boxPoistion.x, cellSize, boxPoistion.y);
		playStartAnimation (cellSize);

		this.buttonPressed.clear();
		this.destroyWood = string.Empty;
		this.isfaleAnimation = false;
		this.smallBoxesMode = false;
		this.smallBox2.renderer.enabled = false;
		this.smallBox1.renderer.enabled = false;
		this.box.renderer.enabled = true;
	}
	/// <summary>
	/// Plays one AudioSource chosen at random from ids. The int overload of Random.Range excludes
	/// its upper bound, so every id is possible. For example, {5, 6} plays source 5 or 6 with equal
	/// chance.
	/// </summary>
	public virtual void  playsSound (UnityScript.Lang.Array ids)
	{
		int soundId = UnityEngine.Random.Range(0, ids.length);
		AudioSource audioSource = (AudioSource)sounds[System.Convert.ToInt32(ids[soundId])];
		audioSource.Play ();
	}

	/// <summary>
	/// Runs before Start. It picks the interface helper, computes the swipe threshold, loads the
	/// solution and derives the step goal and limit, then reads power-up stocks and draws the empty
	/// counter.
	/// </summary>
	public virtual void  Awake ()
	{
		if(BoxColtroller.isTutorialScene)
		{
			this.userInterfaceHelper = new TutorialInterface();
		}
		else
		{
			this.userInterfaceHelper = new GameInterface();
		}

		// The helper gets this controller before its own awake step runs.
		this.userInterfaceHelper.Init(this);
		this.userInterfaceHelper.OnAwake();

		float screenHeight = Screen.height;
		float screenWidth = Screen.width;

		// Swipe threshold scale: at a 16:9 aspect the ratio term is (1 - 0.75)/0.25*0.5 = 0.5, so
		// the factor is 1.5 times the base constant; at 4:3 it is about 1.0 times.
		mullForSwipe = (ConstantContainer.boxSwipeToMoveKoeff + ConstantContainer.boxSwipeToMoveKoeff * (((screenWidth / screenHeight) / 1.7777778f - 0.75f) / 0.25f * 0.5f));

		// Falls back to skin 0 when the map has not chosen one.
		currentSkin = LevelsMap.currentSkin;
		if (currentSkin == null)
			currentSkin = StagesSkins.getSkin(0);

		Application.targetFrameRate = 60;
		// Must run before the step limits below, which are derived from completeMap.
		findHintToLevel ();

		if (completeMap != null) {
			// levelToLoad*100 + markerToLoad below 5 (the first five markers of stage 0) grants 50
			// extra steps to the limit and 33 to the goal line.
			int levelBoost = levelToLoad*100 + markerToLoad >= 5 ? 0 : 50;
			// Example: with a 20-move solution and a multiplier of 1.5, the goal is 30 + 1 + 33 =
			// 64 steps when boosted.
			stepNeedToAchivment = (int)(Mathf.FloorToInt(completeMap.Count * ConstantContainer.stepsNeedToAcheveMul) + 1 + levelBoost/1.5f);
			// Move limit from the same formula with the edge multiplier. Here the full 50-step
			// boost is added, not two thirds of it.
			stepCountEdge = Mathf.FloorToInt(completeMap.Count * ConstantContainer.stepsEdgeMul) + 1 + levelBoost;
		} else {
			// Fixed goal and limit when no stored solution exists.
			stepNeedToAchivment = 50;
			stepCountEdge = 150;
		}

		// restart copies this value back into stepCountEdge.
		originalStepCountEdge = stepCountEdge;

		// A negative goal hides the move-goal hole in the end view.
		if(stepNeedToAchivment < 0)
			Hole2.active = false;

		// Loads stocks and writes their texts before the counters are drawn.
		getPowerUpsCount();

		// Bar height is read here, because setStepsCount and setAchievePosition below both scale
		// by it.
		colbMaxHeight = (int)this.stepIndicatorTransform.sizeDelta.y;
		this.achieveDelayBottomBorder = this.stepAchieveIndicator.localPosition.y;

		this.setStepsCount(0);
		this.setAchievePosition();

		// UI scale against a 768-pixel reference height. For example, a 1536-pixel screen gives a
		// scale of 2.
		this.interfaceScale = Vector3.one * (Screen.height/768f);
		
		socialContainer.transform.localScale = interfaceScale;
		this.swapBoxesButton.transform.localScale = interfaceScale * 0.8f;
	}
	
	public virtual void findHintToLevel ()
	{
		completeMap = this.userInterfaceHelper.getCompleteSequence(levelToLoad, markerToLoad);
	}

	/// <summary>
	/// Reads hint, undo, power-up and skip stocks from the helper and shows the first three. The
	/// skip count has no text here.
	/// </summary>
	private void getPowerUpsCount()
	{
		this.hintCount = this.userInterfaceHelper.GetHintCount();
		this.undoCount = this.userInterfaceHelper.GetUndoCount();
		this.addPowerCount = this.userInterfaceHelper.GetPowerUpCount();
		this.skipCount = this.userInterfaceHelper.GetSkipLevelCount();

		this.hintCountText.text = string.Empty + hintCount;
		this.undoCountText.text = string.Empty + undoCount;
		this.addStepCountText.text = string.Empty + addPowerCount;
	}

	public virtual void setAchievePosition()
	{
		// Converted to float so the pixels-per-step ratio keeps its fraction. For example, 300 /
		// 150 gives 2.0 exactly, and 300 / 140 gives about 2.14.
		float barHeight = this.colbMaxHeight;
		float stepLimit = this.stepCountEdge;

		float pixelsPerStep = (barHeight / stepLimit);

		// The goal marker sits at bottom + (limit - goal) * (bar height / limit). Example: a 300
		// px bar, limit 150 and goal 50 place it 200 px above the bottom.
		HOTween.To (stepAchieveIndicator, 0.5f, new TweenParms().Prop("localPosition", new Vector3(this.stepAchieveIndicator.localPosition.x, achieveDelayBottomBorder + (this.stepCountEdge - this.stepNeedToAchivment) * pixelsPerStep, this.stepAchieveIndicator.localPosition.z)).Ease(EaseType.EaseOutCubic));
	}
	
	/// <summary>
	/// Only stores the goal. setAchievePosition has to run afterwards to move the marker.
	/// </summary>
	public virtual void setStepNeedToAchievment (int stepNeedToAchivment)
	{
		this.stepNeedToAchivment = stepNeedToAchivment;
	}
	
	/// <summary>
	/// Also replaces the value restart returns to, so a later restart keeps this limit.
	/// </summary>
	public virtual void setStepCountEdge (int stepCountEdge)
	{
		this.stepCountEdge = stepCountEdge;
		this.originalStepCountEdge = stepCountEdge;
	}
	
	public virtual int GetStepCount ()
	{
		return this.stepsCount;
	}
	
	public virtual int GetPowerUpAddedCount ()
	{
		return this.powerUpAddedCount;
	}

	/// <summary>
	/// Loads each texture named by the skin from Resources and installs the array as the scene's
	/// lightmaps. A name that fails to load becomes a null far lightmap, because the as cast yields
	/// null.
	/// </summary>
	public virtual void  loadLightmaps ()
	{
		var lightMapsSource = this.currentSkin.getLightMaps();
		if (lightMapsSource != null) {
			var lmaps = new LightmapData[lightMapsSource.Length];
			for (int i = 0; i < lightMapsSource.Length; i++) {
				var data = new LightmapData();
				var texture = Resources.Load(lightMapsSource[i], typeof(Texture2D)) as Texture2D;
				data.lightmapFar = texture;
				lmaps[i] = data;
			}

			LightmapSettings.lightmaps = lmaps;
		
		}
	}

	/// <summary>
	/// Saves the sound toggle through Utils.
	/// </summary>
	public virtual void onSoundsActiveChanges()
	{
		soundActive = soundsToggle.isOn;
		Utils.setSoundActive(soundActive);
	}

	/// <summary>
	/// Saves the music toggle through Utils.
	/// </summary>
	public virtual void onMusicActiveChanges()
	{
		musicActive = musicToggle.isOn;
		Utils.setMusicActive(musicActive);
	}

	private void processMusic()
	{
		// If a "Music" object is present, its track fades out before the game track starts.
		// Otherwise the game track starts at once when it is not already playing.
		var menuMusicObject = GameObject.Find("Music");
		if (menuMusicObject != null)
		{
			mainMenuMusic = (AudioSource)menuMusicObject.GetComponent(typeof(AudioSource));
			// Menu music fades out over one second, then game music starts; its volume is reset to
			// 0.25 for the next menu visit.
			this.changeSoundsVolume(mainMenuMusic, mainMenuMusic.volume, 0, 1, new CallableAction(delegate() {
				mainMenuMusic.Stop();
				mainMenuMusic.volume = 0.25f;
				if (!backgroundMusic.isPlaying)
					backgroundMusic.Play();
			}));
		}
		else if (backgroundMusic != null && !backgroundMusic.isPlaying)
		{
			backgroundMusic.Play();
		}
	}
	
	/// <summary>
	/// Scene setup order: clear old tweens, apply skin visuals and lightmaps, find and skin the
	/// blocks, collect sounds, build the base and field, fade in, start music, scale the map
	/// bounds, create the gizmos and lights. After that it restores the saved state or starts the
	/// game, and finally applies UI scale, analytics and audio preferences.
	/// </summary>
	public virtual void  Start ()
	{
		// DOTween tweens left from the previous scene are cleared before this level's fades start.
		DOTween.Clear ();
		loadLightmaps ();
		// A skin with its own skybox hides the default environment.
		if (currentSkin.getSkyBox() != null)
			environment.active = false;
		// The end-of-level view starts collapsed to zero scale.
		levelEndView.transform.localScale = new Vector3 (0, 0, 1);
		userInterfaceHelper.processLevelNumber ();
		userInterfaceHelper.processLevelFaildButtons ();
		animationSpeed = 0.3f;
		cellSize = 1f;
		mCamera = Camera.main;

		// The blocks are found by their scene object names and given the skin's material.
		box = GameObject.Find ("game_stolb");
		box.renderer.material = (Resources.Load (currentSkin.getGameStolbTexture ()) as Material);
		smallBox1 = GameObject.Find ("cube_1");
		smallBox2 = GameObject.Find ("cube_2");

		smallBox1.transform.position = new Vector3 (smallBox1.transform.position.x, 0, smallBox1.transform.position.z);
		smallBox2.transform.position = new Vector3 (smallBox2.transform.position.x, 0, smallBox2.transform.position.z);

		smallBox1.renderer.material = (Resources.Load (currentSkin.getGameStolbTexture ()) as Material);
		smallBox2.renderer.material = (Resources.Load (currentSkin.getGameStolbTexture ()) as Material);

		// Each block gets the skin's pulse controller when the skin provides one.
		gameBoxAnimator = (Animator)box.GetComponent (typeof(Animator));
		smallBax1Animator = (Animator)smallBox1.GetComponent (typeof(Animator));
		smallBax2Animator = (Animator)smallBox2.GetComponent (typeof(Animator));
		if (currentSkin.getPulseAnimatorPath () != null) {
			gameBoxAnimator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load (currentSkin.getPulseAnimatorPath (), typeof(RuntimeAnimatorController));
			smallBax1Animator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load (currentSkin.getPulseAnimatorPath (), typeof(RuntimeAnimatorController));
			smallBax2Animator.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load (currentSkin.getPulseAnimatorPath (), typeof(RuntimeAnimatorController));
		}
		gameBoxAnimator.Play ("Start");

		var gameAudioSrc = GameObject.Find ("GameAudioSource");
		// The order of these components defines the sound ids used throughout.
		sounds = gameAudioSrc.GetComponents(typeof(AudioSource));
		Debug.Log ("Length " + sounds.length);

		// buildBase runs before the field is created; both attach objects under rootGameObject.
		buildBase ();
		createField (levelToLoad, markerToLoad);
		
		fadeFromBlack ();

		processMusic ();

		// Map bounds are converted from cells to world units for drag clamping.
		mapMaxXPosition *= cellSize;
		mapMaxYPosition *= cellSize;

		Debug.Log ("Max X " + mapMaxXPosition + " Max Y " + mapMaxYPosition);
		boxRotation = new Vector2 (0, 0);

		// The gizmos must exist before startGame or the restore, since both position
		// boxPositionGizmo and tween cameraTarget.
		createParentObjects ();
		setLight ();

		HOTween.defEaseType = EaseType.EaseInOutCubic;

		// The clips are loaded only to be logged.
		UnityScript.Lang.Array clips = Resources.LoadAll("Animations", typeof(UnityEngine.AnimationClip));
		Debug.Log ("clips" + clips.length + " " + clips);


		this.backButton.transform.localScale = this.interfaceScale;
		this.moneyContainer.transform.localScale = this.interfaceScale;
		this.cheatButtonContainer.transform.localScale = this.interfaceScale;
		this.StepCounter.transform.localScale = this.interfaceScale;
		this.RuneContainer.transform.localScale = this.interfaceScale;
		coinCountText.text = string.Empty + CurrencyManager.getInstance ().getCurrentCurrency ();

		// A saved state exists only when returning from the shop or instructions scene; it is
		// consumed and nulled in restoreFromSavedScene.
		if (currentSceneState != null)
			restoreFromSavedScene ();
		else
			startGame ();

		setRuneCount (runeCollectedCount);

		// With runes shown, the hole row shifts 70 units left to make room for the third hole.
		var holeTrans = completeContainer.transform.Find ("HoleContainer");

		if(userInterfaceHelper.isShowRune())
		{
			var holeContPos = holeTrans.transform.localPosition;
			holeContPos.x = holeContPos.x - 70;
			holeTrans.transform.localPosition = holeContPos;
			holeTrans.transform.Find("Hole3").gameObject.SetActive(true);
		}

		// A random sound is chosen from the given ids, which index the AudioSources on
		// GameAudioSource.
		Utils.previousScene = "mainScene";

		levelCompliteMoves = (UnityEngine.UI.Text)holeTrans.transform.Find("Hole2").Find("Turns").Find("Text").gameObject.GetComponent(typeof(UnityEngine.UI.Text));

		// Analytics run only when a GAv3 object exists in the scene. Both a screen view and a
		// second analytics event are sent.
		var ga = GameObject.Find("GAv3");
		if (ga != null)
		{
			this.googleAnalytics = (GoogleAnalyticsV3)ga.GetComponent(typeof(GoogleAnalyticsV3));
			this.googleAnalytics.LogScreen("Game level");
			Kochava.FireEvent("Log Screen", "{\"screen\":\"Game level\" }");
		}

		if(!isTutorialScene)
		{
			if(this.googleAnalytics != null)
			{
				this.googleAnalytics.LogEvent(new EventHitBuilder()
				                              .SetEventCategory(Utils.getStageName(levelToLoad))
				                              .SetEventAction("Started Level")
				                              .SetEventLabel("Level " + (markerToLoad + 1)));
				Kochava.FireEvent(Utils.getStageName(levelToLoad), "{\"action\":\"Started Level\", \"level\" : " + (markerToLoad + 1) + "}");
			}
		}

		// Saved audio preferences set the toggles and mute or unmute every effect source and the
		// music.
		musicActive = Utils.isMusicActive();
		soundActive = Utils.isSoundActive();

		musicToggle.isOn = musicActive;
		soundsToggle.isOn = soundActive;

		AudioSource actionSound = null;
		for (int i = 0; i < sounds.length; i++) 
		{
			actionSound = (AudioSource)sounds[i];
			actionSound.mute = !soundActive;
		}
		backgroundMusic.mute = !musicActive;
	}

	public virtual void restoreFromSavedScene()
	{
		// Status is restored first, because the small-block branch and the dialog reopening below
		// both test it.
		gameStatus = System.Convert.ToInt32(currentSceneState.gameStatus);

		if(currentSceneState.prevStepModeSmall)
		{
			showSwapBoxesButton();
			smallBoxesMode = true;	
			box.renderer.enabled = false;
			smallBox2.renderer.enabled = true;
			smallBox1.renderer.enabled = true;
			// prevActiveBox1 records whether the first small block was the one moving.
			setActiveBox(currentSceneState.prevActiveBox1 ? smallBox1 : smallBox2);
			boxPoistion = new Vector2(currentSceneState.prevActiveBoxPosition.x, currentSceneState.prevActiveBoxPosition.z);
			box.transform.rotation = currentSceneState.prevActiveBoxRotation;
			boxRotationGizmo.transform.rotation = currentSceneState.prevActiveBoxRotation;
			boxPositionGizmo.transform.position = currentSceneState.prevActiveBoxPosition;
			smallBox1.transform.position = currentSceneState.prevSmallBox1Position;
			smallBox2.transform.position = currentSceneState.prevSmallBox2Position;
			smallBox1.transform.rotation = currentSceneState.prevSmallBox1Rotation;
			smallBox2.transform.rotation = currentSceneState.prevSmallBox2Rotation;
			smallBox2FieldLocation = currentSceneState.prevSmallBox2FieldLocation;

			// A failed level restores without the pulse animation.
			if(this.gameStatus != GAME_FALE)
			{
				(activeBox.GetComponent(typeof(Animator)) as Animator).Play("Start");
			}
		}
		else
		{
			boxPoistion = new Vector2(currentSceneState.prevBoxPosition.x, currentSceneState.prevBoxPosition.z);
			boxRotationGizmo.transform.rotation = currentSceneState.prevBoxRotation;
			box.transform.rotation = currentSceneState.prevBoxRotation;
			boxPositionGizmo.transform.position = currentSceneState.prevBoxPosition;
			// Only the height comes from the saved position; x and z follow the gizmo the block is
			// parented to.
			box.transform.position = new Vector3(box.transform.position.x, currentSceneState.prevBoxPosition.y, box.transform.position.z);
		}

		// The undo count text is fully opaque when undo was available and transparent otherwise.
		var undoTxtColor = System.Convert.ToBoolean(currentSceneState.undoTextVisible)? 1f : 0f;
		undoCountText.color = new Color(undoCountText.color.r, undoCountText.color.g, undoCountText.color.b, undoTxtColor);

		// The saved field is written back through UndoField before the counters are restored.
		UndoField(currentSceneState.prevFieldArr);
		powerUpAddedCount = System.Convert.ToInt32(currentSceneState.powerUpAddedCount);
		stepsCount = currentSceneState.prevStepsCount;
		stepCountEdge = currentSceneState.prevStepCountEdge;
		// Redraws the counter with the restored limit and bonus steps.
		setStepsCount(stepsCount);

		// Restores the undo button's enabled state and picks the matching sprite.
		this.UndoBtn.interactable = currentSceneState.stepBackEnabled;
		this.UndoBtn.GetComponent<UnityEngine.UI.Image>().sprite = this.UndoBtn.interactable ? this.UndoNormalSprite : this.UndoLockSprite;
		prevSceneState = currentSceneState.prevSceneState;
		// The saved reference points at an object from the unloaded scene, so the undo target is
		// looked up again by name.
		prevSceneState.prevActiveBox = GameObject.Find (prevSceneState.prevActiveBoxName);

		soundsToggle.isOn = System.Convert.ToBoolean(currentSceneState.soundsToggleState);
		musicToggle.isOn = System.Convert.ToBoolean(currentSceneState.musicToggleState);
		soundActive = System.Convert.ToBoolean(currentSceneState.soundsToggleState);
		musicActive = System.Convert.ToBoolean(currentSceneState.musicToggleState);
		runeCollectedCount = System.Convert.ToInt32(currentSceneState.runeCollectedCount);

		stepsFromStart = System.Convert.ToInt32(currentSceneState.stepsFromStart);
		isLevelRestarted = System.Convert.ToBoolean(currentSceneState.isLevelRestarted);

		// Mute states are reapplied after the toggles were restored above.
		AudioSource actionSound = null;
		for (int i = 0; i < sounds.length; i++) 
		{
			actionSound = (AudioSource)sounds[i];
			actionSound.mute = !soundActive;
		}
		backgroundMusic.mute = !musicActive;
		// After restoring, the dialog that was open before leaving the scene is shown again.
		if(gameStatus == GAME_FALE)
		{
			failedOutOfMoves = currentSceneState.failedOutOfMoves;
			if(failedOutOfMoves)
				showOutOfMovesDialog();
			else
				showFailDialog();
		}
		else if(gameStatus == GAME_WIN)
		{
			hideInterface(false, false);
			restoreCompleteView(currentSceneState);
		}
		else if(gameStatus == GAME_PAUSED)
		{
			this.userInterfaceHelper.OnPauseClick();
		}

		// A hint replay interrupted by a scene change is not resumed; the level restarts.
		if(currentSceneState.isPlayHowTo)
			restart(false);

		// Cleared so a later scene start runs startGame instead of restoring again.
		currentSceneState = null;
	}

	/// <summary>
	/// Rebuilds the completed dialog without its timed reveals. Crystals light from the level's
	/// stored rate bits: 1 for Hole1, 2 for Hole2, and 4 for Hole3 when runes are shown. Example:
	/// rate 5 with runes lights crystals 1 and 3 and shows "2/3 Goals achieved".
	/// </summary>
	public virtual void restoreCompleteView(SceneState sceneState)
	{
		float H = Screen.height;
		float W = Screen.width;

		// The dialog scale grows with aspect ratio and is 1.27 at 4:3.
		float interfMullForIPhone = (W / H) / 1.3333334f / 1.3333334f * 1.2717178f;
		// Worked through, the multiplier above is 1.7778 / 1.3333 / 1.3333 * 1.2717 ≈ 1.27 at 16:9
		// and about 0.95 at 4:3.
		Vector3 interfaceScale = Vector3.one * (Screen.height/768f);
		
		var dialogsScale = interfaceScale * interfMullForIPhone;

		completeContainer.SetActive(true);
		completeContainer.transform.Find("vortex").gameObject.SetActive(false);
		var holeContainer = completeContainer.transform.Find("HoleContainer");

		if(userInterfaceHelper.isShowRune())
			holeContainer.transform.Find("Hole3").gameObject.SetActive(true);

		var Hole1 = holeContainer.transform.Find("Hole1");
		var Hole2 = holeContainer.transform.Find("Hole2");
		var Hole3 = holeContainer.transform.Find("Hole3");

		var levelMarkerRate = LevelMarker.getLevelMarkerRate(levelToLoad, markerToLoad);
		int doneCount = 0;

		if ((levelMarkerRate &  1) != 0) {
			Hole1.Find("CrystalGroup1").Find("crystal").GetComponent<Animator>().Play("crystal_mod13_3_png");
			doneCount++;
		}
		if ((levelMarkerRate &  2) != 0) {
			Hole2.Find("CrystalGroup2").Find("crystal").GetComponent<Animator>().Play("crystal_mod13_3_png");
			doneCount++;
		}
		if(userInterfaceHelper.isShowRune())
		{
			if ((levelMarkerRate &  4) != 0) {
				Hole3.Find("CrystalGroup3").Find("crystal").GetComponent<Animator>().Play("crystal_mod13_3_png");
				doneCount++;
			}
		}

		levelEndViewCanvasGroup.alpha = 1;
		levelEndView.transform.localScale = dialogsScale;
		levelEndViewCanvasGroup.interactable = true;
		// The restored amount is the reward saved in the scene state, not a recount.
		completeDialogMoneyText.text = sceneState.awardedCount + string.Empty;

		var label = GameObject.Find ("InfoText");
		((Animator)label.GetComponent (typeof(Animator))).enabled = false;
		((UnityEngine.UI.Text)label.GetComponent (typeof(UnityEngine.UI.Text))).color = new Color (1, 1, 1, 1);
		((UnityEngine.UI.Text)label.GetComponent (typeof(UnityEngine.UI.Text))).text = ((levelMarkerRate <= 0) ? "No goals achieved" : (doneCount + "/" + (!userInterfaceHelper.isShowRune() ? 2 : 3) + " Goals achieved"));
		((Animator)GameObject.Find ("Round").GetComponent (typeof(Animator))).Play ("Start");
	}

	/// <summary>
	/// Instantiates the skin's base mesh under rootGameObject with the skin's scale and position.
	/// It does nothing when the skin has no base.
	/// </summary>
	public virtual void buildBase ()
	{
		Skin.BaseSkin baseSkin = currentSkin.getBaseSkin ();
		if (baseSkin != null) {
			backgroundBaseGameObject = (UnityEngine.GameObject)Instantiate (Resources.Load (baseSkin.getMesh ()));
			backgroundBaseGameObject.transform.parent = this.rootGameObject.transform;
			backgroundBaseGameObject.transform.localScale = baseSkin.getScale ();
			backgroundBaseGameObject.transform.localPosition = baseSkin.getPos ();
		}
	}
	
	/// <summary>
	/// Applies the skin's colours and intensities to the follow and global lights. For stage index
	/// 2 it sets the global light's y rotation to a fixed angle, and it installs the skin's skybox
	/// when there is one.
	/// </summary>
	public virtual void  setLight ()
	{
		((Light)lightFollow.GetComponent (typeof(Light))).color = currentSkin.getLightFollowColor ().getColor ();
		((Light)globalLight.GetComponent (typeof(Light))).color = currentSkin.getLightColor ().getColor ();

		((Light)lightFollow.GetComponent (typeof(Light))).intensity = currentSkin.getLightFollowColor ().getIntensity ();
		((Light)globalLight.GetComponent (typeof(Light))).intensity = currentSkin.getLightColor ().getIntensity ();

		if (levelToLoad == 2) {
			var yRotation = 248.27f;
			var eulerAng = this.globalLight.transform.eulerAngles;
			eulerAng.y = yRotation;
			this.globalLight.transform.eulerAngles = eulerAng;
		}

		if (currentSkin.getSkyBox() != null)
			RenderSettings.skybox = (Material)Resources.Load (currentSkin.getSkyBox());
	}
	
	public virtual void createParentObjects ()
	{
		// "pg" carries position; "rg" below only holds the target rotation.
		boxPositionGizmo = new GameObject ("pg");
		cameraTarget = new GameObject ("cameraTarget");
		lightFollow = GameObject.Find ("Point_light_box");
		globalLight = GameObject.Find ("Point light");
		// The follow light rides on the position gizmo so it tracks the block.
		lightFollow.transform.SetParent(this.boxPositionGizmo.transform);
		boxRotationGizmo = new GameObject ("rg");

		// The block is zeroed while the new gizmo still sits at the origin, so after parenting its
		// local offset is zero and it follows the gizmo exactly.
		box.transform.position = new Vector3 (0, 0, 0);
		box.transform.parent = boxPositionGizmo.transform;
		// The camera hangs under cameraTarget, so LateUpdate and the tweens move the view by
		// moving cameraTarget.
		mCamera.transform.parent = cameraTarget.transform;

		if (backgroundMusicWrapper != null)
			backgroundMusicWrapper.transform.parent = cameraTarget.transform;
		else
		{
			// Without an assigned wrapper, the scene's MusicWrapper is used and placed at the
			// camera's local position, so the music moves with the camera.
			backgroundMusicWrapper = GameObject.Find ("MusicWrapper");
			backgroundMusic = (AudioSource) backgroundMusicWrapper.transform.Find("BackgroundMusic").gameObject.GetComponent(typeof(AudioSource));
			backgroundMusicWrapper.transform.parent = cameraTarget.transform;
			backgroundMusicWrapper.transform.localPosition = mCamera.transform.localPosition;		
		}
		
		Debug.Log ("Create Parent Objets");
		// Puts the gizmo, and the block with it, one cell up above the start cell.
		boxPositionGizmo.transform.position = new Vector3 (boxPoistion.x, cellSize, boxPoistion.y);
		
		Debug.Log ("box.x = " + boxPoistion.x + " " + boxPoistion.y);
	}
	
	public virtual void OnOutsideClick ()
	{
		closePauseDialog ();
	}
	
	/// <summary>
	/// Builds one floor tile: a random stone prefab under the tiles parent, with the skin's
	/// material when it has one. A random column from the skin's list goes under the columns
	/// parent, and a null entry in that list leaves the cell without a column.
	/// </summary>
	public virtual void buildRock (int x, int y)
	{
		GameObject gameObject = null;

		UnityScript.Lang.Array stones = currentSkin.getRockSkin().getStoneResources();
		UnityScript.Lang.Array columns = currentSkin.getRockSkin().getColumnsResources();
		// Random.Range with ints excludes the upper bound, so every stone index is valid.
		int rockIndex = UnityEngine.Random.Range(0, stones.length);
		gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(stones[rockIndex] as string, typeof(GameObject)));
		gameObject.transform.parent = this.toCombineObjectTiles.transform;

		if(currentSkin.getRockSkin().getStoneMaterial() != null)
		{
			gameObject.renderer.material = (Resources.Load(currentSkin.getRockSkin().getStoneMaterial(), typeof(Material)) as Material);
		}
		gameObject.isStatic = true;

		int columnIndex = UnityEngine.Random.Range(0, columns.length);
		
		// Tiles sit at cellYposition, on grid x and z scaled by cellSize.
		gameObject.transform.position = new Vector3(x * cellSize, cellYposition, y * cellSize);
		
		var column = columns[columnIndex];
		
		if(column != null)
		{
			var columnObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(column as string, typeof(GameObject)));
			columnObject.transform.parent = this.toCombineObjectCollumns.transform;

			columnObject.transform.position = gameObject.transform.position;
			// Columns get a random quarter turn and up to 20% extra scale, depending on the skin.
			if(currentSkin.getRotateColumns())
			{
				var quarterTurns = (int)Mathf.Floor(UnityEngine.Random.value * 4);
				columnObject.transform.Rotate(Vector3.up * 90 * quarterTurns);
				Debug.Log("ROTATE " + 90 * quarterTurns);
			}

			if(currentSkin.getScaleColumns())
				columnObject.transform.localScale = columnObject.transform.localScale * (1 + 0.2f * UnityEngine.Random.value);
			columnObject.isStatic = true;
		}
	}

	public virtual void buildRockWithCrystal(int x, int y)
	{
		// The rune is named rune_x_y, which is the name collectRune looks up when the block lands
		// on this cell.
		this.buildRock(x, y);
		if(runeNumber > 8)
			runeNumber = 1;
		// Wraps to 1 before loading, so names run GameRune1 to GameRune8.
		var runeGAmeObject = (GameObject)Instantiate(Resources.Load(currentSkin.getRunePrefabPrefix() + "/GameRune" + runeNumber, typeof(GameObject)));

		// Rune prefabs cycle through numbers 1..8.
		runeGAmeObject.transform.parent = rootGameObject.transform;
		// The rune floats 0.75 above the tile; collectRune places its effect 0.75 lower, back at
		// tile height.
		runeGAmeObject.transform.position = new Vector3(x * cellSize, cellYposition + 0.75f, y * cellSize);
		runeGAmeObject.name = "rune_" + x + "_" + y;
		fieldGameElements.push(runeGAmeObject);
		runeNumber++;
	}

	/// <summary>
	/// Part button tile. Its name puts y before x ("swatch" + y + x), the same order
	/// checkBoxFieldPlacement uses to build the names it presses.
	/// </summary>
	public virtual void buildPartButton(int x, int y)
	{
		GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(currentSkin.getPartButtonSkin(), typeof(GameObject)));
		gameObject.transform.parent = this.rootGameObject.transform;

		gameObject.name = "swatch" + y + x;
		
		fieldGameElements.push(gameObject);

		gameObject.transform.position = new Vector3(x * cellSize, cellYposition, y * cellSize);
	}

	/// <summary>
	/// Full button tile, named the same way as part buttons.
	/// </summary>
	public virtual void buildFullButton(int x, int y)
	{
		GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(currentSkin.getFullButtonSkin(), typeof(GameObject)));
		gameObject.transform.parent = this.rootGameObject.transform;

		gameObject.name = "swatch" + y + x;
		
		fieldGameElements.push(gameObject);

		gameObject.transform.position = new Vector3(x * cellSize, cellYposition, y * cellSize);
	}

	/// <summary>
	/// Divider button tile, named the same way as the other buttons.
	/// </summary>
	public virtual void buildButtonDevider(int x, int y)
	{
		GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(currentSkin.getButtonDeviderSkin(), typeof(GameObject)));
		gameObject.transform.parent = this.rootGameObject.transform;

		gameObject.name = "swatch" + y + x;
		
		fieldGameElements.push(gameObject);

		gameObject.transform.position = new Vector3(x * cellSize, cellYposition, y * cellSize);
	}
	
	/// <summary>
	/// Bridge tile named "bridge" + x + "_" + y, the form checkButtons looks up. A closed bridge is
	/// placed below the floor and an open one at tile height.
	/// </summary>
	public virtual void buildBridgeElement (int x, int y, bool opened)
	{
		GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(currentSkin.getBridgeElementSkin(), typeof(GameObject)));
		gameObject.renderer.material = (Resources.Load(currentSkin.getBridgeElementMaterial()) as Material);
		gameObject.transform.parent = this.rootGameObject.transform;

		gameObject.name = "bridge" + x + "_" + y;
		
		if (!opened) {
			// Closed bridges sit 1.5 cells below the floor; checkButtons tweens them between
			// levels.
			gameObject.transform.position = new Vector3 (x * cellSize, cellYposition - cellSize * 1.5f, y * cellSize);
		}		else {
			gameObject.transform.position = new Vector3(x * cellSize, cellYposition, y * cellSize);
		}
		
		fieldGameElements.push(gameObject);
	}
	
	public virtual void pauseContainerClick ()
	{
		Debug.Log ("Don't Close ME!!!");
	}
	
	/// <summary>
	/// Breaks a wood tile found by name. It plays one of two sounds, sets the animator's Play flag
	/// and sinks the tile to -cellSize over one second.
	/// </summary>
	public virtual void playWoodDestroy(string objectName)
	{
		var woodElementObject = GameObject.Find (objectName);
		playsSound (new int[] {5, 6});
		((Animator)woodElementObject.GetComponent (typeof(Animator))).SetBool ("Play", true);
		HOTween.To (woodElementObject.transform, 1, new TweenParms().Prop("position", new Vector3(woodElementObject.transform.position.x, -cellSize, woodElementObject.transform.position.z)).Ease (EaseType.EaseInCubic));
	}
	public virtual void buildWoodElement(int x, int y)
	{
		var woodElementObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load(currentSkin.getWoodElementSkin()));
		woodElementObject.transform.parent = this.rootGameObject.transform;

		woodElementObject.name = "wood" + x + "_" + y;
		woodElementObject.transform.position = new Vector3(x * cellSize, cellYposition, y * cellSize);
		// Wood tiles are turned by a random multiple of 90 degrees for variety.
		woodElementObject.transform.Rotate(Vector3.up * 90, Space.World);
		var randIndex = (int)Mathf.Floor(UnityEngine.Random.value * 4);
		woodElementObject.transform.Rotate(Vector3.up * 90 * randIndex, Space.World);

		fieldGameElements.push(woodElementObject);
	}

	public virtual void buildWoodWithCrystal(int x, int y)
	{
		// The crystal uses the same rune_x_y naming as rock runes, so collectRune handles both.
		this.buildWoodElement(x, y);
		var crystalObject = (GameObject)Instantiate(Resources.Load("CrystalGame"));

		crystalObject.transform.parent = rootGameObject.transform;
		crystalObject.transform.position = new Vector3(x * cellSize, cellYposition + 0.75f, y * cellSize);
		crystalObject.name = "rune_" + x + "_" + y;
		fieldGameElements.push(crystalObject);
	}

	/// <summary>
	/// Loads an optional per-marker background for stage 1. Children named "diablo" are merged into
	/// one mesh through a MeshCombiner, after their first child is moved out under rootGameObject.
	/// Each other child hands its first child to the columns parent.
	/// </summary>
	private void processStage1Background()
	{
		var backColumnPref = (GameObject)Resources.Load("Stage1/Background/BackColumnLevel" + (markerToLoad + 1), typeof (GameObject));

		GameObject combine = null;
		List<Transform> combineChildren = new List<Transform>();

		if(backColumnPref != null)
		{
			backColumnPref = (GameObject)Instantiate(backColumnPref);
			backColumnPref.transform.parent = this.toCombineObjectCollumns.transform.parent;
			
			var columnsPos = backColumnPref.transform.position;
			columnsPos.y = -3;
			backColumnPref.transform.position = columnsPos;

			foreach(Transform childrenTransform in backColumnPref.transform)
			{
				if(string.Compare(childrenTransform.gameObject.name, "diablo") == 0)
				{
					if(combine == null)
					{
						combine = (GameObject)Instantiate(Resources.Load("MeshCombiner", typeof (GameObject)));
						combine.transform.parent = this.rootGameObject.transform;
						combine.name = "BackGroundStolbes";
					}
					
					if(childrenTransform.childCount > 0)
					{
						// The first child is lifted out so it is not merged into the combined
						// mesh.
						childrenTransform.GetChild(0).transform.parent = this.rootGameObject.transform;
					}
					
					combineChildren.Add(childrenTransform);
					continue;
				}
				
				var colObj = childrenTransform.GetChild(0);
				
				colObj.transform.parent = this.toCombineObjectCollumns.transform;
			}
		}

		// Children are reparented after the loop, so the transform being enumerated is not changed
		// while it is iterated.
		if(combine != null)
		{
			foreach(Transform currentTransf in combineChildren)
			{
				currentTransf.parent = combine.transform;
			}
			
			(combine.GetComponent(typeof(MeshCombiner)) as MeshCombiner).combineChildrenMeshes();
		}
	}

	/// <summary>
	/// Loads an optional per-marker background for stage 2. Every child not named "0" is merged
	/// into one mesh, and the shared base is hidden while such a background is used.
	/// </summary>
	private void processStage2Background()
	{
		var backColumnPref = (GameObject)Resources.Load("Stage2/Background/Level" + (markerToLoad + 1), typeof (GameObject));

		GameObject combine = null;
		List<Transform> combineChildren = new List<Transform>();
		
		if(backColumnPref != null)
		{
			backColumnPref = (GameObject)Instantiate(backColumnPref);
			backColumnPref.transform.parent = this.rootGameObject.transform;

			// Stage 2 levels with their own background hide the shared base.
			this.backgroundBaseGameObject.SetActive(false);

			foreach(Transform childrenTransform in backColumnPref.transform)
			{
				// Every child not named "0" is merged.
				if(string.Compare(childrenTransform.gameObject.name, "0") != 0)
				{
					if(combine == null)
					{
						combine = (GameObject)Instantiate(Resources.Load("MeshCombiner", typeof (GameObject)));
						combine.transform.parent = this.rootGameObject.transform;
						combine.name = "BackGroundObjects";
					}

					combineChildren.Add(childrenTransform);
					continue;
				}
			}
		}
		
		if(combine != null)
		{
			foreach(Transform currentTransf in combineChildren)
			{
				currentTransf.parent = combine.transform;
			}
			
			(combine.GetComponent(typeof(MeshCombiner)) as MeshCombiner).combineChildrenMeshes();
		}
	}

	/// <summary>
	/// Sets up one roll for Update. It plays a landing sound (wood or other), records the start
	/// time, rotations and start position, and chooses the target: half a cell high if the block
	/// ends lying, a full cell if upright, or below the floor when isDown.
	/// </summary>
	public virtual void startBoxAnimation (bool isDown)
	{
		// The landing cell is the floor of each coordinate, so a lying block reports its lower
		// cell.
		int boxX = (int)Mathf.Floor (boxPoistion.x);
		int boxY = (int)Mathf.Floor (boxPoistion.y);

		int boxOnMat = getFieldVal (boxX, boxY);
		// Wood landings play sound 3 or 4 at once. Other landings play one of 20 to 23 after 0.05
		// s.
		if(boxOnMat != WOOD_ELEMENT)
			CallDellayed(this, new CallableAction(delegate{playsSound(new int[] {20, 21, 22, 23});}), 0.05f);
		else
			playsSound (new int[] {3,4});

		float value = 1;
		startTime = Time.time;
		isAnimation = 1f;
		boxRotationFrom = box.transform.rotation;
		boxRotationTo = boxRotationGizmo.transform.rotation;
		boxTranslationFrom = boxPositionGizmo.transform.position;

		var sumXY = boxPoistion.x + boxPoistion.y;
		// When the block ends upright, the roll pivot is always half a cell away, whatever the
		// start.
		if (sumXY - Mathf.Floor(sumXY) > 0) {
			value = 0;
		} else {
			if (deltaToXMove != 0)
				if (deltaToXMove > 0)
					deltaToXMove = 0.5f;
				else
					deltaToXMove = -0.5f;
			if (deltaToYMove != 0)
				if (deltaToYMove > 0)
					deltaToYMove = 0.5f;
				else
					deltaToYMove = -0.5f;
		}

		Debug.Log ("startBoxAnimation");
		if (isDown) {
			// A downward target sends the block below the floor.
			boxTranslationTo = new Vector3 (boxPoistion.x, -cellSize, boxPoistion.y);
		} else {
			boxTranslationTo = new Vector3 (boxPoistion.x, cellSize * (0.5f + value / 2), boxPoistion.y);
		}
	}
	
	/// <summary>
	/// Out-cubic ease: fast start, slow end. Example: t 0.5, b 0, c 1, d 1 gives (−0.5)³ + 1 =
	/// 0.875.
	/// </summary>
	public virtual float easeOutCubic (float t, float b, float c, float d)
	{
		t /= d;
		t--;
		return c * (t * t * t + 1) + b;
	}

	/// <summary>
	/// In-out cubic ease, symmetric about the midpoint. Example with b 0, c 1, d 1: t 0.25 gives
	/// 0.0625, t 0.5 gives 0.5, t 0.75 gives 0.9375.
	/// </summary>
	public virtual float easeInOutCubic (float t, float b, float c, float d)
	{
		t /= d / 2;

		if (t < 1) {
			return c / 2 * t * t * t + b;
		}

		t -= 2;
		return c / 2 * (t * t * t + 2) + b;
	}
	
	/// <summary>
	/// Each column's own length is checked, so a jagged grid with short columns also reads as empty
	/// past its end.
	/// </summary>
	public virtual int getFieldVal (int x1, int y1)
	{
		int blockType = 0;

		// Coordinates outside the grid read as empty, so rolling off the board counts as a fall.
		if (x1 < 0 || x1 > fieldArr.length - 1)
			blockType = EMPTY_AREA;
		else
		if (y1 < 0 || y1 > ((UnityScript.Lang.Array)fieldArr[x1]).length - 1)
			blockType = EMPTY_AREA;
		else
			blockType = System.Convert.ToInt32(((UnityScript.Lang.Array)fieldArr[x1])[y1]);
		return blockType;
	}

	/// <summary>
	/// Sets the blinked block's material white and tweens it to grey over one second. On completion
	/// it calls itself again, which repeats while blinkedObject is set.
	/// </summary>
	public virtual void animateBlickLooped()
	{
		if(blinkedObject != null)
		{
			blinkedObject.transform.renderer.material.color = new Color(1, 1, 1, 1);
			HOTween.To(blinkedObject.transform.renderer.material, 1f, new TweenParms().Prop("color", new Color(0.5f, 0.5f, 0.5f, 1)).OnComplete(new TweenDelegate.TweenCallback(this.animateBlickLooped)));
		}
	}

	/// <summary>
	/// Plays End on the previously highlighted block and Start on the new one. Passing null only
	/// ends the old highlight.
	/// </summary>
	public virtual void setBlinkAnimation(GameObject obj)
	{
		if(blinkedObject)
			(blinkedObject.GetComponent(typeof(Animator)) as Animator).Play("End");

		blinkedObject = obj;

		if(blinkedObject != null)
			(blinkedObject.GetComponent(typeof(Animator)) as Animator).Play("Start");
	}

	/// <summary>
	/// The box that was active before the switch is recorded as the undo target; on the first call
	/// there is none, so the new box is recorded instead.
	/// </summary>
	public virtual void setActiveBox(GameObject obj)
	{
		if(activeBox == null)
			prevSceneState.prevActiveBox = obj;
		else
			prevSceneState.prevActiveBox = activeBox;

		if(prevSceneState.prevActiveBox != null)
			prevSceneState.prevActiveBoxName = prevSceneState.prevActiveBox.name;

		if(activeBox)
			activeBox.transform.parent = null;

		activeBox = obj;
		// Only the active small block is parented under the position gizmo so it follows rolls;
		// the previous one is detached and stays in place.
		activeBox.transform.parent = box.transform.parent;
		// The rotation gizmo and the hidden big block copy the small block's rotation, so the next
		// roll starts from its current orientation.
		boxRotationGizmo.transform.rotation = activeBox.transform.rotation;
		box.transform.rotation = activeBox.transform.rotation;
		setBlinkAnimation(obj);
	}

	/// <summary>
	/// Swapping is ignored during a hint replay or while a roll is running.
	/// </summary>
	public virtual void swapBoxesClick()
	{
		if(!isPlayHowTo && isAnimation == 0)
			swapBoxes();
	}

	/// <summary>
	/// Only acts in split mode. It switches the active small block, exchanges its cell with the
	/// stored cell of the other one, and moves the gizmo and block there at half-cell height.
	/// </summary>
	public virtual void swapBoxes()
	{
		if(!smallBoxesMode)
			return;

		if(activeBox == smallBox1)
			setActiveBox(smallBox2);
		else
			setActiveBox(smallBox1);

		var prevX = boxPoistion.x;
		var prevY = boxPoistion.y;
		// The inactive small block's cell is stored in smallBox2FieldLocation whichever box it is,
		// so swapping exchanges it with boxPoistion.
		boxPoistion.x = smallBox2FieldLocation.x;
		boxPoistion.y = smallBox2FieldLocation.y;
		smallBox2FieldLocation.x = prevX;
		smallBox2FieldLocation.y = prevY;

		// Only x changes here and only z on the next line; the gizmo's height is kept.
		boxPositionGizmo.transform.position = new Vector3(boxPoistion.x * cellSize, boxPositionGizmo.transform.position.y, boxPositionGizmo.transform.position.z);
		boxPositionGizmo.transform.position = new Vector3(boxPositionGizmo.transform.position.x, boxPositionGizmo.transform.position.y, boxPoistion.y * cellSize);

		activeBox.transform.position = boxPositionGizmo.transform.position;
		activeBox.transform.position = new Vector3(activeBox.transform.position.x, cellSize / 2, activeBox.transform.position.z);
		boxRotationGizmo.transform.rotation = activeBox.transform.rotation;
	}
	
	/// <summary>
	/// Runs one second after a split button press. It hides the big block, reads the split cells
	/// for the first pressed button, and drops both small blocks from 1.5 cells up, the second 0.2
	/// s after the first. The first block becomes active and the second's cell is remembered.
	/// </summary>
	public virtual void hideBoxAndShowSmallBoxes ()
	{
		this.box.renderer.enabled = false;

		// This expects the split button to be at index 0 of buttonPressed; the list is cleared at
		// the end.
		var curButton = this.buttonPressed[0] as System.Collections.Hashtable;
		var buttonName = curButton["name"] as string;
		var pairOfBoxes = this.switchersData[buttonName] as UnityScript.Lang.Array;
		var x1 = 0.0f;
		var x2 = 0.0f;
		var y1 = 0.0f;
		var y2 = 0.0f;

		// The pair layout is (y1, x1, y2, x2), row first.
		y1 = System.Convert.ToSingle(pairOfBoxes[0]);
		x1 = System.Convert.ToSingle(pairOfBoxes[1]);
		y2 = System.Convert.ToSingle(pairOfBoxes[2]);
		x2 = System.Convert.ToSingle(pairOfBoxes[3]);

		this.smallBox2.renderer.enabled = true;
		this.smallBox1.renderer.enabled = true;

		var tx = x1 * cellSize;
		boxPositionGizmo.transform.position = new Vector3(tx, boxPositionGizmo.transform.position.y, boxPositionGizmo.transform.position.z);
		var tz = y1 * cellSize;
		boxPositionGizmo.transform.position = new Vector3(boxPositionGizmo.transform.position.x, boxPositionGizmo.transform.position.y, tz);
		
		boxPoistion.x = x1;
		boxPoistion.y = y1;
		this.smallBox2.transform.position = new Vector3(x2, cellSize / 2 + cellSize, y2);
		this.smallBox1.transform.position = new Vector3(x1, cellSize / 2 + cellSize, y1);
		HOTween.To(this.smallBox2.transform, 1, new TweenParms().Prop("position", new Vector3(x2 * cellSize, cellSize * 0.5f, y2 * cellSize)).Ease(EaseType.EaseOutBounce) );
		HOTween.To(this.smallBox1.transform, 1, new TweenParms().Prop("position", new Vector3(x1 * cellSize, cellSize * 0.5f, y1 * cellSize)).Ease(EaseType.EaseOutBounce).Delay(0.2f));
		this.setActiveBox(smallBox1);
		// Restores the follow light that checkButtons dimmed to 0 at the start of the split.
		this.changeLightIntensity(currentSkin.getLightFollowColor().getIntensity());
		
		this.smallBox2FieldLocation = new Vector2(x2, y2);

		this.box.transform.position = new Vector3(this.box.transform.position.x, cellSize * 0.5f, this.box.transform.position.z);
		// Clearing the presses here lets Update accept input again.
		this.buttonPressed.clear ();

		this.smallBoxesMode = true;

		this.showSwapBoxesButton();
	}

	public virtual void showSwapBoxesButton()
	{
		this.userInterfaceHelper.showSwapBoxesButton();
	}

	public virtual void hideSwapBoxesButton()
	{
		this.userInterfaceHelper.hideSwapBoxesButton();
	}

	/// <summary>
	/// Handles every button pressed by the last landing. A split target darkens the block, pans the
	/// camera to the midpoint and schedules the split. Bridge lists flip open and closed codes in
	/// fieldArr and queue the matching moves. The bridges then move after the camera reaches their
	/// average position.
	/// </summary>
	public virtual void checkButtons (UnityScript.Lang.Array buttons)
	{
		// One entry per bridge toggle: the bridge object, its target position when it moves, and
		// whether it moves.
		UnityScript.Lang.Array pressedButtons = new UnityScript.Lang.Array();
		// Sum of the affected bridges' positions, later divided by the entry count to aim the
		// camera.
		var newCenterOfActuation = Vector3.zero;
		int bridgeIndex = 0;

		Debug.Log ("Buttons length" + buttons.length);
		for(int i = 0; i < buttons.length; i++)
		{
			var currButton = (System.Collections.Hashtable)buttons[i];
			var buttonName = (string)currButton["name"];
			var buttonLocation = (Vector2)currButton["pos"];
			var pairOfBoxes = (UnityScript.Lang.Array)this.switchersData[buttonName];

			Debug.Log ("CheckButtons " + buttonName);

			var x1 = 0.0f;
			var x2 = 0.0f;
			var y1 = 0.0f;
			var y2 = 0.0f;
			
			var testFirstElement = pairOfBoxes[0];

			// The field is read at the button's cell to choose the round or square press effect.
			var fieldValue = getFieldVal((int)buttonLocation.x, (int)buttonLocation.y);
			var buttonObj = GameObject.Find(buttonName);

			// A switcher entry of four ints is a split target (y1, x1, y2, x2). Any other shape is
			// a list of [y, x, state] bridge toggles.
			if(pairOfBoxes.length == 4 && testFirstElement.GetType() == typeof(int))
			{
				this.gameStatus = BoxColtroller.ANIMATION;
				y1 = System.Convert.ToSingle(pairOfBoxes[0]);
				x1 = System.Convert.ToSingle(pairOfBoxes[1]);
				y2 = System.Convert.ToSingle(pairOfBoxes[2]);
				x2 = System.Convert.ToSingle(pairOfBoxes[3]);

				CallDellayed(this, new CallableAction(this.hideBoxAndShowSmallBoxes), 1);
				// The camera aims at the midpoint of the two split cells. Example: cells (x 2, y
				// 3) and (x 4, y 3) give (3, 0, 3). Input unlocks when it arrives.
				HOTween.To(this.cameraTarget.transform, 2, new TweenParms().Prop("position", new Vector3((x1 + x2) / 2 * cellSize, 0, (y1 + y2) / 2 * cellSize)).Ease(EaseType.EaseInOutCubic).OnComplete(new TweenDelegate.TweenCallback(this.unlockInterface)));
				this.actientToBox(new Color(0.5f,0.5f,0.5f,1));
				this.changeLightIntensity(0);
				addEffect(buttonObj, currentSkin.getBoxDoubleRoundButtonEffect (), 0);
				playsSound(new int[] {16});
			}
			else
			{
				for(bridgeIndex = 0; bridgeIndex < pairOfBoxes.length; bridgeIndex++)
				{
					y1 = System.Convert.ToSingle(((UnityScript.Lang.Array)pairOfBoxes[bridgeIndex])[0]);
					x1 = System.Convert.ToSingle(((UnityScript.Lang.Array)pairOfBoxes[bridgeIndex])[1]);
					var state = (string)((UnityScript.Lang.Array)pairOfBoxes[bridgeIndex])[2];
					playsSound(new int[] {8});
					// The pair entry stores y before x, and the grid is read as fieldArr[x][y].
					var bridgeValue = System.Convert.ToInt32(((UnityScript.Lang.Array)fieldArr[(int)x1])[(int)y1]);
					var bridgeObject = GameObject.Find("bridge" + x1 + "_" + y1);

					var fieldArr_x1 = (UnityScript.Lang.Array)fieldArr[(int)x1];

					Debug.Log("bridge" + x1 + y1 + " " + bridgeValue);
					Debug.Log("wwww " + fieldArr_x1);

					// Values 4/5 are closed bridges and 6/7 open; adding or subtracting 2 flips
					// between them. State "off" never opens a bridge and "on" never closes it, so
					// those presses only play the failure effect.
					if(bridgeValue < OPENED_LEFT_BRIDGE)
					{
						Debug.Log ("I m here");
						// Refused toggles still count toward the camera's aim point.
						newCenterOfActuation += bridgeObject.transform.position;
						if(state != "off")
						{
							(fieldArr_x1)[(int)y1] = bridgeValue + 2;
							
							// An opening bridge rises to tile height.
							pressedButtons.push(new System.Collections.Hashtable { {"switcher", bridgeObject}, {"position", new Vector3(x1 * cellSize, cellYposition, y1 * cellSize)}, {"active", true} });
							addEffect(buttonObj, (fieldValue != PART_BUTTON)? "Button Press Square": currentSkin.getBoxRoundButtonEffect(), 0.25f );
						}
						else
						{
							pressedButtons.push(new System.Collections.Hashtable { {"switcher", bridgeObject}, {"active", false} });

							CallDellayed(this, new CallableAction(delegate() {
								this.addEffect(bridgeObject, currentSkin.getBoxFailedEffect(), 0);
								playsSound(new int[] {11});
							}), 1);
						}
					}
					else
					{
						newCenterOfActuation += bridgeObject.transform.position;
						if(state != "on")
						{
							(fieldArr_x1)[(int)y1] = bridgeValue - 2;
							
							// A closing bridge sinks one cell below tile height.
							pressedButtons.push(new System.Collections.Hashtable { {"switcher", bridgeObject}, {"position", new Vector3(x1 * cellSize, cellYposition - cellSize, y1 * cellSize)}, {"active", true} });
							addEffect(buttonObj, (fieldValue != PART_BUTTON)? "Button Press Square": currentSkin.getBoxRoundButtonEffect(), 0.25f );
							
						}
						else
						{
							pressedButtons.push(new System.Collections.Hashtable { {"switcher", bridgeObject}, {"active", false} });

							CallDellayed(this, new CallableAction(delegate() {
								this.addEffect(bridgeObject, currentSkin.getBoxFailedEffect(), 0);
								playsSound(new int[] {11});
							}), 1);
						}
					}
					
					Debug.Log ("x1:" + x1 + " y1:" + y1 + " " + state + " " + ((UnityScript.Lang.Array) fieldArr[System.Convert.ToInt32(x1)])[System.Convert.ToInt32(y1)]);
				}

				Debug.Log ("PRESSED NAME" + buttonName + " " + pairOfBoxes);
			}

		}

		var currCameraPos = this.cameraTarget.transform.position;

		// A split press adds nothing to pressedButtons. In that case buttonPressed is left for
		// hideBoxAndShowSmallBoxes, which reads entry 0 and clears it.
		if(pressedButtons.length > 0)
		{
			this.buttonPressed.clear();
			this.gameStatus = BoxColtroller.ANIMATION;
			// The camera moves to the average position of the affected bridges. The delay uses bridgeIndex,
			// which still holds the bridge count of the last button processed.
			HOTween.To(this.cameraTarget.transform, 1, new TweenParms().Prop("position", new Vector3(newCenterOfActuation.x / pressedButtons.length, 0, newCenterOfActuation.z / pressedButtons.length)).Delay(0.1f*bridgeIndex).OnComplete(new TweenDelegate.TweenCallback(delegate () {
				// Moving bridges tween 0.1 s apart. Refused ones are skipped here, because their
				// failure effect was scheduled above.
				for(int k = 0; k < pressedButtons.length; k++)
				{
					var currentObject = (System.Collections.Hashtable)pressedButtons[k];
					var switcher = (GameObject)currentObject["switcher"];

					if(Convert.ToBoolean(currentObject["active"]))
					{
						var bridgeDownPosition = (Vector3)currentObject["position"];
						HOTween.To (switcher.transform, 0.5f, new TweenParms ().Prop ("position", bridgeDownPosition).Ease (EaseType.EaseOutBack).Delay (0.1f * k));
						playsSound(new int[] {10});
					}
				}

				// Input unlocks one second after the bridge tweens start.
				CallDellayed(this, new CallableAction(this.unlockInterface), 1);
			})));
		}
	}
	
	/// <summary>
	/// Spawns an effect prefab as a child of btn at its origin, then lifts it to world height y.
	/// </summary>
	public virtual void addEffect(GameObject btn, string effectName, float y)
	{
		var effectObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Resources.Load(effectName));
		effectObject.transform.parent = btn.transform;
		effectObject.transform.localPosition = Vector3.zero;
		// y sets the effect's world height.
		var effectPosition = effectObject.transform.position;
		effectPosition.y = y;
		effectObject.transform.position = effectPosition;
	}

	/// <summary>
	/// Merges the two small blocks into the tall block lying across both cells. It shows the big
	/// block, centres it between the cells, lays it flat along the axis where they differ, and
	/// records split mode for undo. Example: small blocks at (2, 3) and (3, 3) give boxPoistion
	/// (2.5, 3), turned to lie along x.
	/// </summary>
	public virtual void connectBoxes()
	{
		if(blinkedObject)
		{
			// Stops the highlight loop before the reference is cleared.
			HOTween.Kill(blinkedObject.transform.renderer.material);
			blinkedObject = null;
		}

		var x1 = boxPoistion.x;
		var y1 = boxPoistion.y;
		var x2 = smallBox2FieldLocation.x;
		var y2 = smallBox2FieldLocation.y;

		this.box.renderer.enabled = true;
		this.smallBox1.renderer.enabled = false;
		this.smallBox2.renderer.enabled = false;
		(this.box.GetComponent(typeof(Animator)) as Animator).Play("Start");

		var xDelta = Mathf.Abs(x1 - x2);
		var yDelta = Mathf.Abs(y1 - y2);
		
		// The merged tall block lies centred between the two small blocks, which gives a half-unit
		// coordinate on the axis where they differ.
		boxPoistion.x = (x1 + x2) / 2f;
		boxPoistion.y = (y1 + y2) / 2f;
		
		boxRotationGizmo.transform.rotation = new Quaternion();
		// The block is laid flat (90 degrees about X), then turned 90 degrees about Y when the
		// pair lies along X.
		boxRotationGizmo.transform.Rotate(Vector3.left * 90, Space.World);

		if(xDelta != 0)
			boxRotationGizmo.transform.Rotate(Vector3.up * 90, Space.World);

		box.transform.rotation = boxRotationGizmo.transform.rotation;
		// The block is placed at the gizmo before the gizmo moves, so it arrives with the gizmo at
		// the merged centre.
		box.transform.position = boxPositionGizmo.transform.position;		
		
		boxPositionGizmo.transform.position = new Vector3 (this.boxPoistion.x, cellSize / 2, this.boxPoistion.y);		
		
		// Undo after a merge restores split mode.
		prevSceneState.prevStepModeSmall = true;

		this.smallBoxesMode = false;
		this.connectingBoxes = false;
		// Stops any tween still moving the gizmo so it cannot pull the merged block away from its
		// new position.
		HOTween.Kill(boxPositionGizmo.transform);
		actientToBox ();
		this.hideSwapBoxesButton();
	}
	
	public virtual void checkFaleState (Vector2 boxPosition)
	{
		// The two cells the block covers are (px, py) and, when lying, the next cell along the
		// fractional axis.
		var px = (int)Mathf.Floor (boxPosition.x);
		var py = (int)Mathf.Floor (boxPosition.y);
		
		
		// This reads the field boxPoistion, not the parameter. The two are the same for the only
		// call shown.
		var d_x = boxPoistion.x - px;
		var d_y = boxPoistion.y - py;
		
		// A fractional coordinate means the lying block covers its floor cell and the next cell on
		// that axis; d_x/d_y become that +1 offset.
		if (d_x != 0) {
			d_x = 1;
		}
		if (d_y != 0) {
			d_y = 1;
		}
		
		var value = getFieldVal (px, py);

		// Closed bridges count as holes.
		if(value == CLOSED_LEFT_BRIDGE || value == CLOSED_RIGHT_BRIDGE)
			value = EMPTY_AREA;
		
		var next_value = getFieldVal ((int)(px + d_x), (int)(py + d_y));

		// When both fractions are 0 the block stands on one cell, so the second cell is treated as
		// solid.
		if(Mathf.Abs(d_x) < 0.5f && Mathf.Abs(d_y) < 0.5f)
		{
			next_value = SIMPLE_BLOCK;
		}

		if(next_value == CLOSED_LEFT_BRIDGE || next_value == CLOSED_RIGHT_BRIDGE)
			next_value = EMPTY_AREA;

		// A lying block falls if either covered cell is empty. It is a tipping fall if one is
		// solid and a straight drop if both are empty.
		if (d_x != 0 || d_y != 0) {

			if (value == EMPTY_AREA || next_value == EMPTY_AREA) {
				gameStatus = GAME_FALE;
				faleType = COMPLEX_FALE;
				Debug.Log("fale 0");
				if(value == EMPTY_AREA && next_value == EMPTY_AREA)
					faleType = SIMPLE_FALE;
				faleFromBlockType = EMPTY_AREA;
			}	
		} else {

			if (value == EMPTY_AREA) {
				gameStatus = GAME_FALE;
				faleType = SIMPLE_FALE;
				faleFromBlockType = EMPTY_AREA;
			}
			// A standing full block breaks a wood tile, a rune on it or not; small blocks may rest on it.
			if ((value == WOOD_ELEMENT || value == WOOD_ELEMENT_WITH_CRYSTAL) && !smallBoxesMode) {
				gameStatus = GAME_FALE;
				faleType = SIMPLE_FALE;
				destroyWood = "wood" + px + "_" + py;
				faleFromBlockType = WOOD_ELEMENT;
			}
		}	
		
	}


	public virtual void checkBoxFieldPlacement()
	{
		
		// Same covered-cell rules as checkFaleState. This pass runs second and also collects
		// runes, detects the win, queues button presses and flags a merge.
		var px = (int)Mathf.Floor (boxPoistion.x);
		var py = (int)Mathf.Floor (boxPoistion.y);
		

		var d_x = boxPoistion.x - px;
		var d_y = boxPoistion.y - py;

		
		string buttonName = null;
		if (d_x != 0) {
			d_x = 1;
		}
		if (d_y != 0) {
			d_y = 1;
		}

		var value = getFieldVal (px, py);


		if(value == CLOSED_LEFT_BRIDGE || value == CLOSED_RIGHT_BRIDGE)
			value = EMPTY_AREA;

		Debug.Log ("cell value " + value);
		var next_value = getFieldVal ((int)(px + d_x), (int)(py + d_y));

		if(Mathf.Abs(d_x) < 0.5f && Mathf.Abs(d_y) < 0.5f)
		{
			next_value = SIMPLE_BLOCK;
		}

		if(next_value == CLOSED_LEFT_BRIDGE || next_value == CLOSED_RIGHT_BRIDGE)
			next_value = EMPTY_AREA;

		// A rune is collected when either covered cell holds one. The cell is downgraded to its
		// plain type first, so the win, fail and button checks below see the plain tile.
		if(value == SIMPLE_BLOCK_WITH_CRYSTAL)
		{
			value = SIMPLE_BLOCK;
			collectRune(px, py, SIMPLE_BLOCK);
		}
		if(next_value == SIMPLE_BLOCK_WITH_CRYSTAL)
		{
			next_value = SIMPLE_BLOCK;
			collectRune((int)(px + d_x),(int)(py + d_y), SIMPLE_BLOCK);
		}
		if(value == WOOD_ELEMENT_WITH_CRYSTAL)
		{
			value = WOOD_ELEMENT;
			collectRune(px, py, WOOD_ELEMENT);
		}
		if(next_value == WOOD_ELEMENT_WITH_CRYSTAL)
		{
			next_value = WOOD_ELEMENT;
			collectRune((int)(px + d_x), (int)(py + d_y), WOOD_ELEMENT);
		}

		// The fall result repeats checkFaleState's rule on the cells after rune collection.
		if (d_x != 0 || d_y != 0) {
			if (value == EMPTY_AREA || next_value == EMPTY_AREA) {
				gameStatus = GAME_FALE;
				faleType = COMPLEX_FALE;

				if(value == EMPTY_AREA && next_value == EMPTY_AREA)
					faleType = SIMPLE_FALE;
			}	
		} else {

			// The win needs the full block standing upright on the hole. Small blocks never win.
			if (value == RESULT_HOLE && !smallBoxesMode) {
				gameStatus = GAME_WIN;
				InterfaceCanvasGroup.interactable = false;
			}
			if (value == EMPTY_AREA) {
				gameStatus = GAME_FALE;
				faleType = SIMPLE_FALE;
			}
			// Full and divider buttons fire only under an upright full block; part buttons below
			// fire under any cell the block covers.
			if(value == FULL_BUTTON && !smallBoxesMode)
			{
				buttonName = "swatch" + py + px;
				buttonPressed.push(new System.Collections.Hashtable { { "name", buttonName }, { "pos", new Vector2(px, py) } });
			}
			if(value == BUTTON_DEVIDER && !smallBoxesMode)
			{
				buttonName = "swatch" + py + px;
				buttonPressed.push(new System.Collections.Hashtable { { "name", buttonName }, { "pos", new Vector2(px, py) } });
				Debug.Log ("devided item pressed " + buttonName);
			}
		}
		
		if(value == PART_BUTTON || next_value == PART_BUTTON)
		{
			if(value == PART_BUTTON)
			{
				buttonName = "swatch" + py + px;
				buttonPressed.push(new System.Collections.Hashtable { { "name", buttonName }, { "pos", new Vector2(px, py) } });
			}
			if(next_value == PART_BUTTON)
			{
				// Example: a block lying at (2.5, 4) covers (2, 4) and (3, 4), pressing "swatch42"
				// and "swatch43".
				buttonName = "swatch" + (py + d_y) + (px + d_x);
				buttonPressed.push(new System.Collections.Hashtable { { "name", buttonName }, { "pos", new Vector2(px + d_x, py + d_y) } });
			}
		}
		
		if(smallBoxesMode)
		{
			// Distance is taken from the moving block's floored cell to the other small block's
			// cell.
			var deltaX = px - this.smallBox2FieldLocation.x;
			var deltaY = py - this.smallBox2FieldLocation.y;
			
			var delta = Mathf.Abs(deltaX) + Mathf.Abs(deltaY);
			// The small blocks merge when the one that just moved ends orthogonally next to the
			// other (Manhattan distance 1).
			if(delta == 1)
				this.connectingBoxes = true;
		}
	}

	/// <summary>
	/// Collects a rune at a cell. It writes the plain tile code back into fieldArr so the rune
	/// cannot be taken twice, spawns an effect at the rune, hides its visuals, and awards bonus
	/// steps before redrawing the counters.
	/// </summary>
	public virtual void collectRune(int px, int py, int blockType)
	{
		GameObject runeObject = null;
		UnityScript.Lang.Array row = null;

		row = (UnityScript.Lang.Array)fieldArr[px];
		row[py] = blockType;
		runeObject = GameObject.Find("rune_" + px + "_" + py);

		// The effect is a sibling of the rune, placed at its local position.
		var effect = (GameObject)Instantiate(Resources.Load("Rune/effects/rune"));
		effect.transform.parent = runeObject.transform.parent;
		effect.transform.localPosition = runeObject.transform.localPosition;
		var effectY = effect.transform.localPosition.y - 0.75f;
		var effectPosition = effect.transform.localPosition;
		effectPosition.y = effectY;
		effect.transform.localPosition = effectPosition;
		runeObject.transform.Find("runeWithGlowWrapper").gameObject.SetActive (false);
		runeObject.transform.Find("New Sprite").gameObject.SetActive (false);

		runeCollectedCount++;
		// Each rune adds 2 bonus steps, but the total is capped at stepsCount + 1. Example: with
		// stepsCount 3 and 3 bonus steps already, the result is 4, not 5.
		powerUpAddedCount = Mathf.Clamp(powerUpAddedCount + 2, powerUpAddedCount, stepsCount + 1);
		setStepsCount (stepsCount);

		setRuneCount (runeCollectedCount);
		// Plays sound 15 after the counters are updated.
		playsSound(new int[] {15});
	}

	/// <summary>
	/// Shows the collected reward amount, clears the info label, and opens the animated completed
	/// dialog through the helper.
	/// </summary>
	public virtual void showLevelCompletedViewWithAnim ()
	{
		completeDialogMoneyText.text = awardedCount + string.Empty;
		var label = GameObject.Find ("InfoText");
		((UnityEngine.UI.Text)label.GetComponent (typeof(UnityEngine.UI.Text))).text = string.Empty;

		isShowDialog = this.userInterfaceHelper.openCompliteDialogWithAnim();
	}

	public virtual void showLevelCompletedView ()
	{
		isShowDialog = this.userInterfaceHelper.openCompliteDialog();
	}

	public virtual void hideLevelCompletedView ()
	{
		isShowDialog = false;
		this.userInterfaceHelper.hideLevelCompletedView ();
	}

	public virtual void restoreInterface ()
	{
		this.userInterfaceHelper.restoreInterface();
	}

	public virtual void hideInterface (bool hideMoney, bool lockInterface)
	{
		this.userInterfaceHelper.hideInterface(hideMoney, lockInterface);
	}

	/// <summary>
	/// The helper decides whether a power-up is used, bought or refused, based on the current
	/// counts and state.
	/// </summary>
	public virtual void addSteps()
	{
		this.userInterfaceHelper.OnAddStepsClick(stepsCount, powerUpAddedCount, isShowDialog, addPowerCount, smallBoxesMode);
	}

	/// <summary>
	/// Grants 5 bonus steps, clears the out-of-moves flag, redraws the counter and goal marker, and
	/// spends one power-up, saving the stock only when asked.
	/// </summary>
	public virtual void addMorePower(bool isSaveToDatabase)
	{
		powerUpAddedCount += 5;
		failedOutOfMoves = false;
		setStepsCount (stepsCount);
			
		setAchievePosition ();
		addPowerCount--;
		if(isSaveToDatabase)
			Utils.savePowerUpCount(addPowerCount);

		addStepCountText.text = string.Empty + addPowerCount;
		
		animateMaxStepsCountText();

		if(!isTutorialScene)
		{
			if(this.googleAnalytics != null)
			{
				this.googleAnalytics.LogEvent(new EventHitBuilder()
				                              .SetEventCategory(Utils.getStageName(levelToLoad))
				                              .SetEventAction("Bought PowerUp")
				                              .SetEventLabel("Level " + (markerToLoad + 1)));
				Kochava.FireEvent(Utils.getStageName(levelToLoad), "{\"action\":\"Bought PowerUp\", \"level\" : " + (markerToLoad + 1) + "}");
			}
		}
	}

	public virtual void animateMaxStepsCountText ()
	{
		this.userInterfaceHelper.animateStepAdded ();
	}

	/// <summary>
	/// Skips the level when the helper allows it. With no skips left, it closes the fail dialog and
	/// offers the shop instead. Otherwise it marks the level passed, saves the lower stock and
	/// moves on.
	/// </summary>
	public virtual void skipLevel ()
	{
		if(!userInterfaceHelper.isSkipLevelEnabled())
		{
			return;
		}

		if (this.skipCount <= 0) {
			this.hideFailedDialog(new CallableAction(delegate{this.openShop("You have no Actions left.\nDo you want to get more?");}));

			return;
		}

		// A skip marks the level passed with rate 0 and still counts as newly completed for the
		// map animation.
		if(!isCompleteNewLevel && !LevelMarker.isLevelMarkerPassed(levelToLoad, markerToLoad))
			isCompleteNewLevel = true;
		
		LevelMarker.markLevelMarkerPassed(levelToLoad, markerToLoad, 0);
		LevelsMap.complitedMarkerNumber = markerToLoad;

		// The decrement happens inside the call, so the saved value is the new count.
		Utils.saveSkipLevelCount(skipCount -= 1);
		nextLevel ();

		if(!isTutorialScene)
		{
			if(this.googleAnalytics != null)
			{
				this.googleAnalytics.LogEvent(new EventHitBuilder()
				                              .SetEventCategory(Utils.getStageName(levelToLoad))
				                              .SetEventAction("Bought Skip")
				                              .SetEventLabel("Level " + (markerToLoad + 1)));
				Kochava.FireEvent(Utils.getStageName(levelToLoad), "{\"action\":\"Bought Skip\", \"level\" : " + (markerToLoad + 1) + "}");
			}
		}
	}

	/// <summary>
	/// Closes the shop prompt and reopens whatever view matches gameStatus. During normal play it
	/// simply reenables the interface.
	/// </summary>
	public virtual void openShopDialogCanceled ()
	{
		goToShopDialog.SetActive (false);

		Debug.Log (gameStatus);
		if (gameStatus == GAME_FALE) {
			if (failedOutOfMoves)
				this.showOutOfMovesDialog();
			else
				this.showFailDialog();
			
		} else
		if (gameStatus == GAME_WIN) {
			this.showLevelCompletedViewWithAnim();
		} else
		if (gameStatus == GAME_PAUSED) {
			this.userInterfaceHelper.OnPauseClick();
		} else {
			this.setIsGamePauseOpen(false);
			this.InterfaceCanvasGroup.interactable = true;
		}
	}

	/// <summary>
	/// Opens the shop on its first tab.
	/// </summary>
	public virtual void openShopForFreeCoins()
	{
		Utils.selectedShopTab = 0;
		openShopDilaogSubmited ();
	}
	
	/// <summary>
	/// Only when the helper enables the shop and no hint is playing. It saves the scene state,
	/// enlarges the fade image to cover the screen, fades to black, keeps the music object and
	/// loads the shop scene.
	/// </summary>
	public virtual void openShopDilaogSubmited ()
	{
		if (userInterfaceHelper.isShopEnabled() && !isPlayHowTo)
		{
			this.saveSceneState();
			this.fadeImage.transform.localScale = new Vector3 (2, 2, 2);
			HOTween.To (this.fadeImage, ConstantContainer.fadeDuration, new TweenParms ().Prop ("color", new Color (0, 0, 0, 1)).Ease (EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(delegate () {
				this.addMusic();
				Application.LoadLevel ("shop");
			})));
		}
	}

	private void addMusic()
	{
		// The music object is detached from the camera, so it persists when it is kept across the
		// scene load.
		backgroundMusicWrapper.transform.parent = null;
	}

	/// <summary>
	/// Shows the shop prompt with the given text and locks the interface. It stops this component's
	/// coroutines, which cancels pending CallDellayed callbacks.
	/// </summary>
	public virtual void openShop(string text)
	{
		(goToShopDialog.transform.Find("Text").GetComponent(typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text).text = text;
		this.PauseOutsideClick.SetActive(false);
		this.goToShopDialog.SetActive(true);
		this.playAnimation(this.goToShopDialog.transform.parent.gameObject, null);
		this.InterfaceCanvasGroup.interactable = false;
		this.StopAllCoroutines();
		setIsGamePauseOpen(true);
	}

	/// <summary>
	/// Undo is refused while a roll or fall is animating.
	/// </summary>
	public virtual void stepBack()
	{
		if(isAnimation == 0 && !isfaleAnimation)
			this.userInterfaceHelper.OnUndoClick(undoCount, isPlayHowTo);
	}

	/// <summary>
	/// Reverts the last move from prevSceneState. It completes all tweens, closes any dialog,
	/// restores the field and either the small-block pose or the big-block pose, then drops a step
	/// and locks undo until the next move. The stock is spent when saved or in the tutorial.
	/// </summary>
	public virtual void DoUndoTurn(bool saveToDB)
	{
		// Completing all tweens first means the restored transforms are not overwritten by tweens
		// still running.
		HOTween.Complete();
		this.failed = false;
		this.failedOutOfMoves = false;
		this.destroyWood = string.Empty;
		this.isMapDragging = false;

		playsSound(new int[] {17});
		
		if(isShowDialog)
		{
			this.hideFailedDialog(null);
			this.restoreInterface();
		}
		// The field is restored before the blocks are repositioned.
		this.UndoField(prevSceneState.prevFieldArr);
		if (prevSceneState.prevStepModeSmall)
		{
			(prevSceneState.prevActiveBox.GetComponent(typeof(Animator))  as Animator).Play("Start");
			smallBoxesMode = true;	
			box.renderer.enabled = false;
			smallBox2.renderer.enabled = true;
			smallBox1.renderer.enabled = true;

			// The location of the block not being restored is saved before switching, because
			// setActiveBox changes activeBox.
			if (activeBox != prevSceneState.prevActiveBox) {
				// The currently active block's world x and z become the stored cell of the other
				// small block.
				smallBox2FieldLocation.x = activeBox.transform.position.x;
				smallBox2FieldLocation.y = activeBox.transform.position.z;
			}

			setActiveBox (prevSceneState.prevActiveBox);
			boxPoistion = new Vector2 (prevSceneState.prevActiveBoxPosition.x, prevSceneState.prevActiveBoxPosition.z);
			boxRotationGizmo.transform.rotation = prevSceneState.prevActiveBoxRotation;
			box.transform.rotation = prevSceneState.prevActiveBoxRotation;
			prevSceneState.prevActiveBox.transform.rotation = prevSceneState.prevActiveBoxRotation;
			boxPositionGizmo.transform.position = prevSceneState.prevActiveBoxPosition;
			// The restored small block is set two cells high and bounces down.
			activeBox.transform.position = new Vector3 (prevSceneState.prevActiveBoxPosition.x, 2 * cellSize, prevSceneState.prevActiveBoxPosition.z);

			this.gameStatus = BoxColtroller.ANIMATION;
			HOTween.To (this.smallBox1.transform, 1, new TweenParms().Prop("position", new Vector3(smallBox1.transform.position.x, cellSize * 0.5f, smallBox1.transform.position.z)).Ease(EaseType.EaseOutBounce));
			// Input unlocks when the second block lands, 0.2 s after the first.
			HOTween.To (this.smallBox2.transform, 1, new TweenParms().Prop("position", new Vector3(smallBox2.transform.position.x, cellSize * 0.5f, smallBox2.transform.position.z)).Ease(EaseType.EaseOutBounce).Delay(0.2f).OnComplete(delegate(){gameStatus = BoxColtroller.IN_GAME;}));
			this.changeLightIntensity(currentSkin.getLightFollowColor().getIntensity());

			this.showSwapBoxesButton();
		}
		else
		{
			this.gameBoxAnimator.Play("Start");
			boxPoistion = new Vector2 (prevSceneState.prevBoxPosition.x, prevSceneState.prevBoxPosition.z);
			boxRotationGizmo.transform.rotation = prevSceneState.prevBoxRotation;
			box.transform.rotation = prevSceneState.prevBoxRotation;
			boxPositionGizmo.transform.position = prevSceneState.prevBoxPosition;
			box.transform.position = new Vector3(box.transform.position.x, prevSceneState.prevBoxPosition.y, box.transform.position.z);	
			// Replays the drop onto the saved height, which also locks input until it lands.
			this.playStartAnimation (prevSceneState.prevBoxPosition.y);
			this.hideSwapBoxesButton();
		}
		
		this.runeCollectedCount = System.Convert.ToInt32(prevSceneState.runeCollectedCount);
		this.setRuneCount (System.Convert.ToInt32(prevSceneState.runeCollectedCount));
		this.UndoBtn.interactable = false;
		undoCountText.color = new Color(undoCountText.color.r, undoCountText.color.g, undoCountText.color.b, 0f);
		(UndoBtn.GetComponent(typeof(UnityEngine.UI.Image)) as UnityEngine.UI.Image).sprite = UndoLockSprite;

		// Redraws the counter one step lower.
		this.setStepsCount (stepsCount -= 1);

		// An undo costs one use and one step; only one level of undo exists, so the button locks
		// until the next move. The teaching dialog's undo (unsaved, outside the tutorial) is free.
		if(saveToDB || isTutorialScene)
			undoCount--;
		if(saveToDB)
			Utils.saveUndoCount(undoCount);
		undoCountText.text = string.Empty + undoCount;

		if(!isTutorialScene)
		{
			if(this.googleAnalytics != null)
			{
				this.googleAnalytics.LogEvent(new EventHitBuilder()
				                              .SetEventCategory(Utils.getStageName(levelToLoad))
				                              .SetEventAction("Bought Undo")
				                              .SetEventLabel("Level " + (markerToLoad + 1)));
				Kochava.FireEvent(Utils.getStageName(levelToLoad), "{\"action\":\"Bought Undo\", \"level\" : " + (markerToLoad + 1) + "}");
			}
		}
	}

	private bool isRestarting = false;
	public GameObject rootGameObject;
	public GameObject backToLobbyEffect;
	public UnityEngine.UI.Text completeDialogMoneyText;
	/// <summary>
	/// Coins shown in the completed dialog. addMoneyAnimated raises it, and restart resets it.
	/// </summary>
	private int awardedCount;

	/// <summary>
	/// Sets the flag that makes restart return early.
	/// </summary>
	public virtual void setIsRestart(bool isRestart)
	{
		isRestarting = isRestart;
	}

	
	public virtual void OnRestartClick ()
	{
		this.userInterfaceHelper.OnRestartClick();
	}
	
	/// <summary>
	/// Resets the level to its start. It clears hint ghosts, audio, dialogs, presses and counters,
	/// refreshes the field, puts the block back on the start cell with a drop, and seeds undo with
	/// the live field.
	/// </summary>
	public virtual void restart (bool isRestoreInterface)
	{
		// isRestarting is never cleared here; further restarts need setIsRestart(false) from
		// outside.
		if(isRestarting) return;
		this.isLevelRestarted = true;

		this.socialContainer.SetActive (false);
		buttonPressed.clear ();

		// Cancels any reward waiting to be saved.
		this.awardedCountToSave = 0;
		coinCountText.text = string.Empty + CurrencyManager.getInstance().getCurrentCurrency();

		// A hint run replaced the blocks with ghost copies; these are destroyed and the originals
		// reactivated.
		if(this.isPlayHowTo)
		{
			Destroy(box);
			Destroy(smallBox1);
			Destroy(smallBox2);

			box = savedBox;
			smallBox1 = savedSmallBox1;
			smallBox2 = savedSmallBox2;

			box.SetActive(true);
			smallBox1.SetActive(true);
			smallBox2.SetActive(true);
		}

		backgroundMusic.volume = 0;
		backgroundMusic.mute = !musicActive;
		// Stops pending end-dialog callbacks, which test this flag before doing anything.
		cancelAnimation = true;
		this.awardedCount = 0;
		if(userInterfaceHelper.showCompliteDialog())
			completeDialogMoneyText.text = "0";

		this.failed = false;
		this.failedOutOfMoves = false;
		this.destroyWood = string.Empty;

		this.userInterfaceHelper.processLevelFaildButtons();

		gameBoxAnimator.Play ("Start");
		this.smallBax1Animator.Play("End");
		this.smallBax2Animator.Play("End");

		this.isRestarting = true;
		// Finishes tweens on the block so they do not fight the reset below.
		HOTween.Complete(box);

		// Fades music back up over one second after the mute above.
		this.changeSoundsVolume(backgroundMusic, backgroundMusic.volume, 0.3f, 1, null);
		isPlayHowTo = false;
		isHowToStartMove = false;

		isMapDragging = false;
		this.hideLevelCompletedView();
		this.hideFailedDialog(null);
		
		restoreSound();
		getPowerUpsCount();
		
		this.InterfaceCanvasGroup.interactable = true;
		this.isGamePauseOpen = false;
		this.PauseOutsideClick.SetActive (false);
		if(isRestoreInterface)
		{
			this.restoreInterface();
			this.hideSwapBoxesButton();
		}

		// The field is refreshed before the block is placed on it.
		this.refreshField();
		faleType = -1;

		// levelboxPosition is a Vector2 value, so restarting copies it and the start cell is not
		// changed by play.
		boxPoistion = this.levelboxPosition;
		boxRotationGizmo.transform.rotation = new Quaternion();
		box.transform.rotation = new Quaternion();
		boxPositionGizmo.transform.position = new Vector3(this.levelboxPosition.x, cellSize, this.levelboxPosition.y);
		box.transform.position = new Vector3(box.transform.position.x, cellSize, box.transform.position.z);
		
		this.playStartAnimation(cellSize);

		// Counters reset after the drop starts. The limit returns to its original value, and the
		// counter and goal marker are redrawn.
		this.stepsCount = 0;
		this.runeCollectedCount = 0;
		this.powerUpAddedCount = 0;
		this.stepCountEdge = originalStepCountEdge;
		this.setRuneCount(0);
		this.setStepsCount(0);
		this.setAchievePosition();
		
		// Undo after a restart shares the live field array, not a copy.
		prevSceneState.prevFieldArr = this.fieldArr;
		this.UndoBtn.interactable = false;
		undoCountText.color = new Color(undoCountText.color.r, undoCountText.color.g, undoCountText.color.b, 0f);
		(UndoBtn.GetComponent(typeof(UnityEngine.UI.Image)) as UnityEngine.UI.Image).sprite = UndoLockSprite;
	}
	
	/// <summary>
	/// Closes the dialog and fades out to the map, asking it to open the next level and, when this
	/// level was newly completed, to animate it.
	/// </summary>
	public virtual void openNextLevel ()
	{
		this.hideLevelCompletedView();
		LevelsMap.autoPlayNewLevel = true;
		LevelsMap.playAnimationToNewLevel = this.isCompleteNewLevel;
		this.fadeToBlack();
	}
	
	public virtual void nextLevel ()
	{
		this.userInterfaceHelper.onNextLevel();
	}
	
	/// <summary>
	/// Destroys every spawned interactive tile and the tile and column parents.
	/// </summary>
	public virtual void destroyLevel ()
	{
		for (int i = 0; i < this.fieldGameElements.length; i++) {
			GameObject gameObject = (GameObject)this.fieldGameElements [i];
			UnityEngine.Object.Destroy (gameObject);
		}
		UnityEngine.Object.Destroy (this.toCombineObjectTiles);
		UnityEngine.Object.Destroy (this.toCombineObjectCollumns);
	}
	
	public virtual void loadLobbyLevel ()
	{
		// The music wrapper is destroyed before the map scene loads, so two tracks do not play.
		DestroyImmediate(backgroundMusicWrapper);
		Application.LoadLevel("levels-map");
	}

	/// <summary>
	/// Outside the tutorial, when the interstitial plugin object exists, it asks the plugin for an
	/// interstitial. Otherwise it fades back to the map and clears the tutorial flags.
	/// </summary>
	public virtual void backToLobby()
	{
		var sponsorPayGameObject = GameObject.Find("SponsorPayPluginPrefab");
		if(sponsorPayGameObject != null && !isTutorialScene)
		{
			var interstitialScript = sponsorPayGameObject.GetComponent("SponsorPayScript");
			interstitialScript.SendMessage("RequestInterstitial", this);
		}
		else
		{
			this.fadeToBlack();
			isTutorialScene = false;
			Utils.setAutoPlayTutorial(false);
		}
	}

	/// <summary>
	/// Hides the object, waits delay seconds, then shows it and plays its animation tree.
	/// </summary>
	public virtual IEnumerator DelayAnimation (GameObject child, float delay, string targetContainer)
	{
		child.active = false;
		yield return new WaitForSeconds(delay);
		child.active = true;
		this.playAnimation (child, targetContainer);
	}

	/// <summary>
	/// Counts the dialog's coin text up one value every 0.025 s. Example: awardedCount 2 and count
	/// 3 show 2, 3, 4, 5, then awardedCount becomes 5.
	/// </summary>
	public virtual IEnumerator addMoneyAnimated (int count)
	{
		var start = awardedCount;
		// The loop runs count + 1 times, showing start through start + count; the real total is
		// added once at the end.
		for(int i = 0; count >= i; i++)
		{
			completeDialogMoneyText.text = start + string.Empty;
			yield return new WaitForSeconds(0.025f);
			start++;
		}
		awardedCount += count;
	}

	/// <summary>
	/// Only with a reward. It clones the coin image and flies the clone toward the coin counter.
	/// After 0.5 s it plays the coin sound and refreshes the balance unless cancelled. The clone is
	/// destroyed once it passes the target's x.
	/// </summary>
	public virtual IEnumerator playCoinsAnim()
	{
		if (awardedCount > 0) 
		{
			float H = Screen.height;
			float W = Screen.width;
			
			float interfMullForIPhone = (W / H) / 1.3333334f / 1.3333334f * 1.2717178f;
			interfaceScale = Vector3.one * (Screen.height/768f);
			var dialogsScale = interfaceScale * interfMullForIPhone;
			
			var completeMoneyImages = GameObject.Find("CompleteMoneyImages");
			var completeMoneyImagesClone = (GameObject)Instantiate(completeMoneyImages);
			completeMoneyImagesClone.transform.localScale = dialogsScale;
			
			completeMoneyImagesClone.transform.position = completeMoneyImages.transform.position;
			completeMoneyImagesClone.transform.SetParent(GameObject.Find("Dialogs").transform);
			(completeMoneyImagesClone.GetComponent(typeof(Animator)) as Animator).Play("FadeAnim");
			(coinCountText.gameObject.transform.Find("Image").gameObject.GetComponent(typeof(Animator)) as Animator).Play ("AddCoinAnim");
			this.CallDellayed(this, new CallableAction(delegate() {
				if(!cancelAnimation)
					playsSound(new int [] {18});
			}), 0.5f);
			this.CallDellayed(this, new CallableAction(delegate() {
				if(!cancelAnimation)
					coinCountText.text = string.Empty + CurrencyManager.getInstance().getCurrentCurrency();
			}), 0.5f);
			
			var targetPos = coinCountText.gameObject.transform.position;
			var currentPos = completeMoneyImages.transform.position;
			
			var startAnimTime = Time.time;
			var k = 0.0f;
			var timeKoeff = 0.0f;
			// The coins fly on a parabola until they pass the target x; the easing reaches k = 1
			// at one second.
			while(completeMoneyImagesClone.transform.position.x < targetPos.x)
			{
				timeKoeff = 1 - (Time.time - startAnimTime);
				k = this.easeInOutCubic((1 - timeKoeff), 0, 1, 1);
				
				var xPos = Mathf.Lerp(currentPos.x, targetPos.x, k);
				// The parabolic lift grows with the square of horizontal travel. Example: on a
				// 1000-pixel-wide screen, 600 pixels of travel adds 360000 / 6000 = 60 pixels.
				var yPos = Mathf.Lerp(currentPos.y, targetPos.y, k) + Mathf.Pow(xPos - completeMoneyImages.transform.position.x, 2) / (6 * Screen.width);
				completeMoneyImagesClone.transform.position = new Vector3(xPos, yPos, 0);
				
				yield return new WaitForFixedUpdate();
			}
			Destroy(completeMoneyImagesClone);
		}
	}

	/// <summary>
	/// Walks a view's children recursively and restarts their Start animations. Dialog containers
	/// other than targetContainer are skipped. The three crystal groups schedule timed reveals,
	/// sounds, captions and coin awards instead of recursing.
	/// </summary>
	public virtual void playAnimation(GameObject view, string targetContainer)
	{
		// The stored rate bits say which goals were already earned; those goals give no coins
		// again.
		int levelMarkerRate = LevelMarker.getLevelMarkerRate(levelToLoad, markerToLoad);

		foreach(Transform child in view.transform)
		{
			var gameObject = child.gameObject;
			var animator = gameObject.GetComponent(typeof(Animator)) as Animator;

			if(gameObject.name == "InfoText")
				continue;

			if ((((gameObject.name == "CompliteContainer" || gameObject.name == "FailContainer") || gameObject.name == "PauseContainer") && gameObject.name != targetContainer)) {
				continue;
			}

			if(gameObject.name == "Hole3" && !gameObject.active)
			{
				continue;
			}

			if(gameObject.name == "CrystalGroup1")
			{
				if (this.isPlayHowTo) {
					gameObject.SetActive (false);
				} else {
					gameObject.SetActive (true);
					StartCoroutine (this.DelayAnimation (gameObject, 0.5f, targetContainer));
					// Every delayed step checks cancelAnimation, so a restart during the end
					// dialog stops pending coins, texts and sounds.
					CallDellayed(this, new CallableAction(delegate() {
						if(!cancelAnimation)
							playsSound (new int[] {19});
					}), 0.5f);

					CallDellayed(this, new CallableAction(delegate() {
						if(cancelAnimation)
							return;
						var infoText = GameObject.Find ("InfoText");
						(infoText.GetComponent (typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text).text = "REACH THE PORTAL";
						(infoText.gameObject.GetComponent (typeof(Animator)) as Animator).Play ("Fade");
					}), 0.5f + 0.5f);
					
					CallDellayed(this, new CallableAction(delegate() { 
						if(cancelAnimation)
							return;
						if ((levelMarkerRate & 1) == 0) {
							Debug.Log ("Coins awarded ");
							// The portal goal pays 2 coins unless bit 1 is already set.
							this.StartCoroutine (this.addMoneyAnimated (2));
						}
					}), 0.5f + 1);
				}
			}
			else if(gameObject.name == "CrystalGroup2")
			{
				float animationLength = 0;
				// The move goal compares moves net of bonus steps. Example: 40 steps with 5 bonus
				// steps counts as 35 against a goal of 35, which passes.
				if (stepsCount - powerUpAddedCount <= stepNeedToAchivment) {
					if (isPlayHowTo) {
						gameObject.SetActive (false);
					} else {
						gameObject.SetActive (true);
						StartCoroutine (this.DelayAnimation (gameObject, 3, targetContainer));

						CallDellayed(this, new CallableAction(delegate() {
							if(!cancelAnimation)
								playsSound (new int[] {19});
						}), 3);

						CallDellayed(this, new CallableAction(delegate() { 
							if(cancelAnimation)
								return;
							var infoText = GameObject.Find ("InfoText");
							(infoText.gameObject.GetComponent (typeof(Animator)) as Animator).Play ("Fade2");
							(infoText.GetComponent (typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text).text = "MANA ABOVE THE LINE";
						}), 3 + 1);

						CallDellayed(this, new CallableAction(delegate() { 
							if(cancelAnimation)
								return;
							if ((levelMarkerRate & 2) == 0) {
								Debug.Log ("Coins awarded ");
								// The move goal pays 3 coins unless bit 2 is already set.
								this.StartCoroutine (this.addMoneyAnimated (3));
							}
						}), 3 + 0.5f);

					}
				} else
					gameObject.SetActive (false);

				// The end sequence lasts 3.5 s if the move goal is missed and 6.5 s if it is met,
				// so the coin fly-in waits for the second crystal.
				animationLength = stepsCount - powerUpAddedCount > stepNeedToAchivment ? 3 + 0.5f : 6 + 0.5f;

				if (isPlayHowTo) {
					animationLength = 1;
				}
				CallDellayed(this, new CallableAction(delegate() { 
					// With runes shown, CrystalGroup3 starts the coin animation instead, so it
					// does not run twice.
					if(cancelAnimation || userInterfaceHelper.isShowRune())
						return;

					StartCoroutine (this.playCoinsAnim ());
				}), animationLength - 1);

				if(!userInterfaceHelper.isShowRune())
					CallDellayed(this, new CallableAction(delegate() { 
						if(cancelAnimation)
							return;
						var infoText = GameObject.Find ("InfoText");
						(infoText.gameObject.GetComponent (typeof(Animator)) as Animator).Play ("Fade4");
						// Example: goal met, not a hint, gives 1 + 1 = 2, shown as "2/2 Goals
						// achieved".
						int rates = 1 + (((stepsCount - powerUpAddedCount) > stepNeedToAchivment) ? 0 : 1);
						if(isPlayHowTo)
							rates = 0;
						(infoText.GetComponent (typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text).text = (!isPlayHowTo) ? rates + "/2 Goals achieved" : "No goals achieved";
					}), animationLength);
			}
			else if(gameObject.name == "CrystalGroup3")
			{
				// The rune reveal waits 3 s when the move goal was missed and 6 s when it was met,
				// following the second crystal.
				int runeDelay = (stepsCount - powerUpAddedCount > stepNeedToAchivment) ? 3 : 6;

				if(isPlayHowTo || runeCollectedCount < runeCount)
				{
					gameObject.SetActive (false);
				}
				else
				{
					gameObject.SetActive(true);
					StartCoroutine(this.DelayAnimation(gameObject, runeDelay, targetContainer));

					CallDellayed(this, new CallableAction(delegate()
					{
						if(cancelAnimation) return;
						playsSound (new int[] {19});
					}), runeDelay);

					CallDellayed(this, new CallableAction(delegate()
					{ 
						if(cancelAnimation) return;

						var infoText = GameObject.Find ("InfoText");
						(infoText.gameObject.GetComponent (typeof(Animator)) as Animator).Play ("Fade3");
						(infoText.GetComponent (typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text).text = "COLLECT ALL LOST RUNES";
					}), runeDelay + 0.5f);

					CallDellayed(this, new CallableAction(delegate() 
					{
						if(cancelAnimation) return;

						if ((levelMarkerRate & 4) == 0) {
							Debug.Log ("Coins awarded ");
							// The rune goal pays 5 coins unless bit 4 is already set.
							this.StartCoroutine (this.addMoneyAnimated (5));
						}
					}), runeDelay + 0.5f);

				}

				// Example: move goal met and every rune collected gives 6 + 1.5 = 7.5 s before the
				// coin fly-in.
				float animationLength = !isPlayHowTo ? runeDelay + ((runeCollectedCount >= runeCount) ? 1.5f : 0.5f) : 1;
				Debug.Log ("Time " + animationLength);

				CallDellayed(this, new CallableAction(delegate() { 
					if(cancelAnimation)
						return;

					StartCoroutine (this.playCoinsAnim ()); 
				}), animationLength);

				CallDellayed(this, new CallableAction(delegate() 
				{
					if(cancelAnimation) return;

					var infoText = GameObject.Find ("InfoText");
					(infoText.gameObject.GetComponent (typeof(Animator)) as Animator).Play ("Fade4");
					// Example: goal missed but all runes collected gives 1 + 0 + 1 = 2, shown as
					// "2/3 Goals achieved".
					int rates = 1 + (((stepsCount - powerUpAddedCount) > stepNeedToAchivment) ? 0 : 1) + ((runeCollectedCount < runeCount) ? 0 : 1);
					if(isPlayHowTo)
						rates = 0;
					(infoText.GetComponent (typeof(UnityEngine.UI.Text)) as UnityEngine.UI.Text).text = (!isPlayHowTo) ? rates + "/3 Goals achieved" : "No goals achieved";
				}), animationLength);
			}
			else if (animator != null) {
				// Restarts the child's Start state, then descends into its children.
				animator.Play ("");
				animator.Play ("Start");
				playAnimation (gameObject, targetContainer);
			} else {
				playAnimation (gameObject, targetContainer);
			}
		}
	}
	
	/// <summary>
	/// Captures everything restoreFromSavedScene needs into a new static SceneState before a scene
	/// change: block poses, split state, field, counters, undo availability, the undo snapshot,
	/// toggles, status and dialog flags.
	/// </summary>
	public virtual void saveSceneState ()
	{
		// A fresh object each time, so a later save never edits an earlier one.
		BoxColtroller.currentSceneState = new SceneState ();

		float value = 1;
		var sumXY = boxPoistion.x + boxPoistion.y;
		if(sumXY - Mathf.Floor(sumXY) > 0)
		{
			value = 0;
		}

		// The undo count text's visibility is saved as a flag because it marks whether undo is
		// active.
		currentSceneState.undoTextVisible = undoCountText.color.a > 0;
		currentSceneState.prevBoxPosition = new UnityEngine.Vector3(this.boxPoistion.x, cellSize * (0.5f + value / 2), this.boxPoistion.y);
		currentSceneState.prevBoxRotation = this.boxRotationGizmo.transform.rotation;
		// The active small block's position is saved at height cellSize; restore uses it directly
		// for the gizmo.
		currentSceneState.prevActiveBoxPosition = new UnityEngine.Vector3(this.boxPoistion.x, cellSize, this.boxPoistion.y);
		currentSceneState.prevActiveBoxRotation = this.boxRotationGizmo.transform.rotation;
		currentSceneState.prevSmallBox1Position = this.smallBox1.transform.position;
		currentSceneState.prevSmallBox2Position = this.smallBox2.transform.position;
		currentSceneState.prevSmallBox1Rotation = this.smallBox1.transform.rotation;
		currentSceneState.prevSmallBox2Rotation = this.smallBox2.transform.rotation;
		currentSceneState.prevSmallBox2FieldLocation = this.smallBox2FieldLocation;
		currentSceneState.prevActiveBox1 = this.activeBox == this.smallBox1;
		currentSceneState.prevStepModeSmall = this.smallBoxesMode;
		// The live field array itself is stored, so the state shares it with this scene.
		currentSceneState.prevFieldArr = this.fieldArr;
		currentSceneState.prevStepsCount = this.stepsCount;
		currentSceneState.prevStepCountEdge = this.stepCountEdge;
		currentSceneState.stepBackEnabled = this.UndoBtn.interactable;
		currentSceneState.prevSceneState = this.prevSceneState;
		currentSceneState.soundsToggleState = this.soundsToggle.isOn;
		currentSceneState.musicToggleState = this.musicToggle.isOn;
		currentSceneState.powerUpAddedCount = this.powerUpAddedCount;
		currentSceneState.runeCollectedCount = this.runeCollectedCount;
		currentSceneState.gameStatus = this.gameStatus;
		currentSceneState.failedOutOfMoves = this.failedOutOfMoves;

		currentSceneState.stepsFromStart = this.stepsFromStart;
		currentSceneState.isLevelRestarted = this.isLevelRestarted;
		// The reward saved is awardedCountToSave, not the animated awardedCount.
		currentSceneState.awardedCount = this.awardedCountToSave;
		currentSceneState.isPlayHowTo = this.isPlayHowTo;
	}
	
	public virtual void backToGame ()
	{
	}

	/// <summary>
	/// Saves the scene state, fades to black, keeps the music object and loads the instructions
	/// scene. Unlike the shop path, it has no helper check.
	/// </summary>
	public virtual void openInstructions()
	{
		this.saveSceneState();
		this.fadeImage.transform.localScale = new Vector3 (2, 2, 2);
		HOTween.To (this.fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(delegate(){ this.addMusic();Application.LoadLevel("instractions");})));
	}

	public virtual void afterWinAnimation ()
	{
		if(!isCompleteNewLevel && !LevelMarker.isLevelMarkerPassed(levelToLoad, markerToLoad))
			isCompleteNewLevel = true;

		// After a hint the level restarts in afterWinAction, which clears isPlayHowTo.
		bool isHintWin = this.isPlayHowTo;
		userInterfaceHelper.afterWinAction(stepNeedToAchivment, stepsCount, isPlayHowTo, powerUpAddedCount);

		if(!isTutorialScene)
		{
			if(this.googleAnalytics != null)
			{
				if(isHintWin)
				{
					this.googleAnalytics.LogEvent(new EventHitBuilder()
					                              .SetEventCategory(Utils.getStageName(levelToLoad))
					                              .SetEventAction("Complete level with hint")
					                              .SetEventLabel("Level " + (markerToLoad + 1)));
					Kochava.FireEvent(Utils.getStageName(levelToLoad), "{\"action\":\"Complete level with hint\", \"level\" : " + (markerToLoad + 1) + "}");
				}
				else
				{
					this.googleAnalytics.LogEvent(new EventHitBuilder()
					                              .SetEventCategory(Utils.getStageName(levelToLoad))
					                              .SetEventAction("Portal Reached")
					                              .SetEventLabel("Level " + (markerToLoad + 1)));

					Kochava.FireEvent(Utils.getStageName(levelToLoad), "{\"action\":\"Portal Reached\", \"level\" : " + (markerToLoad + 1) + "}");
				}
			}
		}
	}

	/// <summary>
	/// Ends the fall and lets the helper show the fail handling.
	/// </summary>
	public virtual void afterFaleAnimation ()
	{
		this.isAnimation = 0;
		this.isfaleAnimation = false;
		userInterfaceHelper.afterFaleAction();
	}

	public virtual void showOutOfMovesDialog () // failed level
	{
		isShowDialog = this.userInterfaceHelper.showOutOfMovesDialog ();
	}

	public virtual void showFailDialog () // failed level bad condition
	{
		isShowDialog = this.userInterfaceHelper.showFailDialog ();
	}

	public virtual void hideFailedDialog (Boo.Lang.ICallable callback)
	{
		this.isShowDialog = false;
		this.userInterfaceHelper.hideFailedDialog (callback);
	}

	public virtual void setIsGamePauseOpen (bool input)
	{
		isGamePauseOpen = input;
	}

	/// <summary>
	/// Pause is not opened while the level is failed.
	/// </summary>
	public virtual void openPauseDialog ()
	{
		if(this.gameStatus != GAME_FALE)
			this.userInterfaceHelper.OnPauseClick();
	}

	/// <summary>
	/// Mutes effects immediately and fades music out over one second. Music is then muted with its
	/// volume reset to 0.3 for the next unmute.
	/// </summary>
	public virtual void hideSound ()
	{
		for (int i = 0; i < sounds.length; i++) 
		{
			AudioSource actionSound = (AudioSource)sounds[i];
			actionSound.mute = true;
		}

		this.changeSoundsVolume(backgroundMusic, backgroundMusic.volume, 0, 1, new CallableAction(delegate()
		                        {
			backgroundMusic.mute = true;
			backgroundMusic.volume = 0.3f;
		}));
	}

	/// <summary>
	/// Returns to play and cancels any pending map drag.
	/// </summary>
	public virtual void closePauseDialog ()
	{
		gameStatus = BoxColtroller.IN_GAME;
		this.userInterfaceHelper.closePauseDialog(true);
		isMapDragging = false;
	}

	/// <summary>
	/// Reapplies the mute preferences and fades music from 0 to 0.3 over one second.
	/// </summary>
	public virtual void restoreSound ()
	{
		AudioSource actionSound = null;
		for (int i = 0; i < sounds.length; i++) 
		{
			actionSound = (AudioSource)sounds[i];
			actionSound.mute = !soundActive;
		}

		backgroundMusic.mute = !musicActive;
		backgroundMusic.volume = 0;
		this.changeSoundsVolume(backgroundMusic, backgroundMusic.volume, 0.3f, 1, null);
	}
	
	/// <summary>
	/// Replaces the current level in place: destroys its tiles, builds the new field and restarts
	/// with the interface restored.
	/// </summary>
	public virtual void startSpecifiedLevel (int level, int marker)
	{
		this.destroyLevel ();
		levelToLoad = level;
		markerToLoad = marker;
		this.createField (levelToLoad, markerToLoad);

		boxRotation = new Vector2 (0, 0);
		this.restart (true);
	}

	/// <summary>
	/// True only when the counts match exactly.
	/// </summary>
	public virtual bool isAllRuneCollected()
	{
		return runeCollectedCount == runeCount;
	}

	/// <summary>
	/// failed makes this run once per fall, because Update calls it every frame while the state is
	/// a fail.
	/// </summary>
	public virtual void startFaleAnimation ()
	{
		if (failed)
			return;
		
		failed = true;
		playsSound (new int[] {9});
		Rigidbody rgbody = null;
		var tempVectForward = new Vector3 ();
		var tempVectSide = new Vector3 ();
		
		if (destroyWood != string.Empty) {
			playWoodDestroy (destroyWood);
		}

		// A simple fall drops the block straight off with physics and pushes it in the last swipe
		// direction. A complex fall first tips it over the solid cell's edge by 1.5 units.
		if (faleType == SIMPLE_FALE) {
			// In split mode only the active small block gets physics.
			if(smallBoxesMode)
			{
				rgbody = (Rigidbody)activeBox.AddComponent (typeof(Rigidbody));
				Debug.Log ("rigibody");
			}
			else
			{
				rgbody = (Rigidbody)box.AddComponent (typeof(Rigidbody));
				Debug.Log (rgbody);
			}
			// prevBoxAction is the last swipe direction. With no direction recorded, both vectors
			// stay zero and the block drops without a push.
			var action = prevBoxAction;
			if (action == "left") {
				tempVectForward = Vector3.forward;
				tempVectSide = Vector3.left;
			} else if (action == "right") {
				tempVectForward = Vector3.back;
				tempVectSide = Vector3.right;
			} else if (action == "up") {
				tempVectForward = Vector3.right;
				tempVectSide = Vector3.forward;
			} else if (action == "down") {
				tempVectForward = Vector3.left;
				tempVectSide = Vector3.back;
			}


			rgbody.AddTorque (tempVectForward * 25);
			rgbody.AddForce (tempVectSide * 25);
			
		} else {
			// The covered cells are worked out again to find which side is empty.
			int px = (int)Mathf.Floor (boxPoistion.x);
			int py = (int)Mathf.Floor (boxPoistion.y);
			var d_x = boxPoistion.x - px;
			var d_y = boxPoistion.y - py;
			
			string buttonName = null;
			if (d_x != 0) {
				d_x = 1;
			}
			if (d_y != 0) {
				d_y = 1;
			}
			
			var value = getFieldVal (px, py);
			
			
			if(value == CLOSED_LEFT_BRIDGE || value == CLOSED_RIGHT_BRIDGE)
				value = EMPTY_AREA;

			Debug.Log ("cell value" + value);
			var next_value = getFieldVal ((int)(px + d_x), (int)(py + d_y));
			
			if(next_value == CLOSED_LEFT_BRIDGE || next_value == CLOSED_RIGHT_BRIDGE)
				next_value = EMPTY_AREA;
			
			float axis = 90;
			
			if (d_x != 0) {
				// The block tips toward the side whose cell is empty: back along the axis if the
				// first cell is missing, forward if the second is.
				if (value == EMPTY_AREA) {
					boxPoistion.x = boxPoistion.x - 1.5f;
					boxRotationGizmo.transform.Rotate(Vector3.forward * axis, Space.World);
					tempVectForward = Vector3.forward;
					tempVectSide = -Vector3.right;
				} else {
					boxPoistion.x = boxPoistion.x + 1.5f;
					boxRotationGizmo.transform.Rotate(-Vector3.forward * axis, Space.World);
					tempVectForward = -Vector3.forward;
					tempVectSide = Vector3.right;
				}
			} else {
				if (value == EMPTY_AREA) {
					boxRotationGizmo.transform.Rotate(Vector3.right * -axis, Space.World);
					boxPoistion.y = boxPoistion.y - 1.5f;
					tempVectForward = -Vector3.right;
					tempVectSide = -Vector3.forward;
				} else {
					boxRotationGizmo.transform.Rotate(Vector3.right * axis, Space.World);
					boxPoistion.y = boxPoistion.y + 1.5f;
					tempVectForward = Vector3.right;
					tempVectSide = Vector3.forward;
				}
			}
			// The tipping roll is slower (0.7 s). Update plays it with an out-cubic ease and does
			// not move the gizmo, so only the rotation is animated.
			animationSpeed = 0.7f;
			boxRotationFrom = box.transform.rotation;
			boxRotationTo = boxRotationGizmo.transform.rotation;
			startTime = Time.time;
			isfaleAnimation = true;
		
			// Physics goes on the big block with a stronger push (75) and spin (100) than a
			// straight drop (25 each).
			rgbody = (Rigidbody)box.AddComponent (typeof(Rigidbody));
			rgbody.AddForce (tempVectSide * 75);
			rgbody.AddTorque (tempVectForward * 100);
		}

		// The rigidbody is removed after one second so the next restart or undo is not pushed by
		// leftover physics.
		CallDellayed(this, new CallableAction(delegate() {
			Destroy(rgbody);
			this.afterFaleAnimation();
		}), 1);
	}
	
	/// <summary>
	/// Plays the win sound after 0.2 s (a different id during a hint), fades the music out, and
	/// sinks the block below the floor over 2 s before afterWinAnimation runs.
	/// </summary>
	public virtual void startWinAnimation ()
	{
		CallDellayed(this, new CallableAction(delegate() {playsSound (new int[] {isPlayHowTo ? 25 : 13});}), 0.2f);

		this.changeSoundsVolume(backgroundMusic, backgroundMusic.volume, 0, 1, new CallableAction(delegate() {
			backgroundMusic.mute = true;
			backgroundMusic.volume = 0.3f;
		}));

		HOTween.To (box.transform, 2, new TweenParms().Prop("position", new Vector3(boxPoistion.x, -cellSize, boxPoistion.y)).Ease(EaseType.EaseInOutCubic).OnComplete(new TweenDelegate.TweenCallback(this.afterWinAnimation)));
	}

	/// <summary>
	/// Runs once a roll has finished, in this order: win (with a life refill outside the tutorial),
	/// pending button presses, then a pending merge.
	/// </summary>
	public virtual void checkPostMotion ()
	{
		Debug.Log ("checkPostMotion :::::::::::::::");
		if (gameStatus == GAME_WIN) {
			var currentLives = CurrencyManager.getInstance().getLifes();
			// A win refills a life outside the tutorial when below the maximum.
			if(!isTutorialScene && currentLives < CurrencyManager.getInstance().lifeMaxCount)
				CurrencyManager.getInstance().AddLife(100);
			startWinAnimation();

		}

		if (buttonPressed.length > 0)
		{
			checkButtons(buttonPressed);
			Debug.Log ("checkPostMotion button pressed");
		}
		if (connectingBoxes) {
			Debug.Log ("connectingBoxes ");
			connectBoxes ();
		}
	}

	public virtual void callBoxActoinForMove (string command)
	{
		// An empty command, such as a replayed swap, is not counted as a move.
		if (command == string.Empty)
			return;
		

		stepsFromStart++;

		Debug.Log ("callBoxActoinForMove : " + command);
		// Defaults are for an upright tall block. Example: upright at (2, 3), "right" moves 1.5 to
		// (3.5, 3), lying. Another "right" moves 1.5 to (5, 3), upright again, while "up" from
		// (3.5, 3) moves 1 to (3.5, 4).
		var rollDistanceX = 1.5f;
		var rollDistanceY = 1.5f;

		this.deltaToXMove = 1f;
		this.deltaToYMove = 1f;

		// Small blocks are 1x1x1, so every roll moves exactly one cell and pivots half a cell
		// away.
		if (this.smallBoxesMode) {
			rollDistanceX = 1;
			rollDistanceY = 1;
			this.deltaToXMove = 0.5f;
			this.deltaToYMove = 0.5f;
		}


		// A half-unit coordinate means the block lies along that axis. A roll across it moves only
		// 1 cell, while a roll along it moves 1.5 (from lying centre to upright, or back).
		if (boxPoistion.x - Mathf.Floor (boxPoistion.x) > 0) {
			rollDistanceY = 1;
			this.deltaToYMove = 0.5f;
		}
		if (boxPoistion.y - Mathf.Floor (boxPoistion.y) > 0) {
			rollDistanceX = 1;
			this.deltaToXMove = 0.5f;
		}

		// The field rows are copied before the move, so undo gets the pre-move bridge and rune
		// state even after checkButtons or collectRune change fieldArr.
		prevSceneState.prevFieldArr = new UnityScript.Lang.Array ();
		for (int i = 0; i < fieldArr.length; i++) {
			UnityScript.Lang.Array fieldArrI = (UnityScript.Lang.Array)fieldArr [i];
			prevSceneState.prevFieldArr.push (fieldArrI.slice (0, fieldArrI.length));
		}
		
		prevSceneState.prevActiveBox = activeBox;
		if (prevSceneState.prevActiveBox != null)
			prevSceneState.prevActiveBoxName = prevSceneState.prevActiveBox.name;
		prevSceneState.prevStepModeSmall = smallBoxesMode;
		
		// The saved height is cellSize for an upright block and half of it for a lying one.
		var value = (float)1;
		var sumXY = boxPoistion.x + boxPoistion.y;
		if (sumXY - Mathf.Floor (sumXY) > 0) {
			value = 0;
		}
		prevSceneState.prevBoxPosition = new Vector3 (boxPoistion.x, cellSize * (0.5f + value / 2), boxPoistion.y);
		prevSceneState.prevBoxRotation = boxRotationGizmo.transform.rotation;
		prevSceneState.prevActiveBoxPosition = new Vector3 (boxPoistion.x, cellSize, boxPoistion.y);
		prevSceneState.prevActiveBoxRotation = boxRotationGizmo.transform.rotation;
		prevSceneState.runeCollectedCount = runeCollectedCount;
		// Each move enables a single undo and shows its count.
		this.UndoBtn.interactable = true;
		undoCountText.color = new Color(undoCountText.color.r, undoCountText.color.g, undoCountText.color.b, 1f);
		(UndoBtn.GetComponent(typeof(UnityEngine.UI.Image)) as UnityEngine.UI.Image).sprite = UndoNormalSprite;

		// Only the moved axis keeps a pivot offset, and its sign follows the direction.
		if (command == "up") {
			boxPoistion.y = boxPoistion.y + rollDistanceY;
			deltaToXMove = 0;
		} else if (command == "down") {
			boxPoistion.y = boxPoistion.y - rollDistanceY;
			deltaToXMove = 0;
			deltaToYMove = -deltaToYMove;
		} else if (command == "left") {
			boxPoistion.x = boxPoistion.x - rollDistanceX;
			deltaToXMove = -deltaToXMove;
			deltaToYMove = 0f;
		} else if (command == "right") {
			boxPoistion.x = boxPoistion.x + rollDistanceX;
			deltaToYMove = 0f;
		}

		// The fall check runs before placement. checkBoxFieldPlacement can reset gameStatus from
		// this result, for example to GAME_WIN on the hole.
		checkFaleState (boxPoistion);
		var axis = 90f;
		this.animationSpeed = 0.3f;
		checkBoxFieldPlacement ();

		if(this.gameStatus == GAME_FALE)
		{
			axis = 90f;
			this.animationSpeed = 0.3f;
		}

		// Quarter turns about world x roll the block forward or back along z, and about world z
		// roll it left or right along x.
		if (command == "up") {
			boxRotationGizmo.transform.Rotate (Vector3.right * axis, Space.World);
		} else if (command == "down") {
			boxRotationGizmo.transform.Rotate (Vector3.right * -axis, Space.World);
		} else if (command == "left") {
			boxRotationGizmo.transform.Rotate (Vector3.forward * axis, Space.World);
		} else if (command == "right") {
			boxRotationGizmo.transform.Rotate (-Vector3.forward * axis, Space.World);
		}

		startBoxAnimation (false);
		// The step counter is raised only after the new position and fall state are set, because
		// setStepsCount may switch gameStatus to an out-of-moves fail.
		this.setStepsCount (this.stepsCount += 1);
	}

	/// <summary>
	/// The helper draws the counter and reports whether the limit is reached.
	/// </summary>
	public virtual void setStepsCount(int steps)
	{
		isStepCountEnded = this.userInterfaceHelper.setStepsCount(steps, colbMaxHeight, stepCountEdge, stepNeedToAchivment, powerUpAddedCount);

		// Out-of-moves is raised once; a fall already in progress keeps its own fail handling.
		if(isStepCountEnded && gameStatus != GAME_FALE)
		{
			this.gameStatus = GAME_FALE;
			failedOutOfMoves = true;
			userInterfaceHelper.afterOutOfMovesAction();
		}
	}

	public virtual void setRuneCount(int runes)
	{
		this.userInterfaceHelper.setRuneCollectedCount(runes, runeCount);
	}
	
	/// <summary>
	/// Fades the overlay to clear, then scales it to zero so it no longer covers the screen.
	/// </summary>
	public virtual void fadeFromBlack()
	{
		HOTween.To (this.fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseOutCubic).OnComplete(delegate() {this.fadeImage.transform.localScale = new Vector3 (0, 0, 0);}));
	}

	/// <summary>
	/// Fades to the map.
	/// </summary>
	public virtual void InterstitialCallback()
	{
		this.fadeToBlack();
	}
	/// <summary>
	/// Enlarges the overlay to cover the screen, then fades it to black and loads the map.
	/// </summary>
	public virtual void fadeToBlack()
	{
		this.fadeImage.transform.localScale = new Vector3 (2, 2, 2);


		// Leaving within the first two moves, without a restart and outside the tutorial, gives
		// back a life (AddLife(100)) before the fade.
		if(stepsFromStart < 3 && !isLevelRestarted && !isTutorialScene)
		{
			CurrencyManager.getInstance().AddLife(100);
			CallDellayed(this, new CallableAction(delegate() {
				HOTween.To (this.fadeImage, ConstantContainer.fadeDuration, new TweenParms ().Prop ("color", new Color (0, 0, 0, 1)).Ease (EaseType.EaseOutCubic).OnComplete (new TweenDelegate.TweenCallback (this.loadLobbyLevel)));
			}), 0.5f);
		}
		else HOTween.To (this.fadeImage, ConstantContainer.fadeDuration, new TweenParms ().Prop ("color", new Color (0, 0, 0, 1)).Ease (EaseType.EaseOutCubic).OnComplete (new TweenDelegate.TweenCallback (this.loadLobbyLevel)));
	}

	/// <summary>
	/// Fades out, destroys the music object and loads the horizontal map scene.
	/// </summary>
	public virtual void fadeToBlackWithComplete()
	{
		this.fadeImage.transform.localScale = new Vector3 (2, 2, 2);
		HOTween.To (this.fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutCubic).OnComplete(delegate() {
			DestroyImmediate(backgroundMusicWrapper);
			Application.LoadLevel ("horizontal-levels-map");
		}));
	}

	public virtual void openStageMenu()
	{
		fadeToBlackWithComplete();
	}

	public virtual void OnQuitClick ()
	{
		this.userInterfaceHelper.OnQuitClick();
	}
	
	/// <summary>
	/// Collapses the fade overlay immediately.
	/// </summary>
	public virtual void setFadeToBlackZero()
	{
		this.fadeImage.transform.localScale = new Vector3 (0, 0, 0);
	}

	/// <summary>
	/// When true, LateUpdate leaves the camera alone.
	/// </summary>
	public bool isCameraStoped = false;
	/// <summary>
	/// Last swipe or replayed direction. startFaleAnimation uses it to push a dropping block.
	/// </summary>
	public string prevBoxAction = string.Empty;
	public Vector2 startTouchPosition;

	public UnityEngine.UI.Button restartButton;
	/// <summary>
	/// Set by restart to stop pending end-dialog callbacks.
	/// </summary>
	public bool cancelAnimation = false;
	/// <summary>
	/// Guards startFaleAnimation to one run per fall. Undo and restart clear it.
	/// </summary>
	private bool failed = false;
	/// <summary>
	/// Set when the move limit ends the level. It selects the out-of-moves dialog and stops Update
	/// from starting a fall animation.
	/// </summary>
	private bool failedOutOfMoves = false;
	public UnityEngine.UI.RawImage fadeImage;

	/// <summary>
	/// Real blocks set aside while hint ghosts replace them. restart destroys the ghosts and
	/// reactivates these.
	/// </summary>
	private GameObject savedBox;
	private GameObject savedSmallBox1;
	private GameObject savedSmallBox2;

	/// <summary>
	/// Camera follow runs after Update, so it sees the gizmo position set for this frame.
	/// </summary>
	public virtual void LateUpdate ()
	{
		if(isCameraStoped)
			return;
		
		if (this.gameStatus != ANIMATION && !isMapDragging) {
			
			// The camera eases 5% toward the block each frame unless the map is being dragged or a
			// scripted camera move is running.
			var newX = this.cameraTarget.transform.position.x + (boxPositionGizmo.transform.position.x - cameraTarget.transform.position.x) * 0.05f;
			cameraTarget.transform.position = new Vector3(newX, cameraTarget.transform.position.y, cameraTarget.transform.position.z);
			var newZ = this.cameraTarget.transform.position.z + (boxPositionGizmo.transform.position.z - cameraTarget.transform.position.z) * 0.05f;
			cameraTarget.transform.position = new Vector3(cameraTarget.transform.position.x, cameraTarget.transform.position.y, newZ);
		}

		if (this.gameStatus != BoxColtroller.ANIMATION && isMapDragging) {
			// While dragging, the camera target lerps toward the clamped drag point at about a
			// sixth of the gap per frame at 60 fps.
			this.cameraTarget.transform.position = Vector3.Lerp(this.cameraTarget.transform.position, this.dragPosition, Time.deltaTime * 10);
		}
	}

	private void processBackButton()
	{
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			// Escape opens pause only during normal play.
			if(this.gameStatus == GAME_PAUSED || this.gameStatus == GAME_WIN || this.gameStatus == GAME_FALE || isPlayHowTo)
				return;

			this.openPauseDialog();
		}
	}

	/// <summary>
	/// Handles Escape, advances any running roll and its end-of-roll checks, then takes the next
	/// hint move or the next touch input when play is unlocked.
	/// </summary>
	public virtual void Update()
	{
		this.processBackButton();

		float swipeX = 0, swipeY = 0, angle = 0, distance = 0;
		string swipeOrientation = string.Empty;

		if (isAnimation > 0) {
			// t runs from 1 down to 0 over animationSpeed seconds. Example: with animationSpeed
			// 0.3 and 0.15 s elapsed, t = 0.5.
			var t = 1 - (Time.time - this.startTime) / this.animationSpeed;
			if (t < 0) {
				t = 0;
				isAnimation = 0;
			}
			float curTime = 0;
			
			if(this.isfaleAnimation)
				curTime = this.easeOutCubic(1 - t, 0, 1, 1);
			else
				curTime = this.easeInOutCubic(1 - t, 0, 1, 1);
			
			// k drives both rotation and position; halfway through a roll it is 0.5.
			var k = this.easeInOutCubic(1 - t, 0, 1, 1);
			
			var boxRotate = Quaternion.Lerp(this.boxRotationFrom, this.boxRotationTo, k);
			// Position is slerped and then projected onto a circle around the pivot edge (target
			// minus deltaToXMove/deltaToYMove), so the block swings over its edge instead of
			// sliding.
			var boxPosition = Vector3.Slerp(this.boxTranslationFrom, this.boxTranslationTo, k);
			// The pivot sits half a block (0.5) behind the target for a short side, or a full
			// block (1) for the long side; startBoxAnimation snaps the delta to ±0.5 when the
			// block ends upright.
			var pivot = new Vector3(boxTranslationTo.x - this.deltaToXMove, 0, boxTranslationTo.z - this.deltaToYMove);
			// Example: standing at (2, 3) and rolling right gives target (3.5, 0.5, 3) and pivot
			// (2.5, 0, 3), the right edge of cell 2, so the swing radius is about 1.12.
			var swungPosition = pivot + (boxPosition - pivot).normalized * (boxTranslationTo - pivot).magnitude;
			if(!isfaleAnimation)
				boxPositionGizmo.transform.position = swungPosition;
			
			// The hidden big block and the active small block both take the blended rotation.
			box.transform.rotation = boxRotate;
			
			if(activeBox)
				activeBox.transform.rotation = boxRotate;
			
			// Post-motion checks run only once the roll finishes (t clamped to 0). When the move
			// limit is hit with no fall pending, they are skipped so buttons and the win are not
			// processed after the step counter has already failed the level.
			if (t == 0 && !isfaleAnimation)
				if(faleType != -1 || !isStepCountEnded)
					this.checkPostMotion();
			
			// A fall with two cells off the board starts at once; a fall that tips over an edge
			// waits until the roll is 90% done, so the block visibly reaches the edge first.
			if (this.gameStatus == GAME_FALE && !failedOutOfMoves) {
				if (faleType == SIMPLE_FALE) {
					startFaleAnimation ();
				} else if (t <= 0.1f) {
					startFaleAnimation ();
				}
			}

		}
		// Input is accepted only while in play with no dialog open, the move limit not reached, no
		// pending merge and no pending switch presses; otherwise post-motion work could overlap a
		// new roll.
		if (this.gameStatus != IN_GAME || isGamePauseOpen || isStepCountEnded || connectingBoxes || buttonPressed.length > 0) {
			return;
		}

		if (isHowToStartMove) {
			howToAnimation += Time.deltaTime;
			if (howToAnimation > animationSpeed && completeMap != null && howToStepContainer.length > 0) {
				howToAnimation = 0;
				// howToStepContainer is reversed when filled, so Pop yields the solution moves in
				// their original order. 32 means swap small blocks and has no swipe direction;
				// callBoxActoinForMove returns early on an empty command.
				var currHint = System.Convert.ToInt32(howToStepContainer.Pop ());
				// The code maps 38 to left, 39 to up, 40 to right and 37 to down. Any other code
				// leaves the command empty.
				if (currHint == 38)
					swipeOrientation =  "left";
				if(currHint == 39)
					swipeOrientation = "up";
				if(currHint == 40)
					swipeOrientation = "right";
				if(currHint == 37)
					swipeOrientation = "down";
				if(currHint == 32)
					this.swapBoxes();

				callBoxActoinForMove(swipeOrientation);
				prevBoxAction = swipeOrientation;
			}
		}

		if(isPlayHowTo)
			return;

		
		int directionSwitcher = 0;
		UnityScript.Lang.Array directionsSwipes = new string[] {"down", "left", "up", "right"};
		
		
		var direction = 0;
		// The block's screen position decides whether a touch starts a swipe or a map drag.
		var positionWorldToScreen = (Vector2)mCamera.WorldToScreenPoint(boxPositionGizmo.transform.position);
		var dW = Screen.width * 0.5f;
		
		if (Input.touchCount > 0)
		{
			// Only the first touch is read.
			var touch = Input.touches[0];
			
			if(touch.phase == TouchPhase.Began)
			{
				startTouchPosition = touch.position;
				
				var diff = (positionWorldToScreen - startTouchPosition).magnitude;
				// A touch that starts farther from the block than Screen.height * mullForSwipe
				// pans the map instead of rolling the block.
				if(diff >= Screen.height * mullForSwipe) 
				{
					isMapDragging = true;
					HOTween.Kill(cameraTarget.transform);
					dragPosition = cameraTarget.transform.position;
				}
				else
				{
					isMapDragging = false;
				}
			}
			
			if(touch.phase == TouchPhase.Moved && isMapDragging)
			{
				var prewTouchPos = startTouchPosition;
				startTouchPosition = touch.position;
				var offset = startTouchPosition - prewTouchPos;
				offset *= -1;
				// The drag offset is inverted and turned 45 degrees to match the board's diagonal
				// view, then scaled so that half a screen width spans the whole map.
				offset = rotateVector(offset, 45);
				// Example: with dW 500 and a 20-unit-wide map, 100 pixels of drag moves 4 units.
				offset.x = offset.x / dW * mapMaxXPosition;
				offset.y = offset.y / dW * mapMaxYPosition;

				dragPosition.x = Mathf.Clamp(dragPosition.x + offset.x, 0, mapMaxXPosition);
				dragPosition.z = Mathf.Clamp(dragPosition.z + offset.y, 0, mapMaxYPosition);
			}
			
			if(touch.phase == TouchPhase.Ended)
			{
				if(!isMapDragging)
				{
					swipeX = touch.position.x - startTouchPosition.x;
					swipeY = touch.position.y - startTouchPosition.y;
					distance = Mathf.Sqrt(swipeX * swipeX + swipeY * swipeY);
					// Swipes of 30 pixels or less are ignored.
					if(distance > 30)
					{
						// Atan2(x, y) + 180 maps a swipe to 0..360 degrees. Example: a swipe
						// straight up (0, 50) gives 0 + 180 = 180, index 2, "up"; straight down
						// gives exactly 360, which wraps to index 0, "down".
						angle = Mathf.Atan2(swipeX, swipeY) / Mathf.PI * 180 + 180;
						directionSwitcher = (int)Mathf.Floor(angle / 90) % 4;
						
						swipeOrientation = (string) directionsSwipes[directionSwitcher];
						Debug.Log(swipeX + " " + swipeY + " " + distance + " " + angle);
					}
				}
				
				// Drag state is cleared at the end of every touch.
				isMapDragging = false;
				dragPosition = Vector3.zero;
				startTouchPosition = Vector2.zero;
			}
		}

		if (!string.IsNullOrEmpty (swipeOrientation)) {
			callBoxActoinForMove (swipeOrientation);
			prevBoxAction = swipeOrientation;
		}
	}

	/// <summary>
	/// Rotates a 2D vector counter-clockwise by angle degrees. Example: (1, 0) by 90 gives about
	/// (0, 1).
	/// </summary>
	public virtual Vector2 rotateVector(Vector2 vector, float angle)
	{
		float radAngle = angle * Mathf.PI / 180;
		return new Vector2(vector.x * Mathf.Cos(radAngle) - vector.y * Mathf.Sin(radAngle), vector.x * Mathf.Sin(radAngle) + vector.y * Mathf.Cos(radAngle));
	}

	/// <summary>
	/// The helper decides whether to play, buy or refuse a hint.
	/// </summary>
	public virtual void showHowToComplite ()
	{
		this.userInterfaceHelper.OnHintClick(completeMap, isPlayHowTo, hintCount);
	}
	
	/// <summary>
	/// Starts a hint replay. It halves the music, swaps in ghost copies of the three blocks,
	/// restarts the level and, one second later, lets Update replay the solution. It spends one
	/// hint, saving the stock only when asked.
	/// </summary>
	public virtual void DoShowHowTo(bool isSaveToDB)
	{
		// A zero-length tween halves the volume at once.
		this.changeSoundsVolume(backgroundMusic, backgroundMusic.volume, backgroundMusic.volume / 2, 0, null);

		playsSound(new int [] {24});
		// The solution is copied before reversing so the stored completeMap keeps its order.
		howToStepContainer = new UnityScript.Lang.Array (completeMap);
		howToStepContainer.Reverse ();
		isMapDragging = false;

		savedBox = box;
		savedSmallBox1 = smallBox1;
		savedSmallBox2 = smallBox2;

		// The skin supplies the three ghost prefabs in the order big block, first small block,
		// second small block.
		box = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(currentSkin.getGhostEffectBlcks()[0], typeof(GameObject)));
		smallBox1 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(currentSkin.getGhostEffectBlcks()[1], typeof(GameObject)));
		smallBox2 = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(currentSkin.getGhostEffectBlcks()[2], typeof(GameObject)));

		// The ghost big block goes under the position gizmo so rolls move it.
		box.transform.parent = savedBox.transform.parent;

		savedBox.SetActive(false);
		savedSmallBox1.SetActive(false);
		savedSmallBox2.SetActive(false);

		// restart is called while the ghosts are in place, and isPlayHowTo is set after it, since
		// restart clears it and would otherwise tear the ghosts down.
		restart (true);
		isPlayHowTo = true;
		// Hint moves start a second after the restart drop animation.
		CallDellayed (this, new CallableAction(delegate() {	isHowToStartMove = true; }), 1);
		hintCount--;
		if(isSaveToDB)
			Utils.saveHintCount(hintCount);
		hintCountText.text = string.Empty + hintCount;

		
		if(!isTutorialScene)
		{
			if(this.googleAnalytics != null)
			{
				this.googleAnalytics.LogEvent(new EventHitBuilder()
				                              .SetEventCategory(Utils.getStageName(levelToLoad))
				                              .SetEventAction("Bought Hint")
				                              .SetEventLabel("Level " + (markerToLoad + 1)));
				Kochava.FireEvent(Utils.getStageName(levelToLoad), "{\"action\":\"Bought Hint\", \"level\" : " + (markerToLoad + 1) + "}");
			}
		}


	}

	public virtual int getHintCount()
	{
		return hintCount;
	}

	public virtual int getUndoCount()
	{
		return undoCount;
	}

	public virtual int getAddPowerCount()
	{
		return addPowerCount;
	}
	public virtual int getSkipCount()
	{
		return skipCount;
	}

	public virtual int getPortalX()
	{
		return portalX;
	}

	public virtual int getPortalY()
	{
		return portalY;
	}

	public virtual bool getIsHowTo()
	{
		return this.isPlayHowTo;
	}

	/// <summary>
	/// Runs on the given component's coroutines, so StopAllCoroutines on that component (as
	/// openShop does) cancels the pending call.
	/// </summary>
	public virtual void CallDellayed(MonoBehaviour monoBehaviour, Boo.Lang.ICallable func, float delay)
	{
		if(func != null && monoBehaviour != null)
			monoBehaviour.StartCoroutine(MakeDellayAndCall(func, delay));
	}

	/// <summary>
	/// Polls Time.time on fixed-update steps. With delay 0 the loop is skipped, so the call runs at
	/// once inside StartCoroutine.
	/// </summary>
	private IEnumerator MakeDellayAndCall(Boo.Lang.ICallable func, float delay)
	{
		var currentTime = Time.time;
		var destinationTime = Time.time + delay;

		// Waiting is done in fixed-update steps; exceptions from the callback are logged and
		// dropped so the coroutine ends.
		while(currentTime < destinationTime)
		{
			currentTime = Time.time;
			yield return new WaitForFixedUpdate();
		}

		if(func != null)
		{
			try
			{
				func.Call(new object[0]);
			}
			catch(Exception ex)
			{
				Debug.Log("Exception " + ex);
			}
		}
	}

	/// <summary>
	/// Wraps an Action so it can be passed where a Boo callable is expected; a null action does
	/// nothing.
	/// </summary>
	private class CallableAction : Boo.Lang.ICallable
	{
		private readonly Action action;

		public CallableAction(Action action)
		{
			this.action = action;
		}

		/// <summary>
		/// Arguments are ignored and the result is always null.
		/// </summary>
		public object Call(object[] args)
		{
			if(action != null)
				action();
			return null;
		}
	}

}
