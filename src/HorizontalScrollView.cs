/*
 * Runs a paged horizontal scroller whose pages can also scroll vertically, with a row of page
 * indicator dots. init must be called first: it stores the page count and builder, caches the
 * scroll transform, builds pages and dots, scales the content and jumps to startPosition. Each
 * frame Update reads the first touch or the left mouse button and locks a drag to one axis. It
 * then moves the content by that frame's delta through clampMapShift. On release it tweens to a
 * page with HOTween and slides the active dot, or springs the vertical offset back into range
 * while input is blocked.
 */
using System;
using Boo.Lang;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class HorizontalScrollView : MonoBehaviour
{
	public GameObject scrollView;
	public GameObject allDrawObjects;
	public global::UnityEngine.EventSystems.EventSystem eventSystem;
	public GameObject pageIndicatorItemTemplate;
	public GameObject pageIndicator;
	public float startPosition;
	public float backgroundImageHeight;
	public GameObject pagesContainer;
	public ICallable pageBuilder;
	private bool initialized;
	public HorizontalScrollView() {
		pageCount = 3;
	}
	private int pageCount;
	[NonSerialized]
	private static float pageSize = 1024f;
	[NonSerialized]
	private static float swipeTolerance = pageSize / 10f;
	[NonSerialized]
	private static int overscrollSize = 200;
	public virtual void init(int pageCount, ICallable pageBuilder) {
		this.pageCount = pageCount;
		this.pageBuilder = pageBuilder;
		// Cached here because Init positions this transform.
		scrollViewTransform = scrollView.transform;
		Init();
	}
	private Transform scrollViewTransform;
	private float currentPos;
	private float targetPos;
	private bool inertioning;
	private void  setScrollPosition ( Vector2 pos  ){
		scrollViewTransform.localPosition = scrollViewTransform.localPosition
		.WithX( pos.x );
		scrollViewTransform.localPosition = scrollViewTransform.localPosition
		.WithY( pos.y );
	}
	
	/// <summary>
	/// With pageCount 3, x stays within -3072..1024 and y within -200..maxY+200, using the maxY
	/// from the latest clampMapShift.
	/// </summary>
	private Vector3 clampMapPosition ( Vector2 pos  ){
		return new Vector3 {
			x = Mathf.Clamp(pos.x, Mathf.Min(0, - 1 * (pageCount * pageSize)), pageSize),
			y = Mathf.Clamp(pos.y, -overscrollSize, maxY + overscrollSize)
		};
	}
	
	private Vector2 startTouchPosition;
	private int currentPage;
	private float maxY;
	private bool isHorizontalScroll;
	private bool valueSet = false;
	private GameObject[] pages;
	private bool blocked;
	private int count;
	private Vector3 clampMapShift ( Vector2 delta  ){
		var sX = scrollViewTransform.localPosition.x;
		var sY = scrollViewTransform.localPosition.y;
		float pageHeight = 0f;
		if(currentPage >= 0 && currentPage < pageCount) {
			pageHeight = ((RectTransform)pages[currentPage].GetComponent(typeof(RectTransform))).rect.height;
		}
		// maxY is the current page height minus the screen height, floored at 0; a page shorter
		// than the screen cannot scroll vertically except as overscroll.
		maxY = pageHeight - Screen.height;
		maxY = maxY <= 0f ? 0f : maxY;
		// The horizontal rest range is -(pageCount-1)*1024..0, so with 3 pages, motion past 0 or
		// -2048 is halved, giving a rubber-band drag; the vertical check below does the same.
		if(sX > 0f || sX < (pageCount - 1)*-pageSize) {
			delta.x = delta.x/2;
		}
		if(sY < 0f || sY > maxY) {
			delta.y = delta.y/2;
		}
		// Only the axis locked in Update moves.
		if(isHorizontalScroll) delta.y = 0f;
		else delta.x = 0f;
		return clampMapPosition(new Vector2( scrollViewTransform.localPosition.x + delta.x, scrollViewTransform.localPosition.y + delta.y));
	}
	
	private void  setScale (  ){
		// The field itself is overwritten, and Init runs this once. Example: 1536 on a 1920x1080
		// screen becomes 864, giving a scale of 1080/864 = 1.25.
		backgroundImageHeight /= (1f * Screen.width / Screen.height);
		allDrawObjects.transform.localScale = Vector2.one * Screen.height / backgroundImageHeight;
	}
	private GameObject activePageIndicatorItem;
	private Transform activePageIndicatorItemTransform;
	private void  buildPages (  ){
		var startX = 0;
		var startIndicatorX = 0;
		var itemCount = 0;
		// The active dot is a separate instance with the full-circle texture that is tweened over
		// the per-page dots.
		activePageIndicatorItem = (GameObject) UnityEngine.Object.Instantiate(pageIndicatorItemTemplate);
		activePageIndicatorItemTransform = activePageIndicatorItem.transform;
		activePageIndicatorItemTransform.parent = pageIndicator.transform;
		activePageIndicatorItemTransform.localPosition = new Vector3( 0,0,0);
		((RawImage)activePageIndicatorItem.GetComponent(typeof(RawImage))).texture = (Texture)Resources.Load("textures/BigLevelsMap/CirFull");
		// Centers the dot row using integer division: 3 pages give 3/2*50 = 50 units of shift to
		// the left.
		pageIndicator.transform.localPosition = pageIndicator.transform.localPosition.WithX( -(pageCount/2*50));
		pages = new GameObject[ pageCount];
		for(var i = 0; i < pageCount; i++){
			// The builder gets the page index and must return a GameObject; page i sits at x =
			// i*1024 and its dot at x = i*50.
			GameObject page = (GameObject)pageBuilder.Call( new object[]{i});
			page.transform.parent = pagesContainer.transform;
			page.name = string.Empty + (itemCount++);
			page.transform.localPosition = new Vector3( startX, 0, 0);
			startX += (int)pageSize;
			GameObject pageIndicatorItem = (GameObject) UnityEngine.Object.Instantiate(pageIndicatorItemTemplate);
			pageIndicatorItem.transform.parent = pageIndicator.transform;
			pageIndicatorItem.transform.localPosition = new Vector3( startIndicatorX, 0, 0);
			startIndicatorX += 50;
			pages[i] = page;
		}
	}
	private void  Init (  ){
		// Only the first touch is read, so multitouch is switched off.
		Input.multiTouchEnabled = false;
		buildPages();
		setScale();
		// Content moves left to show later pages: startPosition 2 puts x at -2048 and the active
		// dot at 100.
		scrollViewTransform.localPosition = scrollViewTransform.localPosition.WithX(-1*startPosition*pageSize);
		currentPage = (int)startPosition;
		currentPos = targetPos = -1*startPosition*pageSize;
		activePageIndicatorItem.transform.localPosition = activePageIndicatorItem.transform.localPosition.WithX(startPosition*50);
		initialized = true;
	}
	public virtual void Update (  ){
		// blocked is set while a vertical bounce-back tween runs and cleared when it completes.
		if(!initialized || blocked) return;
		Vector2 pos = new Vector2();
		var clicked = false;
		var released = false;
		var sX = scrollViewTransform.localPosition.x;
		var sY = scrollViewTransform.localPosition.y;
		if(Input.touchCount > 0){
			Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Began){
				inertioning = false;
				// A new press kills any running tween so the drag starts from the current spot.
				HOTween.Kill(scrollViewTransform);
				startTouchPosition = touch.position;
			}
			else if(touch.phase == TouchPhase.Moved){
				pos = touch.position;
				Vector2 positionDelta = pos - startTouchPosition;
				// The axis comes from the larger component of the first two move deltas and stays
				// fixed until release resets count and valueSet.
				if(!valueSet){
					if(Mathf.Abs(positionDelta.x) > Mathf.Abs(positionDelta.y)) isHorizontalScroll = true;
					else isHorizontalScroll = false;
					count++;
					if(count == 2) valueSet = true;
				}
				clicked = true;
			}
			else if(touch.phase == TouchPhase.Ended){
				pos = touch.position;
				released = true;
				valueSet = false;
				count = 0;
				// Released past the top or bottom, the content tweens back to 0 or maxY over 0.3
				// s.
				if(sY < 0f || sY > maxY) {
					blocked = true;
					HOTween.To(scrollViewTransform, .3f,
						new TweenParms().Prop("localPosition",
						new Vector3( scrollViewTransform.localPosition.x, (sY>=0? maxY: 0),0))
					.Ease(EaseType.EaseInOutCubic).OnComplete(()=> blocked = false ));
				}
			}
		}
		
		// Mouse input repeats the touch steps, and either source can set clicked or released.
		if(Input.GetMouseButtonDown(0))
		{
			inertioning = false;
			HOTween.Kill(scrollViewTransform);
			startTouchPosition = Input.mousePosition;
		}
		else if(Input.GetMouseButton(0))
		{
			pos = Input.mousePosition;
			Vector2 positionDelta = pos - startTouchPosition;
			if(!valueSet){
				if(Mathf.Abs(positionDelta.x) > Mathf.Abs(positionDelta.y)) isHorizontalScroll = true;
				else isHorizontalScroll = false;
				count++;
				if(count == 2) valueSet = true;
			}
			clicked = true;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			pos = Input.mousePosition;
			released = true;
			valueSet = false;
			count = 0;
			if(sY < 0f || sY > maxY) {
				blocked = true;
				HOTween.To(scrollViewTransform, .3f,
					new TweenParms().Prop("localPosition",
					new Vector3( scrollViewTransform.localPosition.x, (sY>=0? maxY: 0),0))
					.Ease(EaseType.EaseInOutCubic).OnComplete(()=> blocked = false ));
			}
		}
		
		if(clicked){
			// While dragging, currentPos is reset to the settled target, so release measures
			// distance from the resting page.
			currentPos = targetPos;
			this.setScrollPosition(clampMapShift( pos - startTouchPosition));
			// The start point moves to this frame's position, so each frame applies only its own
			// delta.
			startTouchPosition = pos;
			return;
		}
		if(released){
			// A vertical drag ends without a page snap.
			if(!isHorizontalScroll) return;
			inertioning = true;
			var EazeType = EaseType.EaseOutCubic;
			// Positive dist means the content moved left. Resting at 0 and released at -300 gives
			// dist 300, then floor(-300/1024) = -1, so page 1 and target -1024. Resting at -1024
			// and released at -800 gives dist -224, then ceil(-0.78) = 0, so page 0.
			var dist = (currentPos - sX);
			if (Mathf.Abs(dist) > swipeTolerance) {
				currentPage = (int)Mathf.Clamp(-(dist > 0? Mathf.Floor(1f*sX/pageSize): Mathf.Ceil(1f*sX/pageSize) ), 0, pageCount - 1);
				targetPos = -pageSize * currentPage;
				if (targetPos > 0) targetPos = 0;
				if (targetPos <= -(pageCount*pageSize)) targetPos = (pageCount - 1)*-pageSize;
			}
			else{
				// Short drags return to the resting page with a gentler ease.
				targetPos = currentPos;
				EazeType = EaseType.EaseInOutCubic;
			}
			// The vertical offset is zeroed at once before the horizontal tween.
			scrollViewTransform.localPosition = scrollViewTransform.localPosition.WithY(0);
			HOTween.To(scrollViewTransform, .3f,
				new TweenParms().Prop("localPosition",
				new Vector3( targetPos, scrollViewTransform.localPosition.y,0))
			.Ease(EazeType).OnComplete(()=> {inertioning = false; currentPos = targetPos;} ));
			// The active dot follows the target: page 1 at x -1024 puts it at x 50.
			HOTween.To(activePageIndicatorItemTransform, .3f,
				new TweenParms().Prop("localPosition",
				new Vector3( -targetPos/pageSize*50, activePageIndicatorItemTransform.localPosition.y, 0))
			.Ease(EazeType));
			return;
		}
	}
}
