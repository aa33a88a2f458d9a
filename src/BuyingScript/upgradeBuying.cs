/*
 * Runs the British upgrade shop for three tank parts: engine, turret drive and gun loader. Each
 * part has a level from 0 to 5, saved in PlayerPrefs. Start and OnEnable load the levels and show
 * each part's next cost (or "Max") and a slider, and Update redraws the level labels every frame.
 * A button calls pickUpgrade with "engine", "turret" or "loader"; it either shows a notice or
 * opens a confirm dialog and stores the choice in pickedPurchase. pickUpgradeConfirm then spends
 * the balance held by the totalResource component on resourceContainer, raises the level and
 * unlocks skin rewards, while clearPrefs and resetPrefs wipe saved data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ResourceScript;
using pauseScript;

namespace BuyingScript
{
    public class upgradeBuying : MonoBehaviour
    {
        /// <summary>
        /// Levels run from 0 to 5. A level below 5 indexes the matching cost array to get the price
        /// of the next upgrade, and 5 shows "Max".
        /// </summary>
        public int engineLevel;
        public int turretLevel;
        public int loaderLevel;

        public GameObject engineButton;
        public GameObject turretButton;
        public GameObject loaderButton;

        public Text engineCostNo;
        public Text turretCostNo;
        public Text loaderCostNo;

        public Slider engineLevelSlider;
        public Slider turretLevelSlider;
        public Slider loaderLevelSlider;

        public GameObject confirmPurchase;
        public Text confirmContainer;

        public GameObject maxMessage;
        public Text maxContainer;

        /// <summary>
        /// Part chosen by pickUpgrade ("engine", "turret" or "loader") and read by
        /// pickUpgradeConfirm.
        /// </summary>
        public string pickedPurchase;

        /// <summary>
        /// Price of the next upgrade, indexed by current level. Only indexes 0 to 4 are read,
        /// because level 5 shows "Max" instead of a price.
        /// </summary>
        public int[] engineCost = new int[6];
        public int[] turretCost = new int[6];
        public int[] loaderCost = new int[6];

        /// <summary>
        /// Object carrying the totalResource component; its totalResources is the spendable
        /// balance, read on each pick and written on each purchase.
        /// </summary>
        public GameObject resourceContainer;

        /// <summary>
        /// Reward popups shown once by checkForSkin and hidden by pickUpgradeCancel.
        /// </summary>
        public GameObject britLevel3SkinPopup;
        public GameObject britLevel5SkinPopup;

        public Text engineSliderText;
        public Text turretSliderText;
        public Text loaderSliderText;



        // Start is called before the first frame update
        void Start()
        {

            // A missing key is saved as 0 and the field keeps its current value without reading it
            // back; an existing key is loaded into the field.
            if (!PlayerPrefs.HasKey("britEngineLevel"))
            {
                PlayerPrefs.SetInt("britEngineLevel", 0);
            }
            else
            {
                engineLevel = PlayerPrefs.GetInt("britEngineLevel");
            }
            if (!PlayerPrefs.HasKey("britTurretLevel"))
            {
                PlayerPrefs.SetInt("britTurretLevel", 0);
            }
            else
            {
                turretLevel = PlayerPrefs.GetInt("britTurretLevel");
            }
            if (!PlayerPrefs.HasKey("britLoaderLevel"))
            {
                PlayerPrefs.SetInt("britLoaderLevel", 0);
            }
            else
            {
                loaderLevel = PlayerPrefs.GetInt("britLoaderLevel");
            }


            // Below 5 the label shows the next price, so engineLevel 2 shows engineCost[2]; at 5
            // it shows "Max".
            if (engineLevel != 5)
            {
                engineCostNo.text = engineCost[engineLevel].ToString();
            }
            if(engineLevel == 5)
            {
                engineCostNo.text = "Max";
            }

            if (turretLevel != 5)
            {
                turretCostNo.text = turretCost[turretLevel].ToString();
            }
            if(turretLevel == 5)
            {
                turretCostNo.text = "Max";
            }

            if (loaderLevel != 5)
            {
                loaderCostNo.text = loaderCost[loaderLevel].ToString();
            }
            if(loaderLevel == 5)
            {
                loaderCostNo.text = "Max";
            }



            // The sliders show the raw level, from 0 to 5.
            engineLevelSlider.value = engineLevel;
            turretLevelSlider.value = turretLevel;
            loaderLevelSlider.value = loaderLevel;

        }

        /// <summary>
        /// Reloads the saved levels each time the object is enabled, so reopening the shop reflects
        /// the current saved values. Unlike Start, a missing key also sets the field to 0 here.
        /// </summary>
        void OnEnable()
        {
            if (!PlayerPrefs.HasKey("britEngineLevel"))
            {
                PlayerPrefs.SetInt("britEngineLevel", 0);
                engineLevel = PlayerPrefs.GetInt("britEngineLevel");
            }
            else
            {
                engineLevel = PlayerPrefs.GetInt("britEngineLevel");
            }
            if (!PlayerPrefs.HasKey("britTurretLevel"))
            {
                PlayerPrefs.SetInt("britTurretLevel", 0);
                turretLevel = PlayerPrefs.GetInt("britTurretLevel");
            }
            else
            {
                turretLevel = PlayerPrefs.GetInt("britTurretLevel");
            }
            if (!PlayerPrefs.HasKey("britLoaderLevel"))
            {
                PlayerPrefs.SetInt("britLoaderLevel", 0);
                loaderLevel = PlayerPrefs.GetInt("britLoaderLevel");
            }
            else
            {
                loaderLevel = PlayerPrefs.GetInt("britLoaderLevel");
            }


            if (engineLevel != 5)
            {
                engineCostNo.text = engineCost[engineLevel].ToString();
            }
            if (engineLevel == 5)
            {
                engineCostNo.text = "Max";
            }

            if (turretLevel != 5)
            { 
                turretCostNo.text = turretCost[turretLevel].ToString();
            }
            if (turretLevel == 5)
            {
                turretCostNo.text = "Max";
            }

            if(loaderLevel != 5)
            { 
                loaderCostNo.text = loaderCost[loaderLevel].ToString();
            }
            if (loaderLevel == 5)
            {
                loaderCostNo.text = "Max";
            }



            engineLevelSlider.value = engineLevel;
            turretLevelSlider.value = turretLevel;
            loaderLevelSlider.value = loaderLevel;

        }

        /// <summary>
        /// Deletes every PlayerPrefs key, the two purchase flags included; resetPrefs, by contrast,
        /// keeps them.
        /// </summary>
        public void clearPrefs()
        {
            int Purchased2xres = 0;
            int Purchasedsupdev = 0;

            if (PlayerPrefs.HasKey("Purchased2xres"))
            {
                Purchased2xres = PlayerPrefs.GetInt("Purchased2xres");
            }

            if (PlayerPrefs.HasKey("Purchasedsupdev"))
            {
                Purchasedsupdev = PlayerPrefs.GetInt("Purchasedsupdev");
            }
            PlayerPrefs.DeleteAll();

        }

        /// <summary>
        /// Wipes all saved progress but carries over the two purchase flags and the volume. Each is
        /// read before DeleteAll and written back after it, as 0 if it was absent.
        /// </summary>
        public void resetPrefs()
        {
            int setVolume = 0;
            int Purchased2xres = 0;
            int Purchasedsupdev = 0;

            if (PlayerPrefs.HasKey("Purchased2xres"))
            {
                Purchased2xres = PlayerPrefs.GetInt("Purchased2xres");
            }

            if (PlayerPrefs.HasKey("Purchasedsupdev"))
            {
                Purchasedsupdev = PlayerPrefs.GetInt("Purchasedsupdev");
            }
            if (PlayerPrefs.HasKey("volume"))
            {
                setVolume = PlayerPrefs.GetInt("volume");
            }
            PlayerPrefs.DeleteAll();

            PlayerPrefs.SetInt("Purchased2xres", Purchased2xres);
            PlayerPrefs.SetInt("Purchasedsupdev", Purchasedsupdev);
            PlayerPrefs.SetInt("volume", setVolume);

        }


        /// <summary>
        /// Handles a shop button press for one part. At level 5 it shows the fully upgraded notice.
        /// If the next cost is no more than the balance (equal is enough, so cost 300 with 300
        /// resources passes), it opens the confirm dialog and records the part. Otherwise it shows
        /// the not-enough notice, and maxMessage serves as the general notice box. Any other string
        /// does nothing.
        /// </summary>
        public void pickUpgrade(string upgradeComponent)
        {
            if(upgradeComponent == "engine")
            {
                if(engineLevel == 5)
                {
                    maxContainer.text = "Engine has been fully upgraded";
                    maxMessage.SetActive(true);
                }
                else if(engineCost[engineLevel] <= resourceContainer.GetComponent<totalResource>().totalResources)
                {
                    confirmContainer.text = "Purchase Engine upgrade for " + engineCost[engineLevel] + " Resources?";
                    pickedPurchase = upgradeComponent;
                    confirmPurchase.SetActive(true);
                }
                else
                {
                    maxContainer.text = "You do not have enough Resources";
                    maxMessage.SetActive(true);
                }
            }
            if (upgradeComponent == "turret")
            {
                if (turretLevel == 5)
                {
                    maxContainer.text = "Turret Drive has been fully upgraded";
                    maxMessage.SetActive(true);
                }
                else if (turretCost[turretLevel] <= resourceContainer.GetComponent<totalResource>().totalResources)
                {
                    confirmContainer.text = "Purchase Turret Drive upgrade for " + turretCost[turretLevel] + " Resources?";
                    pickedPurchase = upgradeComponent;
                    confirmPurchase.SetActive(true);
                }
                else
                {
                    maxContainer.text = "You do not have enough Resources";
                    maxMessage.SetActive(true);
                }
            }
            if (upgradeComponent == "loader")
            {
                if (loaderLevel == 5)
                {
                    maxContainer.text = "Gun Loading has been fully upgraded";
                    maxMessage.SetActive(true);
                }
                else if(loaderCost[loaderLevel] <= resourceContainer.GetComponent<totalResource>().totalResources)
                {
                    confirmContainer.text = "Purchase Gun Loading upgrade for " + loaderCost[loaderLevel] + " Resources?";
                    pickedPurchase = upgradeComponent;
                    confirmPurchase.SetActive(true);
                }
                else
                {
                    maxContainer.text = "You do not have enough Resources";
                    maxMessage.SetActive(true);
                }
            }
        }
        /// <summary>
        /// One handler closes whichever of the confirm, notice and two skin popups are open.
        /// </summary>
        public void pickUpgradeCancel()
        {
            if (confirmPurchase.activeSelf == true)
            {
                confirmPurchase.SetActive(false);
            }
            if (maxMessage.activeSelf == true)
            {
                maxMessage.SetActive(false);
            }
            if (britLevel3SkinPopup.activeSelf == true)
            {
                britLevel3SkinPopup.SetActive(false);
            }
            if (britLevel5SkinPopup.activeSelf == true)
            {
                britLevel5SkinPopup.SetActive(false);
            }
        }

        /// <summary>
        /// Shows each skin popup the first time its unlock flag is 1 (GetInt returns 0 for a
        /// missing key). The "done" string key marks it as shown, and only that key's presence is
        /// checked, so the popup does not come back until the prefs are wiped.
        /// </summary>
        public void checkForSkin()
        {
            if (PlayerPrefs.GetInt("britLevel3Skin") == 1 && !PlayerPrefs.HasKey("britLevel3SkinPopup"))
            {
                britLevel3SkinPopup.SetActive(true);
                PlayerPrefs.SetString("britLevel3SkinPopup", "done");

            }
            if (PlayerPrefs.GetInt("britLevel5Skin") == 1 && !PlayerPrefs.HasKey("britLevel5SkinPopup"))
            {
                britLevel5SkinPopup.SetActive(true);
                PlayerPrefs.SetString("britLevel5SkinPopup", "done");

            }
        }

        /// <summary>
        /// Completes the purchase chosen in pickUpgrade, which already checked the level and the
        /// balance. The cost is taken at the level before the upgrade, saved to britishResource and
        /// copied back into the totalResource component. The level is then saved as level + 1 and
        /// read back. For example, turretLevel 1 with a balance of 500 and turretCost[1] of 200
        /// leaves 300 and level 2, and the label then shows turretCost[2].
        /// </summary>
        public void pickUpgradeConfirm()
        {
            if (pickedPurchase == "engine")
            {
                PlayerPrefs.SetInt("britishResource", resourceContainer.GetComponent<totalResource>().totalResources - engineCost[engineLevel]);
                
                resourceContainer.GetComponent<totalResource>().totalResources = PlayerPrefs.GetInt("britishResource");
                PlayerPrefs.SetInt("britEngineLevel", engineLevel + 1);
                engineLevel = PlayerPrefs.GetInt("britEngineLevel");
                if (engineLevel != 5)
                {
                    engineCostNo.text = engineCost[engineLevel].ToString();
                }
                if (engineLevel == 5)
                {
                    engineCostNo.text = "Max";
                }

                engineLevelSlider.value = engineLevel;

                confirmPurchase.SetActive(false);
                
            }
            if (pickedPurchase == "turret")
            {
                PlayerPrefs.SetInt("britishResource", resourceContainer.GetComponent<totalResource>().totalResources - turretCost[turretLevel]);

                resourceContainer.GetComponent<totalResource>().totalResources = PlayerPrefs.GetInt("britishResource");
                PlayerPrefs.SetInt("britTurretLevel", turretLevel + 1);
                turretLevel = PlayerPrefs.GetInt("britTurretLevel");
                if (turretLevel != 5)
                { 
                    turretCostNo.text = turretCost[turretLevel].ToString();
                }
                if(turretLevel == 5)
                {
                    turretCostNo.text = "Max";
                }

                turretLevelSlider.value = turretLevel;

                confirmPurchase.SetActive(false);
            }
            if (pickedPurchase == "loader")
            {
                PlayerPrefs.SetInt("britishResource", resourceContainer.GetComponent<totalResource>().totalResources - loaderCost[loaderLevel]);

                resourceContainer.GetComponent<totalResource>().totalResources = PlayerPrefs.GetInt("britishResource");
                PlayerPrefs.SetInt("britLoaderLevel", loaderLevel + 1);
                loaderLevel = PlayerPrefs.GetInt("britLoaderLevel");
                if (loaderLevel != 5)
                {
                    loaderCostNo.text = loaderCost[loaderLevel].ToString();
                }
                if (loaderLevel == 5)
                {
                    loaderCostNo.text = "Max";
                }

                loaderLevelSlider.value = loaderLevel;

                confirmPurchase.SetActive(false);
            }
            // Skin unlocks are checked after every confirm using the saved levels. All three parts
            // at 2 or more set britLevel3Skin, and all three at 5 set britLevel5Skin; checkForSkin
            // then shows any newly unlocked popup.
            if(PlayerPrefs.GetInt("britEngineLevel") >= 2 && PlayerPrefs.GetInt("britTurretLevel") >= 2 && PlayerPrefs.GetInt("britLoaderLevel") >= 2)
            {
                PlayerPrefs.SetInt("britLevel3Skin", 1);
            }
            if(PlayerPrefs.GetInt("britEngineLevel") >= 5 && PlayerPrefs.GetInt("britTurretLevel") >= 5 && PlayerPrefs.GetInt("britLoaderLevel") >= 5)
            {
                PlayerPrefs.SetInt("britLevel5Skin", 1);
            }
            checkForSkin();
        }
        /// <summary>
        /// The labels show the level plus one, so level 0 reads "1" and the top level 5 reads "6".
        /// </summary>
        void Update()
        {
            engineSliderText.text = (engineLevel + 1).ToString("0");
            turretSliderText.text = (turretLevel + 1).ToString("0");
            loaderSliderText.text = (loaderLevel + 1).ToString("0");
        }
    }
}
