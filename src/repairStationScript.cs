/*
 * Heals the player tank while its Bodybox_1 collider stays in this trigger and its health is 15 or
 * less. Each second it adds one health point and uses one second of the repLeft budget.
 */
using UnityEngine;
using PlyrHealth;

public class repairStationScript : MonoBehaviour
{
	public PlayerHealth playerHealthScript;

	public float repLeft = 10;

	void Start ()
	{
		playerHealthScript = GameObject.Find("PlayerTank").GetComponent<PlayerHealth>();
	}

	void OnTriggerStay (Collider tankBox)
	{
		if (tankBox.name == "Bodybox_1")
		{
			if (playerHealthScript.playerHP <= 15)
			{
				if (repLeft > 0)
				{
					repLeft -= Time.deltaTime;
					playerHealthScript.playerHP += Time.deltaTime;
				}
			}
		}
	}
}
