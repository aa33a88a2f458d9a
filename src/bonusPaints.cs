/*
 * Each frame shows all three bonus paint objects when the saved purchase flag is 1 and hides them
 * when it is 0. A missing key or any other value leaves them as they are.
 */
using UnityEngine;

public class bonusPaints : MonoBehaviour {

	public GameObject[] bonusPaint = new GameObject[3];

	// Update is called once per frame
	void Update () {

		if (PlayerPrefs.HasKey("Purchasedsupdev")) {
			
			if(PlayerPrefs.GetInt("Purchasedsupdev") == 0){
			
				for(int i = 0; i < 3; i++){bonusPaint[i].SetActive(false);}
			}
			
			if(PlayerPrefs.GetInt("Purchasedsupdev") == 1){
				
				for(int i = 0; i < 3; i++){bonusPaint[i].SetActive(true);}
			}
		}
	}
}
