/*
 * Shows the player's banked resources multiplied by the stored Purchased2xres value plus one. A
 * stored 0 gives ×1, a stored 1 gives ×2, and a missing key keeps multi at 1.
 */
using PlyrHealth;
using UnityEngine;
using UnityEngine.UI;

public class resCounter : MonoBehaviour
{
	public PlayerHealth player;
	public Text container;
	public int multi = 1;
	
	void Awake ()
	{
		container = gameObject.GetComponent<Text>();
		player = GameObject.Find("PlayerTank").GetComponent<PlayerHealth>();
		
		if(PlayerPrefs.HasKey("Purchased2xres"))
		{
			multi = PlayerPrefs.GetInt("Purchased2xres") + 1;
		}
	}
		
	void Update ()
	{
		container.text = "" + (player.bankResources * multi);
	}
}
