/*
 * Caches the scene's ShopManager on the first Instance access and keeps one public index,
 * activePlayerIndex.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    private static ShopManager _Instance;
    public static ShopManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<ShopManager>();
            }
            return _Instance;
        }
    }

    public int activePlayerIndex;
}
