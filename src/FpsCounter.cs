/*
 * Update smooths the frame duration, and FixedUpdate shows it as milliseconds and frames per
 * second in the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FpsCounter : MonoBehaviour {
	public float deltaTime = 0.0f;
	
	public Text text;

	public virtual void Start () {
		if (!Utils.showFPSCounter()) {
			gameObject.SetActive(false);
		}
		text = GetComponent(typeof(Text)) as Text;
	}

	public virtual void Update () {
		// Moves a tenth of the way toward each new frame time; for example, 0.02 and a 0.03 frame
		// give 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	public virtual void FixedUpdate () {
		if (text != null) {
			float msec = deltaTime * 1000.0f;
			float fps = 1.0f / deltaTime;
			text.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);

		}
	}
		
}
