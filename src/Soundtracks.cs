using UnityEngine;

/// <summary>Marks the music AudioSource.</summary>
public class Soundtracks : MonoBehaviour { }
