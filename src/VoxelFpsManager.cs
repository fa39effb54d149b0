/*
 * Start begins the first wave, which spawns enemiesPerWave enemies one every spawnDelay seconds,
 * cycling through the spawn points and giving each a minimap blip. AddDeadZombie counts kills
 * overall and per wave and starts the next wave once the wave's count is reached while the game
 * runs. DamagePlayer lowers the HP slider and fails the run at zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns the enemy waves at the spawn points, counts the dead and hurts the player.
/// </summary>
public class VoxelFpsManager : MonoBehaviour
{
    private static VoxelFpsManager _Instance;
    public static VoxelFpsManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<VoxelFpsManager>();
            }
            return _Instance;
        }
    }

    public Transform activeEndPoint;
    public Transform[] spawnPoints;
    public GameObject enemyPrefab;
    public VoxelFpsPlayer player;
    public int enemiesPerWave = 3;
    public float spawnDelay = 1f;
    public int currentWave;
    public int deadZombies;
    private int deadInWave;

    void Start()
    {
        StartCoroutine(SpawnWave());
    }

    IEnumerator SpawnWave()
    {
        currentWave++;
        // Reset per wave so kills from the previous wave do not count toward this one.
        deadInWave = 0;
        player.waveInfoLabel.text = "Wave " + currentWave;
        for (int i = 0; i < enemiesPerWave; i++)
        {
            yield return new WaitForSeconds(spawnDelay);
            // The modulo cycles the points: with 3 points and 5 enemies they use points 0, 1, 2,
            // 0, 1; it needs at least one point.
            Transform point = spawnPoints[i % spawnPoints.Length];
            GameObject enemy = (GameObject)Instantiate(enemyPrefab, point.position, point.rotation);
            Transform blip = player.miniMap.RegisterNewMiniMapBlip(enemy);
            enemy.GetComponent<VoxelEnemy>().RegisterBlip(blip);
        }
    }

    void AddDeadZombie()
    {
        deadZombies++;
        deadInWave++;
        player.targetsInfoLabel.text = "Targets: " + deadZombies;
        // Once the run has ended, no new wave starts.
        if (deadInWave >= enemiesPerWave && GameManager.I.inGame)
        {
            StartCoroutine(SpawnWave());
        }
    }

    public void DamagePlayer(int amount)
    {
        player.hpSlider.value -= amount;
        if (player.hpSlider.value <= 0f)
        {
            GameManager.I.EndGame("Fail");
        }
    }
}
