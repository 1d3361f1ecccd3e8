/*
 * Runs a restore-purchases flow: Restore darkens a fade image, then either shows a message dialog
 * at once or asks the store to restore transactions. transactionsRestored is shared by the
 * purchase listener, the 10-second timeout and later Restore calls. The timeout closes the overlay
 * only when no purchase callback arrived in time. Submitting the dialog fades the image out and
 * collapses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using CompilerGenerated;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RestorePurchaseScript : MonoBehaviour {
	/// <summary>
	/// Set only by the item-bought listener. Once it is true, any later Restore call just reports
	/// that purchases were already restored.
	/// </summary>
	private bool transactionsRestored;

	public GameObject transactionsRestoredDialog;

	public Transform fadeImage;

	public virtual void Start() {
		transactionsRestored = false;
	}

	public virtual void Restore() {
		((BuyDialog)transactionsRestoredDialog.GetComponent(typeof(BuyDialog))).OnDialogSubmitted = new ActionCallable(delegate {
			HOTween.To(fadeImage.gameObject.GetComponent<Image>(), ConstantContainer.fadeDuration / 2, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f)).Ease(EaseType.EaseInCubic).OnComplete(() => {
				var hiddenScale = fadeImage.localScale;
				hiddenScale.x = 0;
				fadeImage.localScale = hiddenScale;
			}));
			transactionsRestoredDialog.SetActive(false);
		});
		// Setting the x scale to 1.2 undoes the zero width left by an earlier fade-out, so the
		// image is visible again before it darkens to half-opaque black.
		var shownScale = fadeImage.localScale;
		shownScale.x = 1.2f;
		fadeImage.localScale = shownScale;
		HOTween.To(fadeImage.gameObject.GetComponent<Image>(), ConstantContainer.fadeDuration / 2, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0.5f)).Ease(EaseType.EaseInCubic));
		if (transactionsRestored) {
			transactionsRestoredDialog.transform.Find("Text").GetComponent<Text>().text = "You have allready restored your purchases";
			transactionsRestoredDialog.SetActive(true);
		} else {
			// When both stage items already have a balance of 1, the dialog is shown without
			// contacting the store.
			if (Soomla.Store.StoreInventory.GetItemBalance("stage_desert") == 1 && Soomla.Store.StoreInventory.GetItemBalance("stage_island") == 1) {
				transactionsRestoredDialog.transform.Find("Text").GetComponent<Text>().text = "No previous purchases detected.";
				transactionsRestoredDialog.SetActive(true);
			} else {
				// The listener is installed before RestoreTransactions so that callbacks raised by
				// the restore are caught. Each restored item rewrites the same text.
				Splash.getInstance().onItemBoughtListener = new StringAction(delegate(string id) {
					transactionsRestoredDialog.transform.Find("Text").GetComponent<Text>().text = "Purchases successfully restored!";
					transactionsRestored = true;
					transactionsRestoredDialog.SetActive(true);
				});
				Soomla.Store.SoomlaStore.RestoreTransactions();
				// If no item is reported within 10 seconds, the overlay fades out and the dialog
				// is hidden without a message.
				CallDellayed(new ActionCallable(delegate {
					if (!transactionsRestored) {
						HOTween.To(fadeImage.gameObject.GetComponent<Image>(), ConstantContainer.fadeDuration / 2, new TweenParms().Prop("color", new Color(0f, 0f, 0f, 0f)).Ease(EaseType.EaseInCubic).OnComplete(() => {
							var hiddenScale = fadeImage.localScale;
							hiddenScale.x = 0;
							fadeImage.localScale = hiddenScale;
						}));
						transactionsRestoredDialog.SetActive(false);
					}
				}), 10f);
			}
		}
	}

	public virtual void CallDellayed(Boo.Lang.ICallable func, float delay) {
		// A null callable starts no coroutine.
		if (!RuntimeServices.EqualityOperator(func, null)) {
			StartCoroutine(MakeDellayAndCall(func, delay));
		}
	}

	/// <summary>
	/// Time.time is polled once per fixed update. For example, with delay 10 started at time 3, the
	/// callable runs at the first check at or after 13. With delay 0 or less, the loop is skipped
	/// and the callable runs inside StartCoroutine.
	/// </summary>
	private IEnumerator MakeDellayAndCall(Boo.Lang.ICallable func, float delay) {
		var currentTime = Time.time;
		var destinationTime = Time.time + delay;
		while (currentTime < destinationTime) {
			currentTime = Time.time;
			yield return new WaitForFixedUpdate();
		}
		if (!RuntimeServices.EqualityOperator(func, null)) {
			func.Call(new object[0]);
		}
	}

	public virtual void onDestroy() {
		// Clears the shared singleton's listener so it no longer points at this script's dialog.
		Splash.getInstance().onItemBoughtListener = null;
	}

}
