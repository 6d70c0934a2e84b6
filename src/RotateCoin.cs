/*
 * Spins the object 90 degrees per second around its y axis, at any frame rate.
 */
using UnityEngine;

public class RotateCoin : MonoBehaviour
{
	void Update ()
    {
        transform.Rotate(0, 90f * Time.deltaTime, 0);
	}
}
