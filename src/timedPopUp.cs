/*
 * After startDelay is called, waits delay seconds and then moves this object to height 0, keeping
 * its x and z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class timedPopUp : MonoBehaviour
{
    public float delay; //delay in seconds

    public void startDelay()
    {
        StartCoroutine(wait(delay));
    }

    public IEnumerator wait(float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);   //wait for _delayInSeconds
        Vector3 objPos = transform.position;
        objPos.y = 0;
        transform.position = objPos;
    }

}
