/*
 * Shows its hint and freezes time while the collider named Bodybox_1 stays in this trigger and the
 * tutorial stage equals tutorInt. Pausing stays disabled until tutorMaster dismisses the hint.
 */
using UnityEngine;
using tutorMasterScript;
using pauseScript;

public class tutorPopUp : MonoBehaviour
{

    public GameObject thisHint;

    public GameObject thisMarker;

    public tutorMaster tutorMasterScript;

    public pause pauseScript;

    public int tutorInt = 100;

    // Start is called before the first frame update
    void Start()
    {
        tutorMasterScript = GameObject.Find("TutorMaster").GetComponent<tutorMaster>();
        pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();
    }

    void OnTriggerStay(Collider tankBox)
    {

        if(tankBox.name == "Bodybox_1" && tutorMasterScript.tutorialStage == tutorInt)
        {
            pauseScript.pauseEnable = false;
            thisHint.SetActive(true);
            Time.timeScale = 0;
        }


    }

}
