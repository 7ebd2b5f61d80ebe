/*
 * Gives the Rigidbody a random spin scaled by tumble.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour
{
	[SerializeField]
    private float tumble;

    void Start()
    {
        GetComponent<Rigidbody>().angularVelocity = Random.insideUnitSphere * tumble;
    }
}
