/*
 * Runs a two-step reset confirmation and then clears all saved preferences except the two purchase
 * keys and the volume setting.
 */
using UnityEngine;

public class resetPopup : MonoBehaviour
{
	public GameObject popUp1;
	public GameObject popUp2;

	public void areYouSure()
	{
		popUp1.SetActive(true);
	}

	public void cannotUndo()
	{
		popUp1.SetActive(false);
		popUp2.SetActive(true);
	}

	public void cancel()
	{
		popUp1.SetActive(false);
		popUp2.SetActive(false);
	}

	public void resetPrefs()
	{
		// Keys that were absent are written back as 0, so after a reset all three keys always
		// exist.
		int purch2x = 0;
		int purchPlat = 0;
		int vol = 0;
		
		if (PlayerPrefs.HasKey("Purchased2xres"))
		{
			purch2x = PlayerPrefs.GetInt("Purchased2xres");
		}
		
		if (PlayerPrefs.HasKey("Purchasedsupdev"))
		{
			purchPlat = PlayerPrefs.GetInt("Purchasedsupdev");
		}
		
		if (PlayerPrefs.HasKey("volume"))
		{
			vol = PlayerPrefs.GetInt("volume");
		}
		
		PlayerPrefs.DeleteAll();
		
		PlayerPrefs.SetInt("Purchased2xres", purch2x);
		PlayerPrefs.SetInt("Purchasedsupdev", purchPlat);
		PlayerPrefs.SetInt("volume", vol);

		popUp2.SetActive(false);
	}
}
