/*
 * Tests use this class to start a scene from a known state, advance simulated time, find objects
 * by name and search the log. The assembly attribute turns off parallel tests because Log and the
 * engine are shared static state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scenes into a fresh engine and drives them.</summary>
public static class Play
{
    /// <summary>
    /// Collects everything the engine outputs, so tests can check ad and scene-load messages
    /// through Logged.
    /// </summary>
    public static readonly List<string> Log = new List<string>();

    /// <summary>
    /// The steps run in this order: engine reset, PlayerPrefs cleared, random seed fixed at 7, and
    /// log cleared and connected. Prefs are stored before LoadScene so the scene's start-up code
    /// reads them. prefs holds key/value pairs, and an odd count makes prefs[i + 1] run past the
    /// end and throw.
    /// </summary>
    public static void Scene(int index, params string[] prefs)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
        Log.Clear();
        Engine.Output = Log.Add;
        for (int i = 0; i < prefs.Length; i += 2) Program.Do(new[] { "0", "prefs", prefs[i], prefs[i + 1] });
        Program.RegisterScenes();
        Engine.LoadScene(index);
    }

    public static void Run(float seconds) { Engine.Run(seconds); }

    public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    public static VoxelArenaManager Arena { get { return Find<VoxelArenaManager>("SimulatorManager"); } }

    public static bool Logged(string text) { return Log.Any(l => l.Contains(text)); }
}
