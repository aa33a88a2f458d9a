/*
 * Runs a game-over sequence as a coroutine: shows the fade screen, waits two seconds, shows the
 * text screen, then freezes game time.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace GameOver
{

    public class gameOverScript : MonoBehaviour
    {

        public GameObject fadeScreen;
        public GameObject textScreen;


        public IEnumerator gameOverSeq()
        {
            //fading is possible before this script.
            fadeScreen.SetActive(true);
            yield return new WaitForSeconds(2f);
            textScreen.SetActive(true);
            // A zero timeScale halts scaled time, so this comes after the scaled two-second wait.
            Time.timeScale = 0;


        }

    }

}
