/*
 * Holds a snapshot of box positions and rotations, step counters, flags and loosely typed game
 * values in public fields, with no behaviour of its own; prevSceneState lets one snapshot point to
 * another, forming a chain.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class SceneState {
	public Vector3 prevBoxPosition = new Vector3();
	/// <summary>
	/// new Quaternion() is the all-zero struct, not Quaternion.identity, so these rotations are not
	/// valid until assigned.
	/// </summary>
	public Quaternion prevBoxRotation = new Quaternion();
	public Vector3 prevActiveBoxPosition = new Vector3();
	public Quaternion prevActiveBoxRotation = new Quaternion();
	public Vector3 prevSmallBox1Position = new Vector3();
	public Vector3 prevSmallBox2Position = new Vector3();
	public Quaternion prevSmallBox1Rotation = new Quaternion();
	public Quaternion prevSmallBox2Rotation = new Quaternion();
	public Vector2 prevSmallBox2FieldLocation = new Vector2();
	/// <summary>
	/// new bool() and new int() simply give false and 0.
	/// </summary>
	public bool prevStepModeSmall = new bool();
	public GameObject prevActiveBox;
	public string prevActiveBoxName;
	public Array prevFieldArr;
	public bool prevActiveBox1 = new bool();
	public bool isPlayHowTo = new bool();
	public int prevStepsCount = new int();
	public int prevStepCountEdge = new int();
	public bool stepBackEnabled = new bool();
	public bool failedOutOfMoves = new bool();
	/// <summary>
	/// Points to another instance of this same type; a null value ends the chain.
	/// </summary>
	public SceneState prevSceneState;
	/// <summary>
	/// These fields are typed as object, so any value can be stored, but callers must cast it when
	/// reading.
	/// </summary>
	public object soundsToggleState;
	public object musicToggleState;
	public object powerUpAddedCount;
	public object runeCollectedCount;
	public object gameStatus;
	public object stepsFromStart;
	public object isLevelRestarted;
	public object awardedCount;
	public object undoTextVisible;

}
