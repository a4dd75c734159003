using UnityEngine;

/// <summary>
/// A visual effect that automatically destroys itself after a certains amount of time.
/// </summary>
public class VFXAutoDestroyBehaviour : MonoBehaviour
{
    public float timeToLive = 1.0f;

	// Use this for initialization
	void Start ()
    {
        // The timer starts at Start. Destroying the object also stops any sound on it that lasts
        // longer than timeToLive.
        Destroy(gameObject, timeToLive);
    }
}
