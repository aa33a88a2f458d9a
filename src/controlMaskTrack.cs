/*
 * Makes this mask follow a named target every frame, and deactivates it once the tutorial stage
 * equals disableInt or is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using tutorMasterScript;

public class controlMaskTrack : MonoBehaviour
{

    public GameObject trackTarget;
    public string targetString;
    public int disableInt;
    public tutorMaster tutorMasterScript;

    void Awake()
    {
        trackTarget = GameObject.Find(targetString);
    }

    // Use this for initialization
    void Start ()
    {
        this.tutorMasterScript = GameObject.Find ("TutorMaster").GetComponent<tutorMaster>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = trackTarget.transform.position;

        if (this.tutorMasterScript.tutorialStage == disableInt || this.tutorMasterScript.tutorialStage == 0)
        {
            // Once the object is inactive its Update no longer runs, so it does not switch itself
            // back on.
            gameObject.SetActive(false);
        }
    }
}
