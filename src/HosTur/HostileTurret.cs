/*
 * Aims an enemy gun at the player tank and fires shells from it. Start caches the player and
 * health references, then refreshes aimHit once a second through GetShortestRayDelay, which casts
 * eight rays at the player's target points and keeps the nearest one that hits the tank. Each
 * frame, Update pitches the gun toward aimHit and fires when the angle, range and safety-ray
 * checks pass. hostShoot then applies recoil and raises the ROFcool and reloading flags, which
 * block Update's next shot until the rate-of-fire and reload waits end.
 */
using UnityEngine;
using System.Collections;
using HosHealth;
using PlyrHealth;
namespace HosTur{
	public class HostileTurret : MonoBehaviour
	{//inputs/references
		public bool reloading;
		public bool ROFcool;
		public LayerMask aimMask;
		public LayerMask armourMask;
		public LayerMask safetyMask;
		public GameObject liveShell;
		public GameObject muzzleFlare;
		public GameObject player;
		/// <summary>
		/// Largest offset added to the shot direction's x and y before it is rotated into world
		/// space; zero gives a straight shot.
		/// </summary>
		public float gunAcc;
		public float reloadSpeed;
		public float magazineCap;
		public float magazine;
		public float ROF;
		public GameObject hostTank;
		public Rigidbody hostrb;
		public GameObject turretRing;
		public GameObject gun;
		public HostileHealth hostileHealth;
		public PlayerHealth playerHealth;
		public GameObject aimHit;
		public AudioSource cannon;
		public float maxGunRange = 5f; //guns don't shoot when distance to player exceeds this
		public float recoil = 750f; //backwards impulse on whole tank

		private void Start()
		{
			player = GameObject.Find ("TargetPoints");
			playerHealth = GameObject.Find ("PlayerTank").GetComponent<PlayerHealth> ();
			hostrb = hostTank.GetComponent<Rigidbody> ();
			cannon = gameObject.GetComponent<AudioSource> ();
			GetShortestRayDelay ();
			// The first call fills aimHit at once, because Update reads aimHit.transform every
			// frame. After that it refreshes every second, so the aim point can lag the player by
			// up to a second.
			InvokeRepeating ("GetShortestRayDelay", 0.1f, 1.0f);
		}
		private void Update()
		{	//stop shooting when player is destroyed
			if (playerHealth.playerHP <= 0.0f) 
			{
				// A zero range fails every playerDist < maxGunRange test below, so the gun stops
				// aiming and firing; this script never restores it.
				maxGunRange = 0f;
			}
			//stop shooting when destroyed
			if (hostileHealth.HosHP <= 0.0f) 
			{
				maxGunRange = 0f;
			}
			//aiming
			Vector3 randomNoise = new Vector3 (Random.Range (-gunAcc, gunAcc) * Mathf.Cos (Random.Range (0, 2 * Mathf.PI)), Random.Range (-gunAcc, gunAcc) * Mathf.Sin (Random.Range (0, 2 * Mathf.PI)), maxGunRange);
			// Looking toward -forward maps the noise's z axis onto this object's backward
			// direction, so shots leave along -transform.forward, the side the 25-degree check
			// below keeps facing the target.
			Quaternion tankDir = Quaternion.LookRotation (transform.forward * -1f, Vector3.up);
			Vector3 shootingDir = tankDir * randomNoise;
			Quaternion shellLookRot = Quaternion.LookRotation (shootingDir, Vector3.up);
			Vector3 playerDirection = (player.transform.position - transform.position).normalized;
			float playerDist = Vector3.Distance (player.transform.position, transform.position);
			if (Vector3.Angle(shootingDir,playerDirection) < 50f && playerDist < maxGunRange) 
			{
				// gunDir points from aimHit back to this mount, so the safety ray multiplies it by
				// -100 to cast toward the target.
				Vector3 gunDir = (transform.position - aimHit.transform.position).normalized;
				RaycastHit doubleCheck;
				Ray safetyCheck = new Ray (transform.position, gunDir * -100f);
				Quaternion gunAim = Quaternion.RotateTowards (gun.transform.localRotation, Quaternion.LookRotation (gunDir, Vector3.up), 500f * Time.deltaTime);
				// Clearing y and z leaves only the x and w parts, which limits the gun to pitching
				// about its local x axis.
				gunAim.y = 0f;
				gunAim.z = 0f;
				gun.transform.localRotation = gunAim;
				if (!reloading && !ROFcool && Vector3.Angle (transform.forward, gunDir) < 25 && playerDist < maxGunRange) 
				{	//nested ifs for shooting code: if (safety raycast hits)
					// Fires only when the first safetyMask collider within 100 units is tagged
					// PlayerTank, so cover, or a target beyond 100 units, holds fire even when the
					// angle checks pass.
					if(Physics.Raycast(safetyCheck,out doubleCheck,100f,safetyMask)&&doubleCheck.collider.tag == "PlayerTank")
					{
						// hostShoot sets ROFcool before its first yield, so the lock is in place
						// before the next frame's check.
						StartCoroutine (hostShoot ());
						Instantiate (muzzleFlare, transform.position, transform.rotation);
						Instantiate (liveShell, transform.position, shellLookRot);
						cannon.Play ();
					}
				}
			}
		}
		/// <summary>
		/// The recoil impulse is divided by the tank's mass. One shot is taken from the magazine
		/// after the ROF wait, and at zero the gun refills after reloadSpeed.
		/// </summary>
		public IEnumerator hostShoot()
		{
			Vector3 turFor = turretRing.transform.TransformDirection (Vector3.forward * -1f);
			hostrb.AddForce (turFor * recoil, ForceMode.Impulse);
			// With magazineCap 3, ROF 1, reloadSpeed 4 and the aim held, shots go at 0, 1 and 2
			// seconds, the magazine empties at 3 and the next shot comes at 7.
			ROFcool = true;
			yield return new WaitForSeconds (ROF);
			magazine--;
			ROFcool = false;
			if (magazine <= 0f) 
			{
				reloading = true;
				yield return new WaitForSeconds (reloadSpeed);
				reloading = false;
				magazine = magazineCap;
			}
		}
		public void GetShortestRayDelay()
		{
			// If no ray reaches the tank, every distance stays infinite and hit 0 is returned,
			// which still has a collider when ray 1 struck some other object; aimHit then becomes
			// that object.
			RaycastHit shortHit = GetShortestRayCastHit ();
			// When no ray hits anything at all, the gun aims at the player's target points.
			aimHit = shortHit.collider != null ? shortHit.collider.gameObject : player;
		}
		public RaycastHit GetShortestRayCastHit()
		{	//8 raycasts from gun mount, 1 for each target point on PlayerTank, return whichever shortest if it hits something
			Vector3 tuOrigin = transform.position;
			// Each Find looks for a direct child of TargetPoints by that name, so all eight must
			// exist or reading .position throws.
			Vector3 tuDir1 = (player.transform.Find ("prio1").position - transform.position).normalized;
			Vector3 tuDir2 = (player.transform.Find ("prio2").position - transform.position).normalized;
			Vector3 tuDir3 = (player.transform.Find ("prio3").position - transform.position).normalized;
			Vector3 tuDir4 = (player.transform.Find ("prio4").position - transform.position).normalized;
			Vector3 tuDir5 = (player.transform.Find ("prio5").position - transform.position).normalized;
			Vector3 tuDir6 = (player.transform.Find ("prio6").position - transform.position).normalized;
			Vector3 tuDir7 = (player.transform.Find ("prio7").position - transform.position).normalized;
			Vector3 tuDir8 = (player.transform.Find ("prio8").position - transform.position).normalized;
			Ray detRay1 = new Ray (tuOrigin, tuDir1);
			Ray detRay2 = new Ray (tuOrigin, tuDir2);
			Ray detRay3 = new Ray (tuOrigin, tuDir3);
			Ray detRay4 = new Ray (tuOrigin, tuDir4);
			Ray detRay5 = new Ray (tuOrigin, tuDir5);
			Ray detRay6 = new Ray (tuOrigin, tuDir6);
			Ray detRay7 = new Ray (tuOrigin, tuDir7);
			Ray detRay8 = new Ray (tuOrigin, tuDir8);
			RaycastHit[] hitArray = new RaycastHit[8];
			float[] distArray = new float[8];
			for (int a = 0; a < distArray.Length; a++) 
			{
				distArray [a] = Mathf.Infinity;
			}
			// A distance is kept only when the first aimMask collider on the ray is tagged
			// PlayerTank; anything in front of the tank leaves that slot at infinity.
			if (Physics.Raycast (detRay1, out hitArray [0], Mathf.Infinity, aimMask)) 
			{
				if (hitArray [0].collider.tag == "PlayerTank") 
				{
					distArray [0] = Vector3.Distance (tuOrigin, hitArray [0].point);
				} else 
				{
					distArray [0] = Mathf.Infinity;
				}
			}
			if (Physics.Raycast (detRay2, out hitArray [1], Mathf.Infinity, aimMask)) 
			{
				if (hitArray [1].collider.tag == "PlayerTank") 
				{
					distArray [1] = Vector3.Distance (tuOrigin, hitArray [1].point);
				} else 
				{
					distArray [1] = Mathf.Infinity;
				}
			}
			if (Physics.Raycast (detRay3, out hitArray [2], Mathf.Infinity, aimMask)) 
			{
				if (hitArray [2].collider.tag == "PlayerTank") 
				{
					distArray [2] = Vector3.Distance (tuOrigin, hitArray [2].point);
				} else 
				{
					distArray [2] = Mathf.Infinity;
				}
			}
			if (Physics.Raycast (detRay4, out hitArray [3], Mathf.Infinity, aimMask)) 
			{
				if (hitArray [3].collider.tag == "PlayerTank") 
				{
					distArray [3] = Vector3.Distance (tuOrigin, hitArray [3].point);
				} else 
				{
					distArray [3] = Mathf.Infinity;
				}
			}
			if (Physics.Raycast (detRay5, out hitArray [4], Mathf.Infinity, aimMask)) 
			{
				if (hitArray [4].collider.tag == "PlayerTank") 
				{
					distArray [4] = Vector3.Distance (tuOrigin, hitArray [4].point);
				} else 
				{
					distArray [4] = Mathf.Infinity;
				}
			}
			if (Physics.Raycast (detRay6, out hitArray [5], Mathf.Infinity, aimMask)) 
			{
				if (hitArray [5].collider.tag == "PlayerTank") 
				{
					distArray [5] = Vector3.Distance (tuOrigin, hitArray [5].point);
				} else 
				{
					distArray [5] = Mathf.Infinity;
				}
			}
			if (Physics.Raycast (detRay7, out hitArray [6], Mathf.Infinity, aimMask)) 
			{
				if (hitArray [6].collider.tag == "PlayerTank") 
				{
					distArray [6] = Vector3.Distance (tuOrigin, hitArray [6].point);
				} else 
				{
					distArray [6] = Mathf.Infinity;
				}
			}
			if (Physics.Raycast (detRay8, out hitArray [7], Mathf.Infinity, aimMask)) 
			{
				if (hitArray [7].collider.tag == "PlayerTank") 
				{
					distArray [7] = Vector3.Distance (tuOrigin, hitArray [7].point);
				} else 
				{
					distArray [7] = Mathf.Infinity;
				}
			}
			float shortDist = Mathf.Infinity;
			int shortDex = 0;
			// Strict < keeps the lowest index on ties; e.g. rays 3 and 5 hitting at 12 and 9 units
			// give shortDex 4.
			for (int a = 0; a < distArray.Length; a++) 
			{
				if (distArray [a] < shortDist) 
				{
					shortDist = distArray [a];
					shortDex = a;
				}
			}
			return hitArray [shortDex];
		}
	}
}
