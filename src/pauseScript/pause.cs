using UnityEngine;

namespace pauseScript
{
    /// <summary>
    /// Lives on gameMaster across scene loads and carries the pause state, the menu panel to show
    /// and the current level's PlayerTank.
    /// </summary>
    public class pause : MonoBehaviour
    {
        static pause kept;

        public bool paused;
        public bool pauseEnable;
        public bool loadingScene;
        public int curMenuNo;
        public GameObject playertank;

        void Awake()
        {
            // A gameMaster that a later scene brings removes itself, so the first one's values carry.
            if (kept != null)
            {
                Destroy(gameObject);
                return;
            }
            kept = this;
            DontDestroyOnLoad(gameObject);
        }

        void Update()
        {
            playertank = GameObject.Find("PlayerTank");
        }

        /// <summary>
        /// Freezes time and returns true, or restores it and returns false.
        /// </summary>
        public bool togglePause()
        {
            if (Time.timeScale == 0f)
            {
                Time.timeScale = 1f;
                return false;
            }
            else
            {
                Time.timeScale = 0f;
                return true;
            }
        }
    }
}
