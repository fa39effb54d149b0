/*
 * An empty MonoBehaviour: no fields, methods or behaviour of its own.
 */
using UnityEngine;

public class ArenaEndlessManager : MonoBehaviour { }
