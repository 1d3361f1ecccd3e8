using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every member is static, so values are shared across all instances and readable without one in
/// the scene. They are set in code rather than the Inspector, and changes persist across scene
/// loads for the process lifetime.
/// </summary>
[System.Serializable]
public class ConstantContainer : MonoBehaviour {

	/// <summary>
	/// The fade transition duration. Default value equals to 1f.
	/// </summary>
	[System.NonSerialized]
	public static System.Single fadeDuration = 1f;

	/// <summary>
	/// The size in percent of screen height which users can swipe down
	/// from top of screen by moving first mapMarker down over other mapMarkers.
	/// Default value equals to 30.
	/// </summary>
	[System.NonSerialized]
	public static System.Single levelMapMarkerSwipeTolerance = 30;

	/// <summary>
	/// Coefficient which defines how far from box's center finger can be swiped to make box moving.
	/// Default value equals to 0.3
	/// </summary>
	[System.NonSerialized]
    public static System.Single boxSwipeToMoveKoeff = 0.3f;

	/// <summary>
	/// Coefficient which defines how far box moving after finger swiping.
	/// Default value equals to 0.3
	/// </summary>
	[System.NonSerialized]
    public static System.Single boxSwipeMoveMull = 0.3f;

	/// <summary>
	/// Coefficient which is used to make amount of steps to achive achievement greater by n percent.
	/// Default value equals to 1.2
	/// </summary>
	[System.NonSerialized]
	public static System.Single stepsNeedToAcheveMul = 1.2f;

	/// <summary>
	/// Coefficient which is used to make small amount of steps to achive achievement.
	/// Default value equals to 1.5
	/// </summary>
	[System.NonSerialized]
	public static System.Single stepsEdgeMul = 1.5f;
	
	/// <summary>
	/// The parallax moving backwards coefficient. This is how slow backgrounds are moving backwards by boy.
	/// Default value equals to 1.3
	/// </summary>
	[System.NonSerialized]
	public static System.Single parallaxMul = 1.3f;

	/// <summary>
	/// The chance in percent that the next level plays by itself after the path to it is drawn on
	/// the levels map (when that choice is enabled there).
	/// Default value equals to 50.
	/// </summary>
	[System.NonSerialized]
	public static System.Single chanceToAutoplay = 50;

	/// <summary>
	/// Null until some code assigns it; nothing here sets it, so readers must handle the unset
	/// case.
	/// </summary>
	[System.NonSerialized]
	public static string currentScene;
}
