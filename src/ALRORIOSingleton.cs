using UnityEngine;

/// <summary>
/// Base of the scene managers: I is the scene's T, found once and cached until it is destroyed.
/// </summary>
public class ALRORIOSingleton<T> : MonoBehaviour where T : Object
{
    private static T _I;
    public static T I
    {
        get
        {
            if (_I == null)
            {
                _I = FindObjectOfType<T>();
            }
            return _I;
        }
    }
}
