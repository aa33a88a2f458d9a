using UnityEngine;


using pauseScript;

public class CamFollow : MonoBehaviour {
	
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float distClamp = 1f;
	public GameObject target;
	public float zoomSpeed;
	public GameObject uiBackdrops;


	// Use this for initialization
	[AddComponentMenu("Camera-Control/Smooth Follow")]
	void Start () {
		target = GameObject.Find ("camFocus");
	}

	void OnGUI() {

	}

	// Update is called once per frame
	void Update () 
	{
				 
		float _deadZone = uiBackdrops.transform.localScale.x; // the dimensions of a phone screen region that wont respond to touch on the screen


		pause _pauseScript;
		_pauseScript = GameObject.Find ("gameMaster").GetComponent<pause> ();
		
		// Portrait keeps the full distance and height; landscape, including a square screen,
		// scales both by 0.6.
		if (Screen.height > Screen.width) {
			
			distClamp = 1f;
			
		}
		else {
			
			distClamp = 0.6f;
		}
		
		

		if (_pauseScript.paused == false) {
			if (Input.touchCount == 2) {

				Touch touchZero = Input.GetTouch (0), touchOne = Input.GetTouch (1);

				// if both touches are outside the "dead zone" region
				if (touchZero.position.y >= _deadZone * 230f &&
				    touchZero.position.y <= Screen.height - _deadZone * 80f &&
				    touchOne.position.y >= _deadZone * 230f &&
				    touchOne.position.y <= Screen.height - _deadZone * 80f) {

					// Find the position in the previous frame of each touch.
					Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
					Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
					
					// Find the magnitude of the vector (the distance) between the touches in each frame.
					float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
					float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
					
					// Find the difference in the distances between each frame.
					float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
					
					// make the field of vision wider or narrower depending on the value received by the pinching method
					Camera.main.fieldOfView += deltaMagnitudeDiff * zoomSpeed;
					
					// clamp the field of view between 25 and 50 degrees aperature angle. Any more or any less might crop the camera view for smaller devices
					Camera.main.fieldOfView = Mathf.Clamp (GetComponent<Camera> ().fieldOfView, 25f, 50f);

				}
			}
			
			Vector3 focusVector = transform.position;
			
			// Lowers the focus as the view widens: 25 degrees gives y = -1, and 50 degrees gives y
			// = -6.
			float yValue = -(Camera.main.fieldOfView / 5 - 4);
			
			focusVector.y = yValue;
			focusVector.x = 0f;
			focusVector.z = 1.74f;
			
			
			target.transform.localPosition = focusVector;
		}

	}

	
	void LateUpdate () 
	{
		if( !target )
		{
			return;
		}


		// With the defaults, landscape gives 5 * 0.6 = 3.
		float _height = height * distClamp;
		float _wantedRotationAngle = transform.eulerAngles.y;
		float _currentHeight = transform.position.y;
		
		// Fixed yaw; the current rotation read above is discarded.
		_wantedRotationAngle = 290f; 
		_currentHeight = Mathf.Lerp (_currentHeight, _height, heightDamping * Time.deltaTime);
		
		
		Quaternion rotation = Quaternion.Euler (45, _wantedRotationAngle, 0);
		transform.position = target.transform.position;
		// Backs off along a 45-degree pitch; with the defaults, landscape gives 10 * 0.6 = 6
		// units.
		transform.position -= rotation * Vector3.forward * (distance*distClamp);
		// The smoothed height replaces the height that the offset above produced.
		transform.position = new Vector3 (transform.position.x, _currentHeight, transform.position.z);

	}
}
