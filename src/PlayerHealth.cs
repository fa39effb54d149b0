/*
 * Holds one public value, the current health, starting at 100.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public float currentHealth = 100f;
}
