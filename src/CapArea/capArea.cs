/*
 * Runs a capture point whose value curVal moves between -20 (ally-held) and +20 (hostile-held).
 * The trigger callbacks keep lists of the allied and hostile tanks inside the area. Update turns
 * those head counts into a per-tick rate, infVal, and updateVal adds that rate to curVal every
 * 0.25 s. Update also clamps curVal at either end, flips ownership and the sprite there, and
 * drives the progress bar's colour and value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using HosMove;

namespace CapArea
{
    public class capArea : MonoBehaviour {
            
        public List<GameObject> allyCount = new List<GameObject>();
        public List<GameObject> hostCount = new List<GameObject>();

        /// <summary>
        /// Negative values lean toward ally control and positive values toward hostile control;
        /// ownership changes only at the ±20 ends.
        /// </summary>
        public float curVal = -20.0f;
        public float infVal;
        public Sprite ally;
        public Sprite hostile;
        public GameObject progressBar;
        public GameObject progressFill;
        public float absVal;
        public bool contested = false;
        public bool ownership = true; // true indicates ally control at start

        // Use this for initialization
        void Start () {

            // The first tick comes after 1 s, then four ticks per second, each adding the infVal
            // set by the latest Update.
            InvokeRepeating ("updateVal", 1.0f, 0.25f);

        }

        // Update is called once per frame
        void Update () {

            // The point is contested when the side that does not hold it has at least one tank
            // inside.
            if (ownership && hostCount.Count >= 1) {contested = true;}
            else if(ownership == false && allyCount.Count >= 1){contested = true;}
            else {contested = false;}
            
            absVal = Mathf.Abs (curVal);

            // At exactly 0 neither branch runs, so the bar keeps its previous colour.
            if (curVal < 0) {progressFill.GetComponent<Image>().color = new Color32(102, 175, 218, 255);}
            if (curVal > 0) {progressFill.GetComponent<Image>().color = new Color32(159, 59, 47, 255);}

            progressBar.GetComponent<Slider> ().value = absVal;


            // Clamping here keeps curVal from passing the end on later ticks, and reaching the end
            // hides the bar until the value moves back.
            if (curVal <= -20) {

                curVal = -20;
                ownership = true ;
                gameObject.GetComponent<SpriteRenderer> ().sprite = ally;
                progressBar.SetActive (false);
            }

            if (curVal >= 20) {

                curVal = 20;
                ownership = false ; 
                gameObject.GetComponent<SpriteRenderer> ().sprite = hostile;
                progressBar.SetActive (false);
            }

            if (curVal > -20 && curVal < 20) {

                progressBar.SetActive (true);
            }

            // Example: 0 allies and 2 hostiles give 0.5 per tick, or 2 per second, so an ally-held
            // point at -20 flips after 20 s. Any ally majority gives -1 per tick instead. An empty
            // area falls through to ownershipVal, which pulls the value back toward the owner's
            // end.
            if (allyCount.Count > hostCount.Count) {infVal = -1.0f;}
            else if (hostCount.Count > allyCount.Count) {infVal = 0.25f*hostCount.Count;}
            else if (allyCount.Count != 0 && allyCount.Count == hostCount.Count) {infVal = 0;}
            else {infVal = ownershipVal ();}

        }

        void OnTriggerEnter(Collider tank) {

            if(tank.tag == "listPlayer") {allyCount.Add(tank.gameObject);} // counting allies
            if(tank.tag == "listHostile") {


                hostCount.Add(tank.gameObject); // counting hostiles
                // Every collider tagged listHostile must carry HostileMove; its capping flag is
                // set while it is inside the area.
                tank.GetComponent<HostileMove>().capping = true;
            }
        }


        void OnTriggerExit(Collider tank) {

            if(allyCount.Contains(tank.gameObject)){allyCount.Remove(tank.gameObject);} // counting allies
            if(hostCount.Contains(tank.gameObject))
            {

                hostCount.Remove(tank.gameObject); // counting hostiles
                tank.GetComponent<HostileMove>().capping = false;
            }

        }

        void OnTriggerStay(Collider tank) {

            // A tank whose tag changes while it is still inside is dropped from its list here.
            if(allyCount.Contains(tank.gameObject)  && tank.tag != "listPlayer") {allyCount.Remove(tank.gameObject);} // counting allies
            if(hostCount.Contains(tank.gameObject)  && tank.tag != "listHostile") {hostCount.Remove(tank.gameObject);} // counting hostiles

        }


        public void updateVal() {

            curVal += infVal ;


        }

        public float ownershipVal() {

            // -1 pushes toward the ally end and +1 toward the hostile end.
            if (ownership) 
                {return -1.0f;}
            else 
                {return 1.0f;}

        }

    }


}
