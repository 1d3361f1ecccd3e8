/*
 * Declares an AbsInterface subclass that adds nothing to its base.
 */
using UnityEngine;
using UnityEngine.UI;
using System;



[System.Serializable]
public class GameInterface : AbsInterface {
}
