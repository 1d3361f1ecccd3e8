/*
 * Runs a fixed six-level tutorial over the shared game interface. A table built in the constructor
 * gives each level its board, its dialog pages, which interface parts are visible, and optional
 * callbacks for win, fail and each step. OnAwake builds the paged dialog, the tutorial pause
 * buttons and the exit confirm, then applies level 0's state; after that the base class reaches
 * this code through its overrides. tutorialLevel and tutorialDialogTextItem index the table, and
 * lastArrowObj holds the one pointer arrow that each show helper replaces. Level changes and
 * restarts both run behind a fade to black and finish in handlers chained from tween completions.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
/// <summary>
/// Tutorial variant of the game interface. Most overrides look up the current level's entry in
/// tutorialMainInfo, so tutorialLevel must stay inside that array's bounds whenever the base class
/// calls in.
/// </summary>
[Serializable]
public class TutorialInterface : AbsInterface
{
    /// <summary>
    /// Index of the current level in tutorialMainInfo and tutorialHints, from 0 to
    /// tutorialMainInfo.Length - 1. Only afterWinAction increments it, and it stops at the last
    /// index because the complete view is shown there instead.
    /// </summary>
    public int tutorialLevel;

    /// <summary>
    /// Index of the page shown from the current level's dialog items. setupInitialDialogState
    /// resets it to 0, OnNextPressed and OnPrevPressed step it by one, and OnNextPressed never
    /// moves it past the last page.
    /// </summary>
    public int tutorialDialogTextItem;

    /// <summary>
    /// One entry per tutorial level. Its length sets the total in the page counter (for example
    /// "3/6") and is compared with tutorialLevel + 1 to detect the last level.
    /// </summary>
    public TutorialLevelInfoContainer[] tutorialMainInfo;

    /// <summary>
    /// Walkthrough sequences, indexed the same way as tutorialMainInfo and read by
    /// getCompleteSequence. Only the fifth slot, index 4, holds a sequence; every other slot is
    /// null.
    /// </summary>
    public Array tutorialHints;

    /// <summary>
    /// Root of the dialog instantiated in OnAwake. Its localScale is set to Vector3.zero to take it
    /// out of view, and set to dialogsScale, or tweened to it from 0.8 of it, to show it.
    /// </summary>
    private Transform tutorialDialogTransform;

    private CanvasGroup tutorialDialogCanvasGroup;

    /// <summary>
    /// Text component for the page body. processTutorialDialogText overwrites its text and
    /// alignment on every page change, and the fail, win and step messages also set it directly.
    /// </summary>
    private Text tutorialText;

    /// <summary>
    /// Shows "level/total" and is written only in setupInitialDialogState.
    /// </summary>
    private Text tutorialCounterText;

    private GameObject tutorialPrevButton;

    private GameObject tutorialNextButton;

    /// <summary>
    /// Alpha of the step counter, zeroed when the level hides the power bar and tweened back to 1
    /// by afterFadeProcess.
    /// </summary>
    private CanvasGroup powerBarCanvasGroup;

    /// <summary>
    /// Alpha of the action button container. tutorialLevel4AfterNext1Process checks for exactly 0
    /// to decide whether to fade the container in.
    /// </summary>
    private CanvasGroup buttonContainerCanvasGroup;

    /// <summary>
    /// The Hint, Undo and AddSteps children of cheatButtonContainer, found by name in OnAwake.
    /// </summary>
    private GameObject HintButton;

    private GameObject UndoButton;

    private GameObject PowerUpButton;

    private RectTransform tutorialTextRectTransform;

    private Image tutorialTextImage;

    private RectTransform tutorialImageRectTransform;

    /// <summary>
    /// Width of the text rect as authored in the prefab, read once in OnAwake before any layout
    /// change. Pages without an image restore this width, and pages with an image shrink from it.
    /// </summary>
    private float tutorialSvaedTextSize;

    /// <summary>
    /// The one pointer arrow currently owned by the dialog flow, or null. Helpers that show a new
    /// arrow assign it at once, and the arrow it replaces is faded out and destroyed by
    /// removeArrow.
    /// </summary>
    private GameObject lastArrowObj;

    private System.Collections.Generic.List<GameObject> lastArrowList;

    private GameObject nextTutorialScreenButton;

    private GameObject prevTutorialScreenButton;

    /// <summary>
    /// Exit confirmation dialog created by addConfirmPopup. It stays at scale zero until
    /// OnSkipPressed swaps it in for the tutorial dialog.
    /// </summary>
    private Transform confirmDialogTransform;

    private CanvasGroup confirmDialogCanvasGroup;

    /// <summary>
    /// Layout parts that are resized when a page switches between the with-image and without-image
    /// layouts.
    /// </summary>
    private Image backgroundImage;

    private RectTransform paddingRectTransform;

    private RectTransform buttonsContainerRectTransform;

    /// <summary>
    /// The three with-image values are read from the prefab in OnAwake; the three without-image
    /// values are fixed numbers set in the constructor.
    /// </summary>
    private Vector2 withImageBackgrondSize;

    private Vector2 withImagePaddingSize;

    private Vector3 withImageButtonsContainerPosition;

    private Vector2 withoutImageBackgroundSize;

    private Vector2 withoutImagePaddingSize;

    private Vector3 withoutImageButtonsContainerPosition;

    private Sprite backgroundSpriteWithImage;

    private Sprite backgroundSpriteWithoutImage;

    /// <summary>
    /// Which of the two layouts is applied now. It starts true to match the prefab, so
    /// processTutorialDialogText rewrites sizes and the sprite only when a page needs the other
    /// layout.
    /// </summary>
    private bool isDialogStateWithImage;

    /// <summary>
    /// Gate checked first in OnPrevPressed. The fail, win-retry and step messages clear it because
    /// they show text that is not a dialog page; reloadTutorial and LoadNextLevel set it again.
    /// </summary>
    private bool isPrevButtonActive;

    /// <summary>
    /// True while the tutorial dialog should be on screen. OnPauseClick and closePauseDialog use it
    /// to hide and restore the dialog around the pause menu, and OnAddStepsClick and OnHintClick
    /// only advance the dialog while it is set.
    /// </summary>
    private bool isTutorialDialogShow;

    /// <summary>
    /// Set for the length of the ShowPortal camera pan; OnPauseClick does nothing while it is true.
    /// </summary>
    private bool isPlayAnimation;

    private Transform tutorialCompliteDialogTransform;

    private CanvasGroup tutorialCompleteDialogCanvasGroup;

    /// <summary>
    /// Set once the closing dialog exists, so pause hides and restores that dialog instead of the
    /// tutorial dialog. ReloadCompleteHandler clears it.
    /// </summary>
    private bool isTutorialCompliteShow;

    /// <summary>
    /// Step count from the previous setStepsCount call. The level's after-step callback fires only
    /// when the count differs from it, and because it starts at 0, a first report of 0 does not
    /// fire.
    /// </summary>
    private int oldStepsCount;

    /// <summary>
    /// Whether game input was enabled when the pause menu opened over the tutorial dialog.
    /// OnPauseDialogHidden saves it, and closePauseDialog writes it back once the dialog has grown
    /// again.
    /// </summary>
    public bool savedInterfaceState;

    /// <summary>
    /// Builds the whole tutorial table and the fixed layout numbers. Scene references are looked up
    /// later in OnAwake, because mainScript objects are used there.
    /// </summary>
    public TutorialInterface() : base()
    {
        // Each level entry pairs a board description with its dialog pages and a view state for
        // the interface parts. Optional trailing arguments add a win check returning bool, a
        // four-item power-up count array, a fail action and a step action taking the step count. A
        // page item whose third argument is true, as on the ShowPortal page, makes OnNextPressed
        // advance the index without redrawing, so its callback draws the next page itself.
        tutorialMainInfo = new TutorialLevelInfoContainer[6]
        {
            new TutorialLevelInfoContainer(new Array(new object[12]
            {
                " bbbbbbbbbbbb ",
                " bbbbbbbbbbbb ",
                " bbbbbbbbbbbb ",
                " bbbbbbbbbbbb ",
                " bbbbbbbbbbbb ",
                " bbbbbbbbbbbb ",
                " bbbbbbbbbbbb ",
                " bbbbbbbbbbbb ",
                " bbbbbbbbbebb ",
                " bbbbbbbbbbbb ",
                " bbbbbbbbbbbb ",
                new int[] { 3, 2 }
            }), new TutorialDialogItem[5]
            {
                new TutorialDialogItem("Welcome to Rune Guardian tutorial!", null, false, null, null, TextAnchor.MiddleCenter),
                new TutorialDialogItem("You play as the Rune Guardian. The aim of the game is to move the Sacred Rune to the glowing Portal.", new CompilerGenerated.ActionCallable(ShowPortal), true),
                new TutorialDialogItem("To make a move, swipe with one finger on top of the Sacred Rune.", null, false, "TutorialAssets/TutorialDialogsImageWrappers/1-2"),
                new TutorialDialogItem("Use the rest of the screen to navigate the level. Beware of edges!", null, false, "TutorialAssets/TutorialDialogsImageWrappers/1-1"),
                new TutorialDialogItem("Try it!", null, false, null, null, TextAnchor.MiddleCenter)
            }, new TutorialInterfaceViewState(new ItemViewState(false, false, false), new ItemViewState(false, false, false)), 9, 11),
            new TutorialLevelInfoContainer(new Array(new object[14]
            {
                " bbblbbbbblbbb ",
                " bbblbbbbblbbb ",
                " bbblbbbbblbbb ",
                " bbslbbbbblbeb ",
                " bbblbbbbblbbb ",
                " bbblbbbbblbbb ",
                " bbbrbbhbbrbbb ",
                " bbbrbbbbbrbbb ",
                " bbbrbbbbbrbbb ",
                " bbbrbbbbbrbbb ",
                " bbbrbbbbbrbbb ",
                " bbbrbbbbbrbbb ",
                new int[] { 1, 8 },
                new Hash { { "swatch33", new object[12][]
                {
                    new object[3] { 4, 0, "onoff" },
                    new object[3] { 4, 1, "onoff" },
                    new object[3] { 4, 2, "onoff" },
                    new object[3] { 4, 3, "onoff" },
                    new object[3] { 4, 4, "onoff" },
                    new object[3] { 4, 5, "onoff" },
                    new object[3] { 4, 6, "onoff" },
                    new object[3] { 4, 7, "onoff" },
                    new object[3] { 4, 8, "onoff" },
                    new object[3] { 4, 9, "onoff" },
                    new object[3] { 4, 10, "onoff" },
                    new object[3] { 4, 11, "onoff" }
                } }, { "swatch76", new object[12][]
                {
                    new object[3] { 10, 0, "onoff" },
                    new object[3] { 10, 1, "onoff" },
                    new object[3] { 10, 2, "onoff" },
                    new object[3] { 10, 3, "onoff" },
                    new object[3] { 10, 4, "onoff" },
                    new object[3] { 10, 5, "onoff" },
                    new object[3] { 10, 6, "onoff" },
                    new object[3] { 10, 7, "onoff" },
                    new object[3] { 10, 8, "onoff" },
                    new object[3] { 10, 9, "onoff" },
                    new object[3] { 10, 10, "onoff" },
                    new object[3] { 10, 11, "onoff" }
                } } }
            }), new TutorialDialogItem[3]
            {
                new TutorialDialogItem("Well done!  Bridges and switches are located in many levels.", null, false, null, null, TextAnchor.MiddleCenter),
                new TutorialDialogItem("Round Floor Switches are activated by touching them with any part of the Sacred Rune.", null, false, "TutorialAssets/TutorialDialogsImageWrappers/3-2", null, TextAnchor.MiddleLeft, new Vector2(230f, 330f)),
                new TutorialDialogItem("Square Pressure Plates are activated by standing the Sacred Rune on the plate.", null, false, "TutorialAssets/TutorialDialogsImageWrappers/3-3")
            }, new TutorialInterfaceViewState(new ItemViewState(false, false, false), new ItemViewState(false, false, false)), 9, 11),
            new TutorialLevelInfoContainer(new Array(new object[10]
            {
                "              ",
                "              ",
                "              ",
                "   bbbfffbb   ",
                "   bbbfffbbb  ",
                "   bbbfffbeb  ",
                "         bbb  ",
                "              ",
                "              ",
                new int[] { 3, 5 }
            }), new TutorialDialogItem[1]
            {
                new TutorialDialogItem("Some tiles are more fragile than the others. Keep Sacred Rune horizontal on wooden tiles, otherwise the tile will break.", null, false, "TutorialAssets/TutorialDialogsImageWrappers/4-1")
            }, new TutorialInterfaceViewState(new ItemViewState(false, false, false), new ItemViewState(false, false, false)), 9, 11, null, null, new CompilerGenerated.ActionCallable(tutorialLevel3AfterFaleProcess), null),
            new TutorialLevelInfoContainer(new Array(new object[11]
            {
                "              ",
                "              ",
                "              ",
                "bbbbbbb  bbbb ",
                "      b  b  b ",
                "      b  b bbb",
                "      bbbb beb",
                "           bbb",
                "              ",
                "              ",
                new int[2] { 0, 3 }
            }), new TutorialDialogItem[4]
            {
                new TutorialDialogItem("Every level has a move limit. The Energy Bar shows how many moves are left.", new CompilerGenerated.ActionCallable(tutorialLevel4AfterNext1Process), false, null, null),
                new TutorialDialogItem("If you’re running out of mana, you can get more by tapping the PowerUp action button", new CompilerGenerated.ActionCallable(tutorialLevel4AfterNext2Process), false, null, new CompilerGenerated.ActionCallable(tutorialLevel4AfterPrev1Process)),
                new TutorialDialogItem("After completing a level, you will get an achievement if the mana level remains above this line.", new CompilerGenerated.ActionCallable(tutorialLevel4AfterNext3Process), false, null, new CompilerGenerated.ActionCallable(tutorialLevel4AfterPrev2Process)),
                new TutorialDialogItem("Try to get to the portal with mana above the line!", null, false, null, new CompilerGenerated.ActionCallable(tutorialLevel4AfterPrev3Process), TextAnchor.MiddleCenter)
            }, new TutorialInterfaceViewState(new ItemViewState(true, false, true), new ItemViewState(true, false, false)), 10, 20, new CompilerGenerated.BoolFunc(tutorialLevel4AfterWinProcess), new int[4]
            {
                0,
                0,
                5,
                0
            }, new CompilerGenerated.ActionCallable(tutorialLevel4AfterFaleProcess), new CompilerGenerated.IntAction(tutorialLevel4AfterStepProcess)),
            new TutorialLevelInfoContainer(new Array(new object[13]
            {
                "     bbb      ",
                "   bbbeb      ",
                "   b bbb      ",
                "   b     b    ",
                "   b     b    ",
                "   bbb   b    ",
                "   bbb   bbb  ",
                "   bbb   bbb  ",
                "   b     bbb  ",
                "   ffflbbs    ",
                "   fffrbbb    ",
                new int[] { 9, 3 },
                new Hash { { "swatch99", new object[2][]
                {
                    new object[3] { 6, 9, "onoff" },
                    new object[3] { 6, 10, "onoff" }
                } } }
            }), new TutorialDialogItem[5]
            {
                new TutorialDialogItem("                         There are 3 more actions:\nUNDO one last move (very useful if you accidently fall)", new CompilerGenerated.ActionCallable(tutorialLevel5AfterNext1Process), false, null, null),
                new TutorialDialogItem("HINT will show you the way from the beginning to the portal", new CompilerGenerated.ActionCallable(tutorialLevel5AfterNext2Process), false, null, new CompilerGenerated.ActionCallable(tutorialLevel5AfterPrev1Process), TextAnchor.MiddleCenter),
                new TutorialDialogItem("SKIP the level if you fail! (however, you won’t get any achievements for level completion)", null, false, null, new CompilerGenerated.ActionCallable(tutorialLevel5AfterPrev2Process), TextAnchor.MiddleCenter),
                new TutorialDialogItem("If you run out of Action points, you can always get more in the game store.", new CompilerGenerated.ActionCallable(tutorialLevel5AfterNext4Process), false, null, null, TextAnchor.MiddleCenter),
                new TutorialDialogItem("Tap the HINT action to show level walkthough!", null, false, null, new CompilerGenerated.ActionCallable(tutorialLevel5AfterPrev3Process), TextAnchor.MiddleCenter)
            }, new TutorialInterfaceViewState(new ItemViewState(true, true, false), new ItemViewState(true, true, false), new ItemViewState(true, false, true), new ItemViewState(true, false, true), true), 40, 60, new CompilerGenerated.BoolFunc(tutorialLevel5AfterWinProcess), new int[4]
            {
                1,
                5,
                5,
                0
            }),
            new TutorialLevelInfoContainer(new Array(new object[14]
            {
                "bbbbbbbbbbbbb",
                "            b",
                "            b",
                "bbbbbbBBBB  b",
                "b        B  b",
                "b    bbb B  b",
                "b  Bbbeb B  b",
                "b  B bbb B  b",
                "b  B     B  b",
                "b  BBBBBBB  b",
                "b           b",
                "b           b",
                "bbbbbbbbbbbbb",
                new int[2]
            }), new TutorialDialogItem[2]
            {
                new TutorialDialogItem("Lost Runes are spread all over the levels.", new CompilerGenerated.ActionCallable(tutorialLevel6AfterNext1Process), false, "TutorialAssets/TutorialDialogsImageWrappers/6-1"),
                new TutorialDialogItem("Collect Lost Runes to restore mana.\nTo get an achievement collect all Lost Runes in the level.", null, false, null, null, TextAnchor.MiddleCenter)
            }, new TutorialInterfaceViewState(new ItemViewState(true, true, false), new ItemViewState(true, true, false), new ItemViewState(true, true, false), new ItemViewState(true, true, false), false, new ItemViewState(true, false, true)), 23, 46, null, new int[4])
        };
        // Six slots to match the six levels. Only index 4 has a sequence, for the level whose last
        // page asks the player to tap HINT and whose win check reacts to the playback.
        tutorialHints = new Array(new object[] { null, null, null, null, new int[]
        {
            40,
            40,
            39,
            40,
            40,
            37,
            40,
            37,
            37,
            37,
            37,
            37,
            37,
            38,
            38,
            38,
            39,
            40,
            40,
            37,
            38,
            38,
            38,
            38,
            39,
            39
        }, null });
        // Without-image layout: background 816 by 261, padding 751 by 185.5, buttons 120 units
        // lower. The with-image counterparts cannot be set here because they come from the prefab.
        lastArrowList = new System.Collections.Generic.List<GameObject>();
        withoutImageBackgroundSize = new Vector2(816f, 261f);
        withoutImagePaddingSize = new Vector2(751f, 185.5f);
        withoutImageButtonsContainerPosition = new Vector3(0f, -120f, 0f);
        // These start true: the prefab is in the with-image layout, Prev paging is allowed, and
        // the first dialog is visible as soon as OnAwake finishes.
        isDialogStateWithImage = true;
        isPrevButtonActive = true;
        isTutorialDialogShow = true;
    }

    /// <summary>
    /// Replaces the normal level UI with the tutorial's. The with-image layout is captured from the
    /// prefab before setupInitialDialogState runs processTutorialDialogText, which may switch it.
    /// The action button references are found before setInterfaceStateToTutuorial, which hides them
    /// by level.
    /// </summary>
    public override void OnAwake()
    {
        // The normal level-complete view is destroyed, because this interface uses its own closing
        // dialog and showCompliteDialog returns false.
        UnityEngine.Object.Destroy(((UnityEngine.Object)(mainScript.completeContainer)));
        GameObject gameObject = ((GameObject)(UnityEngine.Object.Instantiate(((GameObject)(Resources.Load("TutorialAssets/TutoralDialog", typeof(GameObject)))))));
        Transform transform = mainScript.levelEndView.transform.parent;
        processPauseButtons();
        // The back button moves into CanvasElementContainer for the tutorial; openFailedDialog
        // moves it back into InterfaceElementContainer before the base failed dialog opens.
        mainScript.backButton.transform.SetParent(mainScript.backButton.transform.parent.parent.Find("CanvasElementContainer"));
        tutorialDialogTransform = gameObject.transform;
        tutorialDialogCanvasGroup = ((CanvasGroup)(gameObject.GetComponent(typeof(CanvasGroup))));
        // The dialog shares the parent of levelEndView, and the confirm and complete dialogs are
        // placed in the same container.
        tutorialDialogTransform.parent = transform;
        tutorialDialogTransform.localPosition = Vector3.zero;
        tutorialText = ((Text)(tutorialDialogTransform.Find("padding/TutorialText").GetComponent(typeof(Text))));
        paddingRectTransform = tutorialDialogTransform.Find("padding") as RectTransform;
        backgroundImage = ((Image)(paddingRectTransform.Find("main").GetComponent(typeof(Image))));
        buttonsContainerRectTransform = paddingRectTransform.Find("ButtonsContainer") as RectTransform;
        // Snapshot of the with-image layout; processTutorialDialogText puts these values back when
        // a page with an image follows one without.
        withImageBackgrondSize = (backgroundImage.transform as RectTransform).sizeDelta;
        withImagePaddingSize = paddingRectTransform.sizeDelta;
        withImageButtonsContainerPosition = buttonsContainerRectTransform.localPosition;
        backgroundSpriteWithImage = backgroundImage.sprite;
        backgroundSpriteWithoutImage = ((Sprite)(Resources.Load("Shop/dialogs/background", typeof(Sprite))));
        processPagination();
        startProcessButtonsContainer();
        addConfirmPopup();
        powerBarCanvasGroup = ((CanvasGroup)(mainScript.StepCounter.GetComponent(typeof(CanvasGroup))));
        buttonContainerCanvasGroup = ((CanvasGroup)(mainScript.cheatButtonContainer.GetComponent(typeof(CanvasGroup))));
        HintButton = mainScript.cheatButtonContainer.transform.Find("Hint").gameObject;
        UndoButton = mainScript.cheatButtonContainer.transform.Find("Undo").gameObject;
        PowerUpButton = mainScript.cheatButtonContainer.transform.Find("AddSteps").gameObject;
        tutorialTextRectTransform = ((RectTransform)(tutorialText.GetComponent(typeof(RectTransform))));
        tutorialTextImage = ((Image)(tutorialDialogTransform.Find("padding/TutorialImage").GetComponent(typeof(Image))));
        tutorialImageRectTransform = ((RectTransform)(tutorialTextImage.GetComponent(typeof(RectTransform))));
        // Saved before any page can narrow the text rect, so it holds the full width.
        tutorialSvaedTextSize = tutorialTextRectTransform.sizeDelta.x;
        // Header changes and the initial state come last, once every reference above is set.
        processTutorialDialogsHeader();
        setupInitialDialogState();
        setInterfaceStateToTutuorial();
    }

    /// <summary>
    /// Caches the page counter text inside the dialog's paginator.
    /// </summary>
    private void processPagination()
    {
        Transform transform = tutorialDialogTransform.Find("padding/CoolPaginator");
        tutorialCounterText = ((Text)(transform.Find("PageCounter").GetComponent(typeof(Text))));
    }

    /// <summary>
    /// Takes the level number, glass and level-range children out of the end view header and puts
    /// the tutorial header text at a fixed local position instead.
    /// </summary>
    private void processTutorialDialogsHeader()
    {
        Transform transform = mainScript.levelEndView.transform.Find("padding");
        UnityEngine.Object.Destroy(transform.Find("LvL_Container").gameObject);
        UnityEngine.Object.Destroy(transform.Find("glass").gameObject);
        UnityEngine.Object.Destroy(transform.Find("1-25").gameObject);
        GameObject gameObject = ((GameObject)(UnityEngine.Object.Instantiate(((GameObject)(Resources.Load("TutorialAssets/TutorialDialogsImageWrappers/TutorialHeaderText", typeof(GameObject)))))));
        gameObject.transform.SetParent(transform);
        gameObject.transform.localScale = (Vector3)Vector2.one;
        gameObject.transform.localPosition = new Vector3(24f, 252.3f, 0f);
    }

    /// <summary>
    /// Replaces two pause menu buttons with tutorial prefabs at the same local positions. Each old
    /// button's position is read before Destroy, which Unity defers to the end of the frame. The
    /// first replacement skips to the next level and the second leaves the tutorial.
    /// </summary>
    private void processPauseButtons()
    {
        GameObject buttonsContainer = mainScript.pauseContainer.transform.Find("MainButtonsContainer").gameObject;
        GameObject button = buttonsContainer.transform.Find("InstractionButton").gameObject;
        Vector3 buttonPosition = button.transform.localPosition;
        UnityEngine.Object.Destroy(button);
        button = ((GameObject)(UnityEngine.Object.Instantiate(((GameObject)(Resources.Load("TutorialAssets/NextStepButton", typeof(GameObject)))))));
        button.transform.SetParent(buttonsContainer.transform);
        button.transform.localScale = Vector3.one;
        button.transform.localPosition = buttonPosition;
        ((Button)(button.GetComponent(typeof(Button)))).onClick.AddListener(OnNextTutorialPressed);
        button = buttonsContainer.transform.Find("MainMenuButton").gameObject;
        buttonPosition = button.transform.localPosition;
        UnityEngine.Object.Destroy(button);
        button = ((GameObject)(UnityEngine.Object.Instantiate(((GameObject)(Resources.Load("TutorialAssets/QuitTutorialButton", typeof(GameObject)))))));
        button.transform.SetParent(buttonsContainer.transform);
        button.transform.localPosition = buttonPosition;
        button.transform.localScale = Vector3.one;
        ((Button)(button.GetComponent(typeof(Button)))).onClick.AddListener(OnQuitTutorialPressed);
    }

    /// <summary>
    /// Puts the paging buttons back to their page-0 look: Prev grey and disabled, Next white and
    /// enabled. Listeners are cleared before they are added, so repeated calls never stack
    /// handlers, and the call also undoes the level-4 step rewiring of both buttons.
    /// </summary>
    private void startProcessButtonsContainer()
    {
        Transform transform = tutorialDialogTransform.Find("padding/ButtonsContainer");
        tutorialPrevButton = transform.Find("PrevTutorial").gameObject;
        tutorialNextButton = transform.Find("NextTutorial").gameObject;
        Button button = ((Button)(tutorialPrevButton.GetComponent(typeof(Button))));
        Button nextButton = ((Button)(tutorialNextButton.GetComponent(typeof(Button))));
        button.interactable = false;
        nextButton.interactable = true;
        Image image = ((Image)(nextButton.GetComponent(typeof(Image))));
        image.color = new Color(1f, 1f, 1f, 1f);
        image = ((Image)(button.GetComponent(typeof(Image))));
        image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        button.onClick.RemoveAllListeners();
        nextButton.onClick.RemoveAllListeners();
        button.onClick.AddListener(OnPrevPressed);
        nextButton.onClick.AddListener(OnNextPressed);
    }

    /// <summary>
    /// Builds the exit confirm next to the tutorial dialog, starting at scale zero so it is hidden
    /// until OnSkipPressed shows it.
    /// </summary>
    private void addConfirmPopup()
    {
        GameObject gameObject = ((GameObject)(UnityEngine.Object.Instantiate(((GameObject)(Resources.Load("TutorialAssets/TutoralExitConfirmDialog", typeof(GameObject)))))));
        Transform transform = mainScript.levelEndView.transform.parent;
        confirmDialogTransform = gameObject.transform;
        confirmDialogCanvasGroup = ((CanvasGroup)(gameObject.GetComponent(typeof(CanvasGroup))));
        confirmDialogTransform.parent = transform;
        confirmDialogTransform.localPosition = Vector3.zero;
        confirmDialogTransform.localScale = Vector3.zero;
        ((Button)(confirmDialogTransform.Find("ButtonsContainer/Yes").GetComponent(typeof(Button)))).onClick.AddListener(OnConfirmYesPressed);
        ((Button)(confirmDialogTransform.Find("ButtonsContainer/Cancel").GetComponent(typeof(Button)))).onClick.AddListener(OnCancelPressed);
    }

    /// <summary>
    /// Cancel on the confirm: it shrinks and fades for 0.5 s, and only after that is the tutorial
    /// dialog grown back from 0.8 scale and alpha 0, so the two dialogs never animate at the same
    /// time.
    /// </summary>
    private void OnCancelPressed()
    {
        HOTween.To(confirmDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
        HOTween.To(confirmDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale * 0.8f).Ease(EaseType.EaseOutCubic).OnComplete(() =>
        {
            confirmDialogTransform.localScale = Vector3.zero;
            tutorialDialogCanvasGroup.alpha = 0;
            tutorialDialogTransform.localScale = dialogsScale * 0.8f;
            HOTween.To(tutorialDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
            HOTween.To(tutorialDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic));
        }));
    }

    /// <summary>
    /// Closes the dialog at the end of its pages. The arrow is removed first, and OnOkDialogHidden
    /// gives input back to the game once the 0.5 s hide has finished.
    /// </summary>
    private void OnOkPressed()
    {
        if (lastArrowObj != null)
        {
            removeArrow(lastArrowObj, null);
            lastArrowObj = null;
        }

        HOTween.To(tutorialDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
        HOTween.To(tutorialDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale * 0.8f).Ease(EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(OnOkDialogHidden)));
    }

    /// <summary>
    /// Hides the tutorial dialog and then swaps in the exit confirm; this mirrors OnCancelPressed.
    /// </summary>
    private void OnSkipPressed()
    {
        HOTween.To(tutorialDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
        HOTween.To(tutorialDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale * 0.8f).Ease(EaseType.EaseOutCubic).OnComplete(() =>
        {
            tutorialDialogTransform.localScale = Vector3.zero;
            confirmDialogCanvasGroup.alpha = 0;
            confirmDialogTransform.localScale = dialogsScale * 0.8f;
            HOTween.To(confirmDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
            HOTween.To(confirmDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic));
        }));
    }

    /// <summary>
    /// Pause menu "next" button. On the last level (tutorialLevel 5 of 6, so 5 + 1 == 6) it leaves
    /// the tutorial scene and clears auto-play. Otherwise it acts as a win through afterWinAction,
    /// so the level's win check runs first and can still show its retry message instead of
    /// skipping.
    /// </summary>
    private void OnNextTutorialPressed()
    {
        if (tutorialLevel + 1 == tutorialMainInfo.Length)
        {
            mainScript.fadeToBlackWithComplete();
            BoxColtroller.isTutorialScene = false;
            Utils.setAutoPlayTutorial(false);
            return;
        }

        if (lastArrowObj != null)
        {
            removeArrow(lastArrowObj, null);
            lastArrowObj = null;
        }

        // The zero arguments do not matter here: afterWinAction in this class does not read them.
        afterWinAction(0, 0, false, 0);
    }

    /// <summary>
    /// Dialog Next button. On the last page it closes the dialog: with 5 pages, index 4 gives 4 + 1
    /// &gt;= 5. Otherwise it runs the current page's next callback and then moves the index on.
    /// </summary>
    private void OnNextPressed()
    {
        TutorialDialogItem[] array = tutorialMainInfo[tutorialLevel].GetDialogItems();
        ICallable callable = null;
        if (tutorialDialogTextItem + 1 >= array.Length)
        {
            // isTutorialDialogShow is cleared so pause, hint and power-up stop treating the dialog
            // as open.
            OnOkPressed();
            isTutorialDialogShow = false;
            return;
        }

        // The callback belongs to the page being left, so it prepares what the following page
        // needs, such as an arrow or the button container.
        callable = array[tutorialDialogTextItem].getOnNextClickAction();
        if (!RuntimeServices.EqualityOperator(callable, null))
            callable.Call(new object[0]);
        // For a page flagged to change text in its callback, only the index moves here. ShowPortal
        // hides the dialog, and ShowPortalCompleteHandler draws the new page after the camera pan.
        // On level 0, Next on page 1 sets the index to 2 while the portal pan is still running.
        if (!array[tutorialDialogTextItem].getIsChangeTextInCallback())
        {
            tutorialDialogTextItem++;
            processTutorialDialogText();
            processTutorialDialogButtons();
        }
        else
            tutorialDialogTextItem++;
    }

    /// <summary>
    /// Dialog Prev button. It does nothing while the gate is off or on page 0, and it removes the
    /// current arrow before the page's prev callback runs.
    /// </summary>
    private void OnPrevPressed()
    {
        TutorialDialogItem[] array = tutorialMainInfo[tutorialLevel].GetDialogItems();
        ICallable callable = null;
        if (!isPrevButtonActive)
            return;
        if (tutorialDialogTextItem - 1 < 0)
            return;
        if (lastArrowObj != null)
        {
            removeArrow(lastArrowObj, null);
            lastArrowObj = null;
        }

        // The prev callback comes from the page being left and restores what the earlier page
        // showed. For example, leaving level index 3's page 1 shows the power bar arrow again for
        // page 0. With lastArrowObj already null, the new arrow animates in at once.
        callable = array[tutorialDialogTextItem].getOnPrevClickAction();
        if (!RuntimeServices.EqualityOperator(callable, null))
            callable.Call(new object[0]);
        tutorialDialogTextItem--;
        processTutorialDialogText();
        processTutorialDialogButtons();
    }

    /// <summary>
    /// Hides the dialog and pans the camera target over 2 s to the portal cell, at the portal
    /// column and row times cellSize; a portal at column 3 with cellSize 2 gives x = 6. The game
    /// status and isPlayAnimation lock play and pause until ShowPortalCompleteHandler has panned
    /// back.
    /// </summary>
    private void ShowPortal()
    {
        // The state object carries the saved camera position and the dialog references to the
        // completion handler, which restores them.
        ShowPortalState state = new ShowPortalState();
        isPlayAnimation = true;
        state.savedCameraPosition = mainScript.cameraTarget.transform.position;
        mainScript.gameStatus = BoxColtroller.ANIMATION;
        state.dialogCanvasGroup = tutorialDialogCanvasGroup;
        state.dialogTransform = tutorialDialogTransform;
        state.cameraTargetTransform = mainScript.cameraTarget.transform;
        HOTween.To(state.dialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
        HOTween.To(state.dialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale * 0.8f).Ease(EaseType.EaseOutCubic));
        HOTween.To(state.cameraTargetTransform, 2f, new TweenParms().Prop("position", new Vector3(mainScript.getPortalX() * mainScript.cellSize, 0f, mainScript.getPortalY() * mainScript.cellSize)).Ease(EaseType.EaseInOutCubic).OnComplete(new TweenDelegate.TweenCallback(new ShowPortalCompleteHandler(state, this).Invoke)));
    }

    /// <summary>
    /// Win check for level index 3. It returns true, so afterWinAction does not advance, when steps
    /// not covered by power-ups exceed the level's achievement number. For example, 14 steps less 2
    /// added by power-up leaves 12, which is above 10, so the level restarts with a retry message.
    /// </summary>
    private bool tutorialLevel4AfterWinProcess()
    {
        if (mainScript.GetStepCount() - mainScript.GetPowerUpAddedCount() > tutorialMainInfo[tutorialLevel].GetStepsNeedToAchievment())
        {
            CanvasGroup canvasGroup = tutorialDialogCanvasGroup;
            Transform dialogTransform = tutorialDialogTransform;
            // The board is restarted while the dialog is still at 0.8 scale and fully transparent;
            // the dialog then grows back over the new board.
            mainScript.restart(false);
            // The move-11 message left Next disabled and wired to its own steps; paging comes back.
            startProcessButtonsContainer();
            isPrevButtonActive = false;
            dialogTransform.localScale = dialogsScale * 0.8f;
            // This message is not a dialog page, so the index is left unchanged. The next Next
            // press sees the same page as before, which on this level is the last page, and closes
            // the dialog.
            tutorialText.text = "You can do better!\nKeep mana level above the line when getting into portal.\nTry PowerUp action!";
            tutorialText.alignment = TextAnchor.MiddleCenter;
            tutorialText.fontSize = 60;
            isTutorialDialogShow = true;
            Image image = ((Image)(tutorialPrevButton.GetComponent(typeof(Image))));
            image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            ((Button)(tutorialPrevButton.GetComponent(typeof(Button)))).interactable = false;
            mainScript.InterfaceCanvasGroup.interactable = false;
            mainScript.setIsGamePauseOpen(true);
            HOTween.To(canvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
            HOTween.To(dialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic));
            showArrowWithRemoveLast("TutorialAssets/ArrowToAchieve");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Win check for level index 4. A win reached by the hint playback, where getIsHowTo is true,
    /// restarts the level and asks the player to repeat the path. A win the player makes returns
    /// false and advances.
    /// </summary>
    private bool tutorialLevel5AfterWinProcess()
    {
        if (mainScript.getIsHowTo())
        {
            CanvasGroup canvasGroup = tutorialDialogCanvasGroup;
            Transform dialogTransform = tutorialDialogTransform;
            mainScript.restart(false);
            isPrevButtonActive = false;
            dialogTransform.localScale = dialogsScale * 0.8f;
            tutorialText.text = "Try to repeat the path of the Sacred Rune! Use UNDO if you made a wrong move";
            tutorialText.alignment = TextAnchor.MiddleCenter;
            tutorialText.fontSize = 60;
            isTutorialDialogShow = true;
            Image image = ((Image)(tutorialPrevButton.GetComponent(typeof(Image))));
            image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            ((Button)(tutorialPrevButton.GetComponent(typeof(Button)))).interactable = false;
            // Next is made usable again: tutorialLevel5AfterNext4Process had disabled it so the
            // player had to tap Hint.
            image = ((Image)(tutorialNextButton.GetComponent(typeof(Image))));
            image.color = new Color(1f, 1f, 1f, 1f);
            ((Button)(tutorialNextButton.GetComponent(typeof(Button)))).interactable = true;
            mainScript.InterfaceCanvasGroup.interactable = false;
            mainScript.setIsGamePauseOpen(true);
            HOTween.To(canvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
            HOTween.To(dialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fail action for level index 2. It restarts at once and shows one reminder with Prev off.
    /// Because that level has one page, index 0 + 1 &gt;= 1, so Next simply closes the reminder.
    /// </summary>
    private void tutorialLevel3AfterFaleProcess()
    {
        CanvasGroup canvasGroup = tutorialDialogCanvasGroup;
        Transform dialogTransform = tutorialDialogTransform;
        mainScript.restart(false);
        isPrevButtonActive = false;
        dialogTransform.localScale = dialogsScale * 0.8f;
        tutorialText.text = "Keep Sacred Rune horizontal while moving on wooden tiles";
        tutorialText.alignment = TextAnchor.MiddleLeft;
        tutorialText.fontSize = 60;
        isTutorialDialogShow = true;
        Image image = ((Image)(tutorialPrevButton.GetComponent(typeof(Image))));
        image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        ((Button)(tutorialPrevButton.GetComponent(typeof(Button)))).interactable = false;
        mainScript.InterfaceCanvasGroup.interactable = false;
        mainScript.setIsGamePauseOpen(true);
        HOTween.To(canvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
        HOTween.To(dialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic));
    }

    /// <summary>
    /// Fail or out-of-moves action for level index 3. It hides the dialog instantly and reloads
    /// without bringing the dialog back. It then resets Next and locks the PowerUp button until
    /// step 11 is reached again.
    /// </summary>
    private void tutorialLevel4AfterFaleProcess()
    {
        tutorialDialogCanvasGroup.alpha = 0;
        tutorialDialogTransform.localScale = dialogsScale * 0.8f;
        mainScript.InterfaceCanvasGroup.interactable = true;
        // reloadTutorial(false) leaves isTutorialDialogShow false, so hint and power-up presses do
        // not touch the hidden dialog.
        reloadTutorial(false);
        if (lastArrowObj != null)
        {
            removeArrow(lastArrowObj, null);
            lastArrowObj = null;
        }

        ((Button)(tutorialNextButton.GetComponent(typeof(Button)))).interactable = true;
        ((Image)(tutorialNextButton.GetComponent(typeof(Image)))).color = Color.white;
        ((Button)(PowerUpButton.GetComponent(typeof(Button)))).interactable = false;
    }

    /// <summary>
    /// Step action for level index 3, called from setStepsCount only when the count changes. When
    /// the count reaches 11 it pauses play with a mana warning, points at the achievement line,
    /// unlocks PowerUp and rewires the paging buttons to flip between two messages.
    /// </summary>
    private void tutorialLevel4AfterStepProcess(int steps)
    {
        // Both handlers share this holder, so each can restore the button the other disabled.
        StepButtonsHolder buttons = new StepButtonsHolder();
        if (steps == 11)
        {
            CanvasGroup canvasGroup = tutorialDialogCanvasGroup;
            Transform dialogTransform = tutorialDialogTransform;
            ((Button)(PowerUpButton.GetComponent(typeof(Button)))).interactable = true;
            isPrevButtonActive = false;
            dialogTransform.localScale = dialogsScale * 0.8f;
            tutorialText.text = "Mana is below the line.";
            tutorialText.alignment = TextAnchor.MiddleCenter;
            tutorialText.fontSize = 60;
            isTutorialDialogShow = true;
            Image image = ((Image)(tutorialPrevButton.GetComponent(typeof(Image))));
            image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            ((Button)(tutorialPrevButton.GetComponent(typeof(Button)))).interactable = false;
            mainScript.InterfaceCanvasGroup.interactable = false;
            mainScript.setIsGamePauseOpen(true);
            HOTween.To(canvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
            HOTween.To(dialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic));
            showArrowWithRemoveLast("TutorialAssets/ArrowToAchieve");
            buttons.nextButton = ((Button)(tutorialNextButton.GetComponent(typeof(Button))));
            buttons.prevButton = ((Button)(tutorialPrevButton.GetComponent(typeof(Button))));
            // The next/prev buttons lose the paging listeners here. startProcessButtonsContainer
            // restores OnNextPressed/OnPrevPressed, because it clears all listeners before adding
            // them, whenever setupInitialDialogState or the level-4 win check's message runs.
            buttons.nextButton.onClick.RemoveAllListeners();
            buttons.nextButton.onClick.AddListener(new PowerUpHintStepHandler(buttons, this).Invoke);
            buttons.prevButton.onClick.RemoveAllListeners();
            buttons.prevButton.onClick.AddListener(new ManaBelowLineStepHandler(buttons, this).Invoke);
        }
    }

    /// <summary>
    /// Leaving level index 3's page 0. Hint and Undo are hidden and PowerUp is shown but not
    /// clickable. The container fades in only if its alpha is exactly 0, so coming back through
    /// Prev does not replay the fade.
    /// </summary>
    private void tutorialLevel4AfterNext1Process()
    {
        HintButton.SetActive(false);
        UndoButton.SetActive(false);
        ((Button)(PowerUpButton.GetComponent(typeof(Button)))).interactable = false;
        if (buttonContainerCanvasGroup.alpha == 0)
        {
            mainScript.cheatButtonContainer.transform.localScale = interfaceScale * 0.8f;
            buttonContainerCanvasGroup.alpha = 0;
            HOTween.To(buttonContainerCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
            HOTween.To(mainScript.cheatButtonContainer.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(EaseType.EaseInCubic));
        }

        showArrowToPowerUpButton();
    }

    /// <summary>
    /// Leaving page 1 for page 2, which talks about the achievement line.
    /// </summary>
    private void tutorialLevel4AfterNext2Process()
    {
        showArrowWithRemoveLast("TutorialAssets/ArrowToAchieve");
    }

    /// <summary>
    /// Leaving page 2 for the last page, which needs no arrow.
    /// </summary>
    private void tutorialLevel4AfterNext3Process()
    {
        if (lastArrowObj != null)
        {
            removeArrow(lastArrowObj, null);
            lastArrowObj = null;
        }
    }

    /// <summary>
    /// The three level index 3 prev callbacks give each earlier page back its arrow: page 2 the
    /// achievement line, page 1 the PowerUp button, page 0 the power bar.
    /// </summary>
    private void tutorialLevel4AfterPrev3Process()
    {
        showArrowWithRemoveLast("TutorialAssets/ArrowToAchieve");
    }

    private void tutorialLevel4AfterPrev2Process()
    {
        showArrowToPowerUpButton();
    }

    private void tutorialLevel4AfterPrev1Process()
    {
        showArrowToPowerBar();
    }

    /// <summary>
    /// Leaving level index 4's page 0 for the HINT page.
    /// </summary>
    private void tutorialLevel5AfterNext1Process()
    {
        showArrowToHintButton();
    }

    /// <summary>
    /// Leaving the HINT page for the SKIP page, which has no arrow.
    /// </summary>
    private void tutorialLevel5AfterNext2Process()
    {
        if (lastArrowObj != null)
        {
            removeArrow(lastArrowObj, null);
            lastArrowObj = null;
        }
    }

    /// <summary>
    /// Leaving page 3 for the last page, which asks the player to tap HINT. Next is disabled and
    /// game input is opened, so the dialog can only move on through OnHintClick, which finds the
    /// last page and closes it.
    /// </summary>
    private void tutorialLevel5AfterNext4Process()
    {
        showArrowToHintButton();
        Button button = ((Button)(tutorialNextButton.GetComponent(typeof(Button))));
        Image image = ((Image)(button.GetComponent(typeof(Image))));
        image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        button.interactable = false;
        mainScript.InterfaceCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Going back from the last page to page 3: this undoes tutorialLevel5AfterNext4Process by
    /// enabling Next, locking game input and removing the arrow.
    /// </summary>
    private void tutorialLevel5AfterPrev3Process()
    {
        Button button = ((Button)(tutorialNextButton.GetComponent(typeof(Button))));
        Image image = ((Image)(button.GetComponent(typeof(Image))));
        image.color = new Color(1f, 1f, 1f, 1f);
        button.interactable = true;
        mainScript.InterfaceCanvasGroup.interactable = false;
        if (lastArrowObj != null)
        {
            removeArrow(lastArrowObj, null);
            lastArrowObj = null;
        }
    }

    /// <summary>
    /// Page 2 back to page 1 points at Hint again, and page 1 back to page 0 points at Undo.
    /// </summary>
    private void tutorialLevel5AfterPrev2Process()
    {
        showArrowToHintButton();
    }

    private void tutorialLevel5AfterPrev1Process()
    {
        showArrowToUndoButton(0);
    }

    /// <summary>
    /// Leaving level index 5's page 0. The rune counter is faded in only when its alpha is below
    /// 0.3, so a counter that is already visible is left alone. The arrow to it then appears after
    /// 0.5 s.
    /// </summary>
    private void tutorialLevel6AfterNext1Process()
    {
        Transform transform = mainScript.RuneContainer.transform;
        CanvasGroup canvasGroup = ((CanvasGroup)(mainScript.RuneContainer.GetComponent(typeof(CanvasGroup))));
        if (!(canvasGroup.alpha >= 0.3f))
        {
            canvasGroup.alpha = 0;
            transform.localScale = interfaceScale * 0.8f;
            HOTween.To(canvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
            HOTween.To(transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(EaseType.EaseInCubic));
        }

        showArrowToRuneConatiner(0.5f);
    }

    /// <summary>
    /// A power-up accepted by the base while the dialog is up counts as Next. This is how level
    /// index 3's "Tap on the PowerUp button!" message, shown while the index is on the last page,
    /// closes itself.
    /// </summary>
    public override bool OnAddStepsClick(int stepsCount, int powerUpAddedCount, bool isShowDialog, int addPowerCount, bool smallBoxesMode)
    {
        bool result = base.OnAddStepsClick(stepsCount, powerUpAddedCount, isShowDialog, addPowerCount, smallBoxesMode);
        if (result && isTutorialDialogShow)
            OnNextPressed();
        return result;
    }

    /// <summary>
    /// A hint accepted by the base while the dialog is up counts as Next. On level index 4's last
    /// page this closes the dialog before the walkthrough plays.
    /// </summary>
    public override bool OnHintClick(Array completeMap, bool isPlayHowTo, int hintCount)
    {
        bool result = base.OnHintClick(completeMap, isPlayHowTo, hintCount);
        if (result && isTutorialDialogShow)
            OnNextPressed();
        return result;
    }

    /// <summary>
    /// Moves the back button back out of CanvasElementContainer, where OnAwake put it, before the
    /// base opens the failed dialog.
    /// </summary>
    protected override void openFailedDialog()
    {
        mainScript.backButton.transform.SetParent(mainScript.backButton.transform.parent.parent.Find("InterfaceElementContainer"));
        base.openFailedDialog();
    }

    /// <summary>
    /// Shows the Hint arrow at world position (0, 0, 1). If another arrow is up, the new arrow
    /// becomes lastArrowObj at once but only animates in after the old one has faded and been
    /// destroyed. The lambda reads lastArrowObj when it runs, so it animates whichever arrow is
    /// current by then.
    /// </summary>
    private void showArrowToHintButton()
    {
        string path = "TutorialAssets/ArrowToHintButton";
        GameObject gameObject = createArrowToShow(path, new Vector3(0f, 0f, 1f), false);
        if (lastArrowObj != null)
        {
            GameObject previousArrow = lastArrowObj;
            lastArrowObj = gameObject;
            removeArrow(previousArrow, new CompilerGenerated.ActionCallable(() =>
            {
                animateToShowArrow(lastArrowObj, 0);
            }
            )
            );
        }
        else
        {
            lastArrowObj = gameObject;
            animateToShowArrow(lastArrowObj, 0);
        }
    }

    /// <summary>
    /// Same replace-then-show sequence as the Hint arrow, for the PowerUp button.
    /// </summary>
    private void showArrowToPowerUpButton()
    {
        string path = "TutorialAssets/ArrowToPowerUpButton";
        GameObject gameObject = createArrowToShow(path, new Vector3(0f, 0f, 1f), false);
        if (lastArrowObj != null)
        {
            GameObject previousArrow = lastArrowObj;
            lastArrowObj = gameObject;
            removeArrow(previousArrow, new CompilerGenerated.ActionCallable(() =>
            {
                animateToShowArrow(lastArrowObj, 0);
            }
            )
            );
        }
        else
        {
            lastArrowObj = gameObject;
            animateToShowArrow(lastArrowObj, 0);
        }
    }

    /// <summary>
    /// Sets lastArrowObj with no removal, so it is called only when no arrow is up;
    /// showArrowWithRemoveLast checks this before calling it.
    /// </summary>
    private void showArrow(string name)
    {
        // Vector3.zero with isLocalY true sets only the local y to 0 and keeps the x and z that
        // SetParent produced.
        lastArrowObj = createArrowToShow(name, Vector3.zero, true);
        animateToShowArrow(lastArrowObj, 0);
    }

    /// <summary>
    /// Shows an arrow from the given resource path. An existing arrow fades out first, and the new
    /// one animates in from removeArrow's callback.
    /// </summary>
    private void showArrowWithRemoveLast(string name)
    {
        if (lastArrowObj != null)
        {
            GameObject previousArrow = lastArrowObj;
            lastArrowObj = createArrowToShow(name, Vector3.zero, true);
            removeArrow(previousArrow, new CompilerGenerated.ActionCallable(() =>
            {
                animateToShowArrow(lastArrowObj, 0);
            }
            )
            );
        }
        else
            showArrow(name);
    }

    /// <summary>
    /// Hands the base the current level's board description: rows, the int pair and, for some
    /// levels, a Hash of named entries.
    /// </summary>
    public override Array getCurrentLevelMarkerDescription()
    {
        return tutorialMainInfo[tutorialLevel].GetLevel();
    }

    public override bool showLevelNumberOnPause()
    {
        return false;
    }

    /// <summary>
    /// When the level's view state asks for it, fails go to the base failed dialog; otherwise
    /// afterFaleAction and afterOutOfMovesAction handle them here.
    /// </summary>
    public override bool showLevelFaildDialog()
    {
        return tutorialMainInfo[tutorialLevel].GetInterfceState().getIsShowFailedDialog();
    }

    public override bool showCompliteDialog()
    {
        return false;
    }

    protected override bool isShowSkipLevelButton()
    {
        return false;
    }

    /// <summary>
    /// Power-up availability follows the active flag of the level's button container state.
    /// </summary>
    public override bool isAddPowerEnabled()
    {
        return tutorialMainInfo[tutorialLevel].GetInterfceState().getIsButtonsShow().getIsActive();
    }

    public override bool isHintEnabled()
    {
        return tutorialMainInfo[tutorialLevel].GetInterfceState().getHintState().getIsActive();
    }

    public override bool isUndoEnabled()
    {
        return tutorialMainInfo[tutorialLevel].GetInterfceState().getUndoState().getIsActive();
    }

    public override bool isSaveCheatChangeToDB()
    {
        return false;
    }

    public override bool isShowRune()
    {
        return false;
    }

    public override bool isStepCounterUse()
    {
        return tutorialMainInfo[tutorialLevel].GetInterfceState().getIsShowPowerBar().getIsActive();
    }

    /// <summary>
    /// The four getters read indices 0 to 3 of the level's power-up counts (hint, undo, power-up,
    /// skip) and return 0 when the level has none. For counts {1, 5, 5, 0}, hint gives 1.
    /// </summary>
    public override int GetHintCount()
    {
        return RuntimeServices.EqualityOperator(tutorialMainInfo[tutorialLevel].GetPowerUpsCount(), null) ? 0 : tutorialMainInfo[tutorialLevel].GetPowerUpsCount()[0];
    }

    public override int GetUndoCount()
    {
        return RuntimeServices.EqualityOperator(tutorialMainInfo[tutorialLevel].GetPowerUpsCount(), null) ? 0 : tutorialMainInfo[tutorialLevel].GetPowerUpsCount()[1];
    }

    public override int GetPowerUpCount()
    {
        // Index 2 is the power-up count; with counts {0, 0, 5, 0} this returns 5.
        return RuntimeServices.EqualityOperator(tutorialMainInfo[tutorialLevel].GetPowerUpsCount(), null) ? 0 : tutorialMainInfo[tutorialLevel].GetPowerUpsCount()[2];
    }

    public override int GetSkipLevelCount()
    {
        return RuntimeServices.EqualityOperator(tutorialMainInfo[tutorialLevel].GetPowerUpsCount(), null) ? 0 : tutorialMainInfo[tutorialLevel].GetPowerUpsCount()[3];
    }

    /// <summary>
    /// Ignores stage and level and returns the sequence stored for tutorialLevel. A stored value
    /// that is not already an Array goes through the Boo runtime Coerce.
    /// </summary>
    public override Array getCompleteSequence(int stage, int level)
    {
        object coerce = tutorialHints[tutorialLevel];
        if (!(coerce is Array))
            coerce = RuntimeServices.Coerce(coerce, typeof(Array));
        return ((Array)(coerce));
    }

    public override bool isShopEnabled()
    {
        return false;
    }

    /// <summary>
    /// Runs the level's step action once per new count and records it. For calls with 10, 10 and
    /// then 11, the action receives 10 once and then 11. The counter UI is then driven by the base,
    /// or blanked and its indicator height set to 0 on levels that hide the power bar.
    /// </summary>
    public override bool setStepsCount(int steps, int colbMaxHeight, int stepCountEdge, int stepNeedToAchivment, int powerUpAddedCount)
    {
        ICallable callable = tutorialMainInfo[tutorialLevel].GetAfterStepAction();
        if (!RuntimeServices.EqualityOperator(callable, null) && steps != oldStepsCount)
            callable.Call(new object[1] { steps });
        oldStepsCount = steps;
        bool result;
        if (isStepCounterUse())
            result = base.setStepsCount(steps, colbMaxHeight, stepCountEdge, stepNeedToAchivment, powerUpAddedCount);
        else
        {
            mainScript.stepCounterText.text = string.Empty;
            mainScript.stepCounterEdgeText.text = string.Empty;
            mainScript.stepIndicatorTransform.sizeDelta = new Vector2(mainScript.stepIndicatorTransform.sizeDelta.x, 0f);
            result = false;
        }

        return result;
    }

    public virtual void setLevelCompliteText(int stepsCount, int stepNeedToAchivment)
    {
    }

    /// <summary>
    /// A level's win check can take over the win by returning true; in that case it has already
    /// restarted the level and shown a message. Otherwise the next level opens, so a win on level
    /// index 3 sets tutorialLevel to 4 and starts the fade.
    /// </summary>
    public override void afterWinAction(int stepNeedToAchivment, int stepsCount, bool isPlayHowTo, int powerUpAddedCount)
    {
        ICallable callable = tutorialMainInfo[tutorialLevel].GetAfterWinAction();
        if (!RuntimeServices.EqualityOperator(callable, null))
            if (RuntimeServices.UnboxBoolean(callable.Call(new object[0])))
                return;
        // After the last level there is nothing to load, so the auto-play flag is cleared and the
        // closing dialog is shown instead. The scene stays the tutorial's until the dialog's OK
        // (or quit) leaves it, so the win is not reported as a level's.
        if (tutorialLevel + 1 >= tutorialMainInfo.Length)
        {
            Utils.setAutoPlayTutorial(false);
            showTutorialCompleteView();
            return;
        }

        tutorialLevel++;
        processOpenLevel();
    }

    /// <summary>
    /// Scales the fade image to 2 so it covers the screen, then fades it from clear to black over
    /// ConstantContainer.fadeDuration. LoadNextLevel swaps the board only once the screen is fully
    /// black.
    /// </summary>
    private void processOpenLevel()
    {
        mainScript.fadeImage.transform.localScale = new Vector3(2f, 2f, 2f);
        mainScript.fadeImage.color = new Color(0f, 0f, 0f, 0f);
        HOTween.To(mainScript.fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 1f)).Ease(EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(LoadNextLevel)));
    }

    /// <summary>
    /// Sets every tutorial-controlled part back to active and opaque, so that
    /// setInterfaceStateToTutuorial, which only hides, starts from a known state. The rune counter
    /// goes back to inactive.
    /// </summary>
    private void restoreInterfaceState()
    {
        // A restart's own interface tweens are stopped, so the level's hiding rules hold after it.
        HOTween.Kill(powerBarCanvasGroup);
        HOTween.Kill(buttonContainerCanvasGroup);
        HOTween.Kill(mainScript.RuneContainer.GetComponent(typeof(CanvasGroup)));
        mainScript.cheatButtonContainer.SetActive(true);
        mainScript.StepCounter.SetActive(true);
        HintButton.SetActive(true);
        UndoButton.SetActive(true);
        powerBarCanvasGroup.alpha = 1f;
        buttonContainerCanvasGroup.alpha = 1f;
        Color hintImageColor = ((Image)(HintButton.GetComponent(typeof(Image)))).color;
        hintImageColor.a = 1f;
        ((Image)(HintButton.GetComponent(typeof(Image)))).color = hintImageColor;
        Color hintTextColor = ((Text)(HintButton.transform.Find("Text").GetComponent(typeof(Text)))).color;
        hintTextColor.a = 1f;
        ((Text)(HintButton.transform.Find("Text").GetComponent(typeof(Text)))).color = hintTextColor;
        Color undoImageColor = ((Image)(UndoButton.GetComponent(typeof(Image)))).color;
        undoImageColor.a = 1f;
        ((Image)(UndoButton.GetComponent(typeof(Image)))).color = undoImageColor;
        Color undoTextColor = ((Text)(UndoButton.transform.Find("Text").GetComponent(typeof(Text)))).color;
        undoTextColor.a = 1f;
        ((Text)(UndoButton.transform.Find("Text").GetComponent(typeof(Text)))).color = undoTextColor;
        mainScript.RuneContainer.SetActive(false);
        ((CanvasGroup)(mainScript.RuneContainer.GetComponent(typeof(CanvasGroup)))).alpha = 1f;
    }

    /// <summary>
    /// Applies the level's view state at two levels. Parts marked inactive are switched off. Active
    /// parts not marked as shown stay enabled with alpha 0, so afterFadeProcess or a page callback
    /// can fade them in later.
    /// </summary>
    private void setInterfaceStateToTutuorial()
    {
        TutorialInterfaceViewState interfceState = tutorialMainInfo[tutorialLevel].GetInterfceState();
        mainScript.cheatButtonContainer.SetActive(interfceState.getIsButtonsShow().getIsActive());
        mainScript.StepCounter.SetActive(interfceState.getIsShowPowerBar().getIsActive());
        HintButton.SetActive(interfceState.getHintState().getIsActive());
        UndoButton.SetActive(interfceState.getUndoState().getIsActive());
        mainScript.RuneContainer.SetActive(interfceState.getRuneCounterState().getIsActive());
        if (!interfceState.getIsShowPowerBar().getIsShow())
            powerBarCanvasGroup.alpha = 0;
        if (!interfceState.getIsButtonsShow().getIsShow())
            buttonContainerCanvasGroup.alpha = 0;
        if (!interfceState.getHintState().getIsShow())
        {
            Color hintImageColor = ((Image)(HintButton.GetComponent(typeof(Image)))).color;
            hintImageColor.a = 0;
            ((Image)(HintButton.GetComponent(typeof(Image)))).color = hintImageColor;
            Color hintTextColor = ((Text)(HintButton.transform.Find("Text").GetComponent(typeof(Text)))).color;
            hintTextColor.a = 0;
            ((Text)(HintButton.transform.Find("Text").GetComponent(typeof(Text)))).color = hintTextColor;
        }

        if (!interfceState.getUndoState().getIsShow())
        {
            Color undoImageColor = ((Image)(UndoButton.GetComponent(typeof(Image)))).color;
            undoImageColor.a = 0;
            ((Image)(UndoButton.GetComponent(typeof(Image)))).color = undoImageColor;
            Color undoTextColor = ((Text)(UndoButton.transform.Find("Text").GetComponent(typeof(Text)))).color;
            undoTextColor.a = 0;
            ((Text)(UndoButton.transform.Find("Text").GetComponent(typeof(Text)))).color = undoTextColor;
        }
        if (!interfceState.getRuneCounterState().getIsShow())
            ((CanvasGroup)(mainScript.RuneContainer.GetComponent(typeof(CanvasGroup)))).alpha = 0;
    }

    /// <summary>
    /// Runs after the fade-in. It fades in each part whose state says it needs showing, staggered
    /// by 0.5 s. With the power bar, Hint and Undo all marked, they start at 0, 0.5 and 1.0 s. If
    /// both the power bar and Undo are marked, the Undo arrow replaces the power bar arrow.
    /// </summary>
    private void afterFadeProcess()
    {
        // The failed view is turned off so it does not show over the new or restarted level.
        mainScript.failedContainer.SetActive(false);
        TutorialInterfaceViewState interfceState = tutorialMainInfo[tutorialLevel].GetInterfceState();
        float revealDelay = 0;
        if (interfceState.getIsShowPowerBar().getIsNeedToShow())
        {
            mainScript.StepCounter.transform.localScale = interfaceScale * 0.8f;
            HOTween.To(powerBarCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic).Delay(revealDelay));
            HOTween.To(mainScript.StepCounter.transform, 0.5f, new TweenParms().Prop("localScale", interfaceScale).Ease(EaseType.EaseInCubic).Delay(revealDelay));
            revealDelay += 0.5f;
            showArrowToPowerBar();
        }

        if (interfceState.getHintState().getIsNeedToShow())
        {
            Debug.Log("Hi im here");
            // Hint and Undo start at 0.8 scale. setInterfaceStateToTutuorial set their image and
            // text alpha to 0, and these tweens bring both to opaque white.
            HintButton.transform.localScale = 0.8f * Vector3.one;
            HOTween.To(((Image)(HintButton.GetComponent(typeof(Image)))), 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.EaseInCubic).Delay(revealDelay));
            HOTween.To(((Text)(HintButton.transform.Find("Text").GetComponent(typeof(Text)))), 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.EaseInCubic).Delay(revealDelay));
            HOTween.To(HintButton.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCubic).Delay(revealDelay));
            revealDelay += 0.5f;
        }

        if (interfceState.getUndoState().getIsNeedToShow())
        {
            Debug.Log("Hi im here");
            UndoButton.transform.localScale = 0.8f * Vector3.one;
            HOTween.To(((Image)(UndoButton.GetComponent(typeof(Image)))), 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.EaseInCubic).Delay(revealDelay));
            HOTween.To(((Text)(UndoButton.transform.Find("Text").GetComponent(typeof(Text)))), 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.EaseInCubic).Delay(revealDelay));
            HOTween.To(UndoButton.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCubic).Delay(revealDelay));
            revealDelay += 0.5f;
            showArrowToUndoButton(1f);
        }
    }

    /// <summary>
    /// Places the arrow by local y only (0) and shows it after 0.25 s. An existing arrow is faded
    /// out and destroyed first.
    /// </summary>
    private void showArrowToPowerBar()
    {
        string path = "TutorialAssets/ArrowToPowerBar";
        GameObject gameObject = createArrowToShow(path, new Vector3(0f, 0f, 1f), true);
        if (lastArrowObj != null)
        {
            GameObject previousArrow = lastArrowObj;
            lastArrowObj = gameObject;
            removeArrow(previousArrow, new CompilerGenerated.ActionCallable(() =>
            {
                animateToShowArrow(lastArrowObj, 0.25f);
            }
            )
            );
        }
        else
        {
            lastArrowObj = gameObject;
            animateToShowArrow(lastArrowObj, 0.25f);
        }
    }

    /// <summary>
    /// The delay is kept in a state object so UndoArrowShowHandler can use it after the old arrow
    /// is gone. With no old arrow, the show starts right away.
    /// </summary>
    private void showArrowToUndoButton(float delay)
    {
        UndoArrowDelayState state = new UndoArrowDelayState();
        state.delay = delay;
        string path = "TutorialAssets/ArrowToUndoButton";
        GameObject gameObject = createArrowToShow(path, new Vector3(0f, 0f, 1f), false);
        if (lastArrowObj != null)
        {
            GameObject previousArrow = lastArrowObj;
            lastArrowObj = gameObject;
            removeArrow(previousArrow, new CompilerGenerated.ActionCallable(new UndoArrowShowHandler(this, state).Invoke));
        }
        else
        {
            animateToShowArrow(gameObject, state.delay);
            lastArrowObj = gameObject;
        }
    }

    /// <summary>
    /// The rune counter arrow starts with its world x at Screen.width. The delay travels through
    /// RuneArrowDelayState in the same way as the Undo arrow's.
    /// </summary>
    private void showArrowToRuneConatiner(float delay)
    {
        RuneArrowDelayState state = new RuneArrowDelayState();
        state.delay = delay;
        string path = "TutorialAssets/ArrowToRuneCounter";
        GameObject gameObject = createArrowToShow(path, new Vector3(Screen.width, 0f, 1f), false);
        if (lastArrowObj != null)
        {
            GameObject previousArrow = lastArrowObj;
            lastArrowObj = gameObject;
            removeArrow(previousArrow, new CompilerGenerated.ActionCallable(new RuneArrowShowHandler(state, this).Invoke));
        }
        else
        {
            animateToShowArrow(gameObject, state.delay);
            lastArrowObj = gameObject;
        }
    }

    /// <summary>
    /// Returns quietly for a null or destroyed arrow, or one with no "Arrow" child, because a
    /// handler may run after LoadNextLevel has destroyed it. The child is reset to scale 0 and
    /// alpha 0 before growing, so an arrow hidden by pause grows in again from nothing.
    /// </summary>
    private void animateToShowArrow(GameObject arrow, float delay)
    {
        if (arrow == null)
            return;
        if (arrow.transform.Find("Arrow") == null)
            return;
        GameObject gameObject = arrow.transform.Find("Arrow").gameObject;
        Image image = ((Image)(gameObject.GetComponent(typeof(Image))));
        setInitialStateToArrow(arrow);
        HOTween.To(image, 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.EaseInCubic).Delay(delay));
        HOTween.To(gameObject.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInCubic).Delay(delay));
    }

    private void setInitialStateToArrow(GameObject arrow)
    {
        GameObject gameObject = arrow.transform.Find("Arrow").gameObject;
        Image image = ((Image)(gameObject.GetComponent(typeof(Image))));
        gameObject.transform.localScale = Vector3.zero;
        image.color = new Color(1f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Hides the arrow without destroying it, so closePauseDialog can bring back the same
    /// lastArrowObj.
    /// </summary>
    private void animateToHideArrow(GameObject arrow, float delay)
    {
        GameObject gameObject = arrow.transform.Find("Arrow").gameObject;
        Image image = ((Image)(gameObject.GetComponent(typeof(Image))));
        HOTween.To(image, 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutCubic).Delay(delay));
        HOTween.To(gameObject.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutCubic).Delay(delay));
    }

    /// <summary>
    /// Creates an arrow under the step counter's parent at interfaceScale and leaves it hidden.
    /// isLocalY true sets only the local y from position; false sets the full world position.
    /// </summary>
    private GameObject createArrowToShow(string name, Vector3 position, bool isLocalY)
    {
        GameObject gameObject = ((GameObject)(UnityEngine.Object.Instantiate(((GameObject)(Resources.Load(name, typeof(GameObject)))))));
        gameObject.transform.SetParent(mainScript.StepCounter.transform.parent);
        if (isLocalY)
        {
            float y = position.y;
            Vector3 localPosition = gameObject.transform.localPosition;
            localPosition.y = y;
            gameObject.transform.localPosition = localPosition;
        }
        else
            gameObject.transform.position = position;
        gameObject.transform.localScale = interfaceScale;
        setInitialStateToArrow(gameObject);
        return gameObject;
    }

    /// <summary>
    /// Kills any show tween on the arrow child first, so it cannot fight the 0.5 s fade-out.
    /// RemoveArrowCompleteHandler then destroys the arrow and runs the callback. Callers clear
    /// lastArrowObj themselves or have already pointed it at the replacement.
    /// </summary>
    private void removeArrow(GameObject arrow, ICallable afterRemovedCallBack)
    {
        RemoveArrowState state = new RemoveArrowState();
        state.arrowObj = arrow;
        state.afterRemovedCallback = afterRemovedCallBack;
        state.arrowChild = state.arrowObj.transform.Find("Arrow").gameObject;
        state.arrowChildImage = ((Image)(state.arrowChild.GetComponent(typeof(Image))));
        HOTween.Kill(state.arrowChild.transform);
        HOTween.Kill(state.arrowChildImage);
        HOTween.To(state.arrowChildImage, 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutCubic));
        HOTween.To(state.arrowChild.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(new RemoveArrowCompleteHandler(state).Invoke)));
    }

    /// <summary>
    /// Closing dialog after the last level's win. It blocks game input and treats the game as
    /// paused while it grows in. Its OK button leaves the scene the same way quit does. The
    /// "Tutorial Complete" analytics events are sent only when a GAv3 object exists in the scene.
    /// </summary>
    private void showTutorialCompleteView()
    {
        isTutorialCompliteShow = true;
        GameObject gameObject = ((GameObject)(UnityEngine.Object.Instantiate(((GameObject)(Resources.Load("TutorialAssets/TutoralCompliteDialog", typeof(GameObject)))))));
        tutorialCompliteDialogTransform = gameObject.transform;
        tutorialCompleteDialogCanvasGroup = ((CanvasGroup)(gameObject.GetComponent(typeof(CanvasGroup))));
        tutorialCompliteDialogTransform.parent = tutorialDialogTransform.parent;
        tutorialCompliteDialogTransform.localPosition = Vector3.zero;
        Button button = ((Button)(tutorialCompliteDialogTransform.Find("padding/ButtonsContainer/Ok").GetComponent(typeof(Button))));
        button.onClick.AddListener(() =>
        {
            mainScript.fadeToBlackWithComplete();
            BoxColtroller.isTutorialScene = false;
            Utils.setAutoPlayTutorial(false);
        });
        tutorialCompleteDialogCanvasGroup.alpha = 0;
        gameObject.transform.localScale = dialogsScale * 0.8f;
        mainScript.InterfaceCanvasGroup.interactable = false;
        mainScript.setIsGamePauseOpen(true);
        HOTween.To(tutorialCompleteDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic));
        HOTween.To(tutorialCompliteDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic));
        GameObject analyticsObject = GameObject.Find("GAv3");
        if (analyticsObject != null)
        {
            GoogleAnalyticsV3 googleAnalytics = ((GoogleAnalyticsV3)(analyticsObject.GetComponent(typeof(GoogleAnalyticsV3))));
            googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Tutorial Complete"));
            Kochava.FireEvent("Tutorial Complete", "True");
        }
    }

    /// <summary>
    /// A fail goes to the base failed dialog when the level asks for it. Otherwise the level's fail
    /// action runs, or, if there is none, the level reloads without bringing the dialog back.
    /// </summary>
    public override void afterFaleAction()
    {
        if (showLevelFaildDialog())
        {
            base.afterFaleAction();
            return;
        }

        ICallable callable = tutorialMainInfo[tutorialLevel].GetAfterFaleAction();
        if (!RuntimeServices.EqualityOperator(callable, null))
            callable.Call(new object[0]);
        else
            reloadTutorial(false);
    }

    /// <summary>
    /// Running out of moves follows the same path as a fail and uses the same per-level fail
    /// action.
    /// </summary>
    public override void afterOutOfMovesAction()
    {
        if (showLevelFaildDialog())
        {
            base.afterOutOfMovesAction();
            return;
        }

        ICallable callable = tutorialMainInfo[tutorialLevel].GetAfterFaleAction();
        if (!RuntimeServices.EqualityOperator(callable, null))
            callable.Call(new object[0]);
        else
            reloadTutorial(false);
    }

    /// <summary>
    /// Fades to black and hands over to ReloadCompleteHandler. Prev paging is allowed again and the
    /// dialog is treated as closed. With isRestoreDialog true the handler rebuilds page 0; with
    /// false the player goes straight back to play.
    /// </summary>
    private void reloadTutorial(bool isRestoreDialog)
    {
        ReloadState state = new ReloadState();
        state.isRestoreDialog = isRestoreDialog;
        isPrevButtonActive = true;
        isTutorialDialogShow = false;
        mainScript.fadeImage.transform.localScale = new Vector3(2f, 2f, 2f);
        mainScript.fadeImage.color = new Color(0f, 0f, 0f, 0f);
        HOTween.To(mainScript.fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 1f)).Ease(EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(new ReloadCompleteHandler(this, state).Invoke)));
    }

    /// <summary>
    /// Shows page 0 at full scale and size 62 text, because the fail and win messages set 60. It
    /// updates the counter (level index 2 gives "3/6") and blocks game input while the dialog is
    /// open.
    /// </summary>
    private void setupInitialDialogState()
    {
        tutorialDialogTransform.localScale = dialogsScale;
        tutorialDialogCanvasGroup.alpha = 1f;
        tutorialDialogTextItem = 0;
        tutorialText.fontSize = 62;
        startProcessButtonsContainer();
        processTutorialDialogText();
        processTutorialDialogButtons();
        tutorialCounterText.text = string.Empty + (tutorialLevel + 1) + "/" + tutorialMainInfo.Length;
        mainScript.InterfaceCanvasGroup.interactable = false;
        mainScript.setIsGamePauseOpen(true);
        startProcessButtonsContainer();
    }

    /// <summary>
    /// Draws the current page. A page with an image loads the prefab at its path and copies that
    /// prefab's sprite. An image size shorter than 0.5, such as a zero vector, falls back to 230 by
    /// 240. The text then narrows to the saved width minus twice the image width minus 120; with a
    /// saved width of 1000 and an image width of 230 that gives 420.
    /// </summary>
    private void processTutorialDialogText()
    {
        tutorialText.text = tutorialMainInfo[tutorialLevel].GetDialogItems()[tutorialDialogTextItem].getText();
        tutorialText.alignment = tutorialMainInfo[tutorialLevel].GetDialogItems()[tutorialDialogTextItem].getTextAncor();
        string imageName = tutorialMainInfo[tutorialLevel].GetDialogItems()[tutorialDialogTextItem].getImageName();
        if (imageName != null)
        {
            GameObject gameObject = ((GameObject)(Resources.Load(imageName, typeof(GameObject))));
            tutorialTextImage.sprite = ((Image)(gameObject.GetComponent(typeof(Image)))).sprite;
            Color color = tutorialTextImage.color;
            color.a = 1f;
            tutorialTextImage.color = color;
            Vector2 imageSize = tutorialMainInfo[tutorialLevel].GetDialogItems()[tutorialDialogTextItem].getImageSize();
            if (!(imageSize.magnitude >= 0.5f))
                imageSize = new Vector2(230f, 240f);
            (tutorialTextImage.transform as RectTransform).sizeDelta = imageSize;
            // Reads the image width just written above, so the text width follows the current
            // page's image.
            float x = tutorialSvaedTextSize - (tutorialImageRectTransform.sizeDelta.x * 2f + 120f);
            Vector2 vector = tutorialTextRectTransform.sizeDelta;
            vector.x = x;
            tutorialTextRectTransform.sizeDelta = vector;
            if (!isDialogStateWithImage)
            {
                (backgroundImage.transform as RectTransform).sizeDelta = withImageBackgrondSize;
                backgroundImage.sprite = backgroundSpriteWithImage;
                paddingRectTransform.sizeDelta = withImagePaddingSize;
                buttonsContainerRectTransform.localPosition = withImageButtonsContainerPosition;
                isDialogStateWithImage = true;
            }
        }
        else
        {
            Vector2 vector = tutorialTextRectTransform.sizeDelta;
            vector.x = tutorialSvaedTextSize;
            tutorialTextRectTransform.sizeDelta = vector;
            Color color = tutorialTextImage.color;
            color.a = 0f;
            tutorialTextImage.color = color;
            tutorialTextImage.sprite = null;
            if (isDialogStateWithImage)
            {
                (backgroundImage.transform as RectTransform).sizeDelta = withoutImageBackgroundSize;
                backgroundImage.sprite = backgroundSpriteWithoutImage;
                paddingRectTransform.sizeDelta = withoutImagePaddingSize;
                buttonsContainerRectTransform.localPosition = withoutImageButtonsContainerPosition;
                isDialogStateWithImage = false;
            }
        }
    }

    /// <summary>
    /// Prev is enabled and white on any page but 0, and grey and disabled on page 0.
    /// </summary>
    private void processTutorialDialogButtons()
    {
        Image image = ((Image)(tutorialPrevButton.GetComponent(typeof(Image))));
        image.color = tutorialDialogTextItem != 0 ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
        ((Button)(tutorialPrevButton.GetComponent(typeof(Button)))).interactable = 0 != tutorialDialogTextItem;
    }

    /// <summary>
    /// Restart from the pause menu reloads with the dialog restored to page 0.
    /// </summary>
    public override void OnRestartClick()
    {
        reloadTutorial(true);
    }

    public override void OnQuitClick()
    {
        mainScript.fadeToBlackWithComplete();
        BoxColtroller.isTutorialScene = false;
        Utils.setAutoPlayTutorial(false);
    }

    /// <summary>
    /// Does nothing during the portal pan. If the tutorial or closing dialog is up, that dialog
    /// shrinks away first (the arrow is only hidden) and the base pause opens from the hide
    /// callback. Otherwise the dialog is collapsed and the base pause opens at once.
    /// </summary>
    public override void OnPauseClick()
    {
        if (isPlayAnimation)
            return;
        if (isTutorialDialogShow)
        {
            if (lastArrowObj != null)
                animateToHideArrow(lastArrowObj, 0);
            HOTween.To(tutorialDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
            HOTween.To(tutorialDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale * 0.8f).Ease(EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(OnPauseDialogHidden)));
            return;
        }

        if (isTutorialCompliteShow)
        {
            HOTween.To(tutorialCompleteDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutCubic));
            HOTween.To(tutorialCompliteDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale * 0.8f).Ease(EaseType.EaseOutCubic).OnComplete(new TweenDelegate.TweenCallback(OnCompleteDialogHidden)));
            return;
        }

        tutorialDialogTransform.localScale = Vector3.zero;
        base.OnPauseClick();
    }

    /// <summary>
    /// Passing false to the base leaves game input alone; this code restores it from
    /// savedInterfaceState after the dialog has grown back with a 0.6 s delay. A hidden arrow
    /// reappears on the same 0.6 s delay.
    /// </summary>
    public override void closePauseDialog(bool isRestoreInterface)
    {
        if (isTutorialDialogShow)
        {
            base.closePauseDialog(false);
            tutorialDialogCanvasGroup.alpha = 0;
            tutorialDialogTransform.localScale = dialogsScale * 0.8f;
            HOTween.To(tutorialDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic).Delay(0.6f));
            HOTween.To(tutorialDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic).Delay(0.6f).OnComplete(CompilerGenerated.BoolTweenCallbackAdapter.Adapt(new CompilerGenerated.BoolFunc(() => mainScript.InterfaceCanvasGroup.interactable = savedInterfaceState))));
            if (lastArrowObj != null)
                animateToShowArrow(lastArrowObj, 0.6f);
        }
        else if (isTutorialCompliteShow)
        {
            base.closePauseDialog(false);
            tutorialCompleteDialogCanvasGroup.alpha = 0;
            tutorialCompliteDialogTransform.localScale = dialogsScale * 0.8f;
            HOTween.To(tutorialCompleteDialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic).Delay(0.6f));
            HOTween.To(tutorialCompliteDialogTransform, 0.5f, new TweenParms().Prop("localScale", dialogsScale).Ease(EaseType.EaseInCubic).Delay(0.6f).OnComplete(CompilerGenerated.BoolTweenCallbackAdapter.Adapt(new CompilerGenerated.BoolFunc(() => mainScript.InterfaceCanvasGroup.interactable = savedInterfaceState))));
        }
        else
            base.closePauseDialog(isRestoreInterface);
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Leaves through the same three steps as OnQuitClick and the closing dialog's OK.
    /// </summary>
    internal void OnQuitTutorialPressed()
    {
        mainScript.fadeToBlackWithComplete();
        BoxColtroller.isTutorialScene = false;
        Utils.setAutoPlayTutorial(false);
    }

    internal void OnConfirmYesPressed()
    {
        BoxColtroller.isTutorialScene = false;
        Utils.setAutoPlayTutorial(false);
        mainScript.fadeToBlackWithComplete();
    }

    /// <summary>
    /// Runs when OnOkPressed's hide ends: input goes back to the game, the pause flag is cleared
    /// and the dialog is collapsed.
    /// </summary>
    internal void OnOkDialogHidden()
    {
        mainScript.InterfaceCanvasGroup.interactable = true;
        mainScript.setIsGamePauseOpen(false);
        tutorialDialogTransform.localScale = Vector3.zero;
    }

    /// <summary>
    /// End of the camera return started by ShowPortalCompleteHandler; play and pause are unlocked.
    /// </summary>
    internal void OnPortalAnimationFinished()
    {
        mainScript.gameStatus = BoxColtroller.IN_GAME;
        isPlayAnimation = false;
    }

    /// <summary>
    /// Runs under the full black from processOpenLevel. The interface is reset before the new
    /// level's limits and state are applied. Any arrow is destroyed at once rather than faded,
    /// since nothing is visible. The black fade then clears, and OnFadeInFinished reveals the
    /// level's parts.
    /// </summary>
    internal void LoadNextLevel()
    {
        mainScript.destroyLevel();
        mainScript.createField(0, 0);
        restoreInterfaceState();
        // A fail or win-retry message of the level before may have left Prev off.
        isPrevButtonActive = true;
        isTutorialDialogShow = true;
        mainScript.setStepNeedToAchievment(tutorialMainInfo[tutorialLevel].GetStepsNeedToAchievment());
        mainScript.setStepCountEdge(tutorialMainInfo[tutorialLevel].GetStepsEdge());
        mainScript.findHintToLevel();
        if (lastArrowObj != null)
        {
            UnityEngine.Object.Destroy(lastArrowObj);
            lastArrowObj = null;
        }

        mainScript.restart(false);
        setupInitialDialogState();
        setInterfaceStateToTutuorial();
        HOTween.To(mainScript.fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f)).Ease(EaseType.EaseInCubic).OnComplete(new TweenDelegate.TweenCallback(OnFadeInFinished)));
    }

    /// <summary>
    /// The fade image shrinks to zero so it stops covering the screen before the parts are
    /// revealed.
    /// </summary>
    internal void OnFadeInFinished()
    {
        mainScript.fadeImage.transform.localScale = Vector3.zero;
        afterFadeProcess();
    }

    /// <summary>
    /// Saves whether game input was on before enabling it for the pause menu; closePauseDialog
    /// writes this back when the dialog returns.
    /// </summary>
    internal void OnPauseDialogHidden()
    {
        savedInterfaceState = mainScript.InterfaceCanvasGroup.interactable;
        mainScript.InterfaceCanvasGroup.interactable = true;
        mainScript.setIsGamePauseOpen(false);
        tutorialDialogTransform.localScale = Vector3.zero;
        base.OnPauseClick();
    }

    /// <summary>
    /// Collapses the closing dialog once hidden, then opens the base pause.
    /// </summary>
    internal void OnCompleteDialogHidden()
    {
        tutorialCompliteDialogTransform.localScale = Vector3.zero;
        base.OnPauseClick();
    }

    /// <summary>
    /// Holds what ShowPortalCompleteHandler needs to bring back the dialog and the camera.
    /// </summary>
    [Serializable]
    internal class ShowPortalState
    {
        internal Vector3 savedCameraPosition;
        internal CanvasGroup dialogCanvasGroup;
        internal Transform dialogTransform;
        internal Transform cameraTargetTransform;
        public ShowPortalState()
        {
        }
    }
    /// <summary>
    /// Shared by the two level-3 step handlers so each can restore the paging button the other
    /// disabled.
    /// </summary>
    [Serializable]
    internal class StepButtonsHolder
    {
        internal Button nextButton;
        internal Button prevButton;
        public StepButtonsHolder()
        {
        }
    }
    [Serializable]
    internal class UndoArrowDelayState
    {
        internal float delay;
        public UndoArrowDelayState()
        {
        }
    }
    [Serializable]
    internal class RuneArrowDelayState
    {
        internal float delay;
        public RuneArrowDelayState()
        {
        }
    }
    /// <summary>
    /// References kept across removeArrow's fade so the completion handler can stop tweens, destroy
    /// the arrow and call back.
    /// </summary>
    [Serializable]
    internal class RemoveArrowState
    {
        internal GameObject arrowChild;
        internal Image arrowChildImage;
        internal GameObject arrowObj;
        internal ICallable afterRemovedCallback;
        public RemoveArrowState()
        {
        }
    }
    /// <summary>
    /// Tells ReloadCompleteHandler and ReloadFadeHandler whether to rebuild the dialog.
    /// </summary>
    [Serializable]
    internal class ReloadState
    {
        internal bool isRestoreDialog;
        public ReloadState()
        {
        }
    }
    [Serializable]
    internal class ShowPortalCompleteHandler
    {
        internal ShowPortalState state;
        internal TutorialInterface owner;
        public ShowPortalCompleteHandler(ShowPortalState state, TutorialInterface owner)
        {
            this.state = state;
            this.owner = owner;
        }
        /// <summary>
        /// Draws the page that OnNextPressed already moved to, then starts the camera's 2 s return
        /// after 0.5 s. The dialog fades back in from 1.5 s to 2.0 s, while the pan ends at 2.5 s
        /// and unlocks play.
        /// </summary>
        public void Invoke()
        {
            owner.processTutorialDialogText();
            owner.processTutorialDialogButtons();
            HOTween.To(state.dialogCanvasGroup, 0.5f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseInCubic).Delay(1.5f));
            HOTween.To(state.dialogTransform, 0.5f, new TweenParms().Prop("localScale", owner.dialogsScale).Ease(EaseType.EaseInCubic).Delay(1.5f));
            HOTween.To(state.cameraTargetTransform, 2f, new TweenParms().Prop("position", state.savedCameraPosition).Ease(EaseType.EaseInOutCubic).Delay(0.5f).OnComplete(new TweenDelegate.TweenCallback(owner.OnPortalAnimationFinished)));
        }
    }
    [Serializable]
    internal class PowerUpHintStepHandler
    {
        internal StepButtonsHolder state;
        internal TutorialInterface owner;
        public PowerUpHintStepHandler(StepButtonsHolder state, TutorialInterface owner)
        {
            this.state = state;
            this.owner = owner;
        }
        /// <summary>
        /// Next on the mana warning: it asks for a tap on PowerUp, points there, swaps Next off and
        /// Prev on, and opens game input. The power-up press then reaches OnAddStepsClick, which
        /// closes the dialog from its last page.
        /// </summary>
        public void Invoke()
        {
            owner.tutorialText.text = "Tap on the PowerUp button!";
            owner.showArrowToPowerUpButton();
            Image image = ((Image)(state.nextButton.GetComponent(typeof(Image))));
            image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            state.nextButton.interactable = false;
            image = ((Image)(state.prevButton.GetComponent(typeof(Image))));
            image.color = new Color(1f, 1f, 1f, 1f);
            state.prevButton.interactable = true;
            owner.mainScript.InterfaceCanvasGroup.interactable = true;
        }
    }
    [Serializable]
    internal class ManaBelowLineStepHandler
    {
        internal StepButtonsHolder state;
        internal TutorialInterface owner;
        public ManaBelowLineStepHandler(StepButtonsHolder state, TutorialInterface owner)
        {
            this.state = state;
            this.owner = owner;
        }
        /// <summary>
        /// Prev from the PowerUp prompt goes back to the mana warning and its arrow, with Next on,
        /// Prev off and game input locked again.
        /// </summary>
        public void Invoke()
        {
            owner.tutorialText.text = "Mana is below the line.";
            owner.showArrowWithRemoveLast("TutorialAssets/ArrowToAchieve");
            Image image = ((Image)(state.nextButton.GetComponent(typeof(Image))));
            image.color = new Color(1f, 1f, 1f, 1f);
            state.nextButton.interactable = true;
            image = ((Image)(state.prevButton.GetComponent(typeof(Image))));
            image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            state.prevButton.interactable = false;
            owner.mainScript.InterfaceCanvasGroup.interactable = false;
        }
    }
    [Serializable]
    internal class UndoArrowShowHandler
    {
        internal TutorialInterface owner;
        internal UndoArrowDelayState state;
        public UndoArrowShowHandler(TutorialInterface owner, UndoArrowDelayState state)
        {
            this.owner = owner;
            this.state = state;
        }
        /// <summary>
        /// Reads lastArrowObj when the old arrow has gone, so it shows whichever arrow is current
        /// at that moment; animateToShowArrow skips a null one.
        /// </summary>
        public void Invoke()
        {
            owner.animateToShowArrow(owner.lastArrowObj, state.delay);
        }
    }
    [Serializable]
    internal class RuneArrowShowHandler
    {
        internal RuneArrowDelayState state;
        internal TutorialInterface owner;
        public RuneArrowShowHandler(RuneArrowDelayState state, TutorialInterface owner)
        {
            this.state = state;
            this.owner = owner;
        }
        public void Invoke()
        {
            owner.animateToShowArrow(owner.lastArrowObj, state.delay);
        }
    }
    [Serializable]
    internal class RemoveArrowCompleteHandler
    {
        internal RemoveArrowState state;
        public RemoveArrowCompleteHandler(RemoveArrowState state)
        {
            this.state = state;
        }
        /// <summary>
        /// Kills the tweens again before Destroy so nothing keeps animating a destroyed object. The
        /// callback runs after the old arrow is destroyed, so the new arrow appears only once the
        /// old one is gone.
        /// </summary>
        public void Invoke()
        {
            HOTween.Kill(state.arrowChild.transform);
            HOTween.Kill(state.arrowChildImage);
            UnityEngine.Object.Destroy(state.arrowObj);
            if (!RuntimeServices.EqualityOperator(state.afterRemovedCallback, null))
                state.afterRemovedCallback.Call(new object[0]);
        }
    }
    [Serializable]
    internal class ReloadFadeHandler
    {
        internal ReloadState state;
        internal TutorialInterface owner;
        public ReloadFadeHandler(ReloadState state, TutorialInterface owner)
        {
            this.state = state;
            this.owner = owner;
        }
        /// <summary>
        /// Runs when the fade back from black ends: the fade image collapses, and the level's parts
        /// are revealed only when the dialog was rebuilt.
        /// </summary>
        public void Invoke()
        {
            owner.mainScript.fadeImage.transform.localScale = Vector3.zero;
            if (state.isRestoreDialog)
                owner.afterFadeProcess();
        }
    }
    [Serializable]
    internal class ReloadCompleteHandler
    {
        internal TutorialInterface owner;
        internal ReloadState state;
        public ReloadCompleteHandler(TutorialInterface owner, ReloadState state)
        {
            this.owner = owner;
            this.state = state;
        }
        /// <summary>
        /// Runs under full black. The board restarts and the closing dialog flag is cleared. When
        /// the dialog is restored, page 0 is set up and the interface is reset and then re-hidden
        /// for the level, in that order. The arrow is destroyed outright because nothing is
        /// visible.
        /// </summary>
        public void Invoke()
        {
            owner.mainScript.restart(true);
            owner.isTutorialCompliteShow = false;
            if (state.isRestoreDialog)
            {
                owner.isTutorialDialogShow = true;
                owner.setupInitialDialogState();
                owner.restoreInterfaceState();
                owner.setInterfaceStateToTutuorial();
                if (owner.lastArrowObj != null)
                {
                    UnityEngine.Object.Destroy(owner.lastArrowObj);
                    owner.lastArrowObj = null;
                }
            }

            HOTween.To(owner.mainScript.fadeImage, ConstantContainer.fadeDuration, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f)).Ease(EaseType.EaseInCubic).OnComplete(new TweenDelegate.TweenCallback(new ReloadFadeHandler(state, owner).Invoke)));
        }
    }
}
