/*
 * Spawns hostile tanks in waves at whichever entry point is farthest from the player. Start reads
 * each prefab's spawn weight, begins a once-a-second search for the farthest entry, starts the
 * checkIfSpawning loop and fills waveLists with a 25-wave table for the active arena scene.
 * spawnHostile picks a wave and resets progress. The loop then spawns that wave's entries one at a
 * time through actuateSpawn, waiting for the entry point to clear between tanks, and each tank is
 * sent toward a point chosen by the directorArena on arenaMaster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HosHealth;
using TrigCheck;
using navParasite;
using director;
using UnityEngine.SceneManagement;

namespace SpawnScript
{

    public class spawnerScript : MonoBehaviour
    {

        public Transform[] entryPoint = new Transform[0];

        public GameObject[] hostileTank = new GameObject[0];

        /// <summary>
        /// Filled in Start with each prefab's HostileHealth.spawnWeight, in the same order as
        /// hostileTank.
        /// </summary>
        public float[] hostileWeight = new float[0];

        public GameObject[] friendTank = new GameObject[0];

        public Transform furthestEntry;

        /// <summary>
        /// Wave number set by spawnHostile: 0 means idle, and n selects waveLists[n - 1].
        /// </summary>
        public int weightLimit;

        /// <summary>
        /// Position within the current wave's list. Each spawn advances it by the spawned prefab's
        /// spawnWeight, so a weight of 1 steps through every entry.
        /// </summary>
        public int curWeight;

        /// <summary>
        /// Each row lists hostileTank indexes for one wave. Only arena1, arena2 and arena3 replace
        /// this with a 25-row table; other scenes keep 22 unset rows.
        /// </summary>
        public int[][] waveLists = new int[22][];


        void Start()
        {
            hostileWeight = new float[hostileTank.Length];
            for (int count = 0; count < hostileTank.Length; count++)
            {
                hostileWeight[count] = hostileTank[count].GetComponent<HostileHealth>().spawnWeight;
            }

            InvokeRepeating("findFurthestEntry", 1f, 1f);
            StartCoroutine(checkIfSpawning());

            // In arena1, wave 5 is waveLists[4] = {1, 1, 2}, which spawns hostileTank[1] twice and
            // then hostileTank[2].
            if(SceneManager.GetActiveScene().name == "arena1")
            {
                waveLists = new int[25][];
                waveLists[0] = new int[] { 1 };
                waveLists[1] = new int[] { 1, 1 };
                waveLists[2] = new int[] { 1, 1};
                waveLists[3] = new int[] { 1, 2 };
                waveLists[4] = new int[] { 1, 1, 2 };
                waveLists[5] = new int[] { 0, 1, 1, 1 };
                waveLists[6] = new int[] { 0, 1, 2, 2 };
                waveLists[7] = new int[] { 2, 2, 2 };
                waveLists[8] = new int[] { 1, 1, 1, 3 };
                waveLists[9] = new int[] { 2, 2, 3, 3 };
                waveLists[10] = new int[] { 4 };
                waveLists[11] = new int[] { 2, 2, 4 };
                waveLists[12] = new int[] { 0, 0, 2, 3 };
                waveLists[13] = new int[] { 2, 2, 4, 4 };
                waveLists[14] = new int[] { 3, 3, 3, 3 };
                waveLists[15] = new int[] { 0, 2, 3, 4 };
                waveLists[16] = new int[] { 4, 4, 4 };
                waveLists[17] = new int[] { 0, 0, 0, 0 };
                waveLists[18] = new int[] { 4, 3, 3, 3 };
                waveLists[19] = new int[] { 5 };
                waveLists[20] = new int[] { 5, 5, 4, 3 };
                waveLists[21] = new int[] { 5, 5, 5 };
                waveLists[22] = new int[] { 6 };
                waveLists[23] = new int[] { 5, 5, 6, 6 };
                waveLists[24] = new int[] { 7, 7, 7, 7 };
            }

            if (SceneManager.GetActiveScene().name == "arena2")
            {
                waveLists = new int[25][];
                waveLists[0] = new int[] { 2, 2 };
                waveLists[1] = new int[] { 2, 2, 2 };
                waveLists[2] = new int[] { 2, 2, 3 };
                waveLists[3] = new int[] { 3, 3, 3 };
                waveLists[4] = new int[] { 0, 2, 2, 3 };
                waveLists[5] = new int[] { 0, 0, 2, 3 };
                waveLists[6] = new int[] { 0, 2, 2, 4 };
                waveLists[7] = new int[] { 3, 4, 4 };
                waveLists[8] = new int[] { 0, 2, 4, 4 };
                waveLists[9] = new int[] { 0, 0, 0, 0 };
                waveLists[10] = new int[] { 5 };
                waveLists[11] = new int[] { 2, 2, 2, 5 };
                waveLists[12] = new int[] { 2, 3, 5, 5 };
                waveLists[13] = new int[] { 5, 5, 4, 4 };
                waveLists[14] = new int[] { 5, 5, 5, 5 };
                waveLists[15] = new int[] { 6 };
                waveLists[16] = new int[] { 3, 3, 3, 6 };
                waveLists[17] = new int[] { 3, 4, 5, 6 };
                waveLists[18] = new int[] { 0, 5, 5, 6 };
                waveLists[19] = new int[] { 0, 0, 6, 6 };
                waveLists[20] = new int[] { 5, 5, 6, 6 };
                waveLists[21] = new int[] { 6, 6, 6 };
                waveLists[22] = new int[] { 5, 6, 6, 6 };
                waveLists[23] = new int[] { 6, 6, 6, 6 };
                waveLists[24] = new int[] { 7, 7, 7, 7 };
            }

            if (SceneManager.GetActiveScene().name == "arena3")
            {
                waveLists = new int[25][];
                waveLists[0] = new int[] { 0, 0, 3 };
                waveLists[1] = new int[] { 2, 3, 3 };
                waveLists[2] = new int[] { 0, 0, 0 };
                waveLists[3] = new int[] { 0, 0, 4 };
                waveLists[4] = new int[] { 2, 2, 4, 4 };
                waveLists[5] = new int[] { 0, 0, 3, 3 };
                waveLists[6] = new int[] { 0, 0, 0, 0 };
                waveLists[7] = new int[] { 4, 4, 5 };
                waveLists[8] = new int[] { 5, 3, 3, 3 };
                waveLists[9] = new int[] { 2, 2, 3, 5 };
                waveLists[10] = new int[] { 5, 5 };
                waveLists[11] = new int[] { 5, 5, 6 };
                waveLists[12] = new int[] { 0, 0, 0, 6 };
                waveLists[13] = new int[] { 5, 5, 6, 6 };
                waveLists[14] = new int[] { 4, 4, 4, 4 };
                waveLists[15] = new int[] { 0, 0, 5, 6 };
                waveLists[16] = new int[] { 6, 6, 6 };
                waveLists[17] = new int[] { 5, 6, 6, 6 };
                waveLists[18] = new int[] { 6, 6, 6, 6 };
                waveLists[19] = new int[] { 7 };
                waveLists[20] = new int[] { 6, 6, 6, 6 };
                waveLists[21] = new int[] { 7, 5, 5 };
                waveLists[22] = new int[] { 7 };
                waveLists[23] = new int[] { 7, 7, 7, 7 };
                waveLists[24] = new int[] { 7, 7, 7, 7 };
            }
        }

        /// <summary>
        /// Looks up the player by the name PlayerTank and keeps the entry point with the greatest
        /// distance. On a tie the earlier entry stays, and an empty entryPoint array leaves
        /// furthestEntry unchanged.
        /// </summary>
        void findFurthestEntry()
        {
            GameObject playerTank = GameObject.Find("PlayerTank");
            float dist = 0;
            for (int i = 0; i < entryPoint.Length; i++)
            {
                float pDist = Vector3.Distance(playerTank.transform.position, entryPoint[i].position);
                if(pDist > dist)
                {
                    furthestEntry = entryPoint[i];
                    dist = pDist;
                }
            }
        }




        /// <summary>
        /// Runs for the life of the component and yields every frame while idle. Otherwise it
        /// spawns the next entry, waits 0.2 s, then polls every 0.2 s until the TriggerCheck on the
        /// current farthest entry reports empty before moving on. Once the wave list is used up it
        /// keeps polling until spawnHostile starts another wave.
        /// </summary>
        public IEnumerator checkIfSpawning()
        {
            while (true)
            {
                if(weightLimit == 0)
                {
                    yield return null;
                }
                else
                {
                    if (curWeight < waveLists[weightLimit - 1].Length)
                    {
                        // Started by name so that the int argument can be passed as an object.
                        StartCoroutine("actuateSpawn", waveLists[weightLimit - 1][curWeight]);
                        yield return new WaitForSeconds(0.2f);
                        while (!furthestEntry.gameObject.GetComponent<TriggerCheck>().empty)
                        {
                            yield return new WaitForSeconds(0.2f);
                        }
                    }
                    else
                    {
                        yield return null;
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                
            }
        }





        /// <summary>
        /// Starts a wave. Resetting to entry 0 matters because checkIfSpawning compares curWeight
        /// against the new row's length.
        /// </summary>
        public void spawnHostile(int waveWeight)
        {
            curWeight = 0;
            weightLimit = waveWeight;
            
        }

        /// <summary>
        /// Finishes in one frame. It spawns at the farthest entry and snaps the NavMeshAgent onto
        /// the spawn point with Warp before giving it a target.
        /// </summary>
        public IEnumerator actuateSpawn(int spawnPick)
        {
            GameObject hostile;
            hostile = Instantiate(hostileTank[spawnPick], furthestEntry.position, furthestEntry.rotation);
            hostile.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(hostile.transform.position);
            Vector3 destination = GameObject.Find("arenaMaster").GetComponent<directorArena>().whereToGo().transform.position;
            // The int overload of Random.Range excludes its maximum, so each offset is a whole
            // number from -5 to 4, scattering tanks around the director's target.
            float x = destination.x + Random.Range(-5, 5);
            float y = destination.y;
            float z = destination.z + Random.Range(-5, 5);
            destination = new Vector3(x, y, z);
            hostile.GetComponent<navmeshParasite>().navTarget = destination;
            // The weight is read from the prefab, not from the spawned instance.
            curWeight += hostileTank[spawnPick].GetComponent<HostileHealth>().spawnWeight;
            yield return null;

        }
        
        


    }
}
