using UnityEngine;

/// <summary>
/// Attached to objects but holds no behaviour yet.
/// </summary>
public class buttonLocker : MonoBehaviour {
	

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
