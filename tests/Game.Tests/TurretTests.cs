/*
 * Tests for the car turrets. Each test loads scene 2 through Play.Scene, lets it run with Play.Run
 * or single Engine.Frame steps, finds the player's turret under PlayerCar/TurretMount, and freezes
 * AI opponents in place with Park so that distances and lines of fire are fixed. The tests check
 * target choice, that turrets on both sides fire, the spacing between shots, and the target lock.
 * Shots are detected by counting live rigidbodies named "Shell(Clone)" or "Bullet(Clone)", because
 * these are spawned objects rather than events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TurretTests
{
    /// <summary>
    /// Looked up again on every read with no caching, so each access searches the scene.
    /// </summary>
    static Turret_CS PlayerTurret { get { return GameObject.Find("PlayerCar").transform.FindChild("TurretMount").GetComponent<Turret_CS>(); } }

    /// <summary>
    /// Matches the exact instance name, so only spawned copies that keep the "(Clone)" suffix are
    /// counted.
    /// </summary>
    static int Count(string name) { return Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == name); }

    // Holds an opponent still at a point on the player's line of fire.
    static VoxelDamageManager Park(Transform car, float z)
    {
        // AI steering, navigation and physics are all switched off so that nothing moves the car
        // away from the position set below.
        car.GetComponent<SAICSmartAICar>().enabled = false;
        car.GetComponent<NavMeshAgent>().enabled = false;
        car.GetComponent<Rigidbody>().isKinematic = true;
        // Puts the car at x 0 at the given z, so only z sets its distance along that line.
        car.position = new Vector3(0f, 0.51f, z);
        return car.GetComponent<VoxelDamageManager>();
    }

    [Fact]
    public void TurretsSeekAndFireAtEachOther()
    {
        Play.Scene(2, "isSpecial", "No");
        Play.Run(7.2f);
        Transform opponent = Play.Arena.activeAiTransforms[0];
        Turret_CS enemy = opponent.GetComponentInChildren<Turret_CS>();
        // The player's turret aims at the opponent's "COM" child, while the enemy turret aims at
        // the player's "CoM" child; the two names differ in case.
        Assert.Equal(opponent.FindChild("COM"), PlayerTurret.target);
        Assert.Equal(GameObject.Find("PlayerCar").transform.FindChild("CoM"), enemy.target);
        Assert.Equal(270f, PlayerTurret.turretDegreesPerSecond);

        bool playerFired = false, enemyFired = false;
        // At most 300 frames of 0.02 s, which is 6 simulated seconds, and the loop stops early
        // once both sides have fired.
        for (int i = 0; i < 300 && !(playerFired && enemyFired); i++)
        {
            Engine.Frame(0.02f);
            playerFired |= Count("Shell(Clone)") > 0;
            // A laser turret spawns no bullets, so for that case its controller's firing flag is
            // read instead.
            enemyFired |= enemy.isLaser ? enemy.GetComponentInChildren<csLaserFireController>().firing : Count("Bullet(Clone)") > 0;
        }
        Assert.True(playerFired);
        Assert.True(enemyFired);
    }

    [Fact]
    public void NearestLiveOpponentIsTheTarget()
    {
        Play.Scene(2, "_spawnDelayCar", "1", "_maxOpponentsCar", "2");
        Play.Run(6.1f);
        PlayerTurret.layerMask = 0;
        Transform near = Play.Arena.activeAiTransforms[0], far = Play.Arena.activeAiTransforms[1];
        // The nearer car is marked dead, so the turret has to pass over it and pick the car at z
        // 20.
        Park(near, 10f).isDead = true;
        VoxelDamageManager farDamage = Park(far, 20f);
        Play.Run(2f);
        Assert.Equal(far.FindChild("COM"), PlayerTurret.target);

        farDamage.isDead = true;
        Play.Run(2f);
        // Once no live opponent is left, the target is cleared to null rather than left on the
        // dead car.
        Assert.Null(PlayerTurret.target);
    }

    [Fact]
    public void ShotsAreSpacedByTheCooldown()
    {
        Play.Scene(2, "_spawnDelayCar", "1", "_maxOpponentsCar", "2");
        Play.Run(6.1f);
        // A gun car and a laser car side by side, facing the player.
        foreach (Transform car in Play.Arena.activeAiTransforms)
        {
            Park(car, 15f);
            // Laser cars move to x 3 and gun cars to x -3, so the two cars sit apart at the same
            // distance.
            car.position += new Vector3(car.name.StartsWith("Laser") ? 3f : -3f, 0f, 0f);
            car.rotation = Quaternion.Euler(0f, 180f, 0f);
        }
        Turret_CS enemy = Play.Arena.activeAiTransforms.First(c => !c.name.StartsWith("Laser")).GetComponentInChildren<Turret_CS>();
        csLaserFireController laser = Play.Arena.activeAiTransforms.First(c => c.name.StartsWith("Laser")).GetComponentInChildren<csLaserFireController>();
        List<float> shells = new List<float>(), bullets = new List<float>(), lasers = new List<float>();
        // Each projectile is recorded only once, at the frame where it first appears, so a
        // timestamp can be up to one 0.02 s frame late; the 0.03 tolerances allow for this.
        HashSet<Rigidbody> seen = new HashSet<Rigidbody>();
        bool wasFiring = false;
        for (int i = 0; i < 400; i++)
        {
            Engine.Frame(0.02f);
            foreach (Rigidbody shot in Object.FindObjectsOfType<Rigidbody>().Where(r => r.name == "Shell(Clone)" || r.name == "Bullet(Clone)"))
                if (seen.Add(shot)) (shot.name == "Shell(Clone)" ? shells : bullets).Add(Time.time);
            // Only the switch from not firing to firing is recorded, so a laser shot lasting many
            // frames counts once.
            if (laser.firing && !wasFiring) lasers.Add(Time.time);
            wasFiring = laser.firing;
        }
        string all = string.Join(",", shells) + " / " + string.Join(",", bullets) + " / " + string.Join(",", lasers);
        // The idle timer runs before the player's first shot, so its first cooldown may end early.
        Assert.True(shells.Count >= 3 && bullets.Count >= 2 && lasers.Count >= 2, all);
        // Starts at index 2 and so skips the first gap. For example, with timerLimit 1 each later
        // gap must be at least 0.97 s.
        for (int i = 2; i < shells.Count; i++) Assert.True(shells[i] - shells[i - 1] >= PlayerTurret.timerLimit - 0.03f, all);
        // An enemy gun fires once per cooldown; a laser shot lasts its duration and then cools.
        for (int i = 1; i < bullets.Count; i++) Assert.True(bullets[i] - bullets[i - 1] >= enemy.timerLimit - 0.03f, all);
        // The gap between laser shot starts is the shot duration plus the cooldown, accepted from
        // 0.05 s under that sum to 0.1 s over it.
        for (int i = 1; i < lasers.Count; i++) Assert.InRange(lasers[i] - lasers[i - 1], enemy.laserShotDuration + enemy.timerLimit - 0.05f, enemy.laserShotDuration + enemy.timerLimit + 0.1f);
    }

    [Fact]
    public void LockHoldsTheTargetUntilItLeavesRange()
    {
        Play.Scene(2, "_spawnDelayCar", "1");
        Play.Run(6.1f);
        PlayerTurret.layerMask = 0;
        Transform first = Play.Arena.activeAiTransforms[0], second = Play.Arena.activeAiTransforms[1];
        Park(first, 10f);
        Park(second, 30f);
        Play.Run(2f);
        Assert.Equal(first.FindChild("COM"), PlayerTurret.target);

        TankLockTarget lockButton = Play.Find<TankLockTarget>("LockButton");
        // Turns the lock on while the first car is the target, so moving the second car closer (to
        // z 5) must not change the target.
        lockButton.LockToggleOnClick();
        Park(second, 5f);
        Play.Run(2f);
        Assert.Equal(first.FindChild("COM"), PlayerTurret.target);

        // Moving the locked target to z 100 takes it out of range, which has to release the lock,
        // turn seeking back on and let the turret pick the remaining car.
        Park(first, 100f);
        Play.Run(2f);
        Assert.Equal(second.FindChild("COM"), PlayerTurret.target);
        Assert.False(lockButton.locked);
        Assert.True(PlayerTurret.canSeek);
    }
}
