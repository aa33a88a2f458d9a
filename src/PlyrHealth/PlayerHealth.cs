using UnityEngine;
using GameOver;

namespace PlyrHealth
{
    /// <summary>
    /// The player tank's hit points and the resources banked in this level.
    /// </summary>
    public class PlayerHealth : MonoBehaviour
    {
        public float playerHP = 100;
        public int bankResources;
        public gameOverScript gameOver;
        bool gameOverStarted;

        //shells and the arena director send the damage roll
        void DecreaseHP(float damRoll)
        {
            playerHP -= damRoll;

            if (playerHP <= 0 && !gameOverStarted)
            {
                gameOverStarted = true;
                StartCoroutine(gameOver.gameOverSeq());
            }
        }

        /// <summary>
        /// Adds what resCounter shows, bankResources times (Purchased2xres + 1), to the saved
        /// British total.
        /// </summary>
        public void saveResourceOnQuit()
        {
            int multi = PlayerPrefs.GetInt("Purchased2xres") + 1;
            PlayerPrefs.SetInt("britishResource", PlayerPrefs.GetInt("britishResource") + bankResources * multi);
        }
    }
}
