/*
 * Keeps this tip on top of a target object found by name, and fades its Image toward transparent
 * while the image is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class controlHighlightTip : MonoBehaviour
{

    public GameObject trackTarget;
    public Image image;
    public string targetString;

    public float landscapeX;
    public float landscapeY;
    public float portraitX;
    public float portraitY;


    void Awake()
    {
        // The lookup happens once, in Awake, so the target must already exist when this object
        // wakes.
        trackTarget = GameObject.Find(targetString);

    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
        transform.position = trackTarget.transform.position;

        if(GetComponent<Image>().isActiveAndEnabled == true)
        {
            StartCoroutine(FadeTo(0.0f, 2.0f));
        }
    }

    /// <summary>
    /// Waits a fixed 2 s, then lerps alpha from its current value to aValue over aTime seconds,
    /// forcing the colour to white. With aTime 2 at 60 frames per second, t rises by about 0.0083
    /// each frame.
    /// </summary>
    private IEnumerator FadeTo(float aValue, float aTime)
    {
        yield return new WaitForSeconds(2.0f);
        image = GetComponent<Image>();
        float alpha = image.color.a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(alpha, aValue, t));
            image.color = newColor;
            yield return null;
        }
    }
}
