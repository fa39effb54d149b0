using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The vehicles of the game: the opponent prefabs with the arena type each belongs to, and the car
/// index shown in each shop slot.
/// </summary>
public class PlayersList : MonoBehaviour
{
    [System.Serializable]
    public class Opponent
    {
        public GameObject prefab;
        public VoxelArenaManager.Type type;
    }

    private static PlayersList _Instance;
    public static PlayersList Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<PlayersList>();
            }
            return _Instance;
        }
    }

    public string prefsPrefix;
    public Opponent[] opponent;
    public int[] activeOpponentIndexes;
    public int[] activePlayerIndexes;

    public string getPrefsPrefix()
    {
        return prefsPrefix;
    }

    public void CreateActiveOpponentListByMode(int mode)
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i < opponent.Length; i++)
        {
            if ((int)opponent[i].type == mode)
            {
                indexes.Add(i);
            }
        }
        activeOpponentIndexes = indexes.ToArray();
    }
}
