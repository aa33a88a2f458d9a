/*
 * Steps through a tutorial of numbered hints and markers: stage n uses TutorCanvas/Hint{n} and
 * TutorMarkers/Marker{n}, starting at 101. tutorPopUp pauses the game and shows a hint when its
 * number matches the stage. tutorOkay and tutorStop resume time and allow pausing again.
 */
using UnityEngine;
using pauseScript;

namespace tutorMasterScript
{
    public class tutorMaster : MonoBehaviour
    {

        public int tutorialStage;

        public GameObject currentHint;
        public GameObject currentMarker;

        public pause pauseScript;

        void Start()
        {
            tutorialStage = 101;
            pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();
        }

        void Update()
        {
        }

        /// <summary>
        /// Hides the hint, sinks its marker to y -5, advances the stage (for example from 101 to
        /// 102) and raises the next marker to y 0. The next marker takes the x and z of the marker
        /// just hidden.
        /// </summary>
        public void tutorOkay()
        {
            Time.timeScale = 1;

            currentHint = GameObject.Find("TutorCanvas/Hint" + tutorialStage);  //Find the current hint
            currentMarker = GameObject.Find("TutorMarkers/Marker" + tutorialStage);

            currentHint.SetActive(false);
            Vector3 markerPos = currentMarker.transform.position;
            markerPos.y = -5;
            currentMarker.transform.position = markerPos;
            tutorialStage += 1;

            currentMarker = GameObject.Find("TutorMarkers/Marker" + tutorialStage);    //Find the next marker
            markerPos.y = 0;
            currentMarker.transform.position = markerPos;
            pauseScript.pauseEnable = true;

        }
        /// <summary>
        /// Ends the tutorial. Stage 0 matches only a tutorPopUp whose tutorInt is 0.
        /// </summary>
        public void tutorStop()
        {
            Time.timeScale = 1;
            currentHint = GameObject.Find("TutorCanvas/Hint" + tutorialStage);  //Find the current hint
            currentMarker = GameObject.Find("TutorMarkers/Marker" + tutorialStage);

            currentHint.SetActive(false);
            Vector3 markerPos = currentMarker.transform.position;
            markerPos.y = -5;
            currentMarker.transform.position = markerPos;
            tutorialStage = 0;
            pauseScript.pauseEnable = true;

        }

    }
}
