// Stand-in for the rate plug-in's script (Helpshift): the level map sends it "Rate"; the store's
// review prompt can't be shown here, so it is logged.
using UnityEngine;

public class HelpshiftRate : MonoBehaviour {
	public void Rate() { Debug.Log("HelpshiftRate: the review prompt is shown"); }
}
