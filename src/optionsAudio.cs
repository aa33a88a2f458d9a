/*
 * Sets the sound toggles and the listener volume from the saved "volume" value. A stored 1 means
 * muted (volume 0). A stored 0 or a missing key means full volume.
 */
using UnityEngine;

public class optionsAudio : MonoBehaviour
{
	public GameObject toggleOn;
	public GameObject toggleOff;

	void OnEnable ()
	{
		if (PlayerPrefs.HasKey("volume") == false)
		{
			toggleOn.SetActive(false);
			toggleOff.SetActive(true);
		
			AudioListener.volume = 1;
		}
		
		else if (PlayerPrefs.HasKey("volume") == true)
		{
			if (PlayerPrefs.GetInt("volume") == 0)
			{
				toggleOn.SetActive(false);
				toggleOff.SetActive(true);
			
				AudioListener.volume = 1;
			}
		
			else if (PlayerPrefs.GetInt("volume") == 1)
			{
				toggleOff.SetActive(false);
				toggleOn.SetActive(true);
				
				AudioListener.volume = 0;
			}
		}
	}
	
	/// <summary>
	/// Shows the off toggle, saves 0, and restores full volume. switchOff does the reverse and
	/// saves 1.
	/// </summary>
	public void switchOn ()
	{
		toggleOn.SetActive(false);
		toggleOff.SetActive(true);
		PlayerPrefs.SetInt("volume", 0);

		AudioListener.volume = 1;
	}

	public void switchOff ()
	{
		toggleOff.SetActive(false);
		toggleOn.SetActive(true);
		PlayerPrefs.SetInt("volume", 1);

		AudioListener.volume = 0;
	}
}
