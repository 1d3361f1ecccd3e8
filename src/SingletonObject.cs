/*
 * Keeps the first instance alive across scene loads and destroys any later copy at once in its
 * Awake, so Instance always names the one survivor.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using Object = System.Object;

[Serializable]
public class SingletonObject : MonoBehaviour {
	[NonSerialized]public static SingletonObject Instance;
	public SingletonObject (){
	}
	public virtual void Awake (){
		if(Instance != null )UnityEngine.Object.DestroyImmediate(gameObject); else { 
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		Instance = this;
		}
	}
}
