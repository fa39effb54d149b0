using UnityEngine;

/// <summary>
/// Counts the round's time down while the game runs and is not paused; at zero the round is won.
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
            GameManager.I.EndGame("Win");
        }
    }

    public void AddTimeByAIDeath(int seconds)
    {
        timeToComplete += seconds;
    }
}
