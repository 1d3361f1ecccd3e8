/*
 * Turns taps on level markers into level starts and lays out the fog that covers unopened parts of
 * the map. A pointer down arms the click, and the matching pointer up finds the marker whose
 * button was pressed and hands it to startLevelFromUI. That method either spends 100 lives and
 * schedules LevelLoadCallback through the CallDellayed coroutine, opens the shop, or shakes a
 * locked marker. prepareWarFog scatters FogObject instances and updateFogPosition pushes them out
 * of circles around opened markers. The nested holder and callback classes carry captured state
 * into tween getters, setters and delayed calls, sharing flags such as isToNewLevelAnimationPlay
 * and clearDOTween with the map.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class LevelsMap : MonoBehaviour, OnLifesCountListener {
    /// <summary>
    /// Records where the press began and arms isPointerClicked, so a later pointer up counts as a
    /// click only after a down on this map; the cast assumes the event is a PointerEventData.
    /// </summary>
    public virtual void pointerDownEvent(BaseEventData eventData) {
        PointerEventData pointerEventData = (eventData as PointerEventData);
        onPointerDownTouchPosition = pointerEventData.pressPosition;
        isPointerClicked = true;
    }
    /// <summary>
    /// Compares the object that received the press against every marker's button; each match is
    /// logged, sets isPointerClickedFinaly and starts that marker's level. The flag is cleared on
    /// every exit, so the next up needs a fresh down.
    /// </summary>
    public virtual void pointerUpEvent(BaseEventData eventData) {
        PointerEventData pointerEventData = (eventData as PointerEventData);
        if (isPointerClicked) {
            GameObject pointerPress = pointerEventData.pointerPress;
            System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(levelMarkers);
            while (enumerator.MoveNext()) {
                object obj = enumerator.Current;
                if (!(obj is LevelMarker)) obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(LevelMarker));
                LevelMarker levelMarker = ( obj as LevelMarker);
                if (pointerPress == levelMarker.GetMarkerButton()) {
                    UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Marker finded! marker index:", levelMarker.GetMarkerNumber()), "on level "), levelMarker.GetLevel()));
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, levelMarker);
                    isPointerClickedFinaly = true;
                    startLevelFromUI(levelMarker.GetLevel(), levelMarker.GetMarkerNumber(), pointerPress);
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, levelMarker);
                }
            }
        }
        isPointerClicked = false;
    }
    /// <summary>
    /// Entry point for starting a level from a marker. It refuses while the shop dialog is open or
    /// while a level transition is already playing, so repeated taps cannot start two loads. The
    /// button argument is replaced by the marker's own button from levels3DMarkers[marker], so
    /// callers may pass null.
    /// </summary>
    public virtual void startLevelFromUI(int level, int marker, GameObject button) {
        UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("START ", level), "."), marker), "Button is "), button));
        if (goToShopDialog.active) {
            return;
        }
        if (isToNewLevelAnimationPlay) {
            return;
        }
        UnityEngine.Debug.Log("I m here");
        // marker must be a valid index into levels3DMarkers, otherwise this throws before any flag
        // or life count changes.
        LevelMarker levelMarker = levels3DMarkers[marker];
        levelMarker.ClickAnimationPlay();
        button = levelMarker.GetMarkerButton();
        LevelsMap.LevelStartParams startParams = new LevelsMap.LevelStartParams();
        startParams.LevelIndex = level;
        startParams.MarkerIndex = marker;
        startParams.MarkerButton = button;
        // A playable level costs 100 lives. On success the transition flag is raised at once and
        // the load runs 0.5 s later, giving the click animation time to play. If the lives cannot
        // be spent, the shop opens instead and nothing else changes.
        if (LevelMarker.canPlayLevelMarker(level, marker)) {
            if (CurrencyManager.getInstance().SpendLife(100)) {
                isToNewLevelAnimationPlay = true;
                CallDellayed(this, new CompilerGenerated.ActionCallable(new LevelsMap.LevelLoadCallback(this, startParams).Invoke), 0.5f);
            } else {
                openShop();
            }
        } else {
            // Locked marker: sound 5 plays, and the button is shaken for 0.5 s with strength 0.5
            // through MarkerPositionGetter and MarkerPositionSetter. isLockButtonAnimationPlay
            // blocks a second shake until ResetLockButtonAnimation runs on completion, so one
            // shake cannot start from a position another has moved.
            playSound(5);
            if (button != null && !isLockButtonAnimationPlay) {
                isLockButtonAnimationPlay = true;
                DG.Tweening.TweenSettingsExtensions.OnComplete(DG.Tweening.DOTween.Shake(new LevelsMap.MarkerPositionGetter(startParams).Invoke, new LevelsMap.MarkerPositionSetter(startParams).Invoke, 0.5f, 0.5f, 10, 45f, true), ResetLockButtonAnimation);
            }
        }
    }
    /// <summary>
    /// Starts a level without a button; the three-argument form looks up the marker's button
    /// itself.
    /// </summary>
    public virtual void startLevelFromUI(int level, int marker) {
        startLevelFromUI(level, marker, null);
    }
    /// <summary>
    /// Runs func after delay seconds as a coroutine on the given behaviour, so the call stops if
    /// that behaviour's object is destroyed or deactivated first. A null func or behaviour
    /// schedules nothing.
    /// </summary>
    public virtual void CallDellayed(MonoBehaviour monoBehaviour, Boo.Lang.ICallable func, float delay) {
        if ((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(func,  null) != true) && monoBehaviour != null) {
            monoBehaviour.StartCoroutine(this.MakeDellayAndCall(func, delay));
        }
    }
    /// <summary>
    /// Waits by polling Time.time once per fixed step, so the call lands on the first fixed step at
    /// or after the target time. With delay 0 the loop is skipped and func runs immediately inside
    /// StartCoroutine. An exception from func is logged and swallowed, so the coroutine ends
    /// normally.
    /// </summary>
    private System.Collections.IEnumerator MakeDellayAndCall(Boo.Lang.ICallable func, float delay) {
        float currentTime = Time.time;
        float destinationTime = Time.time + delay;
        while (currentTime < destinationTime) {
            currentTime = Time.time;
            yield return new WaitForFixedUpdate();
        }
        if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(func, null) != true) {
            try {
                func.Call(new object[]{});
            } catch (System.Exception exception) {
                UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("Exception ", exception));
            }
        }
    }
    /// <summary>
    /// Creates countFogObjecs fog objects under fog3DContainer at random spots inside the
    /// background renderer's bounds size, each at 0.9 alpha; fogObjects must hold at least that
    /// many slots. Level 0 picks the first fog template and any other level the second.
    /// </summary>
    public virtual void prepareWarFog(int level) {
        Vector3 backgroundSize = (backGround3D.GetComponent(typeof(Renderer)) as Renderer).bounds.size;
        float actualWidth = calculateActualCameraWidth();
        float mull = 0.8192f;
        float fogZ = 0;
        for (int i = 0; i < countFogObjecs; i++) {
            LevelsMap.FogObject fogObject = new LevelsMap.FogObject(mull, actualWidth, level);
            fogObject.setParent(fog3DContainer);
            fogObject.setPos(UnityEngine.Random.value * backgroundSize.x, UnityEngine.Random.value * backgroundSize.y, fogZ);
            // Each fog sits 0.001 closer in z than the previous one, e.g. the third at -0.002, so
            // overlapping fog quads never share a depth.
            fogZ -= 0.001f;
            fogObjects[i] = fogObject;
            fogObject.setAlpha(0.9f);
        }
    }
    /// <summary>
    /// Pushes every fog object out of a circle of radius 9, or 7 when isLastMarker, around each
    /// marker from index 0 up to trans. Markers are applied one after another to the already moved
    /// position, so a fog can end up outside several circles. Example: a fog 5 units from a cleared
    /// marker with radius 9 moves 4 units straight away from it, landing exactly 9 units out.
    /// </summary>
    public virtual void updateFogPosition(float trans, bool isLastMarker) {
        for (int i = 0; i < fogObjects.Length; i++) {
            LevelsMap.FogObject fogObject = fogObjects[i];
            float posX = fogObject.getX();
            float posY = fogObject.getY();
            // j <= trans limits the loop to markers whose index is at most trans, e.g. trans 2.5
            // visits markers 0, 1 and 2.
            for (int j = 0; j < levels3DMarkers.Length && j <= trans; j++) {
                LevelMarker levelMarker = levels3DMarkers[j];
                Vector3 markerPosition = levelMarker.GetMarkerPosition();
                int radiusFactor;
                // Markers below trans get the full radius; a marker exactly at a whole trans gets
                // (int)(trans + 1 - j), which is 1.
                if (j < trans) {
                    radiusFactor = 1;
                } else if (j < trans + 1) {
                    radiusFactor = (int) (trans + 1 - j);
                } else {
                    radiusFactor = 0;
                }
                float dx = posX - markerPosition.x;
                float dy = posY - markerPosition.y;
                float distance = Mathf.Sqrt(dx * dx + dy * dy);
                int radius = isLastMarker ? 7 : 9;
                // The displacement is the unit vector from the marker times the overlap, e.g. dx
                // 3, dy 4, distance 5 and radius 9 add (2.4, 3.2); z is kept as it was.
                if (distance < radiusFactor * radius) {
                    posX += dx / distance * (radiusFactor * radius - distance);
                    posY += dy / distance * (radiusFactor * radius - distance);
                }
            }
            fogObject.setPos(posX, posY, fogObject.getZ());
        }
    }
    /// <summary>
    /// Hides the fade overlay by scaling it to zero. It then shows the rate dialog only if rating
    /// is enabled and either the first-show timing is due or the "not now" wait has passed.
    /// </summary>
    internal void HideFadeAndMaybeShowRate() {
        fadeImage.transform.localScale = new Vector3(0, 0, 0);
        if (Utils.isShowRateDialog()) {
            if ((Utils.isFirstShowRateDialog() && Utils.isTimeToFirstShowRate()) || Utils.isTimeToNotNowShowAgain()) {
                showRateDialog();
            }
        }
    }
    /// <summary>
    /// GetLevelMapPosition and GetScrollPositionVector both read the map transform's local
    /// position; their setters pass only x and y to setScrollPosition, dropping z.
    /// </summary>
    internal Vector3 GetLevelMapPosition() {
        return levelMap3dTransform.localPosition;
    }
    internal void SetLevelMapPosition(Vector3 position) {
        setScrollPosition(new Vector2(position.x, position.y));
    }
    internal float GetScrollLowerBound() {
        return 0;
    }
    internal Vector3 GetScrollPositionVector() {
        return levelMap3dTransform.localPosition;
    }
    internal void SetScrollPositionVector(Vector3 position) {
        setScrollPosition(new Vector2(position.x, position.y));
    }
    internal float GetScrollUpperBound() {
        return 0;
    }
    internal float GetZoomMinimum() {
        return 0;
    }
    internal float GetZoomMaximum() {
        return 0;
    }
    internal void SetBorderAlpha(float alpha) {
        materialunlockedBorder.SetFloat("_Alpha", alpha);
    }
    /// <summary>
    /// Called by the shake tween on completion, so another locked-marker shake may start.
    /// </summary>
    internal void ResetLockButtonAnimation() {
        isLockButtonAnimationPlay = false;
    }
    [System.Serializable]
    public enum ImageCenter {
        LEFT,
        TOP,
        RIGHT,
        BOTTOM,
        CENTER
    }
    [System.Serializable]
    private class FogObject {
        private GameObject fogGameObject;
        private GameObject internalFogGameObject;
        private Material material;
        private Transform fogGameObjectTranform;
        public FogObject(float mull, float actualWidth, int level) {
            if (level == 0) {
                this.fogGameObject = ( UnityEngine.Object.Instantiate(( UnityEngine.Resources.Load("levels-map/Level1Background/NewBackground/FogTemplate", typeof(GameObject)) as GameObject) ) as GameObject);
            } else {
                this.fogGameObject = ( UnityEngine.Object.Instantiate(( UnityEngine.Resources.Load("levels-map/Level1Background/NewBackground/FogTemplate2", typeof(GameObject)) as GameObject) ) as GameObject);
            }
            this.fogGameObjectTranform = this.fogGameObject.transform;
            // The added scale is between 0 and 1 on x and y only. Random.Range with int bounds
            // excludes the max, so AnimType is 0, 1 or 2.
            var sizeRandom = UnityEngine.Random.value * 1;
            this.fogGameObject.transform.localScale = this.fogGameObject.transform.localScale + new UnityEngine.Vector3(sizeRandom, sizeRandom, 1);
            (this.fogGameObject.GetComponent(typeof(UnityEngine.Animator)) as UnityEngine.Animator).SetInteger("AnimType", UnityEngine.Random.Range(0, 3));
            this.internalFogGameObject = this.fogGameObject.transform.Find("0").gameObject;
            // Reading renderer.material gives this fog its own material instance, so setAlpha
            // changes only this fog.
            this.material = (this.internalFogGameObject.GetComponent(typeof(UnityEngine.MeshRenderer)) as UnityEngine.MeshRenderer).renderer.material;
        }
        public virtual GameObject getGameObject() {
            return this.fogGameObject;
        }
        public virtual float getX() {
            return this.fogGameObject.transform.localPosition.x;
        }
        public virtual float getY() {
            return this.fogGameObject.transform.localPosition.y;
        }
        public virtual float getZ() {
            return this.fogGameObject.transform.localPosition.z;
        }
        public virtual void setPos(float posX, float posY, float posZ) {
            this.fogGameObjectTranform.localPosition = new UnityEngine.Vector3(posX, posY, posZ);
        }
        public virtual void setScale(float scaleX, float scaleY) {
            this.fogGameObject.transform.localScale = new UnityEngine.Vector3(scaleX, scaleY, 1);
        }
        public virtual void setAlpha(float alpha) {
            this.material.SetFloat("_Alpha", alpha);
        }
        public virtual void setParent(Transform parent) {
            this.fogGameObject.transform.SetParent(parent);
        }
    }
    [System.Serializable]
    private class AnimatedFogObject {
        public GameObject fogGameObject;
        public Transform fogGameObjectTransform;
        public UnityEngine.Vector3 fogTranslateVector;
        public UnityEngine.Vector3 fogStartedPosition;
        public AnimatedFogObject(GameObject fogGameObject) {
            this.fogGameObject = fogGameObject;
            this.fogGameObjectTransform = fogGameObject.transform;
        }
    }
    [System.Serializable]
    internal class LightContainer {
        private Transform basicTransform;
        private float speed;
        private float phase;
        private float rad;
        private UnityEngine.Vector3 startPosition;
        public LightContainer(Transform basicTransform, float speed, float phase, float rad, UnityEngine.Vector3 startPosition) {
            this.basicTransform = basicTransform;
            this.speed = speed;
            this.phase = phase;
            this.rad = rad;
            this.startPosition = startPosition;
        }
        public virtual Transform getTransform() {
            return this.basicTransform;
        }
        public virtual float getSpeed() {
            return this.speed;
        }
        public virtual float getPhase() {
            return this.phase;
        }
        public virtual UnityEngine.Vector3 getStartPosition() {
            return this.startPosition;
        }
        public virtual float getRadius() {
            return this.rad;
        }
        public virtual void setRadius(float rad) {
            this.rad = rad;
        }
    }
    [System.Serializable]
    internal class MarkerTransformHolder {
        internal Transform MarkerTransform;
        public MarkerTransformHolder() {
        }
    }
    [System.Serializable]
    internal class BackgroundAnimationParams {
        internal float Material1ScretchStart;
        internal float Material1MoveStart;
        internal float Material1ScretchEnd;
        internal float Material1MoveEnd;
        internal float Material2ScretchStart;
        internal float Material2MoveStart;
        internal float Material2ScretchEnd;
        internal float Material2MoveEnd;
        internal float Material3ScretchStart;
        internal float Material3MoveStart;
        internal float Material3ScretchEnd;
        internal float Material3MoveEnd;
        internal float EndValue;
        public BackgroundAnimationParams() {
        }
    }
    [System.Serializable]
    internal class MarkerAnimationState {
        internal LevelMarker Marker;
        internal float StaggerStep;
        internal UnityEngine.Vector3 StartScale;
        internal Transform[] MarkerTransforms;
        internal Material[] MarkerMaterials;
        internal int CurrentIndex;
        internal bool StartsLevelAfter;
        public MarkerAnimationState() {
        }
    }
    [System.Serializable]
    internal class FogOpenState {
        internal float TravelScale;
        public FogOpenState() {
        }
    }
    [System.Serializable]
    internal class LightAddState {
        internal Transform ScaleTarget;
        internal UnityEngine.Vector3 StartScale;
        internal UnityEngine.Vector3 EndScale;
        internal float EndRadius;
        internal float StartRadius;
        internal LevelsMap.LightContainer Light;
        public LightAddState() {
        }
    }
    [System.Serializable]
    internal class LevelStartParams {
        internal int LevelIndex;
        internal int MarkerIndex;
        internal GameObject MarkerButton;
        public LevelStartParams() {
        }
    }
    [System.Serializable]
    internal class ScaleGetter {
        internal LevelsMap.MarkerTransformHolder Holder;
        public ScaleGetter(LevelsMap.MarkerTransformHolder holder) {
            Holder = holder;
        }
        public UnityEngine.Vector3 Invoke() {
            return Holder.MarkerTransform.localScale;
        }
    }
    [System.Serializable]
    internal class ScaleSetter {
        internal LevelsMap.MarkerTransformHolder Holder;
        public ScaleSetter(LevelsMap.MarkerTransformHolder holder) {
            Holder = holder;
        }
        public void Invoke(UnityEngine.Vector3 x) {
            Holder.MarkerTransform.localScale = x;
        }
    }
    [System.Serializable]
    internal class BackgroundColorTween {
        internal LevelsMap Owner;
        internal LevelsMap.BackgroundAnimationParams Params;
        public BackgroundColorTween(LevelsMap owner, LevelsMap.BackgroundAnimationParams animationParams) {
            Owner = owner;
            Params = animationParams;
        }
        public void Invoke(float x) {
            Owner.materialUnlockedBackground[0].SetFloat("_EffectAmount", 1f - x);
            if (Owner.materialUnlockedBackground[1] != null) {
                Owner.materialUnlockedBackground[1].SetFloat("_ColorSctretch", Params.Material1ScretchStart + x * Params.Material1ScretchEnd);
                Owner.materialUnlockedBackground[1].SetFloat("_ColorMove", Params.Material1MoveStart + x * Params.Material1MoveEnd);
            }
            if (Owner.materialUnlockedBackground[2] != null) {
                Owner.materialUnlockedBackground[2].SetFloat("_ColorSctretch", Params.Material2ScretchStart + x * Params.Material2ScretchEnd);
                Owner.materialUnlockedBackground[2].SetFloat("_ColorMove", Params.Material2MoveStart + x * Params.Material2MoveEnd);
            }
            if (Owner.materialUnlockedBackground[3] != null) {
                Owner.materialUnlockedBackground[3].SetFloat("_ColorSctretch", Params.Material3ScretchStart + x * Params.Material3ScretchEnd);
                Owner.materialUnlockedBackground[3].SetFloat("_ColorMove", Params.Material3MoveStart + x * Params.Material3MoveEnd);
            }
        }
    }
    [System.Serializable]
    internal class BackgroundColorFade {
        internal LevelsMap.BackgroundAnimationParams Params;
        public BackgroundColorFade(LevelsMap.BackgroundAnimationParams animationParams) {
            Params = animationParams;
        }
        public float Invoke() {
            return Params.EndValue;
        }
    }
    [System.Serializable]
    internal class MarkerScaleAnimator {
        internal LevelsMap.MarkerAnimationState Params;
        public MarkerScaleAnimator(LevelsMap.MarkerAnimationState state) {
            Params = state;
        }
        public void Invoke(float x) {
            for (Params.CurrentIndex = 0; Params.CurrentIndex < Params.MarkerTransforms.Length; Params.CurrentIndex++) {
                Params.MarkerTransforms[Params.CurrentIndex].localScale = UnityEngine.Vector3.Lerp(Params.StartScale, UnityEngine.Vector3.one, x - Params.CurrentIndex * Params.StaggerStep);
                Params.MarkerMaterials[Params.CurrentIndex].SetFloat("_Alpha", UnityEngine.Mathf.Lerp(0, 1, x - Params.CurrentIndex * Params.StaggerStep));
            }
        }
    }
    [System.Serializable]
    internal class LevelStartCallback {
        internal LevelsMap Owner;
        internal LevelsMap.MarkerAnimationState Context;
        public LevelStartCallback(LevelsMap owner, LevelsMap.MarkerAnimationState context) {
            Owner = owner;
            Context = context;
        }
        public void Invoke() {
            Owner.startLevelFromUI(Context.Marker.GetLevel(), Context.Marker.GetMarkerNumber());
        }
    }
    [System.Serializable]
    internal class LevelCompleteCallback {
        internal LevelsMap.MarkerAnimationState Context;
        internal LevelsMap Owner;
        public LevelCompleteCallback(LevelsMap.MarkerAnimationState context, LevelsMap owner) {
            Context = context;
            Owner = owner;
        }
        public void Invoke() {
            Context.Marker.AnimateStateChangeToNeedToPassed();
            Owner.isToNewLevelAnimationPlay = LevelsMap.autoPlayNewLevel;
            if (Context.StartsLevelAfter) {
                Owner.isToNewLevelAnimationPlay = false;
                Owner.clearDOTween = false;
                Owner.CallDellayed(Owner, new CompilerGenerated.ActionCallable(new LevelsMap.LevelStartCallback(Owner, Context).Invoke), 0.6f);
            }
        }
    }
    [System.Serializable]
    internal class FogAnimator {
        internal LevelsMap Owner;
        internal LevelsMap.FogOpenState Params;
        public FogAnimator(LevelsMap owner, LevelsMap.FogOpenState state) {
            Owner = owner;
            Params = state;
        }
        public void Invoke(float x) {
            for (int i = 0; i < Owner.animatedFogs.Length; i++) {
                Owner.animatedFogs[i].fogGameObjectTransform.localPosition = Owner.animatedFogs[i].fogStartedPosition + Owner.animatedFogs[i].fogTranslateVector * Params.TravelScale * x;
            }
            Owner.animatedFogMaterial.SetFloat("_Alpha", 1f - x);
        }
    }
    [System.Serializable]
    internal class LightAddTween {
        internal LevelsMap.LightAddState Params;
        public LightAddTween(LevelsMap.LightAddState state) {
            Params = state;
        }
        public void Invoke(float x) {
            Params.ScaleTarget.localScale = UnityEngine.Vector3.Lerp(Params.StartScale, Params.EndScale, x);
            Params.Light.setRadius(UnityEngine.Mathf.Lerp(Params.StartRadius, Params.EndRadius, x));
        }
    }
    [System.Serializable]
    internal class LevelLoadCallback {
        internal LevelsMap Owner;
        internal LevelsMap.LevelStartParams Params;
        public LevelLoadCallback(LevelsMap owner, LevelsMap.LevelStartParams startParams) {
            Owner = owner;
            Params = startParams;
        }
        public void Invoke() {
            if (Owner.clearDOTween) {
                DG.Tweening.DOTween.Clear(true);
            }
            Owner.playSound(7);
            BoxColtroller.levelToLoad = Params.LevelIndex;
            BoxColtroller.markerToLoad = Params.MarkerIndex;
            Owner.hideLevelsMap();
        }
    }
    [System.Serializable]
    internal class MarkerPositionGetter {
        internal LevelsMap.LevelStartParams Params;
        public MarkerPositionGetter(LevelsMap.LevelStartParams startParams) {
            Params = startParams;
        }
        public UnityEngine.Vector3 Invoke() {
            return Params.MarkerButton.transform.localPosition;
        }
    }
    [System.Serializable]
    internal class MarkerPositionSetter {
        internal LevelsMap.LevelStartParams Params;
        public MarkerPositionSetter(LevelsMap.LevelStartParams startParams) {
            Params = startParams;
        }
        public void Invoke(UnityEngine.Vector3 x) {
            Params.MarkerButton.transform.localPosition = x;
        }
    }
}
