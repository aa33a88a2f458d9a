/*
 * Decides when a level is won and handles the level's pause and menu buttons. Start copies each
 * objective's starting HP from its HostileHealth. Update refreshes those values and marks an
 * objective done at zero HP or below. Once all objectives are done while the player's body box is
 * inside this trigger, it fades in the victory screen, saves level progress and freezes time. The
 * button methods reach the pause component on the gameMaster object to toggle pausing, or to
 * restart or leave the level after restoring the time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using pauseScript;
using HosHealth;
using PlyrHealth;
using UnityEngine.SceneManagement;

namespace trackerScript
{
    public class ScoreTracker : MonoBehaviour
    {

        /// <summary>
        /// Holds the result of allObjectivesComplete from the latest Update.
        /// </summary>
        private bool allDone = false;
        /// <summary>
        /// Set by the trigger callbacks when a collider named Bodybox_1 enters or leaves.
        /// </summary>
        private bool playerHere = false;

        public int levelNumber;
        public int campaignNumber;
        public GameObject victoryScreenFade;
        public GameObject victoryScreenImg;
        public GameObject victoryRestart;
        public GameObject loadingImg;
        public GameObject restartButton;
        public GameObject menuButton;
        public GameObject helpMenu;
        public GameObject optionsMenu;


        /// <summary>
        /// Objective, objHP and objDone are parallel arrays that share the same index.
        /// </summary>
        public GameObject[] Objective = new GameObject[3];
        public float[] objHP = new float[3];
        public bool[] objDone = new bool[3];


        /// <summary>
        /// Cleared when victory fires, so the win sequence runs only once.
        /// </summary>
        public bool victoryPres = true;

        // Use this for initialization
        void Start()
        {

            pause pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();
            // Clears the loading flag and allows pausing when the level starts.
            pauseScript.loadingScene = false;
            pauseScript.pauseEnable = true;
            for (int i = 0; i < Objective.Length; i++)
            {
                // Every objective needs a HostileHealth component; its starting HP is copied here
                // and overwritten each frame in Update while the objective is there.
                objHP[i] = Objective[i].GetComponent<HostileHealth>().HosHP;
                objDone[i] = false;
            }

        }

        // Update is called once per frame
        void Update()
        {

            pause pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();


            for (int i = 0; i < Objective.Length; i++)
            {
                // A removed wreck keeps its last HP, so it stays done.
                if (Objective[i] != null) objHP[i] = Objective[i].GetComponent<HostileHealth>().HosHP;
                // Once set, objDone stays true for the rest of the level, even if the HP later
                // reads above zero.
                if (objHP[i] <= 0)
                {
                    objDone[i] = true;
                }
            }

            allDone = allObjectivesComplete();

            // victoryPres lets this block run once, so a single fade runs and then freezes time.
            if (allDone && playerHere && victoryPres)
            {
                victoryPres = false;
                StartCoroutine(victoryFade(0.8f, 0.5f));
                // levelProgress only moves forward, and a missing key reads as 0. Finishing level
                // 2 with progress 2 raises it to 3; with progress 5 it stays at 5.
                if (PlayerPrefs.GetInt("levelProgress") <= levelNumber)
                {
                    PlayerPrefs.SetInt("levelProgress", levelNumber + 1);
                }
                // pauseEnable stays false from here on; in the shown code only Start sets it to
                // true.
                pauseScript.pauseEnable = false;


             }



        }

        /// <summary>
        /// Activates the overlay and lerps its black alpha from the current value to aValue over
        /// aTime seconds, then shows the victory image and sets timeScale to 0. Called with 0.8 and
        /// 0.5, the fade takes about 30 frames at 60 fps. The loop advances by Time.deltaTime, so
        /// time must be running while it fades.
        /// </summary>
        public IEnumerator victoryFade(float aValue, float aTime)
        {

            victoryScreenFade.SetActive(true);
            float alpha = victoryScreenFade.GetComponent<Image>().color.a;
            for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
            {
                Color newColor = new Color(0, 0, 0, Mathf.Lerp(alpha, aValue, t));
                victoryScreenFade.GetComponent<Image>().color = newColor;
                yield return null;
            }
            victoryScreenImg.SetActive(true);
            // Time stays frozen until buttonVictory, buttonRestartYes or buttonMainMenuYes sets it
            // back to 1.
            Time.timeScale = 0.0f;



        }

        public void buttonVictory()
        {
            pause pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();
            victoryPres = false;
            victoryScreenImg.SetActive(false);
            loadingImg.SetActive(true);
            Time.timeScale = 1.0f;
            // The menu number is 3 plus the campaign number in both branches, so campaign 0 gives
            // 3 and campaign 2 gives 5.
            if (campaignNumber == 0)   {
                pauseScript.curMenuNo = 3;
                SceneManager.LoadScene("menu_main"); }
            else
            {
                pauseScript.curMenuNo = 3 + campaignNumber;
                SceneManager.LoadScene("menu_main");


            }


        }


        public void pausing()
        {
            pause pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();
            // Unlike buttonResume, this clears pauseEnable before toggling.
            pauseScript.pauseEnable = false;
            // Whatever togglePause returns is stored back as the paused flag.
            pauseScript.paused = pauseScript.togglePause();
        }

        public void buttonResume()
        {
            pause pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();
            pauseScript.paused = pauseScript.togglePause();
        }

        public void buttonHelp()
        {
            helpMenu.SetActive(true);
        }

        public void buttonCloseHelp()
        {
            helpMenu.SetActive(false);
        }

        public void buttonOptions()
        {
            optionsMenu.SetActive(true);
        }

        public void buttonCloseOptions()
        {
            optionsMenu.SetActive(false);
        }

        public void buttonVictoryRestart()
        {
            victoryRestart.SetActive(true);
        }

        public void buttonVictoryRestartNo()
        {
            victoryRestart.SetActive(false);
        }

        public void buttonRestart()
        {
            restartButton.SetActive(true);
        }

        public void buttonRestartYes()
        {
            pause pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();
            loadingImg.SetActive(true);
            pauseScript.paused = false;
             
            // timeScale is global, so setting it after the load call still carries into the
            // reloaded scene.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            Time.timeScale = 1.0f;

        }

        public void buttonRestartNo()
        {
            restartButton.SetActive(false);
        }

        public void buttonMainMenu()
        {
            menuButton.SetActive(true);
        }

        public void buttonMainMenuYes()
        {
            pause pauseScript = GameObject.Find("gameMaster").GetComponent<pause>();
            // The player's resources are saved before the scene changes; pauseScript.playertank
            // must carry PlayerHealth.
            pauseScript.playertank.GetComponent<PlayerHealth>().saveResourceOnQuit();
            loadingImg.SetActive(true);
            pauseScript.paused = false;
            SceneManager.LoadScene("menu_main");
            Time.timeScale = 1.0f;
            

        }

        public void buttonMainMenuNo()
        {
            menuButton.SetActive(false);
        }
   
        void OnTriggerEnter(Collider other)
        {
            // Only a collider named exactly Bodybox_1 counts as the player.
            if (other.name == "Bodybox_1")
                playerHere = true;

        }

        void OnTriggerExit(Collider other)
        {

            if (other.gameObject.name == "Bodybox_1")
                playerHere = false;

        }
            
        /// <summary>
        /// Returns false at the first objective not yet done. With an empty Objective array, the
        /// loop never runs and the method returns true at once.
        /// </summary>
        public bool allObjectivesComplete()
        {
            for (int i = 0; i < Objective.Length; i++)
            {
                if(objDone[i] == false)
                {
                    return false;
                }
            }
            return true;
        }

    }
}
