/*
 * Keeps the player's health, which drains over time and on asteroid hits, and shows it as text. It
 * turns on the lose or win screen, and once either screen is active, a seven-second countdown
 * returns to the Start scene.
 */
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
    private float _healthToLose = 0f;
    public GameObject WinScreen;
    
    // Start is called before the first frame update
    void Start()
    {
        // Assigned in Start, so an asteroid hit before this runs finds no instance.
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Only whole points leave CurrentHealth; the fraction is kept for the next frames.
        _healthToLose += LostHealthPerSecond*Time.deltaTime;
        // At 10 per second and 0.016 s frames the pool grows by 0.16 per frame, so a point drops
        // about every seventh frame.
        CurrentHealth -= (int)_healthToLose;
        _healthToLose -= (int)_healthToLose;
        if(CurrentHealth<=0)
        {
            GameLost();
        }
        Text.text = "Health: " + CurrentHealth;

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
        // The cast truncates, so a bonus of 2.7 adds 2.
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
