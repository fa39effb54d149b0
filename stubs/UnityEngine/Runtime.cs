// Stand-in for the Unity engine: time, input, prefs, logging, resources, application and scenes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 seconds, Unity's default, but unlike Unity it cannot be changed.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool mouse, mouseDown;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        /// <summary>
        /// Only button 0 is ever reported as pressed, whereas Unity also reports the other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory for the run only, whereas Unity keeps them on disk between runs.
        /// </summary>
        static readonly Dictionary<string, object> store = new Dictionary<string, object>();
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static void DeleteAll() { store.Clear(); }
        public static void SetInt(string key, int value) { store[key] = value; }
        public static void SetFloat(string key, float value) { store[key] = value; }
        public static void SetString(string key, string value) { store[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return store.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return store.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return store.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogError(object message) { Engine.errors.Add(Convert.ToString(message)); Engine.Print("Error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class Resources
    {
        // The project ships no resources here: nothing is found.
        public static Object Load(string path, Type systemTypeInstance) { return null; }
    }

    public static class Application
    {
        /// <summary>
        /// This only logs the URL and opens nothing, as Unity would.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// This only logs and never ends the program, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene, name = Engine.SceneName(Engine.activeScene) }; }
        // Only a loaded scene is found; any other name gives build index -1.
        public static Scene GetSceneByName(string name)
        {
            return name == Engine.SceneName(Engine.activeScene) ? GetActiveScene() : new Scene { buildIndex = -1, name = name };
        }
    }
}

namespace UnityEngine.Advertisements { /** Placeholder: the scripts only import this namespace. */ internal static class Placeholder { } }
namespace UnityEngine.SocialPlatforms { /** Placeholder: the scripts only import this namespace. */ internal static class Placeholder { } }
namespace UnityEngine.Assertions.Must { /** Placeholder: the scripts only import this namespace. */ internal static class Placeholder { } }
