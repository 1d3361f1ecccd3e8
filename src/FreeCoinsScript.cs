/*
 * Hides this object once a Facebook or Twitter post has been recorded.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FreeCoinsScript : MonoBehaviour {
	public virtual void Start () {
	if (Utils.isPostedToFacebook () || Utils.isPostedToTwitter ())
			gameObject.SetActive (false);
	}
}
