/*
 * Relays a click to an optional callback, passing this GameObject's name parsed as an integer,
 * together with the GameObject itself.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using Object = System.Object;

[Serializable]
public class ShopItem : MonoBehaviour {
	public ICallable pointerClickCallback ;
	public ShopItem (){
		pointerClickCallback = null;
	}
	public virtual void OnClick (){
		if(!RuntimeServices.EqualityOperator(pointerClickCallback, null))pointerClickCallback.Call((new Object[] {UnityBuiltins.parseInt(transform.gameObject.name ), transform.gameObject }));
	}
}
