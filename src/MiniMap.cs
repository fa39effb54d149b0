/*
 * Pairs each registered target with a new child blip through two lists kept in step by index, then
 * each frame moves each blip whose target still exists to its scaled ground position.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each registered target gets a blip under the map that follows its ground position.
/// </summary>
public class MiniMap : MonoBehaviour
{
    public float scale = 0.1f;
    private List<Transform> targets = new List<Transform>();
    private List<Transform> blips = new List<Transform>();

    public Transform RegisterNewMiniMapBlip(GameObject target)
    {
        GameObject blip = new GameObject("Blip " + target.name);
        blip.transform.SetParent(transform, false);
        targets.Add(target.transform);
        blips.Add(blip.transform);
        return blip.transform;
    }

    void Update()
    {
        for (int i = 0; i < blips.Count; i++)
        {
            if (targets[i] != null && blips[i] != null)
            {
                // World x and z become the map's x and y; with scale 0.1, a target at (50, 3, -20)
                // puts its blip at (5, -2, 0).
                blips[i].localPosition = new Vector3(targets[i].position.x, targets[i].position.z, 0f) * scale;
            }
        }
    }
}
