using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the renderer's colour to grey over time. The starting grey level is taken from the
/// material's current green channel, and all three channels move together.
/// </summary>
public class rustColFade : MonoBehaviour
{
	void Start ()
	{
	}
		
	void Update ()
	{

	}

	void rustMessage()
	{
		// With these arguments the colour fades to 0.2 grey over 5 seconds.
		StartCoroutine(rustFade(0.2f, 5f));
	}

	public IEnumerator rustFade(float aValue, float aTime)
	{
		float colVal = GetComponent<Renderer>().material.color.g;
	
     	// Each frame t grows by deltaTime divided by aTime, so the loop runs for about aTime
     	// seconds.
     	for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/aTime)
		{
			Color newColor = new Color(Mathf.Lerp(colVal,aValue, t),Mathf.Lerp(colVal,aValue, t),Mathf.Lerp(colVal,aValue, t),1);
			gameObject.GetComponent<Renderer>().material.color = newColor;
        	yield return null;
    	}
    }
}
