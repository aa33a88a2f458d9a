/*
 * Places player, turret and objective markers on a minimap. World z maps to map x and negated
 * world x maps to map y, both scaled by 2.25. The map button pauses or resumes time and shows the
 * map only while time is paused.
 */
using UnityEngine;

public class miniMap : MonoBehaviour
{
	public GameObject playerTank;
	public GameObject playerTurret;
	public GameObject playerMarker;
	public GameObject turretMarker;
	public GameObject map;

	public GameObject[] objMarker = new GameObject[5];
	public GameObject[] objDoneMarker = new GameObject[5];


	void Start ()
	{
		playerTank = GameObject.Find("PlayerTank");
		playerTurret = GameObject.Find("PlayerTank/TurretRing");
		playerMarker = GameObject.Find("PlayerMarker");
		turretMarker = GameObject.Find("TurretMarker");
		map = GameObject.Find("MapBG");

		// Expects scene objects named objMark0 through objMark4 and objDone0 through objDone4.
		// Each "done" marker starts hidden.
		for (var i = 0; i < objMarker.Length; i++)
		{
			objMarker[i] = GameObject.Find("objMark" + i);
			objDoneMarker[i] = GameObject.Find("objDone" + i);
			objDoneMarker[i].SetActive(false);
		}

		map.SetActive(false);
	}
		
	void Update ()
	{
		float tankPosZ = playerTank.transform.position.z;
		float tankPosX = playerTank.transform.position.x;
		float tankRotY = playerTank.transform.rotation.y;
		float turrRotY = playerTurret.transform.rotation.y;
		Vector3 mapPos = Vector3.zero;
		// For example, a tank at x 4, z 10 is placed at map (22.5, -9).
		mapPos.x = (tankPosZ * 2.25f);
		mapPos.y = (-tankPosX * 2.25f);
		mapPos.z = 0f;
		 
		Quaternion tankQuat = playerTank.transform.rotation;
		// The negated y component of the rotation quaternion is moved into z and the other
		// components are cleared, turning the marker in the map plane. The quaternion is not
		// renormalised.
		tankQuat.z = -tankRotY;
		tankQuat.x = 0f;
		tankQuat.y = 0f;
		
		Quaternion turrQuat = playerTurret.transform.rotation;
		turrQuat.z = -turrRotY;
		turrQuat.x = 0f;
		turrQuat.y = 0f;
		
		playerMarker.transform.rotation = tankQuat;
		playerMarker.transform.localPosition = mapPos;
		
		turretMarker.transform.rotation = turrQuat;
		turretMarker.transform.localPosition = mapPos;
		
		trackerScript.ScoreTracker tracker = GameObject.Find("ScoreTracker").GetComponent<trackerScript.ScoreTracker>();

		float[] objPosZ = new float[objMarker.Length];
		float[] objPosX = new float[objMarker.Length];
		Vector3[] objMapPos = new Vector3[objMarker.Length];

		for (var i = 0; i < objMarker.Length; i++)
		{
			// A removed wreck's markers stay where they were.
			if (tracker.Objective[i] == null) continue;
			objPosZ[i] = tracker.Objective[i].transform.position.z;
			objPosX[i] = tracker.Objective[i].transform.position.x;
			objMapPos[i] = Vector3.zero;
			objMapPos[i].x = (objPosZ[i] * 2.25f);
			objMapPos[i].y = (-objPosX[i] * 2.25f);
			objMapPos[i].z = 0f;
			
			objMarker[i].transform.localPosition = objMapPos[i];
			objDoneMarker[i].transform.localPosition = objMapPos[i];
			
			// Once an objective is done its marker is swapped for the done marker. Nothing here
			// swaps it back.
			if(tracker.objDone[i])
			{
				objMarker[i].SetActive(false);
				objDoneMarker[i].SetActive(true);
			}
		}
	}

	public void miniMapButton()
	{
		map.SetActive(miniMapToggle());
	}

	/// <summary>
	/// If time is paused it resumes and returns false, which hides the map. Otherwise it sets
	/// timeScale to 0 and returns true, which shows the map.
	/// </summary>
	public bool miniMapToggle()
	{
		if(Time.timeScale == 0f)
		{
			Time.timeScale = 1f;
			return false;
		}
		else
		{
			Time.timeScale = 0f;
			return true;
		}
	}
}
