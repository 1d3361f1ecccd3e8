/*
 * Forwards a click to the listener, cast to OnTabSelectedCallback, with this GameObject's name
 * identifying the tab. Without a listener the click is ignored.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using Object = System.Object;

[Serializable]
public class TabItem : MonoBehaviour {
	public MonoBehaviour listener ;
	public TabItem (){
		listener = null;
	}
	public virtual void OnClick (){
		if(listener != null ){
			(listener as OnTabSelectedCallback).onTabSelected(gameObject.name);
		}
	}
}
