/*
 * Runs an arena match in which waves of hostiles spawn on a timer, the player is paid between
 * waves, and a repeating tick turns hostile-held objectives into a victory score. Start finds the
 * scene objects, starts the repeating hostileList and hostileTick calls, and launches nextWave and
 * CountDown. nextWave hands off to waveStandby, which waits until the hostiles are cleared or the
 * timer runs out and then starts nextWave again. Update reads the shared score, timer and
 * objective state each frame to drive the UI, to trigger game over once the score reaches
 * victoryMax, and to record a level unlock from wave 11 on.
 */
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;

namespace director {

    public class directorArena : MonoBehaviour {

        public string levelToUnlock;    //You've unlocked a new level!

        //Initialize weights n stuff
        public int weightLimit;
        /// <summary>
        /// Sum of spawnWeight over all live hostiles, refreshed by hostileList every half second;
        /// waveStandby treats zero as the wave being cleared.
        /// </summary>
        public int currentWeight;

        // WAVE CONTROLLER VARIABLES

        public float victoryMax = 100f;

        public int curWave;
        /// <summary>
        /// Seconds left in the wave; CountDown lowers it by one each second while it is positive,
        /// and nextWave resets it.
        /// </summary>
        public float waveTimer;
        public Text timerDisplay;
        public Text waveDisplay;

        /// <summary>
        /// curHostile and hostileWeight are rebuilt together by hostileList, so index i of one
        /// matches index i of the other.
        /// </summary>
        public GameObject[] curHostile = new GameObject[0];
        public int[] hostileWeight = new int[0];

        //How many objectives it holds
        public int totalHoldings;
        /// <summary>
        /// Trend indicators chosen by Update from totalHoldings: downOne when hostiles hold none,
        /// upOne at two, upTwo at all three.
        /// </summary>
        public GameObject downOne;
        public GameObject upOne;
        public GameObject upTwo;

        //Spooky flashing
        public GameObject waveBg;

        /// <summary>
        /// Filled by name in Start; the code indexes 0 to 2 throughout, and objDisplay[i] is the UI
        /// image for objective[i].
        /// </summary>
        public GameObject[] objective = new GameObject[3];
        public GameObject[] objDisplay = new GameObject[3];

        //SPAWNING CONTROLLER VARIABLES
        public GameObject spawnMaster;

        private Color32 allyBlue;
        private Color32 hostRed;
        private Color32 contestWhite;

        //VICTORY DETERMINANT
        public float hostVictory;
        /// <summary>
        /// Slider showing hostVictory; Start finds it by name and sets its maximum to victoryMax.
        /// </summary>
        public GameObject hostileScore;
        public GameObject fill;
        /// <summary>
        /// Set by finishHim so that game over starts only once.
        /// </summary>
        public bool itsOver;

        //Resource management test
        public int tempResource;
        public GameObject playerBank;

        void Start()
        {
            // Lookups by name, so these objects must exist in the scene when Start runs.
            hostileScore = GameObject.Find("hostileScore");
            fill = GameObject.Find("hostileScore/Fill Area/Fill");
            hostileScore.GetComponent<Slider>().maxValue = victoryMax;
            playerBank = GameObject.Find("PlayerTank");

            // hostileList refreshes currentWeight every 0.5 s and hostileTick moves the score
            // every 2 s, both first running at 0.5 s.
            InvokeRepeating("hostileList", 0.5f, 0.5f);
            InvokeRepeating("hostileTick", 0.5f, 2.0f);
            // The first wave spawns after five seconds; curWave is still 0 here, so no payout
            // runs.
            StartCoroutine(nextWave(5.0f));

            weightLimit = 0;

            spawnMaster = GameObject.Find("Spawner");

            //start countdown immediatly.
            StartCoroutine(CountDown());

            objective[0] = GameObject.Find("objA");
            objective[1] = GameObject.Find("objB");
            objective[2] = GameObject.Find("objC");

            allyBlue = new Color32(50, 90, 200, 255);
            hostRed = new Color32(160, 50, 40, 255);
            contestWhite = new Color32(255, 255, 255, 255);


            // Sets the starting colours so the display is correct before the first Update.
            for (int i = 0; i < objective.Length; i++)
            {
                if (objective[i].GetComponent<CapArea.capArea>().ownership == true)
                    objDisplay[i].GetComponent<Image>().color = allyBlue;

                if (objective[i].GetComponent<CapArea.capArea>().ownership == false)
                    objDisplay[i].GetComponent<Image>().color = hostRed;

            }

        }


        /// <summary>
        /// Counts the objectives whose ownership is false into totalHoldings and adds totalHoldings
        /// minus 1 to hostVictory. Holding none lowers the score by 1 per tick, one keeps it flat,
        /// two adds 1 and three add 2. At one tick every 2 s, three holdings take 50 ticks (100 s)
        /// to raise the score from 0 to 100.
        /// </summary>
        void hostileTick()
        {
            int[] readArray = new int[3];
            totalHoldings = 0;

            for (int i = 0; i < readArray.Length; i++)
            {

                if (objective[i].GetComponent<CapArea.capArea>().ownership == false)
                {
                    readArray[i] = 1;
                }

                else
                {
                    readArray[i] = 0;
                }
            }

            for (int i = 0; i < readArray.Length; i++)
            {
                totalHoldings = totalHoldings + readArray[i];
            }

            hostVictory = hostVictory + (-1 + totalHoldings);
        }

        /// <summary>
        /// Returns how many entries of array equal flag; for example, {true, false, true} with flag
        /// true gives 2.
        /// </summary>
        public static int count(bool[] array, bool flag)
        {
            int counter = 0;

            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == flag) counter++;
            }

            return counter;
        }

        //listing hostiles
        void hostileList()
        {
            // Each object tagged listHostile needs a HostileHealth component, whose spawnWeight is
            // copied here and summed by countWeight.
            curHostile = GameObject.FindGameObjectsWithTag("listHostile");
            hostileWeight = new int[curHostile.Length];

            //writes weight list
            for (int i = 0; i < curHostile.Length; i++)
            {
                hostileWeight[i] = curHostile[i].GetComponent<HosHealth.HostileHealth>().spawnWeight;
            }

            currentWeight = countWeight();
        }

        void Update()
        {

            //Strategic flashing
            if (hostVictory < 1.0f)
            {
                downOne.SetActive(false);
                upOne.SetActive(false);
                upTwo.SetActive(false);
            }

            // With the score above 1, the indicators follow totalHoldings; one holding shows none
            // of them, since the score is flat then.
            if (hostVictory > 1.0f && totalHoldings == 0)
            {
                downOne.SetActive(true);
                upOne.SetActive(false);
                upTwo.SetActive(false);
            }
            if (hostVictory > 1.0f && totalHoldings == 1)
            {
                downOne.SetActive(false);
                upOne.SetActive(false);
                upTwo.SetActive(false);
            }
            if (hostVictory > 1.0f && totalHoldings == 2)
            {
                downOne.SetActive(false);
                upOne.SetActive(true);
                upTwo.SetActive(false);
            }

            if (hostVictory > 1.0f && totalHoldings == 3)
            {
                downOne.SetActive(false);
                upOne.SetActive(false);
                upTwo.SetActive(true);
            }

            waveDisplay.text = curWave.ToString();

            // In the last five seconds of a wave, PingPong over Time.time swings the background
            // between red and white once a second.
            if (waveTimer <= 5)
            {
                waveBg.GetComponent<Image>().color = Color.Lerp(hostRed, Color.white, Mathf.PingPong(Time.time, 1));
            }

            if (waveTimer > 5)
            {
                waveBg.GetComponent<Image>().color = Color.white;
            }

            //Set floor for the controller
            if (hostVictory < 0)
            {
                // Clamps the score at zero each frame, since hostileTick subtracts 1 while
                // hostiles hold nothing.
                hostVictory = 0;
            }

            //VISUAL FLAILING - WINNING/LOSING
            if (hostVictory > 75)
            {
                // Above 75 the bar pulses between red and white as a warning.
                fill.GetComponent<Image>().color = Color.Lerp(hostRed, Color.white, Mathf.PingPong(Time.time, 1));
            }

            if (hostVictory < 75)
            {
                fill.GetComponent<Image>().color = hostRed;
            }



            //Check Victory Conditions
            if (hostVictory >= victoryMax && itsOver == false)
            {
                // finishHim sets itsOver before its first yield, and StartCoroutine runs that part
                // at once, so later frames skip this branch.
                StartCoroutine(finishHim());
            }


            hostileScore.GetComponent<Slider>().value = hostVictory;

            //Countdown flailing
            string minutes = Mathf.Floor(waveTimer / 60).ToString("00");
            string seconds = (waveTimer % 60).ToString("00");

            // For example, a waveTimer of 75 gives minutes "01" and seconds "15", shown as 01:15.
            timerDisplay.text = minutes + ":" + seconds;

            //Objective Colors
            for (int i = 0; i < objective.Length; i++)
            {

                // Owned objectives show blue and hostile ones red; a contested one pulses from its
                // owner's colour toward white.
                if (objective[i].GetComponent<CapArea.capArea>().ownership == true)
                {
                    if (objective[i].GetComponent<CapArea.capArea>().contested == true)
                    {
                        contestWhite = Color.Lerp(allyBlue, Color.white, Mathf.PingPong(Time.time, 1));
                        objDisplay[i].GetComponent<Image>().color = contestWhite;
                    }

                    else
                    {
                        objDisplay[i].GetComponent<Image>().color = allyBlue;
                    }


                }

                if (objective[i].GetComponent<CapArea.capArea>().ownership == false)
                {

                    if (objective[i].GetComponent<CapArea.capArea>().contested == true)
                    {
                        contestWhite = Color.Lerp(hostRed, Color.white, Mathf.PingPong(Time.time, 1));
                        objDisplay[i].GetComponent<Image>().color = contestWhite;
                    }

                    else
                    {
                        objDisplay[i].GetComponent<Image>().color = hostRed;
                    }
                }
            }

            // From wave 11 on, when a level name is set, writes its unlock flag as 1 only if the
            // key is missing or 0.
            if (curWave >= 11 && levelToUnlock != string.Empty)
            {
                if (!PlayerPrefs.HasKey(levelToUnlock) || PlayerPrefs.GetInt(levelToUnlock)==0)
                {
                    PlayerPrefs.SetInt(levelToUnlock, 1);
                }
            }


        }

        /// <summary>
        /// Ends the match by sending DecreaseHP with 50 to PlayerTank.
        /// </summary>
        public IEnumerator finishHim()
        {
            itsOver = true;
            GameObject.Find("PlayerTank").SendMessage("DecreaseHP", 50);
            yield return null;

        }

        /// <summary>
        /// Loops forever: while waveTimer is positive it subtracts one and waits a second;
        /// otherwise it yields a frame and checks again, so a reset by nextWave restarts the count.
        /// </summary>
        public IEnumerator CountDown()
        {
            while (true)
            {

                if (waveTimer > 0)
                {
                    waveTimer--;
                    yield return new WaitForSeconds(1f);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Sums spawnWeight over curHostile; returns 0 when the list is empty.
        /// </summary>
        int countWeight()
        {
            if (curHostile.Length > 0)
            {
                int tempValue = 0;

                for (int i = 0; i < curHostile.Length; i++)
                {
                    tempValue = tempValue + curHostile[i].GetComponent<HosHealth.HostileHealth>().spawnWeight;
                }

                return tempValue;
            }
            return 0;
        }

        /// <summary>
        /// Waits delay seconds so the hostiles just requested can appear before a zero
        /// currentWeight counts as cleared, then polls every frame until they are gone or time runs
        /// out.
        /// </summary>
        public IEnumerator waveStandby(float delay)
        {
            //This to prevent instant wipe
            yield return new WaitForSeconds(delay);

            while (currentWeight > 0 && waveTimer > 0)
            {
                yield return null;
            }

            // When a wave is cleared early, its leftover time is dropped rather than counted down
            // through the break.
            waveTimer = 0; //this is here to prevent auto counting.
            StartCoroutine(nextWave(3.0f));
        }


        public IEnumerator nextWave(float delay)
        {

            // From the second wave on, it pays out first: after 1 s the bank gains tempResource
            // plus 5, then tempResource resets.
            if (curWave >= 1)
            {
                yield return new WaitForSeconds(1f);
                playerBank.GetComponent<PlyrHealth.PlayerHealth>().bankResources = playerBank.GetComponent<PlyrHealth.PlayerHealth>().bankResources + tempResource + 5;
                tempResource = 0;
            }

            yield return new WaitForSeconds(delay);

            // Each wave raises the weight budget by one and passes it to the Spawner's
            // spawnHostile.
            curWave++;
            weightLimit++;
            GameObject.Find("Spawner").SendMessage("spawnHostile", weightLimit);

            // set timer for next wave, 1 minute + 10 seconds per wave...
            waveTimer = 60 + ((curWave - 1) * 10);

            // The timer formula above gives wave 1 60 s and wave 3 80 s. waveStandby calls
            // nextWave again, so one chain of coroutines drives every wave.
            StartCoroutine(waveStandby(2.0f));

        }

        public GameObject whereToGo()
        {
            // Random.Range with ints excludes its maximum, so r is 0, 1 or 2.
            int r = Random.Range(0, 3);
            return objective[r];
        }

    }

}
