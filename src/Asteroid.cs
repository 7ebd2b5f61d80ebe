/*
 * Reports contact with any collider tagged Player to the health singleton, which takes asteroid
 * damage.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag.Equals("Player"))
        {
            Debug.Log("Moop");
            HealthDings.Instance.AssHit();
        }
    }
}
