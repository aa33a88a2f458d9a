/*
 * Aims a hostile turret or casemate at the player tank. Each frame, while the linked HostileHealth
 * still has hit points, a ray from the cupola toward the TargetPoints object decides whether the
 * player is spotted, and a sighting starts the spotted coroutine, which holds playerSpot true for
 * spotTime seconds. detState follows playerSpot and picks the heading the turret traverses toward:
 * the hull heading when unspotted, or the direction from the cupola to the turret's aimHit when
 * spotted, kept within maxTrav degrees of the hull for a casemate. GetShortestRayCastHit
 * separately casts eight rays toward named child points of the player target and returns the
 * nearest hit on the player tank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace HosCom {
    public class HostileCommander : MonoBehaviour
    {
        /// <summary>
        /// playerTank is replaced in Start by the object named "TargetPoints", whose children prio1
        /// to prio8 GetShortestRayCastHit needs; cupola is the origin of both the detection and the
        /// aim directions.
        /// </summary>
        public GameObject playerTank, cupola;
        public LayerMask aimMask, detectMask;
        public bool playerSpot;
        /// <summary>
        /// detState 1 means unspotted and 0 means spotted, and only Update writes it; traverseSpeed
        /// is in degrees per second, as fed to RotateTowards.
        /// </summary>
        public float detectRange = 5f, collRange = 1f, spotTime = 5f, traverseSpeed = 1f, detState = 1;
        public HosTur.HostileTurret hostileTurret;
        public HosHealth.HostileHealth hostileHealth;
        public bool caseMate;

        /// <summary>
        /// Largest angle in degrees between the aim and the hull heading that a spotting casemate
        /// will still follow.
        /// </summary>
        public float maxTrav;
        /// <summary>
        /// baseRotation is refreshed every frame from the hull rigidbody; targetRotation persists
        /// between frames and also feeds the traverse sound check.
        /// </summary>
        Quaternion baseRotation, targetRotation;
        public bool traverseAudio;




        // Use this for initialization
        void Start()
        {
            // If no active object has this name, playerTank stays null and Update throws on its
            // first frame.
            playerTank = GameObject.Find("TargetPoints");
        }

        // Update is called once per frame
        void Update()
        {
            // Read first so that both the idle return and the casemate limit use this frame's hull
            // heading.
            baseRotation = hostileHealth.hostile.transform.rotation;


            if (hostileHealth.HosHP <= 0) {
                // Re-applied every frame once hit points are gone; the block below is then
                // skipped, so the turret stays where it last pointed and traverseAudio keeps its
                // last value.
                hostileTurret.maxGunRange = 0;
            }

            //("current vector"-"target vector").normalized, actually TANK center to turret center, and then retooled again to aimPoint
            Vector3 betweenFind = (cupola.transform.position - playerTank.transform.position).normalized;
            // The aim follows the turret's aimHit object rather than the player directly, so it
            // goes wherever HostileTurret has placed that point.
            Vector3 aimFind = (hostileTurret.aimHit.transform.position - cupola.transform.position).normalized;
            //close combat detection ray
            Ray detectRay = new Ray(cupola.transform.position, betweenFind*-1);
            // betweenFind points from the player to the cupola, so its negation aims the ray from
            // the cupola at the player target, and the cast reaches only detectRange.
            RaycastHit detectHit;


            // Full aim rotation, pitch included; the yaw-only reset after each RotateTowards
            // removes the pitch from the turret itself.
            Quaternion turAimQuat = Quaternion.LookRotation(aimFind, Vector3.up);
           



            // The heading is chosen from last frame's detState, which is only updated further
            // down, so a new sighting changes the target one frame later.
            if (hostileHealth.HosHP > 0) { 
                //run the targeting code, but ONLY if the turret hp is above 0

            
                if (caseMate && detState == 0)
                {
                    // A spotting casemate only aims within maxTrav degrees of the hull heading;
                    // beyond that it falls back to straight ahead. Unspotted, it returns like a turret.
                    if (Quaternion.Angle(turAimQuat, baseRotation) <= maxTrav)
                    {
                        targetRotation = turAimQuat;
                    }

                    else
                    {
                        targetRotation = baseRotation;
                    }
                }

                else if (detState == 1) {
                    // Unspotted, the turret swings back toward the hull heading; for example
                    // traverseSpeed 30 at 60 frames per second moves 0.5 degrees per frame.
                    targetRotation = baseRotation;
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, traverseSpeed * Time.deltaTime);
                    // Zeroing x and z of the local Euler angles keeps only yaw relative to the
                    // parent, so neither aim pitch nor the RotateTowards result can tilt the
                    // turret.
                    transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
          
                }

                else { 
                    // A spotting non-casemate turret takes the full aim direction with no traverse
                    // limit.
                    targetRotation = turAimQuat;
                }


                if (!playerSpot)
                {
                    // Cleared every unspotted frame; it stays 1 until the coroutine sets
                    // playerSpot.
                    detState = 1;

                    // Only the first collider in detectMask counts, so anything in that mask
                    // between cupola and player hides the player.
                    if (Physics.Raycast(detectRay, out detectHit, detectRange, detectMask))
                    {
                        if (detectHit.collider.tag == "PlayerTank")
                        {
                            // Started only while not spotted, so a spot lasts spotTime from the
                            // first sighting and the ray is then checked again.
                            StartCoroutine(spotted());
                        }
                    }
                }

                else if (playerSpot)
                {
                    detState = 0;
                    // Spotted turrets traverse here; for example 45 degrees per second over a 0.02
                    // second frame turns 0.9 degrees.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, traverseSpeed * Time.deltaTime);
                    transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
                }

                //emit sound if in transit (regardless of whether it's actually aiming)
                // Traverse sound stays on while the turret is 10 degrees or more from its target
                // heading.
                if (Quaternion.Angle(targetRotation, Quaternion.LookRotation(transform.forward, Vector3.up)) >= 10)
                {
                    // Only the flag is set here; no sound is played in this class.
                    traverseAudio = true;
                }
                else
                {
                    traverseAudio = false;
                }
            }
        }

        
        /// <summary>
        /// playerSpot turns true at once and false after spotTime seconds of scaled game time.
        /// </summary>
        public IEnumerator spotted()
        {
            playerSpot = true;
            yield return new WaitForSeconds(spotTime);
            playerSpot = false;
        }






        /// <summary>
        /// Needs children named prio1 to prio8 under playerTank, since a missing one makes Find
        /// return null and its position throw.
        /// </summary>
        public RaycastHit GetShortestRayCastHit(Vector3 startPos)
        {
            //this script cast shots to all 8 sides
            //gets distance from each ray cast

            Vector3 dir1 = (playerTank.transform.Find("prio1").position - cupola.transform.position).normalized;
            // Directions run from the cupola to each point while the rays start at startPos, so
            // when startPos is elsewhere the rays run parallel to those lines.
            Vector3 dir2 = (playerTank.transform.Find("prio2").position - cupola.transform.position).normalized;
            Vector3 dir3 = (playerTank.transform.Find("prio3").position - cupola.transform.position).normalized;
            Vector3 dir4 = (playerTank.transform.Find("prio4").position - cupola.transform.position).normalized;
            Vector3 dir5 = (playerTank.transform.Find("prio5").position - cupola.transform.position).normalized;
            Vector3 dir6 = (playerTank.transform.Find("prio6").position - cupola.transform.position).normalized;
            Vector3 dir7 = (playerTank.transform.Find("prio7").position - cupola.transform.position).normalized;
            Vector3 dir8 = (playerTank.transform.Find("prio8").position - cupola.transform.position).normalized;

            Ray ray1 = new Ray(startPos, dir1);
            Ray ray2 = new Ray(startPos, dir2);
            Ray ray3 = new Ray(startPos, dir3);
            Ray ray4 = new Ray(startPos, dir4);
            Ray ray5 = new Ray(startPos, dir5);
            Ray ray6 = new Ray(startPos, dir6);
            Ray ray7 = new Ray(startPos, dir7);
            Ray ray8 = new Ray(startPos, dir8);

            // Physics.Raycast writes a default hit with no collider into a slot when its ray
            // misses.
            RaycastHit[] hits = new RaycastHit[8]; //array of 8 hits
            float[] distanceFloat = new float[8]; //array of 8 distances
            for (int i = 0; i < distanceFloat.Length; i++)
            {
                // Infinity marks a ray that missed or struck something other than the player, so
                // it can never win the search below.
                distanceFloat[i] = Mathf.Infinity;
            }

            // Each ray has unlimited length within aimMask and only its first collider counts, so
            // cover in front of a prio point rules that point out.
            if (Physics.Raycast(ray1, out hits[0], Mathf.Infinity, aimMask))
            {
                if (hits[0].collider.tag == "PlayerTank")
                {
                    distanceFloat[0] = Vector3.Distance(startPos, hits[0].point);
                }
                else
                {
                    distanceFloat[0] = Mathf.Infinity;
                }
            }

            if (Physics.Raycast(ray2, out hits[1], Mathf.Infinity, aimMask))
            {
                if (hits[1].collider.tag == "PlayerTank")
                {
                    distanceFloat[1] = Vector3.Distance(startPos, hits[1].point);
                }
                else
                {
                    distanceFloat[1] = Mathf.Infinity;
                }
            }

            if (Physics.Raycast(ray3, out hits[2], Mathf.Infinity, aimMask))
            {
                if (hits[2].collider.tag == "PlayerTank")
                {
                    distanceFloat[2] = Vector3.Distance(startPos, hits[2].point);
                }
                else
                {
                    distanceFloat[2] = Mathf.Infinity;
                }
            }

            if (Physics.Raycast(ray4, out hits[3], Mathf.Infinity, aimMask))
            {
                if (hits[3].collider.tag == "PlayerTank")
                {
                    distanceFloat[3] = Vector3.Distance(startPos, hits[3].point);
                }
                else
                {
                    distanceFloat[3] = Mathf.Infinity;
                }
            }

            if (Physics.Raycast(ray5, out hits[4], Mathf.Infinity, aimMask))
            {
                if (hits[4].collider.tag == "PlayerTank")
                {
                    distanceFloat[4] = Vector3.Distance(startPos, hits[4].point);
                }
                else
                {
                    distanceFloat[4] = Mathf.Infinity;
                }
            }

            if (Physics.Raycast(ray6, out hits[5], Mathf.Infinity, aimMask))
            {
                if (hits[5].collider.tag == "PlayerTank")
                {
                    distanceFloat[5] = Vector3.Distance(startPos, hits[5].point);
                }
                else
                {
                    distanceFloat[5] = Mathf.Infinity;
                }
            }

            if (Physics.Raycast(ray7, out hits[6], Mathf.Infinity, aimMask))
            {
                if (hits[6].collider.tag == "PlayerTank")
                {
                    distanceFloat[6] = Vector3.Distance(startPos, hits[6].point);
                }
                else
                {
                    distanceFloat[6] = Mathf.Infinity;
                }
            }

            if (Physics.Raycast(ray8, out hits[7], Mathf.Infinity, aimMask))
            {
                if (hits[7].collider.tag == "PlayerTank")
                {
                    distanceFloat[7] = Vector3.Distance(startPos, hits[7].point);
                }
                else
                {
                    distanceFloat[7] = Mathf.Infinity;
                }
            }

            float shortestDistance = Mathf.Infinity;
            // If all eight distances stay infinite, the strict comparison never passes and hits[0]
            // is returned, which is either a default hit or a non-player hit, so the caller has to
            // check its collider.
            int indexNum = 0;

            //distance set up, now it loops across array.length and gives value to shortestdist variable
            for (int i = 0; i < distanceFloat.Length; i++)
            {
                // Strict less-than keeps the lowest index on ties: if prio2 and prio5 are both
                // 12.0 away, prio2's hit is returned.
                if (distanceFloat[i] < shortestDistance)
                {
                    shortestDistance = distanceFloat[i];
                    indexNum = i;
                }

            }

            //now return the RaycastHit value in array of 8 with the shortestHit
            return hits[indexNum];

        }

    }
}
