using UnityEngine;

/// <summary>
/// A tracer that travels at a fixed speed from where it spawns to the first thing its forward ray
/// hits.
/// </summary>
public class tracerPathScript : MonoBehaviour
{
    private Vector3 startPos;   //The position of the tracer on spawn
    private Vector3 endPos; //Coordinates of where it will land

    private float step;

    public LayerMask tracerMask;

    void Start()
    {
        startPos = transform.position;
        RaycastHit tracerHit;
        Ray tracerRay = new Ray(transform.position, transform.forward);
        // If nothing on tracerMask is hit, endPos stays at the origin and the tracer flies toward
        // world zero.
        if(Physics.Raycast (tracerRay, out tracerHit, Mathf.Infinity, tracerMask))
        {
            endPos = tracerHit.point;
        }
    }

    void Update()
    {
        // Travel time in seconds at 200 units per second. Example: a 100-unit path takes 0.5 s, so
        // step grows by deltaTime/0.5 each frame.
        float travelTime = Vector3.Distance(startPos, endPos) / 200;
       
        // A zero-length path gives a zero divisor, so step becomes infinite and the tracer is
        // removed on the first frame.
        step += Time.deltaTime / travelTime; //Increments the amount it moves
        
        transform.position = Vector3.Lerp(startPos, endPos, step);  //Slowly moves from one point to the other
        if (step > 1)   //Once it moves fully to the end point, destroy the tracer
        {
            Destroy(gameObject);
        }
    }
}
