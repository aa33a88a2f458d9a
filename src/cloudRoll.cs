using UnityEngine;

/// <summary>
/// Spins the cloud layer around Z at one degree per second.
/// </summary>
public class cloudRoll : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        gameObject.transform.Rotate (0.0f, 0.0f, 1.0f * Time.deltaTime);
    }
}
