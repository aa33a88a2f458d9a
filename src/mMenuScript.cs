/*
 * Drives the menu screen by showing only the panel whose index matches curMenuNo on the gameMaster
 * object's pause component, and by writing that index when a button is pushed. Both Start and
 * Awake set the two purchase keys to 0 when they are absent, so later reads find a value. Loading
 * a level sets the pause component's loadingScene flag first and then loads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class mMenuScript : MonoBehaviour
{
	int levelProgress;

	/// <summary>
	/// Indexed by menu number; every slot must be assigned, because Update calls SetActive on each
	/// one.
	/// </summary>
	public GameObject[] menuMenu = new GameObject[11];

	void Start ()
	{
		if (PlayerPrefs.HasKey("Purchased2xres") == false)
		{
			PlayerPrefs.SetInt("Purchased2xres", 0);
		}
		
		if (PlayerPrefs.HasKey("Purchasedsupdev") == false)
		{
			PlayerPrefs.SetInt("Purchasedsupdev", 0);
		}
	}
		
	void Awake ()
	{
		if (PlayerPrefs.HasKey("Purchased2xres") == false)
		{
			PlayerPrefs.SetInt("Purchased2xres", 0);
		}
		
		if (PlayerPrefs.HasKey("Purchasedsupdev") == false)
		{
			PlayerPrefs.SetInt("Purchasedsupdev", 0);
		}
	}
		
	void Update ()
	{
		pauseScript.pause pauseScript = GameObject.Find("gameMaster").GetComponent<pauseScript.pause>();
		
		// Each frame, exactly one panel is enabled: with curMenuNo 3, slot 3 is turned on and
		// slots 0–2 and 4–10 are turned off. An index outside the array turns every panel off.
		for (var i = 0; i < menuMenu.Length; i++)
		{
			if (i == pauseScript.curMenuNo)
			{
				menuMenu[i].SetActive(true);
			}

			else if (i != pauseScript.curMenuNo)
			{
				menuMenu[i].SetActive(false);
			}
		}
		
		levelProgress = PlayerPrefs.GetInt("levelProgress");
	}
	
	public void buttonPush(int newMenuInt)
	{
		pauseScript.pause pauseScript = GameObject.Find("gameMaster").GetComponent<pauseScript.pause>();
		
		pauseScript.curMenuNo = newMenuInt;
	}
	
	public void levelSelect(string levelName)
	{
		pauseScript.pause pauseScript = GameObject.Find("gameMaster").GetComponent<pauseScript.pause>();
		// The flag is set before LoadScene, so the pause component already sees it when the scene
		// changes.
		pauseScript.loadingScene = true;
		
		SceneManager.LoadScene(levelName);
	}
	
	public void activePopUp (GameObject popUp)
	{
		popUp.SetActive(true);
	}
	
	public void inactivePopUp (GameObject popUp)
	{
		popUp.SetActive(false);
	}

	public void exitGame ()
	{
		Application.Quit();
	}
}
