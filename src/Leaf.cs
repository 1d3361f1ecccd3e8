/*
 * Holds the values for one animated leaf: its transform, speed, phase, starting x and starting
 * rotation, set once in the constructor and read through getters.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Leaf
{
	public Leaf ( Transform myTransform, float speed, float phase, float startX, float startRotation  ){
		this.myTransform = myTransform;
		this.speed = speed;
		this.phase = phase;
		this.startX = startX;
		this.startRotation = startRotation;
	}
	
	private Transform myTransform;
	private float speed;
	private float phase;
	private float startX;
	private float startRotation;
	public virtual Transform getTransform (  ){
		return myTransform;
	}
	
	public virtual float getSpeed (  ){
		return speed;
	}
	
	public virtual float getPhase (  ){
		return phase;
	}
	
	public virtual float getStartX (  ){
		return startX;
	}
	
	/// <summary>
	/// Returns the rotation given at construction; nothing here updates it.
	/// </summary>
	public virtual float getRotation (  ){
		return startRotation;
	}
}
