using UnityEngine;

/// <summary>
/// The lock button: while locked, the player's turret keeps its current target.
/// </summary>
public class TankLockTarget : MonoBehaviour
{
    public bool locked;

    public void LockToggleOnClick()
    {
        locked = !locked;
        GameManager.I.playerObject.GetComponentInChildren<Turret_CS>().SetCanSeek(!locked);
    }
}
