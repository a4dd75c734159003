/*
 * Spins the object one degree about each local axis every frame.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(1f, 1f, 1f);
    }
}
