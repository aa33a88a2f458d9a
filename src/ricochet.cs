/*
 * Spins the object with a random impulse about its local up axis and destroys it after five
 * seconds.
 */
using UnityEngine;

public class ricochet : MonoBehaviour
{
	public Rigidbody rb;

	void Start ()
	{
		float randomSpin = Random.Range(-10f, 10f);
		rb.AddRelativeTorque(Vector3.up * randomSpin, ForceMode.Impulse);

		Destroy(this.gameObject, 5f);
    }
}
