/*
 * Colours a map marker image by the ownership and contest state of the capture area named "obj"
 * plus zoneName. An owned zone shows blue and an unowned one shows red. A contested zone pulses
 * between its team colour and white.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;

public class mapMarkerCol : MonoBehaviour
{
	public string zoneName;
	public GameObject zoneObj;
	public bool zoneOwner;
	Color32 allyBlue;
	Color32 hostRed;
	Color32 contestWhite;

	void Start ()
	{
		zoneObj = GameObject.Find(("obj" + zoneName));
		zoneOwner = zoneObj.GetComponent<CapArea.capArea>().ownership;
		allyBlue = new Color32(50, 90, 200, 255);
		hostRed = new Color32(160, 50, 40, 255);
		contestWhite = new Color32(255, 255, 255, 255);
	}
		
	void Update ()
	{
		// Ownership is looked up by name on every frame, but contested is read from the zoneObj
		// cached in Start.
		zoneOwner = GameObject.Find(("obj" + zoneName)).GetComponent<CapArea.capArea>().ownership;

		if (zoneOwner)
		{
			if(zoneObj.GetComponent<CapArea.capArea>().contested)
			{
				// PingPong(Time.time, 1) rises from 0 to 1 and falls back over two seconds. At
				// time 1.5 it returns 0.5, which gives a colour halfway to white.
				contestWhite = Color.Lerp(allyBlue, Color.white, Mathf.PingPong(Time.time, 1f));
				gameObject.GetComponent<Image>().color = contestWhite;
			}
			
			else
			{
				gameObject.GetComponent<Image>().color = allyBlue;
			}
		}
		
		if (zoneOwner == false)
		{
			if(zoneObj.GetComponent<CapArea.capArea>().contested)
			{
				contestWhite = Color.Lerp(hostRed, Color.white, Mathf.PingPong(Time.time, 1f));
				gameObject.GetComponent<Image>().color = contestWhite;
			}
			
			else
			{
				gameObject.GetComponent<Image>().color = hostRed;
			}
		}
	}
}
