/*
 * Runs a six-button camouflage picker whose choice is saved in PlayerPrefs under britCamoPick.
 * Enabling the menu sets the choice to 0 if none is saved and marks the saved button.
 * pickSkinPopup holds a candidate index and opens a confirm dialog. pickSkinConfirm saves that
 * index and refreshes the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class britishCamoPick : MonoBehaviour {

	public GameObject skinConfirmPopup;

	public Text pickContainer;
	public int loadedPick;

	public string[] camoNames = new string[6];
	public Sprite equipped;
	public Sprite unequipped;
	public Image[] camoButton = new Image[6];

	void OnEnable() {
		
		if (!PlayerPrefs.HasKey("britCamoPick")) {
			PlayerPrefs.SetInt ("britCamoPick", 0);

			for (int i = 0; i < 6; i++) {
				camoButton [i].sprite = unequipped;
				(camoButton [i].GetComponent<Button> ()).interactable = true;

			}

			// With no saved choice, the first pattern counts as equipped and cannot be picked
			// again.
			camoButton [0].sprite = equipped;
			(camoButton [0].GetComponent<Button> ()).interactable = false;

		} else {

			for (int i = 0; i < 6; i++) {
				camoButton [i].sprite = unequipped;
				(camoButton [i].GetComponent<Button> ()).interactable = true;
			}

			// The saved index must lie between 0 and 5 to match a button.
			camoButton [PlayerPrefs.GetInt ("britCamoPick")].sprite = equipped;
			(camoButton [PlayerPrefs.GetInt ("britCamoPick")].GetComponent<Button> ()).interactable = false;
		
		}


	}

	// Update is called once per frame
	void Update () {
		

	}

	public void pickSkinPopup(int pick){

		loadedPick = pick;
		// pick must be a valid index into camoNames, and it is only saved if the player confirms.
		pickContainer.text = "Equip '" + camoNames [pick] + "' camouflage pattern?";

		skinConfirmPopup.SetActive (true);
	}

	public void pickSkinCancel(){

		skinConfirmPopup.SetActive (false);
	}

	public void pickSkinConfirm(){

		PlayerPrefs.SetInt ("britCamoPick", loadedPick);

		// Every button is reset first so the previously equipped one becomes selectable again.
		for (int i = 0; i < 6; i++) {
			camoButton [i].sprite = unequipped;
			(camoButton [i].GetComponent<Button> ()).interactable = true;
		}

		camoButton [PlayerPrefs.GetInt ("britCamoPick")].sprite = equipped;
		(camoButton [PlayerPrefs.GetInt ("britCamoPick")].GetComponent<Button> ()).interactable = false;

		skinConfirmPopup.SetActive (false);
	}

}
