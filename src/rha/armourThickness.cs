/*
 * Holds a single public armour thickness value on its GameObject.
 */
using UnityEngine;

namespace rha
{
    public class armourThickness : MonoBehaviour {

        public float rhaThickness;

	}

}
