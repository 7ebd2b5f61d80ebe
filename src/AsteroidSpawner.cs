/*
 * Spawns a random asteroid prefab near this object at jittered intervals, launches it backward
 * with random spin, and destroys it three seconds later.
 */
using UnityEngine;

public class AsteroidSpawner : MonoBehaviour
{
    private float spawntime = 2f;
    private float timeSinceLastSpawn = 0f;

    private float spawnRandomizer = 1.1f;

    public GameObject[] Assteroids;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timeSinceLastSpawn += Time.deltaTime;
        // The added noise of up to 1.1 seconds means a spawn comes between 0.9 and 2 seconds after
        // the previous one.
        if(timeSinceLastSpawn + Random.Range(0f,spawnRandomizer) > spawntime)
        {
            // The integer Range excludes 2, so only indices 0 and 1 are picked, and Assteroids
            // needs at least two entries.
            var ass = Instantiate(Assteroids[Random.Range(0,2)],GetRandomPosition(),Quaternion.identity,null);
            ass.GetComponent<Rigidbody>().velocity = Vector3.back*15;
            ass.GetComponent<Rigidbody>().AddTorque(Random.rotation.eulerAngles, ForceMode.Impulse);
            

            timeSinceLastSpawn = 0;
            Destroy(ass,3);
        }
    }
    private Vector3 GetRandomPosition()
    {
        return new Vector3(Random.Range(-2f,3f), Random.Range(-1f,1f), this.transform.position.z);
    }
}
