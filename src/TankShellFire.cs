using UnityEngine;

/// <summary>
/// Launches a shell from the fire point along its forward; the shell is removed after lifeTime.
/// </summary>
public class TankShellFire : MonoBehaviour
{
    public Rigidbody shell;
    public Transform firePoint;
    public float launchSpeed = 40f;
    public float lifeTime = 3f;

    public void FireProjectile()
    {
        Rigidbody shellInstance = Instantiate(shell, firePoint.position, firePoint.rotation) as Rigidbody;
        shellInstance.velocity = firePoint.forward * launchSpeed;
        Destroy(shellInstance.gameObject, lifeTime);
    }
}
