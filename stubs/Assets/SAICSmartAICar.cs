// Stand-in for the smart AI car asset: while enabled it steers its navigator toward the player's vehicle.
using UnityEngine;

public class SAICSmartAICar : MonoBehaviour
{
    public Transform COM;
    public NavMeshAgent navigator;
    public bool isTank;
    Turret_CS tankTurret;

    public void SetTankTurret(Turret_CS turret) { tankTurret = turret; }

    void Update()
    {
        GameObject player = GameManager.I.playerObject;
        if (navigator != null && navigator.enabled && player != null) navigator.SetDestination(player.transform.position);
    }
}
