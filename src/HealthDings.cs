using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class HealthDings : MonoBehaviour
{
    
    public int CurrentHealth = 50;
    public float LostHealthPerSecond = 10f;
    public float AsteroidDamage = 10;
    public TextMeshProUGUI Text;
    public GameObject GameOverSCreen;

    public static HealthDings Instance;
    private float timeTillMainMenu = 7f;
    public GameObject WinScreen;
    
    // Start is called before the first frame update
    void Start()
    {
        // Set in Start, so Instance is null for any caller that runs before this.
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // The cast truncates per frame; at 10 per second, any frame shorter than 0.1 seconds
        // drains nothing.
        CurrentHealth -= (int)(LostHealthPerSecond*Time.deltaTime);
        if(CurrentHealth<=0)
        {
            GameLost();
        }
        Text.text = "Health: " + CurrentHealth;

        // The countdown only runs while an end screen shows and is never reset, since the scene
        // reload recreates it.
        if (GameOverSCreen.activeSelf || WinScreen.activeSelf)
        {
            timeTillMainMenu -= Time.deltaTime;
            if (timeTillMainMenu <= 0)
            {
                SceneManager.LoadScene("Start");
            }
        }
    }

    private void GameLost()
    {
        GameOverSCreen.SetActive(true);
    }

    public void NoteBonus(float bonus)
    {
        CurrentHealth +=(int) bonus;
    }
    public void AssHit()
    {
        CurrentHealth -=(int) AsteroidDamage;
        if(CurrentHealth<=0)
        {
            GameLost();
        }
    }

    public void GameWon()
    {
        WinScreen.SetActive(true);
    }
}
