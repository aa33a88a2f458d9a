using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace HosHealth { 
    /// <summary>
    /// Tracks enemy hit points and runs destruction, reward, wreck physics and later removal.
    /// </summary>
    public class HostileHealth : MonoBehaviour
    {
        public GameObject player;
        public float HosHP = 10;
        public Rigidbody hostile;
        public bool KO;
        public GameObject explo, cookPart, scorch;
        public int spawnWeight = 1;
        public NavMeshObstacle wreck;
        public GameObject director;
        public int prize;

        // Use this for initialization
        void Start()
        {
            player = GameObject.Find("PlayerTank");
            wreck = gameObject.GetComponent<NavMeshObstacle>();
            this.director = GameObject.Find("arenaMaster");
        }

            // Update is called once per frame
            void Update()
        {
            // KO is set inside cookOff, so the destruction sequence starts only once.
            if (HosHP <= 0 && !KO)
            {
                StartCoroutine(cookOff());
            }
        }

        //build code for the hostile hit register,
        void DecreaseHP(float damRoll)
        {
            HosHP -= damRoll;

        }


        //knockback force multiplied by 25 for penetrating shots
        void KnockbackPen(Vector3 knockForce)
        {
            // Penetrating hits push 25 times the given force, against 10 times for non-penetrating
            // ones below.
            hostile.AddForce(knockForce*25, ForceMode.Impulse);
        }

        void KnockbackDink(Vector3 knockForce)
        {
            hostile.AddForce(knockForce*10, ForceMode.Impulse);
        }

        /// <summary>
        /// Awards the prize, disables navigation, turns the body into a carving obstacle, throws it
        /// with effects, then settles it.
        /// </summary>
        public IEnumerator cookOff() {
            //award the prize to the director's resources

            this.director.GetComponent<director.directorArena>().tempResource += prize;
            KO = true;

            Quaternion fireUp = Quaternion.LookRotation(Vector3.up, Vector3.up);
            Quaternion scorchUp = Quaternion.LookRotation(Vector3.up * -1, Vector3.up*-1);



            gameObject.tag = "Hostile";
            gameObject.GetComponent<navParasite.navmeshParasite>().enabled = false;
            gameObject.GetComponent<NavMeshAgent>().enabled = false;

            // Carving cuts the wreck out of the navmesh so other units route around it.
            wreck.carving = true; //navmeshobstacle, setup for starting
            BroadcastMessage("rustMessage");

            Vector3 playerVec = (player.transform.position - transform.position).normalized;


            hostile.AddForce(Vector3.up * 1000, ForceMode.Impulse); //non destructive force, blast off
            // Launches the wreck up and away from the player, with a spin for the tumble.
            hostile.AddForce(playerVec * -1000, ForceMode.Impulse); //push away from the player
            //spin off the ground
            hostile.AddRelativeTorque(transform.right * -500, ForceMode.Impulse);
            hostile.AddRelativeTorque(transform.forward * -500, ForceMode.Impulse);
            hostile.AddRelativeTorque(transform.up * -500, ForceMode.Impulse);
            Instantiate(scorch, transform.position, scorchUp); //scorch effect, plays once
            GameObject exploObj = Instantiate(explo, transform.position, Quaternion.identity); //explosion effect, plays once
            GameObject burnObj = Instantiate(cookPart, transform.position, fireUp); //this is the effect that remains constant
                                                                                    //set parent object to hostile Object
            burnObj.transform.parent = gameObject.transform;
            exploObj.transform.localScale = new Vector3(4, 4, 4); //make explosion noticeably bigger

            yield return new WaitForSeconds(2);

            // Drag and mass rise in steps so the tumbling wreck slows and settles over about five
            // seconds.
            hostile.drag += 1;
            yield return new WaitForSeconds(1);
            hostile.drag += 1;

            hostile.mass += 200;
            yield return new WaitForSeconds(2);

            var hostileMove = gameObject.GetComponent<HosMove.HostileMove>();
            hostileMove.exhaust.enableEmission = false;
            StartCoroutine(wreckCleanup());
        }


        //remove the wreck once the player is far enough away
        public IEnumerator wreckCleanup()
        {
            yield return new WaitForSeconds(70);

            // The wreck stays after 70 seconds while the player is within 22 units, so it is never
            // removed in view.
            while (Vector3.Distance(transform.position, player.transform.position) < 22)
            {
                //do nothing as long as wreck within x range
                yield return null;
            }
            StartCoroutine(removeWreck());
        }

        public IEnumerator removeWreck() {
            Destroy(gameObject);
            yield return null;
        }

        public void makeAware() {
            // Destroyed units ignore alerts so their disabled navigation is not retargeted.
            if (!KO) {
                Vector3 playerPos = player.transform.position;
                gameObject.GetComponent<navParasite.navmeshParasite>().navTarget = playerPos;
            }
        }
    }
}
