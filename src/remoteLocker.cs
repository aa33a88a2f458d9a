/*
 * Shows or hides another object every frame from the saved flag under lockString. The object is
 * hidden only when the flag is 1, and a missing flag is created as 0.
 */
using UnityEngine;

public class remoteLocker : MonoBehaviour
{
	public GameObject lockThis;
	public string lockString = "level1unlocked";

	void Update ()
	{
		if (PlayerPrefs.HasKey(lockString) == false)
		{
			PlayerPrefs.SetInt(lockString, 0);
			lockThis.SetActive(true);
		}

		else
		{
			if (PlayerPrefs.GetInt(lockString) == 0)
			{
				lockThis.SetActive(true);
			}
		
			if (PlayerPrefs.GetInt(lockString) == 1)
			{
				lockThis.SetActive(false);
			}
		}
	}
}
