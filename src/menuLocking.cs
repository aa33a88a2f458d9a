/*
 * Shows this lock object unless the saved flag under lockString equals 1. A missing flag is first
 * created as 0.
 */
using UnityEngine;

public class menuLocking : MonoBehaviour
{
	public string lockString = "level1unlocked";

	void Start ()
	{
		if (PlayerPrefs.HasKey(lockString) == false)
		{
			PlayerPrefs.SetInt(lockString, 0);
			gameObject.SetActive(true);
		}

		else
		{
			// Any stored value other than 0 or 1 leaves the object's active state as it is.
			if (PlayerPrefs.GetInt(lockString) == 0)
			{
				gameObject.SetActive(true);
			}
		
			if (PlayerPrefs.GetInt(lockString) == 1)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
