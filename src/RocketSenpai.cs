/*
 * Moves the rocket within a box around its start position from the Horizontal and Vertical axes.
 * Each fixed step it eases toward that target with a sine wobble and an accumulating roll.
 */
using UnityEngine;

public class RocketSenpai : MonoBehaviour
{
    [Range(0,1)]
    public float xRange = 0.5f;
    [Range(0,1)]
    public float yRange = 0.3f;

    Vector3 startPosition = Vector3.zero;
    Vector3 targetPosition = Vector3.zero;
    float angle = 0;

    void Start()
    {
        startPosition = transform.position;
    }

    void reposition(float x, float y){
        // Offsets from the start position, not the current one, so releasing the input lets the
        // rocket drift back.
        targetPosition = startPosition +  new Vector3(x, y, 0);
    }

    void FixedUpdate()
    {
        Vector2 moveVector = Vector2.zero;

        if(Input.GetKey(KeyCode.LeftArrow)){
            moveVector.x = -xRange;
        }
        if(Input.GetKey(KeyCode.RightArrow)){
            moveVector.x = xRange;
        }
        if(Input.GetKey(KeyCode.UpArrow)){
            moveVector.y = yRange;
        }
        if(Input.GetKey(KeyCode.DownArrow)){
            moveVector.y = -yRange;
        }
        // Axis values lie between -1 and 1, so with xRange 0.5 the offset spans plus or minus 0.5.
        moveVector.x = Input.GetAxis("Horizontal") * xRange;
        moveVector.y = Input.GetAxis("Vertical") * yRange;
        
        reposition(moveVector.x, moveVector.y);

        //sinusoidal pattern
        float sin1 = 0.1f * Mathf.Sin( Time.time * 2f) * Mathf.Sin( Time.time * 1.5f);
        float sin2 = 0.1f * Mathf.Sin( Time.time *  1.2f) * Mathf.Sin(Time.time * 3.7f);
        float angleMod = 3f * Mathf.Sin(Time.time * 1.2f) * Mathf.Sin( Time.time * 3.7f);
        angle += angleMod;

        // A Lerp factor of 0.1 closes a tenth of the remaining gap per step, which smooths the
        // movement.
        transform.position = Vector3.Lerp(transform.position, targetPosition + new Vector3(sin1, sin2, 0), 0.1f);
        transform.rotation = Quaternion.Euler(180, 180, angle);
    }
}
