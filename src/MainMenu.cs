/*
 * Runs the main menu scene. At Start it hooks the settings, quit and daily-bonus dialogs to
 * callbacks, sizes the decorative light rays and leaves to the canvas width, and fades in from
 * black. After a 0.5 s delay it runs the daily bonus check, once per run. Each Update handles the
 * Escape key, sways rays, text shadow and leaves with cosines, and loads any scene that a finished
 * fade asked for. All dialogs share one dim overlay, fadeImage2: it is shown by setting its x
 * scale to 1.2 and tweening alpha to 0.5, and hidden by tweening alpha to 0 and then collapsing
 * its x scale to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine.SocialPlatforms;
using Boo.Lang;
using System;
using DG.Tweening;
using UnityScript.Lang;

[System.Serializable]
public class MainMenu : MonoBehaviour 
{
	/// <summary>
	/// Static, so its value lasts across scene loads for the rest of the run.
	/// </summary>
	[System.NonSerialized]
	public static bool IsPlayIntro = true;
	/// <summary>
	/// Listener for the sounds toggle; its body is empty, so a sounds change only takes effect once
	/// settings are submitted and saved.
	/// </summary>
	public virtual void onSoundsActiveChanges(){}
	
	/// <summary>
	/// Ramps music volume to 0.25 when the toggle is on or to 0 when off, then plays or pauses the
	/// music in the tween's completion callback. The saved setting is not written here; only the
	/// settings submit callback in Start saves it.
	/// </summary>
	public virtual void onMusicActiveChanges()
	{
		bool toggled = musicToggle.isOn;
		float fromVolume = toggled?0.0f:0.25f;
		float toVolume = toggled?0.25f:0.0f;
		changeSoundsVolume(music, fromVolume, toVolume, 0, new CallbackCallable(() => {
			if(toggled)	music.Play();
			else		music.Pause();
		}));
	}
	
	/// <summary>
	/// Tweens audioSource.volume from fromVolume to toVolume with an OutCubic ease. The argument
	/// named delay is what DOTween.To receives as its duration, so the 0 that callers pass gives a
	/// zero-length tween. The getter always returns fromVolume, so the tween starts there whatever
	/// the current volume is.
	/// </summary>
	private void changeSoundsVolume(AudioSource audioSource, float fromVolume, float toVolume, float delay, ICallable callbackOnComplete)
	{
		DOTween.To(() => {
				return fromVolume;
			},
			x => {
				audioSource.volume = x;
			},
			toVolume,
			delay).SetEase(Ease.OutCubic).OnComplete(() => {
				// A null callback is allowed; otherwise it is called with an empty argument array.
				if(callbackOnComplete != null) callbackOnComplete.Call(new object[0]);
			});
	}
	
	/// <summary>
	/// Indexes spritesArray by sprite name for the award image lookup in procesBonusDialog. Names
	/// must be unique, because Hashtable.Add throws on a duplicate key.
	/// </summary>
	private void loadSprites()
	{
		sprites = new System.Collections.Hashtable();
		foreach(Sprite sprite in spritesArray)
		{
			sprites.Add(sprite.name, sprite);
		}
	}
	
    private void ClickAnimationPlay(GameObject item)
    {

        Animator anim = (Animator)item.GetComponent(typeof(Animator));
                // Clearing the controller before assigning the loaded one makes each press a fresh
                // assignment, so the click animation restarts from its entry state even when the
                // same controller is already set.
                anim.runtimeAnimatorController = null;
        anim.runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("MainMenu/clickController",typeof(RuntimeAnimatorController));
    }
	
	/// <summary>
	/// Widens fadeImage2 to x scale 1.2 so the overlay is visible, tweens its alpha to 0.5 over
	/// half the fade duration, and starts the dialog's Start animation.
	/// </summary>
	public virtual void openSettingsDialog()
	{
		settingsDialog.SetActive(true);
		
		Vector3 scale = fadeImage2.localScale;
		scale.x = 1.2f;
		fadeImage2.localScale = scale;

		HOTween.To(fadeImage2.gameObject.GetComponent(typeof(Image)), ConstantContainer.fadeDuration / 2, 
			new TweenParms().Prop("color", new Color(0,0,0,0.5f)).Ease(EaseType.EaseInCubic));
			
		
		Animator anim = (Animator)settingsDialog.GetComponent(typeof(Animator));
				anim.Play("Start");
		
	}
	
	public virtual void openInstructions()
	{
		// The x scale is restored first because fadeFromBlack collapses it to 0 after fading in;
		// the instructions scene loads only once the fade to opaque black has finished.
		Vector3 scale = fadeImage.transform.localScale;
		scale.x = 1.2f;
		fadeImage.transform.localScale = scale;
		
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, 
			new TweenParms().Prop("color", new Color(0,0,0,1)).Ease(EaseType.EaseOutCubic).
			OnComplete(() => {
                Application.LoadLevel("instractions");
			})
		);
	}
	/// <summary>
	/// Plays the press effect, fades to black, then picks the next scene. A pending auto-play
	/// tutorial sends the player straight into level 0 of mainScene and clears the flag; otherwise
	/// the level map opens. The load itself happens in Update, which sees the isPlayVideo flag set
	/// by the completion callback.
	/// </summary>
	public virtual void openStagesScene( )
	{
		Vector3 scale = fadeImage.transform.localScale;
		scale.x = 1.2f;
		fadeImage.transform.localScale = scale;
		
		this.ClickAnimationPlay(pressEffectImage);
		
		HOTween.To(fadeImage, ConstantContainer.fadeDuration, 
			new TweenParms().Prop("color", new Color(0,0,0,1)).Ease(EaseType.EaseOutCubic).
			OnComplete(() => {
				if(Utils.isAutoPlayTutorial())
				{
					LevelsMap.currentLevel = 0;
					targetScene = "mainScene";
					Utils.setAutoPlayTutorial(false);
				}
				else
				{
					targetScene = "horizontal-levels-map";
				}
				isPlayVideo = true;
			})
		);
	}
	
	/// <summary>
	/// Runs func after delay seconds through a coroutine on this component. A null func starts
	/// nothing, and the call is lost if this object is destroyed first.
	/// </summary>
	public virtual void CallDellayed(ICallable func, float delay)
	{
		if(func != null) StartCoroutine(MakeDellayAndCall(func, delay));
	}
		
	private IEnumerator MakeDellayAndCall(ICallable func, float delay)
	{
		float currentTime = Time.time;
		float destinationTime = Time.time + delay;
		// Polls Time.time once per fixed step. The time is read before each yield, so after it
		// passes the target the loop still yields one more step. A delay of 0 or less skips the
		// loop and calls func before StartCoroutine returns. For example, delay 0.5 at time 10
		// calls func on the step after a reading of at least 10.5.
		while(currentTime < destinationTime)
		{
		  currentTime = Time.time;
		  yield return new WaitForFixedUpdate();
		}
		if(func != null)
			func.Call(new object[0]); 
	}
		
	/// <summary>
	/// Fades fadeImage from its current color to transparent over fadeDuration, then collapses its
	/// x scale to 0 so the transparent image no longer spans the view.
	/// </summary>
	public virtual void fadeFromBlack()
	{
		Vector3 scale = fadeImage.transform.localScale;
		scale.x = 1.2f;
		fadeImage.transform.localScale = scale;
		
		HOTween.To(fadeImage, ConstantContainer.fadeDuration,
			new TweenParms().Prop("color", new Color(0,0,0,0)).Ease(EaseType.EaseOutCubic).
			OnComplete(() => {
				Vector3 hiddenScale = fadeImage.transform.localScale;
				hiddenScale.x = 0;
				fadeImage.transform.localScale = hiddenScale;
			})
		);
	}
	
	/// <summary>
	/// Restores both toggles from the saved settings, discarding unsaved changes, and brings music
	/// volume and play state back to the saved music flag. Setting isOn raises onValueChanged when
	/// the value differs, so onMusicActiveChanges may also run before the explicit volume change
	/// below.
	/// </summary>
	public virtual void settingsDialogCanceled()
	{
		musicToggle.isOn = Utils.isMusicActive();
		soundsToggle.isOn = Utils.isSoundActive();
		
		bool toggled = musicToggle.isOn;
		float fromVolume = toggled?0.0f:0.25f;
		float toVolume = toggled?0.25f:0.0f;
		changeSoundsVolume(music, fromVolume, toVolume, 0, new CallbackCallable(() => {
			if(toggled)	music.Play();
			else		music.Pause();
		}));
		
		HOTween.To(fadeImage2.gameObject.GetComponent(typeof(Image)), ConstantContainer.fadeDuration / 2, 
			new TweenParms().Prop("color", new Color(0,0,0,0)).Ease(EaseType.EaseInCubic).OnComplete(() => {
				Vector3 hiddenScale = fadeImage2.localScale;
				hiddenScale.x = 0;
				fadeImage2.localScale = hiddenScale;
			})
		);
	}
	
	/// <summary>
	/// Only fades and collapses the overlay; processBackButton deactivates quitDialog itself after
	/// this call.
	/// </summary>
	private void quitDialogCanceled()
	{
		HOTween.To(fadeImage2.gameObject.GetComponent(typeof(Image)), ConstantContainer.fadeDuration / 2, 
			new TweenParms().Prop("color", new Color(0,0,0,0)).Ease(EaseType.EaseInCubic).OnComplete(() => {
				Vector3 hiddenScale = fadeImage2.localScale;
				hiddenScale.x = 0;
				fadeImage2.localScale = hiddenScale;
			})
		);
	}
	
	/// <summary>
	/// Full-screen fade for scene transitions. Its x scale works as a visibility switch: 1.2 when
	/// shown, 0 when hidden.
	/// </summary>
	public Image fadeImage;
	
	public Transform lightsContainer;
	public Transform leafMainContainer;
	public Transform leafCrystalContainer;
	public Transform textShadow;
	
	public AudioSource music;

	/// <summary>
	/// Built by createLights and null until then; moveLight does nothing while it is null.
	/// </summary>
	private LightRay[] rays;
	/// <summary>
	/// Holds the main-scene leaves first, then the crystal leaves, in table order. createLeafs must
	/// run before the first Update, because moveLeaf reads this array without a null check.
	/// </summary>
	private Leaf[] myLeafs;
	
	/// <summary>
	/// Number of rays created, and also the divisor that spreads their phases.
	/// </summary>
	private int lightCounts = 5;
	
	/// <summary>
	/// Frame count driving ray and shadow motion, so their speed follows the frame rate rather than
	/// elapsed time.
	/// </summary>
	private int counter = 0;
	
	/// <summary>
	/// Seconds added up from Time.deltaTime for the leaf sway.
	/// </summary>
	private float time = 0;
	
	/// <summary>
	/// World position of the text shadow at Start; the shadow sways around this point.
	/// </summary>
	private Vector3 savedShadowPosition;
	
	/// <summary>
	/// Canvas width divided by 1024, set in Start before rays and leaves are built; a width of 1280
	/// gives 1.25. Ray swing, ray center, shadow swing and main-scene leaf x are all scaled by it.
	/// </summary>
	private float mullForInterface;
	
	public GoogleAnalyticsV3 googleAnalytics;

	/// <summary>
	/// Main-container leaf layout. id names a sprite under MainMenu in Resources; x and y are
	/// positions with y growing downward; offset_x and offset_y shift the image inside its leaf in
	/// native sprite pixels; rotation is in degrees and turns clockwise for positive values, since
	/// addLeafToContainer negates it.
	/// </summary>
	private Hashtable[] leafsOnMainScene = new Hashtable[] {
		new Hashtable { {"id", "LEAF01"}, {"x", 72}, {"y", 299}, {"offset_y", 0}, {"offset_x", -54}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF01"}, {"x", 129}, {"y", 361}, {"offset_y", 0}, {"offset_x", -54}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF07"}, {"x", 22}, {"y", 320}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF06"}, {"x", 30}, {"y", 328}, {"offset_y", 0}, {"offset_x", 0}, {"rotation", -15} },
		new Hashtable { {"id", "LEAF05"}, {"x", 44}, {"y", 385}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF04"}, {"x", 37}, {"y", 377}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF03"}, {"x", 31}, {"y", 340}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF03"}, {"x", 30}, {"y", 351}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", -135} },
		new Hashtable { {"id", "LEAF05"}, {"x", 86}, {"y", 407}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 15} },
		new Hashtable { {"id", "LEAF04"}, {"x", 73}, {"y", 410}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", -60} },
		new Hashtable { {"id", "LEAF04"}, {"x", 57}, {"y", 391}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF03"}, {"x", 60}, {"y", 404}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", -150} },
		new Hashtable { {"id", "LEAF07"}, {"x", 109}, {"y", 501}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF06"}, {"x", 117}, {"y", 508}, {"offset_y", 0}, {"offset_x", 0}, {"rotation", -15} },
		new Hashtable { {"id", "LEAF05"}, {"x", 131}, {"y", 566}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF04"}, {"x", 124}, {"y", 557}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF03"}, {"x", 118}, {"y", 521}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", 0} },
		
		new Hashtable { {"id", "LEAF02"}, {"x", 76}, {"y", 321}, {"offset_y", 0}, {"offset_x", -70}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF02"}, {"x", 70}, {"y", 272}, {"offset_y", 0}, {"offset_x", -70}, {"rotation", -30} },
		new Hashtable { {"id", "LEAF03"}, {"x", 117}, {"y", 531}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", -135} },
		new Hashtable { {"id", "LEAF05"}, {"x", 173}, {"y", 588}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 15} },
		new Hashtable { {"id", "LEAF05"}, {"x", 188}, {"y", 640}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 15} },
		new Hashtable { {"id", "LEAF05"}, {"x", 177}, {"y", 624}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 120} },
		new Hashtable { {"id", "LEAF04"}, {"x", 160}, {"y", 590}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", -60} },
		new Hashtable { {"id", "LEAF06"}, {"x", 169}, {"y", 608}, {"offset_y", 0}, {"offset_x", 0}, {"rotation", 90} },
		new Hashtable { {"id", "LEAF07"}, {"x", 200}, {"y", 643}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", -90} },
		new Hashtable { {"id", "LEAF04"}, {"x", 144}, {"y", 572}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF03"}, {"x", 147}, {"y", 584}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", -150} },
		new Hashtable { {"id", "LEAF03"}, {"x", 168}, {"y", 618}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", -105} },
		new Hashtable { {"id", "LEAF07"}, {"x", 238}, {"y", 663}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF07"}, {"x", 183}, {"y", 42}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", 105} },
		new Hashtable { {"id", "LEAF06"}, {"x", 174}, {"y", 47}, {"offset_y", 0}, {"offset_x", 0}, {"rotation", 90} },
		new Hashtable { {"id", "LEAF05"}, {"x", 115}, {"y", 46}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 105} },
		new Hashtable { {"id", "LEAF04"}, {"x", 125}, {"y", 41}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 105} },
		new Hashtable { {"id", "LEAF03"}, {"x", 162}, {"y", 45}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", 105} },
		new Hashtable { {"id", "LEAF03"}, {"x", 152}, {"y", 41}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", -30} },
		new Hashtable { {"id", "LEAF05"}, {"x", 102}, {"y", 9}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 120} },
		new Hashtable { {"id", "LEAF05"}, {"x", 68}, {"y", 15}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 120} },
		new Hashtable { {"id", "LEAF04"}, {"x", 135}, {"y", 10}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 45} },
		new Hashtable { {"id", "LEAF06"}, {"x", 64}, {"y", 42}, {"offset_y", 0}, {"offset_x", 0}, {"rotation", -165} },
		new Hashtable { {"id", "LEAF04"}, {"x", 105}, {"y", 57}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 105} },
		new Hashtable { {"id", "LEAF03"}, {"x", 82}, {"y", 2}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", -45} },
		new Hashtable { {"id", "LEAF03"}, {"x", 43}, {"y", 6}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", 0} },
		};
		
	/// <summary>
	/// Same format for the crystal container. These x values are not width-scaled, because Start
	/// positions that container separately.
	/// </summary>
	private Hashtable[] leafsOnCrystal = new Hashtable[] {
		new Hashtable { {"id", "LEAF01"}, {"x", 684}, {"y", 174}, {"offset_y", 0}, {"offset_x", -54}, {"rotation", 0} },
		new Hashtable { {"id", "LEAF05"}, {"x", 505}, {"y", 65}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", -90} },
		new Hashtable { {"id", "LEAF04"}, {"x", 489}, {"y", 60}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 60} },
		new Hashtable { {"id", "LEAF03"}, {"x", 504}, {"y", 62}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", 165} },
		new Hashtable { {"id", "LEAF07"}, {"x", 464}, {"y", 95}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", 120} },
		new Hashtable { {"id", "LEAF07"}, {"x", 502}, {"y", 64}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", 150} },
		new Hashtable { {"id", "LEAF07"}, {"x", 449}, {"y", 117}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", 90} },
		new Hashtable { {"id", "LEAF04"}, {"x", 533}, {"y", 52}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", -120} },
		new Hashtable { {"id", "LEAF05"}, {"x", 608}, {"y", 87}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", -15} },
		new Hashtable { {"id", "LEAF04"}, {"x", 610}, {"y", 69}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", 135} },
		new Hashtable { {"id", "LEAF03"}, {"x", 611}, {"y", 85}, {"offset_y", 0}, {"offset_x", -46}, {"rotation", -120} },
		new Hashtable { {"id", "LEAF07"}, {"x", 569}, {"y", 55}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", -165} },
		new Hashtable { {"id", "LEAF07"}, {"x", 609}, {"y", 83}, {"offset_y", 0}, {"offset_x", -43}, {"rotation", -135} },
		new Hashtable { {"id", "LEAF04"}, {"x", 628}, {"y", 111}, {"offset_y", 0}, {"offset_x", -23}, {"rotation", -45} },
		new Hashtable { {"id", "LEAF02"}, {"x", 685}, {"y", 210}, {"offset_y", 0}, {"offset_x", -70}, {"rotation", 30} },
		new Hashtable { {"id", "LEAF02"}, {"x", 670}, {"y", 145}, {"offset_y", 0}, {"offset_x", -70}, {"rotation", -30} },
		new Hashtable { {"id", "LEAF05"}, {"x", 634}, {"y", 180}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", 165} },
		new Hashtable { {"id", "LEAF05"}, {"x", 636}, {"y", 183}, {"offset_y", -34}, {"offset_x", 0}, {"rotation", -15} },
	};
		//bonuses table
	private Hashtable[][] bonuses = new Hashtable[][] {
		new Hashtable[] {
			new Hashtable { {"name", "power_up"}, {"count", 2}, {"image", "power_up"} },
			new Hashtable { {"name", "undo"}, {"count", 2}, {"image", "undo"} },
			new Hashtable { {"name", "hint"}, {"count", 1}, {"image", "hint"} },
			new Hashtable { {"name", "skip"}, {"count", 1}, {"image", "skip_level"} },
			new Hashtable { {"name", "coins"}, {"count", 10}, {"image", "render"} },
		},
		new Hashtable[] {
			new Hashtable { {"name", "power_up"}, {"count", 4}, {"image", "power_up"} },
			new Hashtable { {"name", "undo"}, {"count", 4}, {"image", "undo"} },
			new Hashtable { {"name", "hint"}, {"count", 2}, {"image", "hint"} },
			new Hashtable { {"name", "skip"}, {"count", 1}, {"image", "skip_level"} },
			new Hashtable { {"name", "coins"}, {"count", 20}, {"image", "render"} },
		},
		new Hashtable[] {
			new Hashtable { {"name", "power_up"}, {"count", 6}, {"image", "power_up"} },
			new Hashtable { {"name", "undo"}, {"count", 6}, {"image", "undo"} },
			new Hashtable { {"name", "hint"}, {"count", 3}, {"image", "hint"} },
			new Hashtable { {"name", "skip"}, {"count", 1}, {"image", "skip_level"} },
			new Hashtable { {"name", "coins"}, {"count", 30}, {"image", "render"} },
		},
		new Hashtable[] {
			new Hashtable { {"name", "power_up"}, {"count", 8}, {"image", "power_up"} },
			new Hashtable { {"name", "undo"}, {"count", 8}, {"image", "undo"} },
			new Hashtable { {"name", "hint"}, {"count", 4}, {"image", "hint"} },
			new Hashtable { {"name", "skip"}, {"count", 2}, {"image", "skip_level"} },
			new Hashtable { {"name", "coins"}, {"count", 40}, {"image", "render"} },
		},
	};
	
	/// <summary>
	/// Bonus dialog whose children are found by name (Bonuses/BonusN/Container, Buttons/Ok), so the
	/// scene hierarchy must keep those names.
	/// </summary>
	public GameObject bonusDialog;
	
	public GameObject settingsDialog;
	public Toggle soundsToggle;
	public Toggle musicToggle;
	
	public Transform fadeImage2;
	
	/// <summary>
	/// Built by loadSprites and keyed by sprite name; a bonus entry's image value is looked up
	/// here.
	/// </summary>
	private System.Collections.Hashtable sprites;
	
	public Sprite[] spritesArray;
	public GameObject pressEffectImage;
	
    /// <summary>
    /// Scene that Update loads once isPlayVideo is set; openStagesScene's fade callback chooses it.
    /// </summary>
    private string targetScene = string.Empty;
    //Bonuses state
    private int currentDayBonus = -1;
    /// <summary>
    /// Set when today's reward is coins, so OnRuneAnimComplited reveals CoinsAward instead of
    /// Award.
    /// </summary>
    private bool currentDayBonusIsCoin = false;
    
    /// <summary>
    /// Set inside a tween callback and consumed by the next Update, which loads targetScene and
    /// clears the flag.
    /// </summary>
    private bool isPlayVideo;
    
    public GameObject quitDialog;
    //Application Method
	public virtual void Start () 
	{
		// Reset on every menu visit; the tutorial path in openStagesScene sets it to 0.
		LevelsMap.currentLevel = -1;
		
		// Sprites must be indexed before procesBonusDialog looks up award images.
		this.loadSprites();
		
		// The toggles take their saved values before any listener is attached, so these
		// assignments do not run the music handler.
		musicToggle.isOn = Utils.isMusicActive();
		soundsToggle.isOn = Utils.isSoundActive();
		
		musicToggle.onValueChanged.AddListener(b => { onMusicActiveChanges();  });
		soundsToggle.onValueChanged.AddListener(b => { onSoundsActiveChanges();  });
		
		(bonusDialog.GetComponent(typeof(BuyDialog)) as BuyDialog).OnDialogSubmitted = new CallbackCallable(() => {
			// The lambda returns the tween, so this uses the Func<object> constructor of
			// CallbackCallable. Submitting only hides the overlay, because the reward was already
			// granted when the dialog opened.
			return HOTween.To(fadeImage2.gameObject.GetComponent(typeof(Image)), ConstantContainer.fadeDuration / 2, 
				new TweenParms().Prop("color", new Color(0,0,0,0)).Ease(EaseType.EaseInCubic).OnComplete(() => {
				Vector3 hiddenScale = fadeImage2.localScale;
				hiddenScale.x = 0;
				fadeImage2.localScale = hiddenScale;
			}));
		});
		
		(settingsDialog.GetComponent(typeof(BuyDialog)) as BuyDialog).OnDialogSubmitted = new CallbackCallable(() => {
			// Settings are saved only on submit; until then the toggles change only the live
			// audio.
			Utils.setSoundActive(soundsToggle.isOn);
			Utils.setMusicActive(musicToggle.isOn);
			
			HOTween.To(fadeImage2.gameObject.GetComponent(typeof(Image)), ConstantContainer.fadeDuration / 2, 
				new TweenParms().Prop("color", new Color(0,0,0,0)).Ease(EaseType.EaseInCubic).OnComplete(() => {
				Vector3 hiddenScale = fadeImage2.localScale;
				hiddenScale.x = 0;
				fadeImage2.localScale = hiddenScale;
			}));
		});
		
		(settingsDialog.GetComponent(typeof(BuyDialog)) as BuyDialog).OnDialogCanceled = new CallbackCallable(() => { settingsDialogCanceled(); });
		
		(quitDialog.GetComponent(typeof(BuyDialog)) as BuyDialog).OnDialogSubmitted = new CallbackCallable(() => { Application.Quit(); });
		(quitDialog.GetComponent(typeof(BuyDialog)) as BuyDialog).OnDialogCanceled = new CallbackCallable(() => { quitDialogCanceled(); });
		
		// Caps the frame rate; ray and shadow speed depends on it, since moveLight advances once
		// per frame.
		Application.targetFrameRate = 60;
		
		// offsetX = -w/2 + (w - 1024)/2 comes to -512 for every width. For example, w = 1280 gives
		// -640 + 128. The crystal container therefore keeps the same x, and its leaves are placed
		// unscaled.
		float w = (lightsContainer.transform as RectTransform).rect.width;
		mullForInterface = w / 1024f;
		float extraOffset = (w - 1024) / 2f;
		float offsetX = -w/2f + extraOffset;
		
		Vector3 crystalPosition = leafCrystalContainer.transform.localPosition;
		crystalPosition.x = offsetX;
		leafCrystalContainer.transform.localPosition = crystalPosition;
	
		fadeFromBlack();
		
		// mullForInterface must be set above before rays and leaves are built.
		createLights();
		createLeafs();
		
		// Captured after layout so the shadow sways around its placed scene position.
		savedShadowPosition = textShadow.position;
		
		// The Music object kept from an earlier visit plays on; this scene's copy destroyed itself.
		GameObject keptMusic = GameObject.Find("Music");
		if (keptMusic != null) music = keptMusic.GetComponent(typeof(AudioSource)) as AudioSource;
		// Starts music only when it is enabled and not already playing, so a track that is already
		// running is not restarted.
		if(music != null && Utils.isMusicActive() && !music.isPlaying) music.Play();
	
		// Analytics run only when an object named GAv3 exists.
		GameObject go = GameObject.Find("GAv3");
		if (go != null)
		{
			googleAnalytics = go.GetComponent(typeof(GoogleAnalyticsV3)) as GoogleAnalyticsV3;
			googleAnalytics.StartSession();
			googleAnalytics.LogScreen("Main Menu");
			
			Kochava.FireEvent("Log Screen", "{\"screen\":\"Main Menu\" }");
		}
		Utils.previousScene = "MainMenu";
		
		// The 0.5 s delay lets the fade-in start first. The static sceneOpened flag limits the
		// bonus check to the first menu visit in a run, even though Start runs again on each
		// return.
		CallDellayed(new CallbackCallable(() => 
		{
			if (!sceneOpened) 
			{
				sceneOpened = true;
			
				procesBonusDialog();
			}
		}), 0.5f);
	}
	
	/// <summary>
	/// Static, so once set it stays true across scene loads for the rest of the run.
	/// </summary>
	[System.NonSerialized]
	private static bool sceneOpened = false;
	
	
	/// <summary>
	/// Plays the rune reveal on today's slot. BonusN is 1-based, so currentDayBonus 0 maps to
	/// Bonus1. procesBonusDialog must have set currentDayBonus; before that it is -1 and Bonus0 is
	/// looked up.
	/// </summary>
	public virtual void onRuneClick()
	{
		Debug.Log("OnRuneClick");
		
		Transform bonusSlots = bonusDialog.transform.Find("Bonuses");
		Transform runeTransform = bonusSlots.Find("Bonus" + (currentDayBonus + 1)).Find("Container");
		
		(runeTransform.Find("content").GetComponent(typeof(Animator)) as Animator).Play("RuneAnim");
		(runeTransform.Find("content").Find("Image").GetComponent(typeof(Animator)) as Animator).SetTrigger("RuneClicked");
	}
	
	/// <summary>
	/// Runs when the rune animation ends. It hides the rune back, fades in the coins or item award
	/// group over 0.5 s, and makes the Ok button white and clickable so the dialog can be closed.
	/// </summary>
	public virtual void OnRuneAnimComplited()
	{
		Transform bonusSlots = bonusDialog.transform.Find("Bonuses");
		Transform runeTransform = bonusSlots.Find("Bonus" + (currentDayBonus + 1)).Find("Container");
		CanvasGroup awardGroup;
		
		(runeTransform.Find("content").Find("back").gameObject).SetActive(false);
		
		if(currentDayBonusIsCoin)
			awardGroup = runeTransform.Find("CoinsAward").GetComponent(typeof(CanvasGroup)) as CanvasGroup;
		else
			awardGroup = runeTransform.Find("Award").GetComponent(typeof(CanvasGroup)) as CanvasGroup;
			
		HOTween.To(awardGroup, 0.5f, new TweenParms().Prop("alpha", 1));

		GameObject ok = bonusDialog.transform.Find("Buttons").Find("Ok").gameObject;
		(ok.GetComponent(typeof(Image)) as Image).color = Color.white;
		(ok.GetComponent(typeof(Button)) as Button).interactable = true;
	}
	
	
	//Process bonus every day
	public virtual void procesBonusDialog()
	{
		// An empty last-open date means first launch; otherwise the difference in calendar days
		// decides. On the same day (0) nothing shows; the next day (1) continues the streak; a gap
		// of 2 or more clears the award history and opened count before showing. For example, with
		// a last open on the 10th, the 11th continues and the 13th restarts.
		string lastApp = Utils.getLastAppOpenDate();
		bool needShowBonusDeallogs = false;
		//Check for first launch
		if(String.IsNullOrEmpty(lastApp))
		{
			needShowBonusDeallogs = true;
		}
		
		//Check for another day
		DateTime prevAppDate;
		DateTime curAppDate;
		if (!needShowBonusDeallogs)
		{
			// Convert.ToDateTime parses with the current culture, so the stored string must be in
			// a format that culture accepts.
			prevAppDate = Convert.ToDateTime(lastApp);
			curAppDate = DateTime.Now; 
	    	// .Date drops the time of day, so opening at 23:59 and again at 00:01 counts as one
	    	// day apart.
	    	int diffDates = (curAppDate.Date - prevAppDate.Date).Days;
	    	
			if(diffDates >= 1)
			{
				needShowBonusDeallogs = true;
				
				//reset if skipped day
				if(diffDates > 1)
				{
					Utils.setAwardedBonuses("");
					Utils.resetBonusDialogOpenedCount();
				}
			}
		}
		
		if(needShowBonusDeallogs)
		{
			//Open bonus dialog
			bonusDialog.SetActive(true);
			
			Vector3 scale = fadeImage2.localScale;
			scale.x = 1.2f;
			fadeImage2.localScale = scale;
			
			HOTween.To(fadeImage2.gameObject.GetComponent(typeof(Image)), ConstantContainer.fadeDuration / 2, 
				new TweenParms().Prop("color", new Color(0,0,0,0.5f)).Ease(EaseType.EaseInCubic));
			//Load awarded bonuses
			//open next day awarded bonus
			int bonusDialogOpenedCount = Utils.getBonusDialogOpenedCount();
			
			Transform bonusSlots = bonusDialog.transform.Find("Bonuses");
			string awardedBonuses = Utils.getAwardedBonuses();
			// The opened count picks a day row of the bonuses table, four rows of five entries,
			// and one entry is drawn at random. Row 0 holds, for example, power_up 2 or coins 10;
			// row 3 holds power_up 8 or coins 40.
			int randomIndex = UnityEngine.Random.Range(0, bonuses[bonusDialogOpenedCount].Length);
			
			Hashtable currentBonus = bonuses[bonusDialogOpenedCount][randomIndex];
			
			string name = (string)currentBonus["name"];
			int count = Convert.ToInt32(currentBonus["count"]);
			string image = "";
			
			currentDayBonus = bonusDialogOpenedCount;
			
			// The reward is granted here, before the player taps the rune; the rune animation only
			// reveals it.
			switch(name)
			{
				case "power_up" :
				{
					Utils.savePowerUpCount(Utils.getPowerUpCount() + count);
					break;
				}
				case "undo" :
				{
					Utils.saveUndoCount(Utils.getUndoCount() + count);
					break;
				}
				case "hint" :
				{
					Utils.saveHintCount(Utils.getHintCount() + count);
					break;
				}
				case "skip" :
				{
					Utils.saveSkipLevelCount(Utils.getSkipLevelCount() + count);
					break;
				}
				case "coins" :
				{
					currentDayBonusIsCoin = true;
					CurrencyManager.getInstance().Award(count);
					break;
				}
			}
			
			// Appends today's index to the slash-separated history; "3" becomes "3/1" on day 2.
			// Entry i is an index into bonuses[i].
			awardedBonuses = awardedBonuses + ((!String.IsNullOrEmpty(awardedBonuses))?"/":"") + randomIndex;
			
			//process awarded bonus for current day
			string[] splittedAwardedBonuses = awardedBonuses.Split("/"[0]);
			// Every entry but the last is a past day, shown already revealed. The last is today's
			// rune, made clickable, with its glow started after 1 s. The i < 5 bound limits the
			// slots to Bonus1 through Bonus5.
			for(int i = 0; i < splittedAwardedBonuses.Length && i < 5; ++i)
			{
				Transform item = bonusSlots.Find("Bonus" + (i + 1));
				Transform runeTransform = item.Find("Container");
				Transform award = runeTransform.Find("Award");
				Transform coinsAward = runeTransform.Find("CoinsAward");
				Transform back = runeTransform.Find("content").Find("back");
				Transform icon = runeTransform.Find("content").Find("icon");
				Transform dayRibbon = item.transform.Find("Day");
				// Past entries are looked up by day row i, so each stored index must be valid for
				// its own row.
				currentBonus = bonuses[i][Int32.Parse(splittedAwardedBonuses[i])];
				
				name = (string)currentBonus["name"];
				count = Convert.ToInt32(currentBonus["count"]);
				image = (string)currentBonus["image"];

				if(name != "coins")
				{
					(award.Find("Image").GetComponent(typeof(Image)) as Image).sprite = sprites[image] as Sprite;
					(award.Find("Text").GetComponent(typeof(Text)) as Text).text = count +"";
				}
				else
					(coinsAward.Find("Text").GetComponent(typeof(Text)) as Text).text = count +"";
				
				
				if(i < splittedAwardedBonuses.Length - 1)
				{
					back.gameObject.SetActive(false);
					icon.gameObject.SetActive(false);
					
					if(name != "coins")
						(award.GetComponent(typeof(CanvasGroup)) as CanvasGroup).alpha = 1;
					else
						(coinsAward.GetComponent(typeof(CanvasGroup)) as CanvasGroup).alpha = 1;
				}
				else
				{
					(runeTransform.GetComponent(typeof(Button)) as Button).interactable = true;
					runeTransform.Find("fade").gameObject.SetActive(false);
					// The delayed callback captures anim and only enables it after one second,
					// when the glow begins.
					Animator anim = runeTransform.Find("content").Find("Image").GetComponent(typeof(Animator)) as Animator;
					CallDellayed(new CallbackCallable(() => {
						anim.enabled = true;
						anim.Play("GlowAnim");
					}), 1.0f);
					
					(dayRibbon.Find("On").gameObject).SetActive(true);
					(dayRibbon.Find("Text").GetComponent(typeof(Text)) as Text).color = Color.white;
					Debug.Log(name + " " + count);
				}
			}
			
			//Coplit Day count
			if(bonusDialogOpenedCount >= 3)
			{
				// Once the fourth row (count 3) is used, the stored history is cleared, so the
				// next day's dialog starts a new cycle at Bonus1. Today's slots were already
				// filled above from the full string.
				awardedBonuses = "";
			}
				
			// Called once per shown dialog, after today's row was read from the count.
			Utils.bonusDialogOpened();

			Utils.setAwardedBonuses(awardedBonuses);
			
			//Play dialog animation
			Animator bonusDialogAnimator = bonusDialog.GetComponent(typeof(Animator)) as Animator;
			bonusDialogAnimator.Play("Start");
		}
		
		// Runs whether or not the dialog was shown.
		Utils.appOpened();
	}
	
	/// <summary>
	/// Escape does nothing while the bonus dialog is active. Otherwise it closes settings first,
	/// discarding changes, then the quit dialog if that is open. When neither is open, it opens the
	/// quit dialog over the dimmed overlay.
	/// </summary>
	private void processBackButton()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && !bonusDialog.active)
			{
				if(settingsDialog.active)
				{
					settingsDialogCanceled();
					settingsDialog.SetActive(false);
					return;
				}
				if (quitDialog.active)
				{	
					quitDialogCanceled();
					quitDialog.SetActive(false);
					return;
				}
				else
				{
                    quitDialog.SetActive(true);

					Vector3 scale = fadeImage2.localScale;
					scale.x = 1.2f;
					fadeImage2.localScale = scale;
		
					HOTween.To(fadeImage2.gameObject.GetComponent(typeof(Image)), ConstantContainer.fadeDuration / 2, 
						new TweenParms().Prop("color", new Color(0,0,0,0.5f)).Ease(EaseType.EaseInCubic));


					Animator anim = quitDialog.GetComponent(typeof(Animator)) as Animator;
					anim.Play("Start");
				}
			}
	}
	
	public virtual void Update () 
	{
		// Back button, animations and any pending scene load run once per frame, so a load
		// requested in a tween callback starts from here.
		processBackButton();
		
		moveLight();
		moveLeaf();
		
		if(isPlayVideo) 
		{
			Application.LoadLevel(targetScene);
			isPlayVideo = false;
		}
	}
	
	//Create light container
	private void createLights()
	{
		// rayCount is a float so that i/rayCount divides as a float. For i = 2 and 5 rays, the phase is 0.4 and
		// the base y scale is 0.84.
		float rayCount = lightCounts;
		rays = new LightRay[lightCounts];
		for(int i=0; i < lightCounts; i++)
		{
			// Each ray is parented at the container origin; moveLight sets its x and y scale every
			// frame.
			GameObject ray = Instantiate(Resources.Load("MainMenu/LightRay", typeof(GameObject))) as GameObject;
				
			ray.transform.parent = lightsContainer;
			ray.transform.localPosition = Vector3.zero;
			
			// Each ray gets i/rayCount, a base of 0.8 to 0.88, a random value from 1.3 to 1.6, and
			// cos(i/rayCount·100·mull)·50·mull. With i = 0 and mull 1, the last value is 50.
			rays[i] = new LightRay(ray.transform, i/rayCount, i/rayCount*0.1f+0.8f, 1.3f + UnityEngine.Random.value*0.3f, Mathf.Cos(i / rayCount*100*mullForInterface) * 50*mullForInterface);
		}
	}
	
	//Create Leafs
	private void createLeafs()
	{
		// Sized for both tables. i keeps counting across the two loops, so crystal leaves follow
		// the main ones in the array.
		myLeafs = new Leaf[leafsOnMainScene.Length + leafsOnCrystal.Length];
		
		int i = 0;
		foreach(Hashtable leafData in leafsOnMainScene)
		{
			addLeafToContainer(i, leafMainContainer, mullForInterface, leafData);
			i ++;
		}
		
		foreach(Hashtable leafData in leafsOnCrystal)
		{
			// Crystal leaves use a scale of 1, not mullForInterface.
			addLeafToContainer(i, leafCrystalContainer, 1, leafData);
			i ++;
		}
	}
	
	/// <summary>
	/// Builds one leaf from the prefab and a table entry. It stores it in myLeafs[k] with a random
	/// speed of 0.5 to 1, a random phase of 0 to 1, and its scaled x and negated rotation as sway
	/// bases.
	/// </summary>
	private void addLeafToContainer(int k, Transform leafContainer, float mull, Hashtable leafData)
	{
			GameObject leaf = Instantiate(Resources.Load("MainMenu/Leaf", typeof(GameObject)) as GameObject);
			GameObject leafImageObject = leaf.transform.Find("LeafImage").gameObject;
			Image img = leafImageObject.GetComponent(typeof(Image)) as Image;
			img.sprite = Resources.Load("MainMenu/" + leafData["id"], typeof(Sprite)) as Sprite;
			img.SetNativeSize();
			
			// The sprite is drawn at native size, then shrunk by 1.7. The table offsets are in
			// native pixels, so below they are scaled by the same ratio.
			Vector2 originalSize = (leafImageObject.transform as RectTransform).sizeDelta;
			(leafImageObject.transform as RectTransform).sizeDelta = (leafImageObject.transform as RectTransform).sizeDelta / 1.7f;
			Vector2 modifedSize = (leafImageObject.transform as RectTransform).sizeDelta;
			
			leaf.transform.parent = leafContainer;
			leaf.transform.localScale = Vector3.one;
			
			float y = Convert.ToSingle(leafData["y"]);
			float x = Convert.ToSingle(leafData["x"]);
			
			// Only x is scaled by the width factor; y stays in table units.
			x *= mull;
			
			float offset_y = Convert.ToSingle(leafData["offset_y"]);
			float offset_x = Convert.ToSingle(leafData["offset_x"]);
			float rotation = Convert.ToSingle(leafData["rotation"]);
			// Negated, so positive table values turn the leaf clockwise on screen.
			rotation = -rotation;
			Vector3 angles = leaf.transform.eulerAngles;
			angles.z = rotation;
			leaf.transform.eulerAngles = angles;
			
			// y is negated because the tables count downward from the container origin.
			leaf.transform.localPosition = new Vector3(x, -y, 0);
			// offset·modified/original equals offset/1.7, so offset_x -54 puts the image at about
			// -31.8; z is 1.
			leafImageObject.transform.localPosition = new Vector3(offset_x / originalSize.x * modifedSize.x, -offset_y /  originalSize.y * modifedSize.y, 1);
			
			myLeafs[k] = new Leaf(leaf.transform, UnityEngine.Random.value * 0.5f + 0.5f, UnityEngine.Random.value, x, rotation);
	}
	
	//move leaf animation
	private void moveLeaf()
	{
		// x sways ±2 around its start at an angular rate of 2.5·speed rad/s. Rotation sways ±5° at
		// twice that rate. Both are shifted by phase·π. At speed 1, one x cycle takes about 2.5 s.
		float mull = 2;
		float speedMull = 5;
		
		time += Time.deltaTime;
		
		for(int i = 0; i < myLeafs.Length; i ++)
		{
			float startX = myLeafs[i].getStartX() + Mathf.Cos(time * speedMull * 0.5f * myLeafs[i].getSpeed() +  myLeafs[i].getPhase() * Mathf.PI) * mull;

			Vector3 position = myLeafs[i].getTransform().localPosition;
			position.x = startX;
			myLeafs[i].getTransform().localPosition = position;
			
			float rotation = myLeafs[i].getRotation() + Mathf.Cos(time * speedMull  *  myLeafs[i].getSpeed() +  myLeafs[i].getPhase() * Mathf.PI) * 5;
			Vector3 angles = myLeafs[i].getTransform().eulerAngles;
			angles.z = rotation;
			myLeafs[i].getTransform().eulerAngles = angles;
		}
	}
	
	private void moveLight()
	{
		if(rays != null)
		{
			// cos(counter/50) completes a cycle every ~314 frames, about 5.2 s at 60 fps.
			counter ++;
			
			float shadowSwing = 5*mullForInterface;
			Vector3 shadowPosition = textShadow.position;
			shadowPosition.x = savedShadowPosition.x + Mathf.Cos(counter / 50f) * shadowSwing;
			textShadow.position = shadowPosition;
			shadowPosition = textShadow.position;
			// Shadow x swings ±5·mull. y = saved + 2.5·mull·cos + 4·mull, so it stays between
			// 1.5·mull and 6.5·mull above the saved point. The shadow moves in world space; the
			// rays move in local space.
			shadowPosition.y = savedShadowPosition.y + Mathf.Cos(counter / 50f) * shadowSwing*0.5f + shadowSwing*0.8f;
			textShadow.position = shadowPosition;
			
			for(int i = 0; i < rays.Length; i ++)
			{
				float dx = rays[i].getDx();
				
				// Each ray swings around x = 300·mull within the container.
				float rayCenterX = 300 *mullForInterface;
				
				float x = rayCenterX + dx * Mathf.Cos(counter * rays[i].getSpeed() / 30f + rays[i].getPhase() * Mathf.PI);
				
				Vector3 rayPosition = rays[i].getTransform().localPosition;
				rayPosition.x = x;
				rays[i].getTransform().localPosition = rayPosition;
				
				// Y scale swings ±0.7 around the base, so a base of 0.8 ranges from 0.1 to 1.5.
				// This swing runs three times faster than the x swing (counter/10 against
				// counter/30).
				float scaleY = rays[i].getScaleY() + 0.7f * Mathf.Cos(counter * rays[i].getSpeed() / 10f + rays[i].getPhase() * Mathf.PI);
				
				Vector3 rayScale = rays[i].getTransform().localScale;
				rayScale.y = scaleY;
				rays[i].getTransform().localScale = rayScale;
			}
		}
	}
	
	/// <summary>
	/// Adapts C# delegates to ICallable. The Action overload returns null, and Call ignores its
	/// args.
	/// </summary>
	private sealed class CallbackCallable : ICallable
	{
		private readonly Func<object> callback;
		
		public CallbackCallable(Action callback)
		{
			this.callback = () => { callback(); return null; };
		}
		
		public CallbackCallable(Func<object> callback)
		{
			this.callback = callback;
		}
		
		public object Call(object[] args)
		{
			return callback();
		}
	}
}
