/*
 * Makes a short-lived flare: Start fades the renderer's alpha to zero over 0.15 s and destroys the
 * object after 0.2 s.
 */
using UnityEngine;
using System.Collections;

public class flareKill : MonoBehaviour {

	void Start () {

        Destroy(gameObject, 0.2f);
        StartCoroutine(Fade(0, 0.15f));
        
	}

    /// <summary>
    /// t grows by deltaTime/aTime each frame and reaches 1 after aTime seconds; the colour's RGB is
    /// set to white at every step.
    /// </summary>
    IEnumerator Fade(float aValue, float aTime)
    {
        float alpha = GetComponent<Renderer>().material.color.a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            gameObject.GetComponent<Renderer>().material.color = newColor;
            yield return null;
        }
    }
}
