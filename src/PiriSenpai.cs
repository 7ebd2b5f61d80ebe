/*
 * Makes an object drift and sway in place. Each fixed step eases it toward its start position plus
 * a small sine wobble and adds a sine-product amount to its Z rotation.
 */
using UnityEngine;

public class PiriSenpai : MonoBehaviour
{
    Vector3 startPosition = Vector3.zero;
    Vector3 targetPosition = Vector3.zero;
    float angle = 15;

    void Start()
    {
        startPosition = transform.position;
        targetPosition = startPosition;
    }

    void FixedUpdate()
    {
        float sin1 = 0.05f * Mathf.Sin( Time.time * 2.56f) * Mathf.Sin( Time.time * 1.32f);
        float sin2 = 0.08f * Mathf.Sin( Time.time *  1.54f) * Mathf.Sin(Time.time * 3.99f);
        float angleMod = 1.5f * Mathf.Sin(Time.time * 1.74f) * Mathf.Sin( Time.time * 3.43f);
        // The angle accumulates, so the rotation wanders rather than returning to 15 degrees.
        angle += angleMod;

        transform.position = Vector3.Lerp(transform.position, targetPosition + new Vector3(sin1, sin2, 0), 0.1f);
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }
}
