using UnityEngine;

/// <summary>Marks the player's start point.</summary>
public class SceneVehicleSpawner : MonoBehaviour { }

/// <summary>Marks the music AudioSource.</summary>
public class Soundtracks : MonoBehaviour { }

public class TankMovement : MonoBehaviour { }

public class Coin : MonoBehaviour { }

public class ArenaEndlessManager : MonoBehaviour { }

public class JSON_CrossPromo { }
