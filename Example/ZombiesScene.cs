/*
 * Builds zombie mode. It sets the shared managers to 600 s, adds an FPS player tagged "Player"
 * with its HUD bar, labels and minimap, and a slow-motion overlay. VoxelFpsManager is wired to the
 * player, three spawn points, an end point and the zombie prefab. The zombie's Wander and
 * VoxelEnemy components reference each other, and its four body parts are voxel volumes, each with
 * a child box collider.
 */
using UnityEngine;
using static Build;

/// <summary>
/// Build index 4: zombie mode. Voxel enemies spawn 40 units out and march to the end point, where a
/// "DeadZone" trigger stands; a "Mine" with an exploder lies halfway.
/// </summary>
public static class ZombiesScene
{
    public static void Build()
    {
        PlayersList players;
        GameManager gm = GameScenes.Managers(600f, out players);
        MenuHandlerGameplay menu = GameScenes.GameplayMenu();
        Transform hud = menu.gameplayCanvas.transform;

        // The player starts at (0, 1, -3), 3 units behind the end point at the origin.
        VoxelFpsPlayer player = Obj("FpsPlayer", null, 0f, 1f, -3f, "Player").AddComponent<VoxelFpsPlayer>();
        // Player health runs from 0 to 100 and starts full.
        player.hpSlider = Bar(hud, "PlayerHP", 100f, 100f);
        player.waveInfoLabel = Label(hud, "WaveInfo");
        player.targetsInfoLabel = Label(hud, "TargetsInfo", "Targets: 0");
        player.miniMap = Obj("MiniMap", hud).AddComponent<MiniMap>();
        gm.playerObject = player.gameObject;

        SloMoCamUI slomo = Obj("SloMoUI", hud).AddComponent<SloMoCamUI>();
        slomo.bgImg = Obj("SloMoBackground", slomo.transform);
        slomo.textLabel = Label(slomo.transform, "SloMoLabel", "SLOW MOTION").gameObject;

        VoxelFpsManager manager = Obj("VoxelFpsManager").AddComponent<VoxelFpsManager>();
        manager.player = player;
        // The three spawn points sit side by side at x -1, 0 and 1, 40 units out along z.
        manager.spawnPoints = new[] { Obj("Spawn 0", null, -1f, 0f, 40f).transform, Obj("Spawn 1", null, 0f, 0f, 40f).transform, Obj("Spawn 2", null, 1f, 0f, 40f).transform };
        manager.activeEndPoint = Obj("EndPoint").transform;
        // The DeadZone trigger is 12 × 2 × 2 centred at (0, 1, 0), so it spans x -6 to 6 and z -1
        // to 1 around the end point.
        Box(Obj("DeadZone", null, 0f, 1f, 0f, "DeadZone"), 12f, 2f, 2f, true);
        manager.enemyPrefab = Zombie();
        // The mine sits at z 20, halfway between the spawns and the end point, with explosion
        // radius 2.
        Obj("Mine", null, 0f, 1f, 20f).AddComponent<PicaVoxel.Exploder>().ExplosionRadius = 2f;
    }

    static GameObject Zombie()
    {
        GameObject z = Obj("Zombie");
        // The zombie moves at speed 1.5. It follows the player with chance 0.8 for 2 seconds, and
        // otherwise wanders within radius 5 every 3 seconds.
        Wander wander = z.AddComponent<Wander>();
        z.AddComponent<NavMeshAgent>();
        VoxelEnemy enemy = z.AddComponent<VoxelEnemy>();
        enemy.charAnimator = z.AddComponent<Animator>();
        enemy.wanderSounds = new[] { Clip("Groan 1"), Clip("Groan 2") };
        wander.ve = enemy;
        wander.walkAnimationName = new[] { "Walk 1", "Walk 2" };
        wander.jumpAnimationName = new[] { "Limp 1", "Limp 2" };
        wander.speed = 1.5f;
        wander.followPlayerChance = 0.8f;
        wander.followTime = 2f;
        wander.wanderTimer = 3f;
        wander.wanderRadius = 5f;
        // Body and legs are empty parents; the head volume hangs directly under the root.
        Transform body = Obj("Body", z.transform).transform, legL = Obj("Leg L", z.transform).transform, legR = Obj("Leg R", z.transform).transform;
        // The head is 6 × 6 × 6 voxels at y 1.75; the torso and thighs follow, with the thighs 0.2
        // either side of centre.
        enemy.picaVoxelParts = new[]
        {
            Part(z.transform, "Head", 6, 6, 6, 0f, 1.75f),
            Part(body, "Torso", 8, 8, 4, 0f, 1.1f),
            Part(legL, "Thigh L", 3, 7, 3, -0.2f, 0.35f),
            Part(legR, "Thigh R", 3, 7, 3, 0.2f, 0.35f),
        };
        return Engine.Prefab(z);
    }

    // A body part: a volume whose first child carries the part's box collider.
    static Transform Part(Transform parent, string name, int x, int y, int z, float px, float py)
    {
        // Every part uses voxel size 0.1 and is placed at (px, py, 0) under its parent.
        Transform part = Voxels(parent, name, x, y, z, 0.1f, px, py, 0f).transform;
        BoxCollider box = Obj("Collider", part).AddComponent<BoxCollider>();
        // The box matches the volume's world size: the torso's 8 × 8 × 4 voxels give 0.8 × 0.8 ×
        // 0.4.
        box.size = new Vector3(x, y, z) * 0.1f;
        return part;
    }
}
