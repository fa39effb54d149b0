// Stand-in for the turret weapons asset: a gun that launches its projectile forward, and a laser that
// fires while its flag is set.
using UnityEngine;

public class csGun : MonoBehaviour
{
    public Rigidbody projectile;
    public float speed = 40f, lifeTime = 3f;

    public void WeaponFire()
    {
        Rigidbody shot = Instantiate(projectile, transform.position, transform.rotation) as Rigidbody;
        shot.velocity = transform.forward * speed;
        Destroy(shot.gameObject, lifeTime);
    }
}

public class csLaserFireController : MonoBehaviour
{
    public bool firing;
}
