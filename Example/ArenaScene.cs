/*
 * Builds the car arena entirely in code, using helpers from Build and GameScenes. Managers runs
 * first because PlayerCar needs the GameManager it returns, and the PlayersList from its out
 * parameter is given its opponents further down. The gameplay menu must exist before Simulator and
 * the lock button, since both hang HUD elements on its canvas. Pick-ups are placed at z 8, 14, 20
 * and 26, and the oil at z 34, all ahead of the start point at the origin.
 */
using UnityEngine;
using static Build;

/// <summary>
/// Build index 2, "GameScene": the car arena. The player's car faces a row of pick-ups and an oil
/// patch; AI cars of two kinds (gun and laser turret) are pooled and spawned around it.
/// </summary>
public static class ArenaScene
{
    public static void Build()
    {
        PlayersList players;
        // 120 is the round's timeToComplete in seconds; players is the PlayersList component on
        // the same GameManagers object.
        GameManager gm = GameScenes.Managers(120f, out players);
        MenuHandlerGameplay menu = GameScenes.GameplayMenu();
        Transform hud = menu.gameplayCanvas.transform;
        // Both shells are Rigidbody objects of mass 5 with box sides 0.2 and 0.1. The player's
        // turret fires the first; the opponents' guns fire the second.
        GameObject shell = Shell("Shell", 0.2f);
        GameObject bullet = Shell("Bullet", 0.1f);
        // The floor box is centred at y -0.5 with height 1, so its top is y 0 and a y of 0.51 sits
        // just above it.
        Vector3 start = new Vector3(0f, 0.51f, 0f);
        // Opponents are parked at (250, 0.51, 250), beyond the 400 × 400 floor's edge at ±200.
        // Five spawn points follow: four at x ±25 and z 0 or 30, and one behind the start at z
        // -30.
        GameScenes.Simulator(VoxelArenaManager.Type.Car, hud, GameScenes.HealthPickUp(), new Vector3(250f, 0.51f, 250f),
            new Vector3(25f, 0.51f, 0f), new Vector3(-25f, 0.51f, 0f), new Vector3(25f, 0.51f, 30f), new Vector3(-25f, 0.51f, 30f), new Vector3(0f, 0.51f, -30f));
        Obj("Spawner", null, start.x, start.y, start.z).AddComponent<SceneVehicleSpawner>();
        GameObject player = GameScenes.PlayerCar("PlayerCar", gm, start, shell);
        // SmartCollider hangs under the player car, so it moves with it. The chunk container holds
        // the body chunks.
        GameObject smart = Obj("SmartCollider", player.transform);
        smart.AddComponent<MeshCollider>();
        SmartCollider smartCollider = smart.AddComponent<SmartCollider>();
        smartCollider.chunkContainer = Obj("Chunks", smart.transform);
        // The rear chunk spans z -2 to 0 and the front chunk z 0 to 2. Together they cover the
        // car's 4-unit length, the same as its 2 × 1 × 4 Chasis box.
        Chunk(smartCollider.chunkContainer.transform, "Chunk Rear", -2f);
        Chunk(smartCollider.chunkContainer.transform, "Chunk Front", 0f);
        Obj("LockButton", hud).AddComponent<TankLockTarget>();
        // Both opponents are Type.Car and differ only in the laser flag passed to OpponentCar.
        players.opponent = new[]
        {
            new PlayersList.Opponent { prefab = OpponentCar("OpponentCar", bullet, false), type = VoxelArenaManager.Type.Car },
            new PlayersList.Opponent { prefab = OpponentCar("LaserCar", bullet, true), type = VoxelArenaManager.Type.Car },
        };

        // Coin, repair, boost and bomb are placed 6 units apart along z. Each is a 1.5-unit
        // trigger cube.
        PowerUpVoxel coin = PickUp("Coin", 8f);
        coin.isCoin = true;
        coin.coinValue = 25;
        PickUp("Repair", 14f).giveHealth = true;
        PickUp("Boost", 20f).giveBoost = true;
        // The bomb explodes with radius 10 and power 8000. Its blast object is a child that starts
        // inactive.
        PowerUpVoxel bomb = PickUp("Bomb", 26f);
        bomb.explode = true;
        bomb.radius = 10f;
        bomb.power = 8000f;
        bomb.explodeParticle = Inactive(Obj("BombBlast", bomb.transform));
        // The oil patch is a 4 × 0.2 × 4 trigger centred at y 0.1, so it spans y 0 to 0.2 and lies
        // flat on the floor.
        GameObject oil = Obj("Oil", null, 0f, 0.1f, 34f);
        Box(oil, 4f, 0.2f, 4f, true);
        oil.AddComponent<Oil>();
    }

    // A chunk of the car's body mesh: half its length, from z to z + 2.
    static void Chunk(Transform container, string name, float z)
    {
        // The two vertices are opposite corners of a 2 × 1 × 2 box. For example, z = -2 gives
        // corners (-1, -0.5, -2) and (1, 0.5, 0).
        Mesh mesh = new Mesh { name = name, vertices = new[] { new Vector3(-1f, -0.5f, z), new Vector3(1f, 0.5f, z + 2f) } };
        Obj(name, container).AddComponent<MeshFilter>().sharedMesh = mesh;
    }

    /// <summary>
    /// The cube is centred at y 0.75 with side 1.5, so its bottom rests on the floor at y 0.
    /// Callers set the returned PowerUpVoxel's flags.
    /// </summary>
    static PowerUpVoxel PickUp(string name, float z)
    {
        GameObject p = Obj(name, null, 0f, 0.75f, z);
        Box(p, 1.5f, 1.5f, 1.5f, true);
        p.AddComponent<MeshRenderer>();
        return p.AddComponent<PowerUpVoxel>();
    }

    public static GameObject OpponentCar(string name, GameObject bullet, bool laser)
    {
        // The car is tagged OtherPlayerCar and its Chasis goes on layer OtherPlayer, which is the
        // layer the player's turret layerMask selects. It has 3000 HP, half the player's 6000.
        GameObject car = GameScenes.Vehicle(name, "OtherPlayerCar", "OtherPlayer", false, 3000, Vector3.zero).gameObject;
        Turret_CS turret = GameScenes.Turret(car, false);
        NavMeshAgent agent = car.AddComponent<NavMeshAgent>();
        agent.speed = 6f;
        SAICSmartAICar ai = car.AddComponent<SAICSmartAICar>();
        // FindChild("COM") succeeds because Vehicle names the child "COM" when isPlayer is false;
        // the player car's child is "CoM".
        ai.COM = car.transform.FindChild("COM");
        ai.navigator = agent;
        // Every opponent turret gets timerLimit 3. A laser turret gets csLaserFireController on
        // its gun; otherwise the gun gets csGun, firing the bullet prefab's Rigidbody.
        turret.timerLimit = 3f;
        turret.isLaser = laser;
        if (laser)
            turret.gun.gameObject.AddComponent<csLaserFireController>();
        else
            turret.gun.gameObject.AddComponent<csGun>().projectile = bullet.GetComponent<Rigidbody>();
        // The finished car is passed to Engine.Prefab and that result is what the opponent list
        // stores.
        return Engine.Prefab(car);
    }
}
