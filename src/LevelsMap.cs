using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Array = UnityScript.Lang.Array;

[Serializable]
public partial class LevelsMap : MonoBehaviour, OnLifesCountListener
{
	/// <summary>
	/// Static fields marked NonSerialized keep their values across scene loads but are not saved by
	/// Unity, so they reset only when the app restarts.
	/// </summary>
	[NonSerialized]
	public static int currentLevel = 0;

	[NonSerialized]
	public static Skin currentSkin = null;

	public Camera sceneCamera;
	public RawImage fadeImage;
	public GameObject rootObject;
	public GameObject parallaxContainer;
	public GameObject buttonsContainer;
	public GameObject markerTemplate;
	public GameObject backButton;
	public GameObject TutorialButton;
	public RectTransform overlay;
	public GameObject levelsMap;

	private GameObject allDrawObjects;
	public RawImage image;
	public EventSystem eventSystem;
	public AudioSource sounds;

	private Vector2 startTouchPosition;
	private bool inertioning;
	private Vector2 inertia;

	/// <summary>
	/// (-1, -1) marks that no pointer-down position has been recorded yet, since a real touch
	/// position is not negative.
	/// </summary>
	private Vector2 onPointerDownTouchPosition = Vector2.one * -1;
	private bool isPointerClicked;
	private bool isPointerClickedFinaly;

	/// <summary>
	/// Pixel size of the full map image, 2048 wide and 4096 tall.
	/// </summary>
	private Vector2 levelImageSize = new Vector2(2048, 4096);
	private DeviceOrientation prevDeviceOrientation;

	private Vector3 levelComplitedPosition = Vector3.zero;

	private GameObject markerNeedToPath;
	private GameObject markerFromPath;

	private float initialObjectPositionY;

	Array pointImages = new Array ();

	[NonSerialized]
	public static int complitedMarkerNumber = 0;
	[NonSerialized]
	public static bool autoPlayNewLevel;
	[NonSerialized]
	public static bool playAnimationToNewLevel;
	public Array levelMarkers = new Array();
	/// <summary>
	/// -1 means no completed marker has been taken from the static complitedMarkerNumber yet.
	/// </summary>
	public int myCompletedMarkerNumber = -1;
	private bool isToNewLevelAnimationPlay;
	private bool isLockButtonAnimationPlay;

	private float parallaxMul = 1.3f;
	private float mul = 0.8192f;

	private LevelMapSkin levelMapCurrentSkin;

	public GameObject goToShopDialog;

	private Transform levelTransform;
	private Transform paralaxTransform;

	private Vector3 interfaceScale = Vector3.zero;

	public GameObject MoneyContainer;

	private bool isShowVideo;
    public GameObject spritesForMaskContainer;
    public GameObject spritesExample;

    public Transform levelMap3dTransform;

    public MonoBehaviour helpShiftRateScript;

    [NonSerialized]
    public static Array pointIndexes;
    [NonSerialized]
    public static Array pointsPositions;

    private bool pauseInterface;

    public LifeCounter lifeCounter;
    public Text lifeCounterText;

    public GameObject newBackground;
    /// <summary>
    /// Four materials for the unlocked background and five for its first showing.
    /// </summary>
    private Material[] materialUnlockedBackground = new Material[4];
    private Material materialunlockedBorder;
    private Material[] backGroundMaterialsForFirstShow = new Material[5];
    private LightContainer[] lights;
    private Transform newBackroundAnimatedTransform;
    private LightContainer animatedLight;

    private float newMapMaxY;
    private float newMapMinY;
    private float mainCameraSize;

    public GameObject backGround3D;
    public Transform lines3DContainer;
    public Transform buttons3DContainer;
    public Transform lights3DContainer;
    public Transform paralax3DContainer;
    public Transform fog3DContainer;
    public MeshRenderer[] points3DContainer;
    public LevelMarker[] levels3DMarkers;

    public float paralaxHeightDelta;
    public int clicked3DNumber;
    public Material animatedFogMaterial;

    private Array velocities = new Array();
    /// <summary>
    /// Only the last 4 drag velocities are kept, so the inertia after release reflects the final
    /// movement rather than the whole drag.
    /// </summary>
    private int maxVelocities = 4;
    private bool backClicked;
    private float inertiaTime;
    /// <summary>
    /// Inertia runs for one second, measured against inertiaTime.
    /// </summary>
    private float inertiaFullTime = 1;
    private Vector2 initialTouchPosition;

    public float ellipsedTime;
    private bool clearDOTween = true;

    private int countFogObjecs = 50;
    /// <summary>
    /// Fixed-size pool; its length matches countFogObjecs, so changing one without the other leaves
    /// slots unused or indexes out of range.
    /// </summary>
    private FogObject[] fogObjects = new FogObject[50];
    /// <summary>
    /// The fog pieces that addNewFogForAnimation fans out at the newly opened marker and that
    /// setFogPosition slides away; null until that first runs.
    /// </summary>
    private AnimatedFogObject[] animatedFogs;
    /// <summary>
    /// How far, in map units, each opening fog piece slides out: the radius of the circle that
    /// updateFogPosition clears around a marker.
    /// </summary>
    private const float NEW_FOG_SIZE = 9;
    /// <summary>
    /// Resting scale of a path dot; the dots of a newly drawn path shrink back to it.
    /// </summary>
    private Vector3 pointScaleValue = Vector3.one;
    /// <summary>
    /// When set, a path animation that starts no level ends by choosing at random
    /// (ConstantContainer.chanceToAutoplay) whether the next level auto-plays and going back to the
    /// stage map. Off.
    /// </summary>
    private bool autoPlayAfterCrystaledAnimation = false;
}
