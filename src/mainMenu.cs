/*
 * Caches the pause component from the gameMaster object at start and reads the saved levelProgress
 * value again each frame.
 */
using UnityEngine;

public class mainMenu : MonoBehaviour
{
	public GUIStyle menuStyle;//the named GUIStyle
	public GUIStyle menuText;
	public GUIStyle menuLocked;
	public Texture menuImg;
	public GUIStyle menuLevel;

	public Texture locked;

	public bool areYouSure;

	int levelProgress;

	public pauseScript.pause pauseMenuInt;

	void Start ()
	{
		pauseMenuInt = GameObject.Find("gameMaster").GetComponent<pauseScript.pause>();
	}
	
	void Update ()
	{
		levelProgress = PlayerPrefs.GetInt("levelProgress");
	}
}
