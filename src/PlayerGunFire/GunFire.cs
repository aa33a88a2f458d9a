/*
 * Runs the player's main gun. Each frame it advances a reload bar and builds a randomly spread
 * firing direction; when Fire is held and neither the rate-of-fire cooldown nor a reload is
 * running, it starts shoot, plays the audio source and spawns a muzzle flare and a shell. shoot
 * applies recoil, takes one round, and after the cooldown refills an empty magazine once the
 * reload time passes. Update then shows the magazine state in the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//this main handles all functions on the British gun.
//but to be clear I mean MAIN gun. Not coax gun.

namespace PlayerGunFire {

    using UnityStandardAssets.CrossPlatformInput;

    public class GunFire : MonoBehaviour
    {


        public float recoil = 750f;
        private float reloadBar = 1f;
        /// <summary>
        /// Reload bar progress; each shot sets it to 0.
        /// </summary>
        private float t = 1;
        public bool reloading;
        public bool ROFcool;
        public LayerMask gunLayerMask;
        public GameObject liveShell;
        public GameObject muzzleFlare;
        public float gunAcc;
        public float muzzleVel;
        public float reloadSpeed;
        public float magazineCap;
        public float magazine;
        public float ROF;
        public Rigidbody tankrb;
        public GameObject turretRing;
        public Text uiText;
        public Slider magBar;
        public GameObject imgReady, imgLoading;
        public int actualLoaderLevel;
        /// <summary>
        /// Multiplies the reload time and is indexed by actualLoaderLevel, which must be 0 to 5 for
        /// these six entries.
        /// </summary>
        public float[] loaderMod = new float[6];

        void Awake()
        {
            // With no stored key the level is 0; a stored value is used as the loaderMod index as
            // it stands.
            if (!PlayerPrefs.HasKey("britLoaderLevel")) {
                Debug.Log("no loader key on level start");
                actualLoaderLevel = 0;
            }

            else {
                actualLoaderLevel = PlayerPrefs.GetInt("britLoaderLevel");
                Debug.Log("have loader key, level is "+ PlayerPrefs.GetInt("britLoaderLevel")+", and setting actualLoaderLevel to "+ actualLoaderLevel);
            }
            // GameObject.Find only finds active objects, so these UI objects must be active when
            // Awake runs.
            imgReady = GameObject.Find("Controls/UI_backdrops/LeftUI/ThrottleStickControl/FireButton/FireImgReady");
            imgLoading = GameObject.Find("Controls/UI_backdrops/LeftUI/ThrottleStickControl/FireButton/FireImgLoading");

            uiText = GameObject.Find("magText").GetComponent<Text>();
            magBar = GameObject.Find("MagSlider").GetComponent<Slider>();
        }
   
        void start()
        {
            tankrb = GetComponent<Rigidbody>();
        }

        // Update is called once per frame
        void Update()
        {

            //magbar
            t += Time.deltaTime / (reloadSpeed*loaderMod[actualLoaderLevel]);
            Mathf.Clamp(t, 0.0f, 1.0f);
            // Mathf.Lerp clamps t to 0..1, so the bar saturates; with reloadSpeed 4 and loaderMod
            // 0.75 it fills in 3 seconds, about 0.0056 per frame at 60 frames per second.
            reloadBar = Mathf.Lerp(0f, 1f, t);
            // Resetting t once full keeps it from growing without end while the gun is idle.
            if (reloadBar == 1) { t = 1; }
            //end magbar

            //aim variance
            Vector3 circle = new Vector3(Random.Range(-gunAcc, gunAcc) * Mathf.Cos(Random.Range(0, Mathf.PI*2)), Random.Range(-gunAcc, gunAcc) * Mathf.Sin(Random.Range(0, Mathf.PI*2)), 10);
            // Each of x and y in circle is a random value within gunAcc scaled by the cosine or
            // sine of its own random angle, with z fixed at 10, so gunAcc 1 gives at most about
            // 5.7 degrees off axis per axis; quat turns that cone to point along this object's
            // negative forward axis.
            Quaternion quat = Quaternion.LookRotation(transform.forward * -1, Vector3.up);
            Vector3 realcircle = quat * circle;
            Quaternion fireQuat = Quaternion.LookRotation(realcircle, Vector3.up);
            //end aim variance

            //control pausemenu button gun firing
            if (Time.timeScale > 0f) { 
            //firing, with var ROFcool
            if (CrossPlatformInputManager.GetButton("Fire") && !reloading && !ROFcool)
            {

                // Every shot restarts the bar, which refills over reloadSpeed times loaderMod
                // seconds, the same time an empty-magazine reload takes.
                t = 0;
                // shoot sets ROFcool before its first yield, so no later frame can fire again
                // until ROF has passed.
                StartCoroutine(shoot()); //run shooting shooting
                GetComponent<AudioSource>().Play();

                //muzzle flare
                Instantiate(muzzleFlare, transform.position, transform.rotation);
                //fire off new shell
                Instantiate(liveShell, transform.position, fireQuat);

            }

            // reload transition
            //set shell ready
            if (magazine >= 1) {
                // Ready is shown whenever at least one round remains, even during the rate-of-fire
                // cooldown.
                imgLoading.SetActive(false);
                imgReady.SetActive(true);
                uiText.fontSize = 19;
                uiText.text = "Shell ready";
            }
            //set reloading
            else {
                imgLoading.SetActive(true);
                imgReady.SetActive(false);
                uiText.fontSize = 21;
                uiText.text = "Reloading";
            }

            //set magBar value
            magBar.value = reloadBar;

            }
        }

        public IEnumerator shoot()
        {
            //recoil,

            Vector3 turFor = turretRing.transform.TransformDirection(Vector3.forward * -1);
            // The impulse pushes the tank opposite turretRing's forward direction.
            tankrb.AddForce(turFor * recoil, ForceMode.Impulse);
            ROFcool = true;
            magazine--;
            yield return new WaitForSeconds(ROF);
            ROFcool = false;

            // A reload starts only after the cooldown, and reloading blocks firing until the
            // magazine is back at magazineCap.
            if (magazine <= 0)
            {
                reloading = true;
                yield return new WaitForSeconds(reloadSpeed*loaderMod[actualLoaderLevel]);
                reloading = false;
                magazine = magazineCap;
            }

        }

        void OnGUI()
        {
            
        }
    }

}
