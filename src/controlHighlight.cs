/*
 * Shows this object's Image only while the TutorMaster object's tutorialStage equals highlightInt,
 * checking every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using tutorMasterScript;

public class controlHighlight : MonoBehaviour {

    public tutorMaster tutorMasterScript;
    public int highlightInt;

    void Start ()
        {
        // Needs a scene object named TutorMaster that has a tutorMaster component.
        this.tutorMasterScript = GameObject.Find ("TutorMaster").GetComponent<tutorMaster>();
        }

    void Update ()
        {
        if (this.tutorMasterScript.tutorialStage == highlightInt)
            {
            gameObject.GetComponent<Image>().enabled = true;
            }

        else
            {
            gameObject.GetComponent<Image>().enabled = false;
            }

        }


}
