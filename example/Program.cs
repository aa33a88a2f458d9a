/*
 * Runs arena1 without a player for a number of simulated seconds. Every half second it turns the
 * player's turret ring toward the nearest hostile within 45 units and holds Fire for that step,
 * then releases it. Every tenth step it prints the wave, the timer, the hostile count, each zone's
 * owner and progress, the score, HP and resources, all read back from scene objects found by name.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using CapArea;
using director;
using PlyrHealth;

namespace Example
{
    /// <summary>
    /// The start: plays the arena1 level on the engine stand-in for the given simulated seconds,
    /// firing at the nearest hostile now and then as a player would.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // An argument is parsed with the invariant culture, so 12.5 reads the same everywhere;
            // with no argument the run lasts 300 seconds.
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 300f;
            Engine.Reset();
            ArenaScene.Load("arena1");
            var ring = GameObject.Find("PlayerTank/TurretRing").transform;
            var director = GameObject.Find("arenaMaster").GetComponent<directorArena>();
            var health = GameObject.Find("PlayerTank").GetComponent<PlayerHealth>();

            // Step n ends at n × 0.5 seconds, so 300 seconds makes 600 steps.
            for (int step = 1; step * 0.5f <= seconds; step++)
            {
                GameObject target = Nearest(ring.position, 45f);
                if (target != null)
                {
                    // Aims one unit above the target's origin, then flattens the aim so the ring
                    // turns only about Y.
                    Vector3 aim = target.transform.position + Vector3.up - ring.position;
                    aim.y = 0;
                    ring.rotation = Quaternion.LookRotation(aim, Vector3.up);
                    CrossPlatformInputManager.SetButtonDown("Fire");
                }
                // Half a second at the default 0.02-second frames is 25 frames with Fire held.
                Engine.Run(0.5f);
                CrossPlatformInputManager.SetButtonUp("Fire");
                // Only every tenth step, that is every 5 seconds, prints a line.
                if (step % 10 != 0) continue;

                string owners = "";
                foreach (var name in new[] { "objA", "objB", "objC" })
                {
                    var zone = GameObject.Find(name).GetComponent<capArea>();
                    owners += $"{name} {(zone.ownership ? "ally" : "hostile")} {zone.curVal,5:F1}  ";
                }
                Console.WriteLine($"[{step * 0.5f,4:F0}s] wave {director.waveDisplay.text,2} timer {director.timerDisplay.text}  " +
                    $"hostiles {GameObject.FindGameObjectsWithTag("listHostile").Length}  {owners}" +
                    $"score {GameObject.Find("hostileScore").GetComponent<Slider>().value,3:F0}  HP {health.playerHP,3:F0}  " +
                    $"resources {GameObject.Find("resCounter").GetComponent<Text>().text}");
            }
        }

        /// <summary>
        /// Each closer hostile shrinks range to its distance, so the result is the nearest hostile
        /// strictly inside 45 units, or null if there is none.
        /// </summary>
        static GameObject Nearest(Vector3 from, float range)
        {
            GameObject best = null;
            foreach (var hostile in GameObject.FindGameObjectsWithTag("listHostile"))
            {
                float d = Vector3.Distance(from, hostile.transform.position);
                if (d < range) { range = d; best = hostile; }
            }
            return best;
        }
    }
}
