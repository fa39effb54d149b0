using UnityEngine;

/// <summary>
/// Counts the round's time down while the game runs and is not paused; at zero the run has failed.
/// The time is the player's to earn (a crushed opponent adds some) and to lose (a missed checkpoint).
/// </summary>
public class TimeManager : ALRORIOSingleton<TimeManager>
{
    public float timeToComplete = 120f;
    public bool isGamePaused;

    void Update()
    {
        if (!GameManager.I.inGame || isGamePaused)
        {
            return;
        }
        timeToComplete -= Time.deltaTime;
        if (timeToComplete <= 0f)
        {
            timeToComplete = 0f;
            GameManager.I.EndGame("Fail");
        }
    }

    public void AddTimeByAIDeath(int seconds)
    {
        timeToComplete += seconds;
    }
}
