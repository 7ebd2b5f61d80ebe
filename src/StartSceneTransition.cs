using UnityEngine;
using UnityEngine.SceneManagement;

public class StartSceneTransition : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown)
        {
            // The scene name must match a scene added to the build settings, or loading fails.
            SceneManager.LoadScene("Trippy");
        }
        
    }
    
}
