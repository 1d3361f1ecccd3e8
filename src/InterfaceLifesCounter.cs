/*
 * Shows the player's life count out of 1500 and a timer, and reacts to LifeCounter callbacks it
 * registers for in Start. The background panel is 313.5 units wide while the timer runs and 215
 * otherwise, tweened between these by timeLoopStart and timeLoopEnd. lifesCountChange compares the
 * current count with the last one seen and floats an animated +n or -n label that is destroyed
 * after one second.
 */
using System;
using Boo.Lang;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class InterfaceLifesCounter : MonoBehaviour, OnLifesCountListener
{
	public Text minuteCounterText;
	public Text secondsCounterText;
	public Text lifesCountText;
	public RectTransform lifesMonewBackgroundTransform;
	public LifeCounter lifesBackCounter;
	public virtual void Start (  ){
		lifesCountText.text = string.Empty + CurrencyManager.getInstance().getLifes() + "/1500";
		// lastLifeCount is the baseline that lifesCountChange compares against.
		lastLifeCount = CurrencyManager.getInstance().getLifes();
		lifesBackCounter = LifeCounter.getInstance();
		// Without a LifeCounter instance the panel stays narrow and no listener is set.
		if(lifesBackCounter != null){
			if(lifesBackCounter.getIsElipsedTime()) lifesMonewBackgroundTransform.sizeDelta = lifesMonewBackgroundTransform.sizeDelta.WithX( 313.5f);
			else lifesMonewBackgroundTransform.sizeDelta = lifesMonewBackgroundTransform.sizeDelta.WithX( 215);
			lifesBackCounter.setOnCountChangeListener( this);
		}
		else lifesMonewBackgroundTransform.sizeDelta = lifesMonewBackgroundTransform.sizeDelta.WithX( 215);
	}
	
	public virtual void Update (  ){
	}
	
	public virtual void timeLoopStart (  ){
		HOTween.To(lifesMonewBackgroundTransform, .5f,
			new TweenParms().Prop("sizeDelta",
			 new Vector2(313.5f, lifesMonewBackgroundTransform.sizeDelta.y))
		.Ease(EaseType.EaseInCubic));
	}
	
	public virtual void timeTick ( int secondsLeft  ){
		// Shows elapsed time rather than time left: with timeNeedToEllipsed 120 and secondsLeft
		// 45, 75 seconds have passed, shown as 01:15.
		int minutes = (LifeCounter.timeNeedToEllipsed - secondsLeft)/60;
		int seconds = LifeCounter.timeNeedToEllipsed - secondsLeft - 60*minutes;
		// Both fields are zero-padded to two digits: 5 shows as 05.
		if(minutes< 10) minuteCounterText.text = "0" + minutes;
		else minuteCounterText.text = string.Empty + minutes;
		if(seconds < 10) secondsCounterText.text = "0" + seconds;
		else secondsCounterText.text = string.Empty + seconds;
	}
	
	public virtual void lifeAdded ( object  lifesCount  ){
	
	}
	
	public virtual void timeLoopEnd (  ){
		HOTween.To(lifesMonewBackgroundTransform, .5f,
			new TweenParms().Prop("sizeDelta",
			 new Vector2(215, lifesMonewBackgroundTransform.sizeDelta.y))
			.Ease(EaseType.EaseOutCubic));
	}
	private int lastLifeCount;
	public virtual void lifesCountChange (  ){
		var previousLifeCount = lastLifeCount;
		lastLifeCount = CurrencyManager.getInstance().getLifes();
		lifesCountText.text = string.Empty + lastLifeCount + "/1500";
		int diff = lastLifeCount - previousLifeCount;
		GameObject go = null;
		Text text = null;
		Debug.Log( "LifesCountChange " + diff );
		// A zero difference shows no label.
		if(diff > 0 || diff < 0){
			go = new GameObject();
			text = (Text)go.AddComponent(typeof(Text));
			go.transform.SetParent( lifesCountText.transform.parent , false);
			// The label starts at quarter scale at the count's position, fully transparent in its
			// green color.
			go.transform.localScale = new Vector3(.25f,.25f, 1f);
			go.transform.localPosition = lifesCountText.transform.localPosition;
			text.alignment = TextAnchor.MiddleCenter;
			// Negative values already carry their minus sign, so only gains get a plus.
			text.text = ((diff<=0)? string.Empty + diff: "+" + diff );
			text.color = new Color(0.003921569f, 1f, 0.63529414f, 0);
			text.fontStyle = FontStyle.Bold;
			text.verticalOverflow = VerticalWrapMode.Overflow;
			text.horizontalOverflow = HorizontalWrapMode.Overflow;
			text.font = (Font)Resources.Load("fonts/MyriadProRegular", typeof(Font));
			text.fontSize = 60;
			Vector3 desPos = new Vector3();
			// Gains start 160 units below the count and rise 150; losses start 10 below and fall
			// 150.
			if(diff > 0) {
				go.transform.localPosition = go.transform.localPosition.WithY(go.transform.localPosition.y - 160);
				desPos = go.transform.localPosition;
				desPos.y = desPos.y + 150f;
			}
			else if(diff < 0){
				go.transform.localPosition = go.transform.localPosition.WithY(go.transform.localPosition.y - 10);
				desPos = go.transform.localPosition;
				desPos.y = desPos.y - 150f;
			}
            HOTween.To(go.transform, 1,
                new TweenParms().Prop("localPosition",
                desPos)
                  .Ease(EaseType.Linear).OnComplete(()=> {GameObject.Destroy( go);}));
			// The label fades in over 0.4 s, fades out from 0.7 s to 1.1 s, and its font grows to
			// 160, while the move tween destroys the object at 1 s.
			HOTween.To(text, .4f,
				new TweenParms().Prop("color",
				new Color(0.003921569f, 1f, 0.63529414f, 1))
				.Ease(EaseType.EaseInCubic));
			HOTween.To(text, .4f,
				new TweenParms().Prop("color",
				new Color(0.003921569f, 1f, 0.63529414f, 0))
				.Ease(EaseType.EaseInCubic).Delay(.7f));
			HOTween.To(text, .4f,
				new TweenParms().Prop("fontSize",
				160)
				.Ease(EaseType.EaseInCubic));
		}
	}
	
	public virtual void updateLifesCount (  ){
		// Sets the baseline without a floating label, so the next lifesCountChange compares
		// against this value.
		lastLifeCount = CurrencyManager.getInstance().getLifes();
		lifesCountText.text = string.Empty + lastLifeCount + "/1500";
	}
}
