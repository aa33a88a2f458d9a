/*
 * Holds one faction's resource balance, loaded from PlayerPrefs, and shows it as "Resource: N" in
 * the Text component on the same object every frame. The British, Russian and German flags choose
 * the key (britishResource, russianResource or germanResource), and a missing key is created as 0.
 * Other scripts, such as the upgrade shop, read and write totalResources directly and save the key
 * themselves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace ResourceScript
{
    public class totalResource : MonoBehaviour
    {
        /// <summary>
        /// If more than one flag is set, each matching key is loaded in turn and the last one,
        /// German, wins. With no flag set, the Inspector value stays.
        /// </summary>
        public bool British;
        public bool Russian;
        public bool German;

        public int totalResources;

        void Awake()
        {
            if (British == true)
            {
                if (!PlayerPrefs.HasKey("britishResource"))
                {
                    PlayerPrefs.SetInt("britishResource", 0);
                    totalResources = PlayerPrefs.GetInt("britishResource");
                }
                else
                {
                    totalResources = PlayerPrefs.GetInt("britishResource");
                }
            }

            if (Russian == true)
            {
                if (!PlayerPrefs.HasKey("russianResource"))
                {
                    PlayerPrefs.SetInt("russianResource", 0);
                    totalResources = PlayerPrefs.GetInt("russianResource");
                }
                else
                {
                    totalResources = PlayerPrefs.GetInt("russianResource");
                }
            }
            if (German == true)
            {
                if (!PlayerPrefs.HasKey("germanResource"))
                {
                    PlayerPrefs.SetInt("germanResource", 0);
                    totalResources = PlayerPrefs.GetInt("germanResource");
                }
                else
                {
                    totalResources = PlayerPrefs.GetInt("germanResource");
                }
            }
        }

        /// <summary>
        /// Repeats the Awake load so that re-enabling the object picks up a balance saved while it
        /// was inactive.
        /// </summary>
        void OnEnable()
        {
            if (British == true)
            {
                if (!PlayerPrefs.HasKey("britishResource"))
                {
                    PlayerPrefs.SetInt("britishResource", 0);
                    totalResources = PlayerPrefs.GetInt("britishResource");
                }
                else
                {
                    totalResources = PlayerPrefs.GetInt("britishResource");
                }
            }

            if (Russian == true)
            {
                if (!PlayerPrefs.HasKey("russianResource"))
                {
                    PlayerPrefs.SetInt("russianResource", 0);
                    totalResources = PlayerPrefs.GetInt("russianResource");
                }
                else
                {
                    totalResources = PlayerPrefs.GetInt("russianResource");
                }
            }
            if (German == true)
            {
                if (!PlayerPrefs.HasKey("germanResource"))
                {
                    PlayerPrefs.SetInt("germanResource", 0);
                    totalResources = PlayerPrefs.GetInt("germanResource");
                }
                else
                {
                    totalResources = PlayerPrefs.GetInt("germanResource");
                }
            }

        }

        /// <summary>
        /// Needs a UI Text on this GameObject. The value is only displayed here and is not saved
        /// back to PlayerPrefs.
        /// </summary>
        void Update()
        {
            this.gameObject.GetComponent<Text>().text = "Resource: " + totalResources;
        }

    }
}
