/*
 * Wires the dialog's buttons to optional callbacks: each click runs its callback, if set, with no
 * arguments, then hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BuyDialog : MonoBehaviour {
	public Button okButton;
	public Button cancelButton;

	public Boo.Lang.ICallable OnDialogSubmitted;
	public Boo.Lang.ICallable OnDialogCanceled;

	public virtual void Start () {
		GameObject dialogObject = gameObject;
		// Only the cancel button may be left unassigned.
		if(cancelButton != null)
			cancelButton.onClick.AddListener(delegate {
				if(OnDialogCanceled != null)
					OnDialogCanceled.Call(new object[0]);
				dialogObject.SetActive(false);
			});
		okButton.onClick.AddListener(delegate {
			if(OnDialogSubmitted != null)
				OnDialogSubmitted.Call(new object[0]);
			dialogObject.SetActive(false);
		});
	}
}
