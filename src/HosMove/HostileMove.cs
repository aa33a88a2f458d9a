using UnityEngine;
using System.Collections;
using director;
using navParasite;
using UnityEngine.AI;
using HosCom;
using HosHealth;
namespace HosMove{
	/// <summary>
	/// Drives the hull only through wheel torque. The first half of wheelColliders is one side and
	/// the second half the other, so the array length should be even and trackBones must be at
	/// least as long.
	/// </summary>
	public class HostileMove : MonoBehaviour 
	{	//component references
		public Rigidbody rb;
		public HostileCommander hostileCommander;
		public HostileHealth hostileHealth;
		public WheelCollider[] wheelColliders = new WheelCollider[8];
		public Transform[] trackBones = new Transform[8];
		public navmeshParasite navParasite;
		public ParticleSystem exhaust;
		public float acceleration = 20.0f; //add force on accel pedal
		public float brakes = 50.0f; //add force on brakes
		public float travLimit = 35.0f; //center cone where turret is nicely centered
		public float travOuter = 70.0f; //outer bound past which tank tries to turn towards target
		public float trackTraverseSpeed = 200.0f; //constant torque applied for turning
		public float reverseSpeed = 200.0f;
		private float reverseActual = 0.0f; //reverse when angle is too close
		public bool ko = false; //has hostile tank been destroyed?
		public bool turnLeft = false, turnRight = false; //taken from TigmanoMove detection functions and modified
		public AudioSource engineIdle,engineRev,gravel,turret; //tank sounds 
		public float idleTolerance = 10.0f; //seconds of no movement before concluding blocked by obstacle
		public float idleTime = 0.0f;
		public bool idle; //idle began
		public bool capping = false; //idle ended with tank moving on towards new navmesh destination

		private void Start()
		{	//getting references
			rb = GetComponent<Rigidbody> ();
			navParasite = gameObject.GetComponent<navmeshParasite> ();

		}

		/// <summary>
		/// While HP is at or below zero, all wheel torques are cleared every frame and FixedUpdate
		/// applies none. The script then switches itself off after 3 seconds.
		/// </summary>
		private void Update()
		{
			//release wheel torques if destroyed
			if (hostileHealth.HosHP <= 0.0f) 
			{
				for (int a = 0; a < wheelColliders.Length; a++) 
				{
					wheelColliders [a].motorTorque = 0.0f;
					wheelColliders [a].brakeTorque = 0.0f;
				}
				StartCoroutine (disableThis ()); //after 3 seconds, disable this script instance to stop moving
			}
			UpdateMeshesPositions (); //textures anchored to wheel colliders	
		}
		public IEnumerator disableThis()
		{
			yield return new WaitForSeconds (3.0f);
			this.enabled = false;
			yield return null;
		}

		private void FixedUpdate()
		{	//flag tank as destroyed
			if (hostileHealth.HosHP <= 0.0f) 
			{
				ko = true;
			}
			//getting localspace vectors and angles to compare to direction of destination (==velocity vector) and location of target (reticle will be turned to intercept projectile vector)
			Vector3 tankForward = transform.forward;
			Vector3 tankLeft = -transform.right;
			Vector3 tankRight = transform.right;
			Vector3 reticleDir = hostileCommander.GetShortestRayCastHit (hostileCommander.cupola.transform.position).point - transform.position;
			float angleReticle = Vector3.Angle (reticleDir, tankForward);
			float angleReticleLeft = Vector3.Angle (reticleDir, tankLeft);
			float angleReticleRight = Vector3.Angle (reticleDir, tankRight);
			float angleVeloc = Vector3.Angle(gameObject.GetComponent<NavMeshAgent> ().desiredVelocity, tankForward);
			float angleVelocLeft = Vector3.Angle (gameObject.GetComponent<NavMeshAgent> ().desiredVelocity, tankLeft);
			float angleVelocRight = Vector3.Angle (gameObject.GetComponent<NavMeshAgent> ().desiredVelocity, tankRight);
			//factors centralizing speed/velocity and number of degrees from vectors for smoke emission rate and others
			float drivingFactor = 0.0f;
			if (navParasite.driving) 
			{
				drivingFactor = 1.0f;
			} else if (!navParasite.driving)
			{
				drivingFactor = 0.0f;
			}
			ParticleSystem.EmissionModule emis = exhaust.emission;
			ParticleSystem.MinMaxCurve rateFactor = new ParticleSystem.MinMaxCurve ();
			// drivingFactor is only ever 0 or 1, so squaring it changes nothing. The emission rate
			// is 60 per second while driving and 10 otherwise.
			rateFactor.constantMax = 10f + drivingFactor*drivingFactor*50f;
			rateFactor.constantMin = 10f + drivingFactor*drivingFactor*50f;
			emis.type = ParticleSystemEmissionType.Time;
			emis.rate = rateFactor;
			// This reaches 1 at 3 units/s. For example, 1.5 units/s gives 0.5.
			float speedFactor = Mathf.Clamp (rb.velocity.magnitude / 3f, 0.0f, 1.0f);
			// At rest while driving this is 1.3, and when parked it is 0.3 (grey 0.7, alpha 0.36).
			// At 3 units/s or more it drops by a full 1.
			float smokeFactor = drivingFactor*drivingFactor + 0.3f - speedFactor;
			exhaust.startSpeed = 1f + drivingFactor*drivingFactor*5f;
			exhaust.startSize = 0.5f + drivingFactor*drivingFactor/2f;
			exhaust.startColor = new Color (1f - smokeFactor, 1f - smokeFactor, 1f - smokeFactor, 0.3f + smokeFactor / 5f);
			if (!ko) 
			{
				// The volume moves toward 0.2 + drivingFactor/2 + smokeFactor/2 at up to 2 per
				// second, and the clamp then holds it between 0.3 and 1.
				engineRev.volume = Mathf.MoveTowards(engineRev.volume,(0.2f + Mathf.Sqrt(drivingFactor*drivingFactor) / 2f + smokeFactor / 2f),2.0f * Time.deltaTime);
				engineRev.volume = Mathf.Clamp(engineRev.volume, 0.3f, 1f);
				// Pitch is 1 + smokeFactor/10, kept between 1 and 2.
				engineRev.pitch = 1f + smokeFactor/10f;
				engineRev.pitch = Mathf.Clamp (engineRev.pitch, 1f, 2f);
				engineIdle.volume = 0.5f + speedFactor * (0.5f + Mathf.Sqrt (drivingFactor * drivingFactor) / 2f);
				gravel.volume = speedFactor / 6f;
				float turGoal = 0f;
				float turPitch = 0.95f;
				if (hostileCommander.traverseAudio) 
				{
					turGoal = 1f;
					turPitch = 1.0f;
				} else 
				{
					turGoal = 0f;
					turPitch = 0.95f;
				}
				turret.volume = Mathf.MoveTowards(turret.volume, turGoal, 2.0f * Time.deltaTime);
				turret.pitch = Mathf.MoveTowards(turret.pitch, turPitch, 2.0f * Time.deltaTime);
			}
			if (ko) 
			{
				// After the kill, each source fades at 0.5 per second and is disabled once its
				// volume reaches zero.
				engineRev.volume = Mathf.Clamp (engineRev.volume, -1.0f, 1.0f);
				//fading volume and disabling sources
				if (engineRev.volume > 0.0f) 
				{
					engineRev.volume = Mathf.MoveTowards (engineRev.volume, 0f, 0.5f * Time.deltaTime);
				} if (engineRev.volume <= 0.0f) 
				{
					engineRev.enabled = false;
				}
				if (engineIdle.volume > 0.0f) 
				{
					engineIdle.volume = Mathf.MoveTowards (engineIdle.volume, 0f, 0.5f * Time.deltaTime);
				} if (engineIdle.volume <= 0.0f) 
				{
					engineIdle.enabled = false;
				}
				if (gravel.volume > 0.0f) 
				{
					gravel.volume = Mathf.MoveTowards (gravel.volume, 0f, 0.5f * Time.deltaTime);
				} if ( gravel.volume <= 0.0f) 
				{
					gravel.enabled = false;
				}
				if (turret.volume > 0.0f) 
				{
					turret.volume = Mathf.MoveTowards (turret.volume, 0f, 0.5f * Time.deltaTime);
				} if (turret.volume <= 0.0f) 
				{
					turret.enabled = false;
				}
			}
			//navmesh path mode (so that parasit() navmesh agent can drive and detect obstacles) and turning towards destination
			if (navParasite.driving) 
			{
				// A turn starts at 6 degrees off the agent's desired velocity and stops at 5.5 or
				// below. Between the two, the previous flags are kept so the steering does not
				// flicker.
				if (angleVelocRight < angleVelocLeft && angleVeloc >= 6.0f) 
				{
					turnRight = true;
					turnLeft = false;
				} else if (angleVelocLeft < angleVelocRight && angleVeloc >= 6.0f) 
				{
					turnRight = false;
					turnLeft = true;
				} else if (angleVeloc <= 5.5f) 
				{
					turnRight = false;
					turnLeft = false;
				}
			} 
			//manual controls (taken from TigmanoMove and modified)
			if (!navParasite.driving) 
			{
				if (hostileCommander.detState == 0.0f) 
				{
					// A turn starts once the reticle is at least travOuter off the nose and stops
					// only inside travLimit. Between them the current turn continues.
					if (angleReticleLeft < angleReticleRight && angleReticle >= travOuter) 
					{
						turnRight = true;
						turnLeft = false;
					} else if (angleReticleRight < angleReticleLeft && angleReticle >= travOuter) 
					{
						turnRight = false;
						turnLeft = true;
					} else if (angleReticle <= travLimit) 
					{
						turnRight = false;
						turnLeft = false;
					}
				} else 
				{
					turnRight = false;
					turnLeft = false;
				}
				if (hostileCommander.caseMate) 
				{
					// Inside collRange, reverseSpeed is subtracted from every wheel's torque while
					// turning. Multiplying brakeTorque by 1 leaves it as is, and by 0 clears it.
					if (Vector3.Distance (hostileCommander.GetShortestRayCastHit (hostileCommander.cupola.transform.position).point, transform.position) >= hostileCommander.collRange) 
					{
						reverseActual = 0.0f;
						for (int a = 0; a < wheelColliders.Length; a++)
							wheelColliders [a].brakeTorque *= 1f;
					} else if (Vector3.Distance (hostileCommander.GetShortestRayCastHit (hostileCommander.cupola.transform.position).point, transform.position) < hostileCommander.collRange) 
					{
						reverseActual = reverseSpeed;
						for (int a = 0; a < wheelColliders.Length; a++)
							wheelColliders [a].brakeTorque *= 0f;
					}
				}
			}
			//tank movement and turning
			if (turnLeft && !ko) 
			{
				// The two halves get opposite torque so the hull pivots. With reverseActual 200
				// and traverse 200, one side gets 0 and the other gets -400.
				for (int a = 0; a < wheelColliders.Length / 2; a++) 
				{
					wheelColliders [a].brakeTorque = 0.0f;
					wheelColliders [a].motorTorque = trackTraverseSpeed - reverseActual;
				}
				for (int a = wheelColliders.Length / 2; a < wheelColliders.Length; a++) 
				{
					wheelColliders [a].brakeTorque = 0.0f;
					wheelColliders [a].motorTorque = -trackTraverseSpeed - reverseActual;
				}
			}
			if (turnRight && !ko) 
			{
				for (int a = 0; a < wheelColliders.Length / 2; a++) 
				{
					wheelColliders [a].brakeTorque = 0.0f;
					wheelColliders [a].motorTorque = -trackTraverseSpeed - reverseActual;
				}
				for (int a = wheelColliders.Length / 2; a < wheelColliders.Length; a++) 
				{
					wheelColliders [a].brakeTorque = 0.0f;
					wheelColliders [a].motorTorque = trackTraverseSpeed - reverseActual;
				}
			}
			// With no turn, the tank holds a 200 brake when not navigating and applies flat
			// acceleration when it is.
			if (!turnLeft && !turnRight && !ko) 
			{
				if (!navParasite.driving) 
				{
					for (int a = 0; a < wheelColliders.Length; a++) 
					{
						wheelColliders [a].motorTorque = 0.0f;
						wheelColliders [a].brakeTorque = 200.0f;
					}
				}
				if (navParasite.driving) 
				{
					for (int a = 0; a < wheelColliders.Length; a++)
					{
						wheelColliders [a].motorTorque = acceleration;
						wheelColliders [a].brakeTorque = 0;
					}
				}
			}
			//check if stuck for more than 10 seconds, otherwise driving normally
			if (!idle)
			{
				// Stuck check: at 0.3 units/s or less for idleTolerance seconds, moveOn starts.
				// idle stays true until moveOn finishes its 1-second wait, so only one runs at a
				// time.
				if (!capping) 
				{
					if (rb.velocity.magnitude <= 0.3f) 
					{
						idleTime += Time.deltaTime;
						if (idleTime >= idleTolerance) 
						{
							idle = true;
							idleTime = 0f;
							StartCoroutine (moveOn ());
						}
					} else 
					{
						idleTime = 0f;
					}
				}
			}
		}
		/// <summary>
		/// Only the position from GetWorldPose is copied; the wheel rotation is ignored.
		/// </summary>
		private void UpdateMeshesPositions() //textures anchored to wheel colliders
		{
			for (int a = 0; a < wheelColliders.Length; a++) 
			{
				Quaternion quat;
				Vector3 position;
				wheelColliders [a].GetWorldPose (out position, out quat);
				trackBones [a].position = position;
			}
		}
		/// <summary>
		/// Requires a scene object named "arenaMaster" with directorArena. The integer Random.Range
		/// gives offsets from -5 to 4 on x and z only.
		/// </summary>
		public IEnumerator moveOn()
		{
			//stuck tanks pick a randomized destination near a cover
			Vector3 destination = GameObject.Find ("arenaMaster").GetComponent<directorArena> ().whereToGo ().transform.position;
			float x = destination.x + Random.Range (-5, 5);
			float y = destination.y;
			float z = destination.z + Random.Range (-5, 5);
			destination = new Vector3 (x, y, z);
			rb.GetComponent<navmeshParasite> ().navTarget = destination;
			yield return new WaitForSeconds (1.0f);
			idle = false;
			yield return null;
		}
	}
}
