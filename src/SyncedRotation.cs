using UnityEngine;

public class SyncedRotation : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp clamps its factor to 0..1. With the loop position in that range this gives one full
        // turn per loop, so 0.25 gives 90 degrees.
        gameObject.transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(0, 360, Conductor.Instance.LoopPositionInAnalog));


        Renderer renderer = GetComponent<Renderer>();
        // "_BaseColor" is the HDRP Lit colour property. Accessing .material gives this renderer
        // its own material copy.
        renderer.material.SetColor("_BaseColor", Conductor.Instance.TestColor);
    }
}
