/*
 * Uses a NavMeshAgent only for path planning and sets a driving flag from the HostileCommander's
 * detState. The agent does not move or turn the object itself. Its nextPosition is synced to the
 * transform each frame. Starting 0.1 seconds in and then every second, the target is set to the
 * player tank's position while detState is 0.
 */
using UnityEngine;
using UnityEngine.AI;
using HosCom;

namespace navParasite

{
	public class navmeshParasite : MonoBehaviour
	{
		public HostileCommander hosComScript;
		public bool driving;
		public Vector3 navTarget;
		/// <summary>
		/// In detState 0, driving is turned on only while the target is farther than this distance.
		/// </summary>
		public float driveToRange = 10f;
		void Start ()
		{
			gameObject.GetComponent<NavMeshAgent>().updatePosition = false;
			gameObject.GetComponent<NavMeshAgent>().updateRotation = false;
			hosComScript = gameObject.GetComponentInChildren<HostileCommander>();
			InvokeRepeating("findNavTarget", 0.1f, 1f);
		}
		
		void Update ()
		{
			Vector3 forward = transform.forward;
			Vector3 left = transform.right * -1;
			Vector3 right = transform.right;
		
			
			float fwAngle = Vector3.Angle(gameObject.GetComponent<NavMeshAgent>().desiredVelocity, forward);
			float lfAngle = Vector3.Angle(gameObject.GetComponent<NavMeshAgent>().desiredVelocity, left);
			float rgAngle = Vector3.Angle(gameObject.GetComponent<NavMeshAgent>().desiredVelocity, right);
			
			// Because updatePosition is off, this keeps the agent's internal position on the real
			// transform so desiredVelocity starts from where the object actually is.
			GetComponent<NavMeshAgent>().nextPosition = transform.position;
			
			// A zero target means none has been set yet, so the object's own position is used and
			// the agent plans no movement.
			if (navTarget == Vector3.zero)
			{
				navTarget = transform.position;
			}
			
			gameObject.GetComponent<NavMeshAgent>().SetDestination(navTarget);
			
			// Within 2 units of the target driving stops. At exactly 2 units neither branch runs
			// and the flag keeps its last value.
			if (Vector3.Distance(transform.position, navTarget) < 2)
			{
				driving = false;
			}
			
			if (Vector3.Distance(transform.position, navTarget) > 2)
			{
				if (hosComScript.detState == 0)
				{
					if (Vector3.Distance(transform.position, navTarget) < driveToRange)
					{
						driving = false;
					}
					
					else if (Vector3.Distance(transform.position, navTarget) > driveToRange)
					{
						driving = true;
					}
				}

				// In detState 1 it drives when the planned direction is within 6 degrees of
				// forward or the speed is below 3. Otherwise it stops so the body can turn toward
				// the path.
				if (hosComScript.detState == 1)
				{
					if (fwAngle < 6f)
					{
						driving = true;
					}
				
					else if (gameObject.GetComponent<Rigidbody>().velocity.magnitude < 3f)
					{
						driving = true;
					}

					else
					{
						driving = false;
					}
				}
			}
		}
		
		void findNavTarget()
		{
			if (hosComScript.detState == 0)
			{
				navTarget = hosComScript.playerTank.transform.position;
			}
		}
	}
}
