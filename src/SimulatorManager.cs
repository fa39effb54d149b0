using UnityEngine;

/// <summary>
/// Its object also carries VoxelArenaManager and PowerUpManagerVoxel. The level comes from the name
/// that MenuHandlerGameplay stores, "Level 1" when none is stored.
/// </summary>
public class SimulatorManager : ALRORIOSingleton<SimulatorManager>
{
    public string currentLevelName;
    public GameObject currentActiveLevel;

    void Awake()
    {
        string key = PlayersList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName";
        currentLevelName = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : "Level 1";
        currentActiveLevel = GameObject.Find(currentLevelName);
    }
}
