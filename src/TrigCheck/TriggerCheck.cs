/*
 * Counts the colliders currently inside this trigger, adding one on enter and taking one away on
 * exit. Each frame it sets empty to whether that count is zero.
 */
using UnityEngine;

namespace TrigCheck
{
    public class TriggerCheck : MonoBehaviour
    {

        int counter;
        public bool empty = true; // start out empty

        private void OnTriggerEnter(Collider other)
        {
            counter++;

        }

        private void OnTriggerExit(Collider other)
        {
            counter--;
        }

        private void Update()
        {
            if (counter == 0)
            {
                empty = true;
            }
            else
            {
                empty = false;
            }
        }

    }
}
