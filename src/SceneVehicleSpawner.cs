using UnityEngine;

/// <summary>Marks the player's start point.</summary>
public class SceneVehicleSpawner : MonoBehaviour { }
