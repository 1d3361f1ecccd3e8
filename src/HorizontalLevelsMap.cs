/*
 * Runs a stage-select screen that the player scrolls sideways, one page per entry in pages, and
 * snaps to whole pages when the drag ends. Start builds the cards and the animated backdrop of
 * drifting circles, swaying leaves, light rays and runes. It then chooses the first page from
 * LevelsMap.currentLevel, openStageNumber or prevSelectedStage and starts the blink coroutine.
 * Update animates leaves and rays every frame, then turns a touch or mouse drag into map movement,
 * background tint and stage-name transitions, and tweens to a target page on release. Tapping a
 * card goes through startLevelFromUI to startLeveL, which shakes a lock, opens a purchase dialog
 * or fades out to another scene. The flags openningLevel and dialogShown switch off drag and tap
 * input while a transition or dialog is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using System;
using Soomla.Store;
using UnityEngine.EventSystems;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using DG.Tweening;
using Random = UnityEngine.Random;

[System.Serializable]
public class HorizontalLevelsMap : MonoBehaviour
{
	public GameObject rootObject;
	public GameObject buttonsContainer;
	public GameObject markerTemplate;
	public Image backgroundImage;
	public Image secondBackgrounImage;
	/// <summary>
	/// Full-screen overlay. Its x scale is set to 1.2 before every fade to black, and to 0 after
	/// fadeFromBlack finishes or when a drag starts.
	/// </summary>
	public Image fadeImage;
	public Image image;
	public EventSystem eventSystem;
	/// <summary>
	/// Replaced in Awake by the second AudioSource on the "Music" object when that object exists.
	/// It plays when a locked stage is tapped.
	/// </summary>
	public AudioSource sounds;
	public GameObject backButton;
	public GameObject moneyContainer;
	public Text moneyText;

	[System.NonSerialized]
	private static int pageSize = 500;
	[System.NonSerialized]
	private static int swipeTolerance = pageSize / 10;
	private GameObject activePageIndicatorItem;
	private GameObject levelsMap;
	private GameObject allDrawObjects;
	/// <summary>
	/// Only setLevelsMapScale changes this, dividing the height by the screen aspect ratio.
	/// </summary>
	private Vector2 levelImageSize = new Vector2(2048, 2048);

	//parametrs for magnetic scroll
	private Vector2 startTouchPosition;
	private bool inertioning = false;
	private Vector2 inertia;
	private Vector3 scrollPoisition;
	/// <summary>
	/// Map x offset of the page the map last settled on. It is updated when a snap tween completes
	/// and copied from targetPos when a new drag starts.
	/// </summary>
	private int currentPos;
	/// <summary>
	/// Map x offset the map is heading to, always a non-positive multiple of pageSize once set by
	/// Start, a tap or a release.
	/// </summary>
	private int targetPos;
	/// <summary>
	/// While true, Update ignores drags and startLevelFromUI ignores taps. It is cleared by the
	/// dialog callbacks, the purchase listeners, the Escape handler, or the shake on the last card.
	/// </summary>
	private bool openningLevel = false;

	//parametrs for background animation
	public Image stageBackgroundImage;
	public Image secondStageBackgroundImage;
	public GameObject runeTemplate;
	public GameObject whiteCircleTemplate;
	public GameObject blackCircleTemplate;
	public GameObject blinksContainer;
	public Image stageName;

	public Sprite[] cardSprites;
	public Sprite[] backgroundSprites;
	public Sprite[] runesSprites;

	[System.NonSerialized]
	public static int openStageNumber = -1;

	/// <summary>
	/// One entry per card. "image" indexes cardSprites, "background" is the tint tweened into
	/// backgroundImage, and "bg_image" indexes backgroundSprites. The fourth entry is the card that
	/// loadLevelsMap shows locked and startLeveL refuses to open.
	/// </summary>
	Hashtable[] pages = 
	{
		new Hashtable(){{"image", 0}, {"background", new Color(0,0.6f,1,0.5f)}, {"title", Utils.getStageName(0)}, {"bg_image", 0}},
		new Hashtable(){{"image", 1}, {"background", new Color(1,0.6f,0,0.5f)}, {"title", Utils.getStageName(1)}, {"bg_image", 1}},
		new Hashtable(){{"image", 2}, {"background", new Color(0.4f,0.8f,0.4f,0.5f)}, {"title", Utils.getStageName(2)}, {"bg_image", 2}},
		new Hashtable(){{"image", 3}, {"background", new Color(0.4f,0.8f,0.4f,0.5f)}, {"title", "Comming-Soon"}, {"bg_image", 2}}
	};

	/// <summary>
	/// Rune placements in container units; y is negated when placed and "image" indexes
	/// runesSprites. The last seven entries repeat the first seven shifted 2320 to the left (4270 -
	/// 1950 = 2320).
	/// </summary>
	Hashtable[] runes = 
	{
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 4270}, {"y", 139}, {"id", "rune1"}, {"image", 0}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 3949}, {"y", 151}, {"id", "rune2"}, {"image", 1}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 3572}, {"y", 191}, {"id", "rune3"}, {"image", 2}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 3303}, {"y", 139}, {"id", "rune4"}, {"image", 3}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 2989}, {"y", 133}, {"id", "rune5"}, {"image", 4}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 2673}, {"y", 136}, {"id", "rune6"}, {"image", 5}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 2284}, {"y", 134}, {"id", "rune7"}, {"image", 6}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 1950}, {"y", 139}, {"id", "rune1"}, {"image", 0}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 1629}, {"y", 151}, {"id", "rune2"}, {"image", 1}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 1252}, {"y", 191}, {"id", "rune3"}, {"image", 2}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 983}, {"y", 139}, {"id", "rune4"}, {"image", 3}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 669}, {"y", 133}, {"id", "rune5"}, {"image", 4}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", 353}, {"y", 136}, {"id", "rune6"}, {"image", 5}},
		new Hashtable(){{"rotation", "0.00"}, {"offset_x", 0}, {"offset_y", 0}, {"x", -36}, {"y", 134}, {"id", "rune7"}, {"image", 6}}
	};

	/// <summary>
	/// Leaf placements: x and y are positions with y growing downward, rotation is in degrees and
	/// applied negated, offset_x and offset_y shift the image inside its pivot at native sprite
	/// size, and id names a sprite under Resources "MainMenu/".
	/// </summary>
	public Hashtable[] top_leafs = 
	{
		new Hashtable(){{"rotation", -4.92f}, {"offset_x", -54}, {"x", 923}, {"offset_y", 0}, {"id", "LEAF01"}, {"y", 48}},
		new Hashtable(){{"rotation", -19.4f}, {"offset_x", 0}, {"x", 919}, {"offset_y", -34}, {"id", "LEAF05"}, {"y", 178}},
		new Hashtable(){{"rotation", 134.72f}, {"offset_x", -23}, {"x", 941}, {"offset_y", 0}, {"id", "LEAF04"}, {"y", 152}},
		new Hashtable(){{"rotation", -116.29f}, {"offset_x", -46}, {"x", 898}, {"offset_y", 0}, {"id", "LEAF03"}, {"y", 177}},
		new Hashtable(){{"rotation", -135.56f}, {"offset_x", -43}, {"x", 894}, {"offset_y", 0}, {"id", "LEAF07"}, {"y", 175}},
		new Hashtable(){{"rotation", -42f}, {"offset_x", -23}, {"x", 915}, {"offset_y", 0}, {"id", "LEAF04"}, {"y", 203}},
		new Hashtable(){{"rotation", 101.88f}, {"offset_x", -43}, {"x", 251}, {"offset_y", 0}, {"id", "LEAF07"}, {"y", 83}},
		new Hashtable(){{"rotation", 91.73f}, {"offset_x", 0}, {"x", 244}, {"offset_y", 0}, {"id", "LEAF06"}, {"y", 89}},
		new Hashtable(){{"rotation", 100.3f}, {"offset_x", 0}, {"x", 182}, {"offset_y", -34}, {"id", "LEAF05"}, {"y", 88}},
		new Hashtable(){{"rotation", 104.07f}, {"offset_x", -23}, {"x", 194}, {"offset_y", 0}, {"id", "LEAF04"}, {"y", 82}},
		new Hashtable(){{"rotation", 103.07f}, {"offset_x", -46}, {"x", 231}, {"offset_y", 0}, {"id", "LEAF03"}, {"y", 86}},
		new Hashtable(){{"rotation", -27.98f}, {"offset_x", -46}, {"x", 222}, {"offset_y", 0}, {"id", "LEAF03"}, {"y", 83}},
		new Hashtable(){{"rotation", 117.99f}, {"offset_x", 0}, {"x", 170}, {"offset_y", -34}, {"id", "LEAF05"}, {"y", 51}},
		new Hashtable(){{"rotation", 121.26f}, {"offset_x", 0}, {"x", 138}, {"offset_y", -34}, {"id", "LEAF05"}, {"y", 57}},
		new Hashtable(){{"rotation", 40f}, {"offset_x", -23}, {"x", 203}, {"offset_y", 0}, {"id", "LEAF04"}, {"y", 51}},
		new Hashtable(){{"rotation", -169.57f}, {"offset_x", 0}, {"x", 132}, {"offset_y", 0}, {"id", "LEAF06"}, {"y", 84}},
		new Hashtable(){{"rotation", 102.1f}, {"offset_x", -23}, {"x", 174}, {"offset_y", 0}, {"id", "LEAF04"}, {"y", 99}},
		new Hashtable(){{"rotation", -44f}, {"offset_x", -46}, {"x", 152}, {"offset_y", 0}, {"id", "LEAF03"}, {"y", 44}},
		new Hashtable(){{"rotation", -4.25f}, {"offset_x", -46}, {"x", 110}, {"offset_y", 0}, {"id", "LEAF03"}, {"y", 48}},
		new Hashtable(){{"rotation", 25.1f}, {"offset_x", -70}, {"x", 924}, {"offset_y", 0}, {"id", "LEAF02"}, {"y", 84}},
		new Hashtable(){{"rotation", -31.72f}, {"offset_x", -70}, {"x", 911}, {"offset_y", 0}, {"id", "LEAF02"}, {"y", 19}},
		new Hashtable(){{"rotation", 167.41f}, {"offset_x", 0}, {"x", 877}, {"offset_y", -34}, {"id", "LEAF05"}, {"y", 54}},
		new Hashtable(){{"rotation", -19.2f}, {"offset_x", 0}, {"x", 876}, {"offset_y", -34}, {"id", "LEAF05"}, {"y", 58}},
		new Hashtable(){{"rotation", -19.98f}, {"offset_x", 0}, {"x", 140}, {"offset_y", -34}, {"id", "LEAF05"}, {"y", 316}},
		new Hashtable(){{"rotation", 138.03f}, {"offset_x", -23}, {"x", 164}, {"offset_y", 0}, {"id", "LEAF04"}, {"y", 290}},
		new Hashtable(){{"rotation", -124.32f}, {"offset_x", -46}, {"x", 116}, {"offset_y", 0}, {"id", "LEAF03"}, {"y", 315}},
		new Hashtable(){{"rotation", -131.43f}, {"offset_x", -43}, {"x", 118}, {"offset_y", 0}, {"id", "LEAF07"}, {"y", 313}},
		new Hashtable(){{"rotation", -46.84f}, {"offset_x", -23}, {"x", 135}, {"offset_y", 0}, {"id", "LEAF04"}, {"y", 341}},
		new Hashtable(){{"rotation", 25.01f}, {"offset_x", -70}, {"x", 146}, {"offset_y", 0}, {"id", "LEAF02"}, {"y", 222}}
	};

	/// <summary>
	/// Same format as top_leafs, placed under bottomLeafContainer.
	/// </summary>
	public Hashtable[] bottom_leafs = 
	{
		new Hashtable(){{"rotation", 106.23f}, {"offset_x", -43}, {"offset_y", 0}, {"x", 730}, {"id", "LEAF07"}, {"y", 694}},
		new Hashtable(){{"rotation", 92.55f}, {"offset_x", 0}, {"offset_y", 0}, {"x", 722}, {"id", "LEAF06"}, {"y", 699}},
		new Hashtable(){{"rotation", 108.13f}, {"offset_x", 0}, {"offset_y", -34}, {"x", 663}, {"id", "LEAF05"}, {"y", 698}},
		new Hashtable(){{"rotation", 103.7f}, {"offset_x", -23}, {"offset_y", 0}, {"x", 671}, {"id", "LEAF04"}, {"y", 693}},
		new Hashtable(){{"rotation", 109.48f}, {"offset_x", -46}, {"offset_y", 0}, {"x", 710}, {"id", "LEAF03"}, {"y", 697}},
		new Hashtable(){{"rotation", -25.1f}, {"offset_x", -46}, {"offset_y", 0}, {"x", 700}, {"id", "LEAF03"}, {"y", 693}},
		new Hashtable(){{"rotation", 118.62f}, {"offset_x", 0}, {"offset_y", -34}, {"x", 648}, {"id", "LEAF05"}, {"y", 661}},
		new Hashtable(){{"rotation", 115.97f}, {"offset_x", 0}, {"offset_y", -34}, {"x", 613}, {"id", "LEAF05"}, {"y", 667}},
		new Hashtable(){{"rotation", 40.22f}, {"offset_x", -23}, {"offset_y", 0}, {"x", 680}, {"id", "LEAF04"}, {"y", 662}},
		new Hashtable(){{"rotation", -160.01f}, {"offset_x", 0}, {"offset_y", 0}, {"x", 613}, {"id", "LEAF06"}, {"y", 694}},
		new Hashtable(){{"rotation", 100.01f}, {"offset_x", -23}, {"offset_y", 0}, {"x", 650}, {"id", "LEAF04"}, {"y", 709}},
		new Hashtable(){{"rotation", -40.46f}, {"offset_x", -46}, {"offset_y", 0}, {"x", 630}, {"id", "LEAF03"}, {"y", 654}},
		new Hashtable(){{"rotation", -2.8f}, {"offset_x", -46}, {"offset_y", 0}, {"x", 588}, {"id", "LEAF03"}, {"y", 658}}
	};

	/// <summary>
	/// One Leaf per top_leafs and bottom_leafs entry, top entries first. createLeafs fills it and
	/// moveLeaf animates it every frame.
	/// </summary>
	private Leaf[] myLeafs;

	/// <summary>
	/// Number of light rays. Integer division sends the first half (indices 0–4) to lightsContainer
	/// and the rest to lightsContainer2.
	/// </summary>
	private int lightCounts = 10;
	private LightRay[] rays;
	public GameObject topLeafContainer;
	public GameObject bottomLeafContainer;
	public Transform lightsContainer;
	public Transform lightsContainer2;

	/// <summary>
	/// Seconds accumulated in moveLeaf that drive the leaf sway.
	/// </summary>
	private float time = 0;
	private object mullForInterface;
	/// <summary>
	/// Counts frames in moveLight, so ray motion is tied to frame rate, which Awake caps at 60.
	/// </summary>
	private int counter;

	/// <summary>
	/// Needs screenW and screenH, so it must run after Start has measured the screen. k keeps
	/// counting across both loops, so bottom leaves fill the slots after the top ones.
	/// </summary>
	private void createLeafs()
	{
		myLeafs = new Leaf[top_leafs.Length + bottom_leafs.Length];
		// Only on screens wider than 1024 does the top container shift right, by 170 scaled by
		// height/768. For example, 1280x800 gives 170 * 800 / 768 ≈ 177; otherwise the shift is 0.
		float mull = (screenW / 1024f > 1) ? (170 * ((float)screenH / 768f)) : (0);
		topLeafContainer.transform.position = new Vector3(topLeafContainer.transform.position.x + mull, topLeafContainer.transform.position.y, 0);
		int k = 0;
		foreach(Hashtable entry in top_leafs)
		{
			addLeafToContainer(k, topLeafContainer.transform, 1, entry);
			k++;
		}
		foreach(Hashtable entry in bottom_leafs)
		{
			addLeafToContainer(k, bottomLeafContainer.transform, 1, entry);
			k++;
		}
	}

	/// <summary>
	/// Instantiates the Leaf prefab, gives its LeafImage child the sprite named by entry id,
	/// shrinks it, parents it, then records base x and rotation for moveLeaf. mull scales only x,
	/// and both callers pass 1.
	/// </summary>
	private void addLeafToContainer(int k, Transform leafContainer, float mull, Hashtable entry)
	{
		GameObject leafObject = (GameObject)Instantiate(Resources.Load("MainMenu/Leaf", typeof(GameObject)));
		GameObject leafImage = leafObject.transform.Find("LeafImage").gameObject;
		Image img = (Image)leafImage.GetComponent(typeof(Image));

		img.sprite = (Sprite)Resources.Load("MainMenu/" + entry["id"], typeof(Sprite));
		img.SetNativeSize();
		Vector2 nativeSize = (leafImage.transform as RectTransform).sizeDelta;
		(leafImage.transform as RectTransform).sizeDelta = (leafImage.transform as RectTransform).sizeDelta / 1.7f;
		Vector2 scaledSize = (leafImage.transform as RectTransform).sizeDelta;
		leafObject.transform.parent = leafContainer;
		// Reset after reparenting, because setting transform.parent keeps world scale and would
		// otherwise leave a compensating local scale.
		leafObject.transform.localScale = Vector3.one;

		float y = Convert.ToSingle(entry["y"]);
		float x = Convert.ToSingle(entry["x"]);
		x = x * mull; 
		float offset_y = Convert.ToSingle(entry["offset_y"]);
		float offset_x = Convert.ToSingle(entry["offset_x"]);
		float rotation = Convert.ToSingle(entry["rotation"]);
		rotation = -rotation;
		Vector3 angles = leafObject.transform.eulerAngles;
		angles.z = rotation;
		leafObject.transform.eulerAngles = angles;
		// y is negated so larger data values place the leaf further below the container origin.
		leafObject.transform.localPosition = new Vector3(x, -y, 0);
		// The pivot offset was written for the native sprite size. It is scaled by scaledSize/nativeSize. For
		// example, offset_x -46 on a 92-wide sprite shrunk to about 54 becomes about -27.
		leafImage.transform.localPosition = new Vector3(offset_x / nativeSize.x * scaledSize.x, -offset_y / nativeSize.y * scaledSize.y, 1);
		// Speed falls in [0.5, 1) and phase in [0, 1). Base x and negated rotation become the rest
		// pose that moveLeaf oscillates around.
		myLeafs[k] = new Leaf(leafObject.transform, Random.value * 0.5f + 0.5f, Random.value, x, rotation);
	}

	/// <summary>
	/// Each frame sets x = startX + 2 * cos(time * 2.5 * speed + phase * π) and z rotation = base ±
	/// 5 degrees at twice that frequency. With speed 1, x repeats every 2π / 2.5 ≈ 2.5 s and
	/// rotation about every 1.26 s. Position and angle are overwritten, not accumulated.
	/// </summary>
	private void moveLeaf()
	{
		float move_m_p = 2;
		float sin_koff = 5;
		time += Time.deltaTime;
		for(int i = 0; i < myLeafs.Length; i++)
		{
			float x = myLeafs[i].getStartX() + Mathf.Cos(time * sin_koff * 0.5f * myLeafs[i].getSpeed() + myLeafs[i].getPhase() * Mathf.PI) * move_m_p;
			Vector3 position = myLeafs[i].getTransform().localPosition;
			position.x = x;
			myLeafs[i].getTransform().localPosition = position;
			float rota = myLeafs[i].getRotation() + Mathf.Cos(time * sin_koff * myLeafs[i].getSpeed() + myLeafs[i].getPhase() * Mathf.PI) * 5;
			Vector3 angles = myLeafs[i].getTransform().eulerAngles;
			angles.z = rota;
			myLeafs[i].getTransform().eulerAngles = angles;
		}
	}

	/// <summary>
	/// Returns without change until createLights has filled rays. Each ray's x swings around 300 by
	/// its getDx amplitude, and its y scale swings ±0.7 around getScaleY three times faster, both
	/// paced by the frame counter.
	/// </summary>
	private void moveLight()
	{
		if(rays != null)
		{
			counter++;
			float dy = 5;
			for(int i = 0; i < rays.Length; i++)
			{
				float dx = 300 + rays[i].getDx() * Mathf.Cos(counter * rays[i].getSpeed() / 30 + rays[i].getPhase() * Mathf.PI);
				Vector3 position = rays[i].getTransform().localPosition;
				position.x = dx;
				rays[i].getTransform().localPosition = position;
				float scaleY = rays[i].getScaleY() + 0.7f * Mathf.Cos(counter * rays[i].getSpeed() / 10 + rays[i].getPhase() * Mathf.PI);
				Vector3 scale = rays[i].getTransform().localScale;
				scale.y = scaleY;
				rays[i].getTransform().localScale = scale;
			}
		}
	}

	public static string getLevelBgImage(int level)
	{
		// For example, level 2 gives "levels-map/bglevel_2".
		return "levels-map/bglevel_" + level;
	}

	public static string getLevelMarkerImage(int level, int marker)
	{
		// The path depends only on marker and is one-based, so marker 0 gives
		// "levels-map/markers/1".
		return "levels-map/markers/" + (marker + 1);
	}

	public void Awake()
	{
		Application.targetFrameRate = 60;
					
		// The third argument allows the overwrite manager that the next line enables. A new tween
		// on a property then takes over from a running tween on the same property.
		HOTween.Init( false, false, true );
		HOTween.EnableOverwriteManager( true );


		// Get the 2nd music audio source
		GameObject go = GameObject.Find("Music");
		if(go != null)
			sounds = go.GetComponents<AudioSource>()[1];
	}

	/// <summary>
	/// Widens the overlay, tweens it to opaque black over ConstantContainer.fadeDuration, and only
	/// then loads "mainMenu".
	/// </summary>
	public virtual void backToMainMenu()
	{
		Vector3 fadeScale = fadeImage.transform.localScale;
		fadeScale.x = 1.2f;
		fadeImage.transform.localScale = fadeScale;
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().
								Prop("color", new Color(0, 0, 0, 1)).
								Ease(EaseType.EaseOutCubic).
								OnComplete(()=>Application.LoadLevel("mainMenu")));
	}

	/// <summary>
	/// Builds whiteElements drifting circles, each white or black with equal chance, at a random
	/// spot in the screen box (y negative). Each gets a scale of 1.5 to 2.5, a random unit
	/// direction and a random destination. whiteElements must not exceed the length of elementsArr,
	/// and animateBlink reads every slot, so the two counts must match.
	/// </summary>
	public virtual void prepareAnimaton()
	{
		for(int i = 0; i < whiteElements; i++)
		{
			float rand = Random.value;
			GameObject go = null;
			if(rand < 0.5)
				go = (GameObject) Instantiate(whiteCircleTemplate);
			else
				go = (GameObject) Instantiate(blackCircleTemplate);

			go.transform.parent = blinksContainer.transform;
			go.transform.localPosition = new Vector3(Random.value * screenW, -Random.value * screenH, 0);

			float scale = Random.value * 1 + 1.5f;
			go.transform.localScale = Vector3.one * scale;


			float rot = Random.value * Mathf.PI * 2;
			Hashtable data = new Hashtable();
			data.Add("destPointX", Random.value * screenW);
			data.Add("destPointY", Random.value * screenH);
			data.Add("dirX", Mathf.Cos(rot));
			data.Add("dirY", Mathf.Sin(rot));
			// Values are stored as boxed floats; animateBlink unboxes them with (float) casts,
			// which need exactly that type.
			elementsArr[i] = new Hashtable(){{"object", go}, {"data", data}};
		}
	}

	/// <summary>
	/// Start replaces screenW with the width of the parent RectTransform before anything is built.
	/// </summary>
	public int screenW = Screen.width;
	public int screenH = Screen.height;

	private int whiteElements = 14;
	private Hashtable[] elementsArr = new Hashtable[14];


	/// <summary>
	/// Every 0.02 s, each circle moves by twice its direction. The direction then decays by 0.97
	/// and gains one thousandth of the remaining offset to its destination, a spring-like pull. For
	/// example, 300 units away adds 0.3 per step. Within 20 units a new random destination is
	/// picked. The loop never ends on its own.
	/// </summary>
	public virtual IEnumerator animateBlink()
	{
		while(true)
		{
			int distance = 0;
			for(int i = 0; i < elementsArr.Length; i++)
			{
				GameObject go = elementsArr[i]["object"] as GameObject;
				Hashtable data = elementsArr[i]["data"] as Hashtable;
				float dirX = (float)data["dirX"];
				float dirY = (float)data["dirY"];
				float destPointX = (float)data["destPointX"];
				float destPointY = (float)data["destPointY"];

				go.transform.localPosition = new Vector3(go.transform.localPosition.x + dirX * 2, go.transform.localPosition.y + dirY * 2, 0);

				float a = destPointX - go.transform.localPosition.x;
				float b = destPointY - go.transform.localPosition.y;

				dirX *= 0.97f;
				dirY *= 0.97f;
				dirX += a/1000;
				dirY += b/1000;

				distance = (int)Mathf.Sqrt(a * a + b * b);
				if(distance < 20)
				{
					destPointX = Random.value * screenW;
					destPointY = Random.value * screenH;
				}
				data["dirX"] = dirX;
				data["dirY"] = dirY;
				data["destPointX"] = destPointX;
				data["destPointY"] = destPointY;
				elementsArr[i]["data"] = data;
			}
			yield return new WaitForSeconds(0.02f);
		}
	}

	/// <summary>
	/// limit is a float, so i / limit is fractional (3 / 10.0 = 0.3) rather than integer 0. That
	/// fraction spreads phase, speed and swing across the rays.
	/// </summary>
	private void createLights()
	{
		float limit = lightCounts;
		rays = new LightRay[lightCounts];
		for(int i = 0; i < lightCounts; i++)
		{
			GameObject obj = (GameObject) Instantiate(Resources.Load("MainMenu/LightRay", typeof(GameObject)));
			if(i < lightCounts / 2)
				obj.transform.parent = lightsContainer;
			else
				obj.transform.parent = lightsContainer2;
			obj.transform.localPosition = Vector3.zero;
			// Flips each ray 180 degrees about z.
			obj.transform.Rotate(0, 0, 180);
			rays[i] = new LightRay(obj.transform, i / limit, i / limit * 0.1f + 0.8f, 1.3f + Random.value * 0.3f, Mathf.Cos(i / limit * 100) * 50);
		}
	}

	public int currentIndex;
	public int newIndex;

	public int[] positions = new int[]{986, 524, 52};

	/// <summary>
	/// The same hues as the pages backgrounds, in 0–255 form. For example, 0, 153, 255 is 0, 0.6, 1
	/// times 255.
	/// </summary>
	public int[][] colors = {	
					new int[]{0, 153, 255}, 
					new int[]{255, 153, 0}, 
					new int[]{102, 204, 102},
				  	new int[]{102, 204, 102}
				  	};

	public int[] destColor = new int[]{0, 153, 255};

	public int[] currentColor = new int[]{0, 153, 255};

	/// <summary>
	/// Shown by startLeveL for a locked stage that can be bought. Its submit starts a store
	/// purchase and its cancel clears the busy flags.
	/// </summary>
	public GameObject goToShopDialog;
	public GameObject unlclockPrevStageDialog;

	/// <summary>
	/// Builds the backdrop in order: circles, leaves, rays, then runes. The runes are placed twice,
	/// into the "RuneContainer1" and "RuneContainer2" objects, which must exist in the scene.
	/// </summary>
	public virtual void loadBackground()
	{
		prepareAnimaton();
		createLeafs();
		createLights();
		GameObject[] runeTarget = new GameObject[]{GameObject.Find("RuneContainer1"), GameObject.Find("RuneContainer2")};
		float scale = 1.5f;
		for(int i = 0; i < 2; i++)
		{
			GameObject container = runeTarget[i];
			for(int j = 0; j < runes.Length; j++)
			{
				Hashtable rune = runes[j];
				string id = rune["id"] as string;
				float x = Convert.ToSingle(rune["x"]);
				float y = Convert.ToSingle(rune["y"]);
				GameObject runeObject = (GameObject) Instantiate(runeTemplate);
				runeObject.name = id;
				runeObject.transform.parent = container.transform;
				runeObject.transform.localPosition = new Vector3(x, -y, 0);
				runeObject.transform.localScale = Vector3.one * scale;
				((Image)runeObject.GetComponent(typeof(Image))).sprite = runesSprites[(int)rune["image"]];
				((Image)runeObject.GetComponent(typeof(Image))).color = new Color(0, 0, 0, 0.3f);
			}
			// Only the first container gets runes at 1.5x; the second pass uses 1.
			scale = 1;
		}
	}

	/// <summary>
	/// Creates one card per page, 500 units apart at y -112.5. Each card is named by its index so
	/// taps can parse the stage back from the name. It fills the crystal and completion counts and
	/// opens locks as progress allows. The backdrop is built first.
	/// </summary>
	public virtual void loadLevelsMap()
	{
		loadBackground();

		int pos = 0;
		int currentLevel = 0;
		int k = 0;
		foreach(Hashtable page in pages)
		{
			GameObject newObject = (GameObject) Instantiate(markerTemplate);
			newObject.transform.parent = buttonsContainer.transform;

			newObject.transform.localPosition = new Vector3(pos, -112.5f, 0);
			newObject.transform.localScale = Vector3.one;
			((Image)newObject.transform.Find("BgImage").gameObject.GetComponent(typeof(Image))).sprite = cardSprites[(int)page["image"]];
			newObject.name = "" + currentLevel;


			Transform crystals = newObject.transform.Find("Crystals");
			Transform cv = crystals.transform.Find("Text");
			Transform lvComleted = newObject.transform.Find("Levels Completed");

			// The card at index 3 has its counts hidden and its lock shown, and break ends the
			// loop, so it must stay last.
			if(currentLevel == 3)
			{
				crystals.active = false;
				lvComleted.active = false;
				newObject.transform.Find("lockContainer").gameObject.SetActive(true);
				break;
			}
			int crs = getCrystalCount(currentLevel);
			int maxCrs = getMaxCrystalsCount(currentLevel);
			int lvlC = getCompletedLevelCount(currentLevel);
			int totalLv = getTotalLevelCount(currentLevel);
			// Completing every level of stage 0 unlocks stage 2, and of stage 1 unlocks stage 3. A
			// stage with zero markers also meets 0 == 0.
			if(totalLv == lvlC)
			{
				if(currentLevel == 0 && !Utils.isStage2Unlocked())
					Utils.unlockStage2();
				if(currentLevel == 1 && !Utils.isStage3Unlocked())
					Utils.unlockStage3();
			}
			if((currentLevel == 1 && !Utils.isStage2Unlocked()) || (currentLevel == 2 && !Utils.isStage3Unlocked()))
				newObject.transform.Find("lockContainer").gameObject.SetActive(true);
			// Plays the lock-opening animation on the card named by openStageNumber, 0.5 s later
			// through CallDellayed.
			if(openStageNumber == currentLevel)
			{
				newObject.transform.Find("lockContainer").gameObject.SetActive(true);
				Transform lockContainer = newObject.transform.Find("lockContainer");
				lockContainer.Find("open_lock").gameObject.SetActive(true);
				lockContainer.Find("lock_image").gameObject.SetActive(false);
				lockContainer.Find("Image").gameObject.SetActive(false);
				CallDellayed(this, new CompilerGenerated.ActionCallable(() => {
					((Animator)lockContainer.Find("open_lock").GetComponent(typeof (Animator))).Play("open");
				}), 0.5f);
			}
			((Text)newObject.transform.Find("Number").GetComponent(typeof (Text))).text = "" + (currentLevel + 1);

			((Text)cv.GetComponent(typeof (Text))).text = "" + crs + " / " + maxCrs;
			((Text)lvComleted.GetComponent(typeof (Text))).text = "" + lvlC + " / " + totalLv;

			currentLevel++;
			k++;
			pos += pageSize;
		}
	}

	public virtual int getTotalLevelCount(int level)
	{
		return LevelsMap.getLevelMarkersCount(level);
	}

	/// <summary>
	/// Counts the markers of the stage that LevelMarker reports as passed.
	/// </summary>
	public virtual int getCompletedLevelCount(int level)
	{
		int count = 0;
		for(int i = 0; i < LevelsMap.getLevelMarkersCount(level); i++)
			if(LevelMarker.isLevelMarkerPassed(level, i))
				count++;
		return count;
	}

	/// <summary>
	/// Sums the achievement slots of every marker in the stage, the denominator shown next to the
	/// crystal count.
	/// </summary>
	public virtual int getMaxCrystalsCount(int level)
	{
		int count = 0;
		for(int i = 0; i < LevelsMap.getLevelMarkersCount(level); i++)
			count += LevelMarker.GetLevelAchieveCount(level, i);
		return count;
	}

	[System.NonSerialized]
	private static int prevSelectedStage = -1;

	/// <summary>
	/// Bit j of a marker's rate marks crystal j as earned, and only bits below that marker's
	/// achievement count are counted. For example, rate 0b101 with 3 slots gives 2.
	/// </summary>
	public virtual int getCrystalCount(int level)
	{
		int count = 0;
		for(int i = 0; i < LevelsMap.getLevelMarkersCount(level); i++)
		{
			int levelMarkerRate = LevelMarker.getLevelMarkerRate(level, i);
			for(int j = 0; j < LevelMarker.GetLevelAchieveCount(level, i); j++)
			{
				count += (((1 & (levelMarkerRate >> j)) == 1)) ? (1) : (0);
			}
		}
		return count;
	}


	/// <summary>
	/// Ignored during a drag, a level opening or a dialog. If the tapped card is not the resting
	/// page, the map first scrolls there with the same background crossfade and name slide as a
	/// swipe, then calls startLeveL when the scroll tween completes. Otherwise it calls startLeveL
	/// at once.
	/// </summary>
	public virtual void startLevelFromUI(BaseEventData eventData)
	{
		PointerEventData pointData = eventData as PointerEventData;
		Debug.Log("Start Level");
		if(!pointData.dragging && !openningLevel && !dialogShown)
		{
			GameObject pressed = pointData.pointerPress;
			 
			float x = pressed.transform.localPosition.x;

			// Card "2" gives targetPos = -1000.
			targetPos = -int.Parse(pressed.name) * pageSize;

			if(targetPos != currentPos)
			{
				openningLevel = true;

				Color back = (Color)pages[-targetPos / pageSize]["background"];
				HOTween.To(backgroundImage, 0.5f, new TweenParms().Prop("color", back));

				// The new sprite goes into the second image behind. The front image fades out over
				// 0.25 s, then takes the same sprite and returns to opaque, which makes a
				// crossfade.
				secondStageBackgroundImage.sprite = backgroundSprites[(int)pages[-targetPos / pageSize]["bg_image"]];
				HOTween.To(stageBackgroundImage, 0.25f, new TweenParms().Prop("color", new Color(1,1,1,0)).
						OnComplete(()=>{
							stageBackgroundImage.sprite = backgroundSprites[(int)pages[-targetPos / pageSize]["bg_image"]];
							stageBackgroundImage.color = new Color(1,1,1,1);
						}));

				int currentMarker = -targetPos / pageSize;
				HOTween.To(stageName, 0.3f, new TweenParms().Prop("color", new Color(1,1,1,1)).Delay(0.1f));
				
				// +250 when the map sits left of or on the target and must move right, otherwise
				// -250. The name slides out that way, then reenters from the opposite side.
				int dir = ((levelsMapTransform.localPosition.x <= targetPos) ? 1 : -1) * 250;

				stageName.transform.localPosition = new Vector3(0, stageName.transform.localPosition.y, 0);
				HOTween.To(stageName.transform, 0.15f, new TweenParms().
							Prop("localPosition", new Vector3(dir, stageName.transform.localPosition.y, 0))
							.OnComplete(()=>{
								stageName.transform.localPosition = new Vector3(-dir, stageName.transform.localPosition.y, 0);
								if(currentMarker == 0)
									stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Underground", typeof(Sprite));
								else if(currentMarker == 1)
									stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Desert", typeof(Sprite));
								else if(currentMarker == 2)
									stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Island", typeof(Sprite));
								else if(currentMarker == 3)
									stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Comming-Soon", typeof(Sprite));
								HOTween.To(stageName.transform, 0.15f, new TweenParms().Prop("localPosition", new Vector3(0, stageName.transform.localPosition.y, 0)));
							} ));


				// startLeveL waits for this tween, so the chosen stage is centred before any fade
				// or dialog starts.
				HOTween.To(levelsMapTransform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(targetPos, levelsMapTransform.localPosition.y, 0)).Ease(EaseType.EaseOutCubic).OnComplete(()=>{
							startLeveL(pressed);
						}));
			}
			else
				startLeveL(pressed);
		}
	}

	/// <summary>
	/// Branches on the card index parsed from its name. Card 3 only shakes its lock. Locked cards 1
	/// and 2 shake, then open a dialog. A negative index starts the tutorial. Any other index fades
	/// out and records the level in LevelsMap.currentLevel.
	/// </summary>
	public virtual void startLeveL(GameObject marker)
	{
		int currLevel = int.Parse(marker.name);
		Transform lock_image = marker.transform.Find("lockContainer").Find("lock_image");

		if(currLevel == 3)
		{
			DG.Tweening.DOTween.Shake(() => lock_image.localPosition, x => lock_image.localPosition = x, 0.5f, 10, 10, 45, true);
			openningLevel = false;
		}
		else if((currLevel == 1 && !Utils.isStage2Unlocked()) || (currLevel == 2 && !Utils.isStage3Unlocked()))
		{
			if(sounds != null)
				sounds.Play();
			dialogShown = true;
			 // The dialog appears only after the 0.5 s shake completes. dialogShown is set first
			 // so input stays blocked during the shake.
			 DG.Tweening.DOTween.Shake(() => lock_image.localPosition, x => lock_image.localPosition = x, 0.5f, 10, 10, 45, true).OnComplete(()=>{
				// Tapping stage 3 while stage 2 is still locked shows the unlock-previous dialog,
				// whose submit only clears the flags. Any other locked case goes to the shop
				// dialog.
				if(currLevel == 2 && !Utils.isStage2Unlocked())
				{
					unlclockPrevStageDialog.SetActive(true);
					((BuyDialog)unlclockPrevStageDialog.GetComponent(typeof(BuyDialog))).OnDialogSubmitted = new CompilerGenerated.ActionCallable(() => {
							openningLevel = false;
							dialogShown = false;
					});
				}
				else
				{
					goToShopDialog.SetActive(true);
					((BuyDialog)goToShopDialog.GetComponent(typeof(BuyDialog))).OnDialogSubmitted = new CompilerGenerated.ActionCallable(() => 
					{
						// Buys the desert stage when stage 2 is locked, otherwise the island
						// stage. The outcome arrives through the listeners on Splash set in Start.
						StoreInventory.BuyItem((!Utils.isStage2Unlocked()) ? ("stage_desert") : ("stage_island"));
					});
					((BuyDialog)goToShopDialog.GetComponent(typeof(BuyDialog))).OnDialogCanceled = new CompilerGenerated.ActionCallable(() => 
					{
						openningLevel = false;
						dialogShown = false;
					});
				}
			});
		}
		else if(currLevel < 0)
		{
			BoxColtroller.isTutorialScene = true;
			LevelsMap.currentSkin = StagesSkins.getSkin(0);
			openTutorial(marker);
		}
		else
		{
			openningLevel = true;
			fadeToBlack(marker);
			LevelsMap.currentLevel = currLevel;
		}
	}

	/// <summary>
	/// Callback shape HOTween needs for TweenCallbackWParms; it loads the scene named "levels-map".
	/// </summary>
	private void mapHidden(TweenEvent data)
	{
		Application.LoadLevel("levels-map");
	}

	/// <summary>
	/// The overlay fade ends after fadeDuration and loads the next scene. The card's rise of 50
	/// world units and growth to 1.2x run for twice that time, so the scene changes midway through
	/// them.
	/// </summary>
	public virtual void fadeToBlack(GameObject marker)
	{
		Vector3 fadeScale = fadeImage.transform.localScale;
		fadeScale.x = 1.2f;
		fadeImage.transform.localScale = fadeScale;
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().
								Prop("color", new Color(0, 0, 0, 1)).
								Ease(EaseType.EaseOutCubic).
								OnComplete(new TweenDelegate.TweenCallbackWParms(mapHidden)));
		HOTween.To(marker.transform, ConstantContainer.fadeDuration * 2, new TweenParms().
								Prop("position", new Vector3(marker.transform.position.x, marker.transform.position.y + 50, marker.transform.position.z)).
								Ease(EaseType.EaseOutCubic));
		HOTween.To(marker.transform, ConstantContainer.fadeDuration * 2, new TweenParms().
								Prop("localScale", new Vector3(1.2f, 1.2f, 1)).
								Ease(EaseType.EaseOutCubic));
	}

	/// <summary>
	/// Same fade as fadeToBlack, but it loads "mainScene" and only scales the card.
	/// </summary>
	public virtual void openTutorial(GameObject marker)
	{
		Vector3 fadeScale = fadeImage.transform.localScale;
		fadeScale.x = 1.2f;
		fadeImage.transform.localScale = fadeScale;
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().
								Prop("color", new Color(0, 0, 0, 1)).
								Ease(EaseType.EaseOutCubic).
								OnComplete(()=>Application.LoadLevel("mainScene")));
		HOTween.To(marker.transform, ConstantContainer.fadeDuration * 2, new TweenParms().
								Prop("localScale", new Vector3(1.2f, 1.2f, 1)).
								Ease(EaseType.EaseOutCubic));
	}

	/// <summary>
	/// Fades the overlay to transparent, then collapses its x scale to 0.
	/// </summary>
	public virtual void fadeFromBlack()
	{
		Vector3 fadeScale = fadeImage.transform.localScale;
		fadeScale.x = 1.2f;
		fadeImage.transform.localScale = fadeScale;
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().
								Prop("color", new Color(0, 0, 0, 0)).
								Ease(EaseType.EaseOutCubic).
								OnComplete(()=>{
									Vector3 hiddenScale = fadeImage.transform.localScale;
									hiddenScale.x = 0;
									fadeImage.transform.localScale = hiddenScale;
								}));
	}

	/// <summary>
	/// Divides the stored height by the aspect ratio; for example, 1920x1080 turns 2048 into about
	/// 1152. Each call divides again, so it is meant to run once per scene.
	/// </summary>
	public virtual void setLevelsMapScale()
	{
		levelImageSize.y = levelImageSize.y / (((float)Screen.width) / ((float)Screen.height));
	}

	private bool alphaAnimStarted = false;
	private bool dialogShown = false;

	public virtual void setScrollPosition(float pos)
	{
		Vector3 position = levelsMapTransform.localPosition;
		position.x = pos;
		levelsMapTransform.localPosition = position;
	}

	public virtual void openShopForFreeCoins()
	{
		Utils.selectedShopTab = 0;
		openShop();
	}

	/// <summary>
	/// Records the current page by truncating -x / pageSize. x = -1000 gives 2, and a mid-drag x of
	/// -730 gives 1.46, stored as 1.
	/// </summary>
	public virtual void openShop()
	{
		prevSelectedStage = (int)-(levelsMapTransform.localPosition.x / pageSize);
		Vector3 fadeScale = fadeImage.transform.localScale;
		fadeScale.x = 1.2f;
		fadeImage.transform.localScale = fadeScale;
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, new TweenParms().
								Prop("color", new Color(0, 0, 0, 1)).
								Ease(EaseType.EaseOutCubic).
								OnComplete(()=>Application.LoadLevel("shop")));
	}

	/// <summary>
	/// Allows [-(pages.Length * pageSize), pageSize], which is [-2000, 500] for four pages. That is
	/// wider than the resting range [-1500, 0], so a drag can overshoot before release snaps back.
	/// </summary>
	public virtual float clampMapPosition(float pos)
	{
		Vector3 clampedBar = new Vector3();
		clampedBar.x = Mathf.Clamp(pos, Mathf.Min(0, -1 * (pages.Length * pageSize)), pageSize);
		return clampedBar.x;
	}

	/// <summary>
	/// Rubber-banding: past an edge, the drag delta is divided by a whole number from 1 to 10 that
	/// grows with the overshoot. For example, currX = 100 gives (100 + 1500) / 400 = 4, and currX =
	/// -1600 gives 1600 / 400 = 4, so the map moves a quarter as fast. Inside the range the divisor
	/// is 1.
	/// </summary>
	public virtual float clampMapShift(float delta)
	{
		float currX = levelsMapTransform.localPosition.x;
		// how slow we must drag a level map when it passed it's limit
		int mull = 1;
		if(currX > 0)
			mull = (int)Mathf.Clamp((currX + (pages.Length - 1) * pageSize) / 400, 1, 10);
		else if(currX < (pages.Length - 1) * -pageSize)
			mull = (int)Mathf.Clamp(Mathf.Abs(currX) / 400, 1, 10);
		delta = delta / mull;
		return clampMapPosition(levelsMapTransform.localPosition.x + delta);
	}

	/// <summary>
	/// delta runs from 0 when the map is half a page away to 1 when it sits on the target page. dir is -1, 0
	/// or 1 toward the page being left.
	/// </summary>
	public virtual void setColor(float delta, float targetPos, int dir)
	{
		// Pages outside 0–2 leave the colours unchanged, so the last page never drives this blend.
		// For example, dm = -1000 gives page 2.
		float page = -targetPos / pageSize;
		if(page > 2 || page < 0)
			return;
		// prevPage is clamped into 0–2 so it always indexes a tinted page. The tint lerps from
		// prevPage's colour at delta 0 to page's at delta 1.
		float prevPage = page - dir;
		float nextPage = page + dir;

		if(page - dir < 0)
			prevPage = 0;
		if(page - dir > 2)
			prevPage = 2;
		if(nextPage < 0)
			nextPage = 1;
		if(nextPage > 2)
			nextPage = 1;
		Color currTarget = (Color)pages[(int)page]["background"];
		Color currPrevTarget = (Color)pages[(int)prevPage]["background"];
		backgroundImage.color = Color.Lerp(currPrevTarget, currTarget, delta);

		// With a direction, the target page's sprite is placed in the second image early (delta ≤
		// 0.2). The front image then fades with alpha 1 - delta so the second shows through. From
		// delta 0.8 the front already carries the target sprite.
		if(dir != 0)
		{
			if(delta <= 0.2f)
				secondStageBackgroundImage.sprite = backgroundSprites[(int)pages[(int)page]["bg_image"]];
			if(delta >= 0.8f)
			{
				stageBackgroundImage.color = new Color(1,1,1,1);
				stageBackgroundImage.sprite = backgroundSprites[(int)pages[(int)page]["bg_image"]];
			}
			Color c1 = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), delta);
			Color c2 = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), delta);
			stageBackgroundImage.color = c1;
		}
	}

	/// <summary>
	/// delta is scaled by 1.5, so the name is fully hidden once raw delta reaches about 0.53.
	/// alphaAnimStarted then latches and stops further fading until release clears it.
	/// </summary>
	public virtual void setAlpha(float delta, bool move)
	{
		delta *= 1.5f;
		if(move && !alphaAnimStarted)
		{
			stageName.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), delta);
			if(delta >= 0.8f)
			{
				stageName.color = new Color(1, 1, 1, 0);
				alphaAnimStarted = true;
			}
		}
	}

	/// <summary>
	/// Moves the name from x 0 toward 500 * -dir as delta grows. dir -1 pushes it toward +500 and
	/// dir 0 keeps it at 0.
	/// </summary>
	public virtual void setTextPos(float delta, int dir)
	{
		int x = 500;
		stageName.transform.localPosition = Vector3.Lerp(new Vector3(0, stageName.transform.localPosition.y, 0), new Vector3(x * -dir, stageName.transform.localPosition.y, 0), delta);
	}

	/// <summary>
	/// Restarts the first AudioSource on "Music" only if it is stopped and music is enabled in
	/// settings.
	/// </summary>
	private void processMusic()
	{
		GameObject go = GameObject.Find("Music");
		if (go != null)
		{
			var music = (AudioSource)go.GetComponent(typeof (AudioSource));
			if(!music.isPlaying && Utils.isMusicActive())
					((AudioSource)go.GetComponent(typeof (AudioSource))).Play();
		}
	}

	/// <summary>
	/// Once set, further Escape presses are ignored while the fade to the main menu runs.
	/// </summary>
	private bool backClicked = false;

	/// <summary>
	/// Escape returns to the main menu when no dialog is open. Otherwise it hides the shop dialog
	/// and clears both busy flags.
	/// </summary>
	private void processPressedButton()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(backClicked)
				return;
			if(!dialogShown)
			{
				backClicked = true;
				backToMainMenu();
			}
			else
			{
				openningLevel = false;
				dialogShown = false;
				goToShopDialog.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The transform of this object, which is the part that scrolls. It is assigned in Start, and
	/// Update and the page helpers depend on it.
	/// </summary>
	private Transform levelsMapTransform;


	/// <summary>
	/// Stops the store service that Start began in the background.
	/// </summary>
	public void OnDestroy()
	{
		SoomlaStore.StopIabServiceInBg();
	}

	/// <summary>
	/// Order matters here. screenW must be measured before loadLevelsMap builds the backdrop.
	/// loadLevelsMap must read openStageNumber before it is reset. The page is chosen before the
	/// tint, sprite and position are applied.
	/// </summary>
	public void Start()
	{
		SoomlaStore.StartIabServiceInBg();
		processMusic();

		// Cancelling a purchase only releases the busy flags so input resumes.
		Splash.getInstance().onItemCancelListener = new CompilerGenerated.ActionCallable(() => {
			openningLevel = false;
			dialogShown = false;
		});

		// A completed purchase releases the busy flags and plays the lock-opening animation on
		// card "1" for the desert stage or card "2" for the island stage.
		Splash.getInstance().onItemBoughtListener = new CompilerGenerated.StringAction((string id) =>
		{
			Transform tr = null;
			Debug.Log("ON ITEM BOUGHT");
			openningLevel = false;
			dialogShown = false;
			if(id == "stage_desert")
			{
				tr = buttonsContainer.transform.Find("1");
				tr.Find("lockContainer").Find("open_lock").gameObject.SetActive(true);
				tr.Find("lockContainer").Find("lock_image").gameObject.SetActive(false);
				tr.Find("lockContainer").Find("Image").gameObject.SetActive(false);
				((Animator)tr.Find("lockContainer").Find("open_lock").GetComponent(typeof(Animator))).Play("open");
			}
			else if(id == "stage_island")
			{
				tr = buttonsContainer.transform.Find("2");
				tr.Find("lockContainer").Find("open_lock").gameObject.SetActive(true);
				tr.Find("lockContainer").Find("lock_image").gameObject.SetActive(false);
				tr.Find("lockContainer").Find("Image").gameObject.SetActive(false);
				((Animator)tr.Find("lockContainer").Find("open_lock").GetComponent(typeof(Animator))).Play("open");
			}
		});
		levelsMap = this.gameObject;
		levelsMapTransform = levelsMap.transform;
		allDrawObjects = levelsMapTransform.parent.gameObject;
		// Later screen-space layout uses the width of the parent canvas area rather than
		// Screen.width.
		screenW = (int)((RectTransform)(allDrawObjects.GetComponent(typeof (RectTransform)))).rect.width;
		screenH = Screen.height;
		moneyText.text = "" + CurrencyManager.getInstance().getCurrentCurrency() + "";
		// Only the first touch is read below, so extra touches are switched off.
		Input.multiTouchEnabled = false;
		string returnScene = null;

		loadLevelsMap();
		setLevelsMapScale();

		// With no level recorded, the map opens on the highest unlocked stage.
		if(LevelsMap.currentLevel < 0)
			if(Utils.isStage3Unlocked())
				LevelsMap.currentLevel = 2;
			else if(Utils.isStage2Unlocked())
				LevelsMap.currentLevel = 1;
			else
				LevelsMap.currentLevel = 0;

		if(openStageNumber != -1)
		{
			LevelsMap.currentLevel = openStageNumber;
			openStageNumber = -1;
		}

		fadeFromBlack();

		// LevelsMap.currentLevel must be 0–3 here, since it indexes pages.
		Color back = (Color)pages[LevelsMap.currentLevel]["background"];
		stageBackgroundImage.sprite = backgroundSprites[(int)pages[LevelsMap.currentLevel]["bg_image"]];
		backgroundImage.color = back;
		if(LevelsMap.currentLevel == 0)
		{
			stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Underground", typeof(Sprite));
			// Each branch sets currentPos to -currentLevel * pageSize, matching the map position
			// set below.
			currentPos = 0;
		}
		else if(LevelsMap.currentLevel == 1)
		{
			stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Desert", typeof(Sprite));
			currentPos = -500;
		}
		else if(LevelsMap.currentLevel == 2)
		{
			stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Island", typeof(Sprite));
			currentPos = -1000;
		}
		else if(LevelsMap.currentLevel == 3)
		{
			stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Comming-Soon", typeof(Sprite));
			currentPos = -1500;
		}

		targetPos = -1 * LevelsMap.currentLevel * pageSize;

		Vector3 mapPosition = levelsMapTransform.localPosition;
		mapPosition.x = -1 * LevelsMap.currentLevel * pageSize;
		levelsMapTransform.localPosition = mapPosition;


		// Returning from the shop overrides the stage chosen above with the page stored by
		// openShop, applying its tint, sprites and resting offset.
		if(prevSelectedStage >= 0)
		{
			Vector3 prevPosition = levelsMapTransform.localPosition;
			prevPosition.x = -1 * prevSelectedStage * pageSize;
			levelsMapTransform.localPosition = prevPosition;
			targetPos = -1 * prevSelectedStage * pageSize;
			back = (Color)pages[prevSelectedStage]["background"];
			stageBackgroundImage.sprite = backgroundSprites[(int)pages[prevSelectedStage]["bg_image"]];
			backgroundImage.color = back;
			if(prevSelectedStage == 0)
				stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Underground", typeof(Sprite));
			else if(prevSelectedStage == 1)
				stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Desert", typeof(Sprite));

			if(prevSelectedStage == 0)
			{
				stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Underground", typeof(Sprite));
				currentPos = 0;
			}
			else if(prevSelectedStage == 1)
			{
				stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Desert", typeof(Sprite));
				currentPos = -500;
			}
			else if(prevSelectedStage == 2)
			{
				stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Island", typeof(Sprite));
				currentPos = -1000;
			}
			else if(prevSelectedStage == 3)
			{
				stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Comming-Soon", typeof(Sprite));
				currentPos = -1500;
			}
			prevSelectedStage = -1;
		}

		Utils.previousScene = "horizontal-levels-map";
		// When the analytics object exists, logs this screen and fires a matching event.
		GameObject GAv3 = GameObject.Find("GAv3");
		if(GAv3 != null)
		{
			GoogleAnalyticsV3 GA = (GoogleAnalyticsV3)GAv3.GetComponent(typeof (GoogleAnalyticsV3));
			GA.LogScreen("Stages select");
			Kochava.FireEvent("Log Screen", "{\"screen\":\"Stages select\" }");
		}

		StartCoroutine(animateBlink());
	}

	/// <summary>
	/// Leaf, light and Escape handling run every frame. Drag handling stops while a level opens, a
	/// dialog is shown, or a Button is the selected UI object, so pressing a button does not also
	/// scroll the map.
	/// </summary>
	public virtual void Update()
	{
		processPressedButton();
		moveLeaf();
		moveLight();
		if(openningLevel || dialogShown)
			return;
		if(eventSystem.currentSelectedGameObject && (Button)eventSystem.currentSelectedGameObject.GetComponent(typeof(Button)) != null)
			return;

		Vector2 pointerPosition = new Vector2();
		bool start = false;
		bool mouseUp = false;

		int mapX = 0;

		// Only touch 0 is read. Began records the anchor, Moved marks a drag, and Ended marks
		// release and re-arms the name fade.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			switch (touch.phase)
			{
				case TouchPhase.Began:
					inertioning = false;
					startTouchPosition = touch.position;
					break;

				case TouchPhase.Moved :
					pointerPosition = touch.position;
					start = true;
					break;
				case TouchPhase.Ended: 
					pointerPosition = touch.position;
					mouseUp = true;
					alphaAnimStarted = false;
					break;
			}
		}
		// The pinch difference is only logged and does not affect the map.
		if (Input.touchCount == 2)
	    {
	        // Store both touches.
	        Touch touchZero = Input.GetTouch(0);
	        Touch touchOne = Input.GetTouch(1);

	        // Find the position in the previous frame of each touch.
	        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
	        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

	        // Find the magnitude of the vector (the distance) between the touches in each frame.
	        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
	        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

	        // Find the difference in the distances between each frame.
	        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
	        Debug.Log(deltaMagnitudeDiff);
	    }


		// Runs after the touch block, so on a frame where both report input, the mouse values are
		// the ones used.
		if (Input.GetMouseButtonDown(0))
		{
			inertioning = false;
			startTouchPosition = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0))
		{
			pointerPosition = Input.mousePosition;
			start = true;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			pointerPosition = Input.mousePosition;
			mouseUp = true;
			alphaAnimStarted = false;
		}

		// Position before this frame's shift is applied. The colour, name and snap maths below use
		// it.
		mapX = (int)levelsMapTransform.localPosition.x;
		int s;
		Vector2 p;
		float dm;
		EaseType et;

		if(start)
		{
			// Stops any running snap tween so the finger takes over. currentPos takes the old
			// target, so a drag that interrupts a snap continues from the page being snapped to.
			HOTween.Kill(levelsMapTransform);
			Vector3 fadeScale = fadeImage.transform.localScale;
			fadeScale.x = 0;
			fadeImage.transform.localScale = fadeScale;
			s = currentPos;
			currentPos = targetPos;
			// Movement since the previous frame. The anchor advances each frame so shifts are
			// incremental.
			p = pointerPosition - startTouchPosition;
			startTouchPosition = pointerPosition;
			// dm is the page boundary being approached, rounded away from the resting page. For
			// example, resting at -500 with mapX = -730, Floor gives dm = -1000 and delta = 1 -
			// 230/500 = 0.54.
			dm = pageSize * ((currentPos <= mapX) ? Mathf.Ceil((float)mapX / pageSize) : Mathf.Floor((float)mapX / pageSize));
			setScrollPosition(clampMapShift(p.x));

			// dir is -1 when the map is right of or on the resting page and heading to another
			// page, 0 when dm is the resting page, and 1 when the map is left of it. Resting at
			// -1000 with mapX = -730, Ceil gives dm = -500, dir -1 and delta 0.54.
			setColor(1 - Mathf.Abs(mapX - dm) / pageSize, dm, (currentPos <= mapX) ? ((dm != currentPos) ? (-1) : (0)) : (1));
			setTextPos(1 - Mathf.Abs(mapX - dm) / pageSize, (currentPos <= mapX) ? ((dm != currentPos) ? (-1) : (0)) : (1));
			setAlpha(1 - Mathf.Abs(mapX - dm) / pageSize, !(dm == currentPos));

		}
		else if(mouseUp)
		{
			inertioning = true;

			et = EaseType.EaseOutCubic;
			// Moving more than 50 past the resting page commits a full page. Resting at -500 with
			// mapX = -560, Floor gives -1000. The result is clamped to [-(pages.Length - 1) *
			// pageSize, 0], which is [-1500, 0].
			if(Mathf.Abs(currentPos - mapX) > swipeTolerance)
			{
				targetPos = (int)(pageSize * ((currentPos <= mapX) ? Mathf.Ceil((float)mapX / pageSize) : Mathf.Floor((float)mapX / pageSize)));
				if(targetPos > 0)
					targetPos = 0;
				if(targetPos <= -(pages.Length * pageSize))
					targetPos = (pages.Length - 1) * -pageSize;
			}
			else
			{
				// A short drag snaps back to the same page with a gentler in-out ease.
				targetPos = currentPos;
				et = EaseType.EaseInOutCubic;
			}

			// Same crossfade as the tap path: the new sprite goes behind and the front image
			// fades, then takes it.
			if(targetPos != currentPos)
			{
				Color back = (Color)pages[-targetPos / pageSize]["background"];
				HOTween.To(backgroundImage, 0.5f, new TweenParms().Prop("color", back));

				secondStageBackgroundImage.sprite = backgroundSprites[(int)pages[-targetPos / pageSize]["bg_image"]];
				HOTween.To(stageBackgroundImage, 0.25f, new TweenParms().Prop("color", new Color(1,1,1,0)).Ease(et).
						OnComplete(()=>{
							stageBackgroundImage.sprite = backgroundSprites[(int)pages[-targetPos / pageSize]["bg_image"]];
							stageBackgroundImage.color = new Color(1,1,1,1);
						}));
			}

			if(currentPos != targetPos)
			{
				int currentMarker = -targetPos / pageSize;
				if(currentMarker == 0)
					stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Underground", typeof(Sprite));
				else if(currentMarker == 1)
					stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Desert", typeof(Sprite));
				else if(currentMarker == 2)
					stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Island", typeof(Sprite));
				else if(currentMarker == 3)
					stageName.sprite = (Sprite)Resources.Load("Stage Select/New/Comming-Soon", typeof(Sprite));
				HOTween.To(stageName, 0.3f, new TweenParms().Prop("color", new Color(1,1,1,1)).Ease(et).Delay(0.1f));

				// The name is placed 250 to the side opposite the map's movement and slides back
				// to centre.
				int dir = ((mapX <= targetPos) ? 1 : -1) * 250;

				stageName.transform.localPosition = new Vector3(0, stageName.transform.localPosition.y, 0);
				stageName.transform.localPosition = new Vector3(-dir, stageName.transform.localPosition.y, 0);
				HOTween.To(stageName.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, stageName.transform.localPosition.y, 0)).Ease(et));
			}
			else
			{
				// Snapping back recentres and reshows the name that the drag had pushed aside and
				// faded.
				HOTween.To(stageName.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, stageName.transform.localPosition.y, 0)).Ease(et));
				HOTween.To(stageName, 0.3f, new TweenParms().Prop("color", new Color(1,1,1,1)).Ease(et));
			}

			// currentPos changes only when the snap completes. A drag started before then takes
			// targetPos as its starting page.
			HOTween.To(levelsMapTransform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(targetPos, levelsMapTransform.localPosition.y, 0)).Ease(et).OnComplete(()=>{
				inertioning = false;
				currentPos = targetPos;
			}));
		}
	}


	/// <summary>
	/// The coroutine runs on the given MonoBehaviour, so it stops if that object is destroyed or
	/// deactivated. A null function or owner schedules nothing.
	/// </summary>
	public virtual void CallDellayed(MonoBehaviour monoBehaviour, Boo.Lang.ICallable func, float delay)
	{
		if((func != null) && (monoBehaviour != null))
			monoBehaviour.StartCoroutine(MakeDellayAndCall(func, delay));
	}

	/// <summary>
	/// Polls Time.time once per fixed update until delay has elapsed. With a delay of 0 or less the
	/// loop is skipped and func runs inside the StartCoroutine call. An exception from func is
	/// logged and not rethrown.
	/// </summary>
	private IEnumerator MakeDellayAndCall(Boo.Lang.ICallable func, float delay)
	{
		float currentTime = Time.time;
		float destinationTime = Time.time + delay;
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
			catch(Exception e)
			{
				Debug.Log("Exception " + e);
			}
		}
	}

	public virtual void Main()
	{

	}
}
