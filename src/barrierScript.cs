/*
 * Shows one of two gate objects, open or closed, according to the flag passed to toggleGate, and
 * stores that flag.
 */
using UnityEngine;

public class barrierScript : MonoBehaviour {

	public GameObject gateOpened;
	public GameObject gateClosed;
	public bool gateOpenState = true;

	public void toggleGate(bool gateState){

		gateOpenState = gateState;

		if (gateOpenState) {gateOpened.SetActive(true); gateClosed.SetActive (false);}
		if (!gateOpenState) {gateOpened.SetActive(false); gateClosed.SetActive (true);}
	}

}
