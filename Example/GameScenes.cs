/*
 * Shared builders for the gameplay scenes, called in this order: Managers, then GameplayMenu, then
 * Simulator, then the vehicles. Vehicle builds the common voxel body with wheels, collider,
 * exploder and effects. Turret, PlayerCar and the scenes' opponent builders add to that body.
 * PlayerCar writes the car and its camera rig into the GameManager, so it needs the instance
 * Managers returned. The menu canvases, apart from the HUD, start inactive.
 */
using System.Linq;
using EVP;
using PicaVoxel;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The parts the game scenes share (managers, gameplay menu, music, levels, floor, simulator) and the
/// vehicles of the car and tank arenas.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// timeToComplete differs per scene: 120 for the car arena, 180 for tanks and 600 for zombies.
    /// All four components sit on one GameManagers object.
    /// </summary>
    public static GameManager Managers(float timeToComplete, out PlayersList players)
    {
        GameObject g = Obj("GameManagers");
        GameManager gm = g.AddComponent<GameManager>();
        g.AddComponent<TimeManager>().timeToComplete = timeToComplete;
        g.AddComponent<AdManager>();
        players = g.AddComponent<PlayersList>();
        return gm;
    }

    public static MenuHandlerGameplay GameplayMenu()
    {
        // The floor is tagged MapFloor and is 400 × 400 × 1, centred at y -0.5. Its top is
        // therefore y 0, and it covers x and z from -200 to 200.
        Obj("Floor", null, 0f, -0.5f, 0f, "MapFloor").AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
        Obj("Level 1");
        Obj("Level 2");
        GameObject music = Obj("Music");
        music.AddComponent<Soundtracks>();
        music.AddComponent<AudioSource>().loop = true;

        MenuHandlerGameplay menu = Obj("Menu").AddComponent<MenuHandlerGameplay>();
        Transform m = menu.transform;
        // Only the gameplay canvas stays active. Scenes use its transform as the HUD parent for
        // their labels, bars and buttons.
        menu.gameplayCanvas = Obj("GameplayCanvas", m);
        menu.coinsNumberLabel = Label(menu.gameplayCanvas.transform, "Coins", "0");
        // The lost-points object starts hidden, with an empty text label as its child.
        menu.lostPointsLabel = Inactive(Obj("LostPoints", menu.gameplayCanvas.transform));
        Label(menu.lostPointsLabel.transform, "LostPointsText");
        menu.gameoverCanvas = Canvas(m, "GameOverCanvas", "Game Over");
        menu.gamewinCanvas = Canvas(m, "GameWinCanvas", "Round Complete");
        menu.loadingCanvas = Canvas(m, "LoadingCanvas", "Loading...");
        menu.exitMenu = Canvas(m, "ExitMenu", "Exit?");
        menu.optionsMenu = Canvas(m, "OptionsMenu", "Options");
        // The sound button starts showing the sound-on sprite.
        menu.soundsONSprite = new Sprite("SoundOn");
        menu.soundsOFFSprite = new Sprite("SoundOff");
        menu.soundSprite = new GameObject("SoundButton", typeof(RectTransform)).AddComponent<Image>();
        menu.soundSprite.transform.SetParent(menu.optionsMenu.transform, false);
        menu.soundSprite.sprite = menu.soundsONSprite;
        menu.batterySFX = Clip("Battery");
        menu.coinsSFX = Clip("Coins");
        menu.lowBatterySFX = Clip("LowBattery");
        menu.crashSFX = Clip("Crash");
        menu.blastSFX = Clip("Blast");
        return menu;
    }

    /// <summary>
    /// The label child is named after the canvas plus "Text"; "GameOverCanvas", for example, gets
    /// "GameOverCanvasText".
    /// </summary>
    static GameObject Canvas(Transform parent, string name, string text)
    {
        GameObject c = Inactive(Obj(name, parent));
        Label(c.transform, name + "Text", text);
        return c;
    }

    /// <summary>
    /// The spawn points become children of SpawnPoints, named "SpawnPoint 0" upward in the order
    /// passed. Limits are fixed for every scene: 3 opponents at once, a pool of 6, and a 10 second
    /// spawn delay.
    /// </summary>
    public static VoxelArenaManager Simulator(VoxelArenaManager.Type type, Transform hud, GameObject healthPickUp, Vector3 inactive, params Vector3[] spawnPoints)
    {
        GameObject s = Obj("SimulatorManager");
        s.AddComponent<SimulatorManager>();
        VoxelArenaManager vam = s.AddComponent<VoxelArenaManager>();
        s.AddComponent<PowerUpManagerVoxel>().healthPowerUp = healthPickUp;
        vam.enemyType = type;
        vam.maxOpponents = 3;
        vam.maxPoolSize = 6;
        vam.spawnDelay = 10f;
        vam.spawnPositionsParent = Obj("SpawnPoints").transform;
        for (int i = 0; i < spawnPoints.Length; i++)
            Obj("SpawnPoint " + i, vam.spawnPositionsParent, spawnPoints[i].x, spawnPoints[i].y, spawnPoints[i].z);
        // Pooled opponents are parked here, off the floor (the walkable ground), where their agents stay.
        vam.inactivePosition = Obj("InactivePosition", null, inactive.x, inactive.y, inactive.z).transform;
        vam.oppCounterLabel = Label(hud, "OpponentCounter");
        vam.dmgCounterLabel = Label(hud, "DamageCounter");
        // The red and green message labels start hidden; the counters, score, bar and minimap
        // start shown.
        vam.redTextLabel = Inactive(Label(hud, "RedLabel").gameObject);
        vam.greenTextLabel = Inactive(Label(hud, "GreenLabel").gameObject);
        vam.scoreLabel = Label(hud, "Score");
        // The player's health bar runs from 0 to 1 and starts full.
        vam.playerSlider = Bar(hud, "PlayerHP", 1f, 1f);
        vam.minimap = Obj("MiniMap", hud).AddComponent<MiniMap>();
        return vam;
    }

    public static GameObject HealthPickUp()
    {
        GameObject p = Obj("HealthPickUp");
        Box(p, 1.5f, 1.5f, 1.5f, true);
        p.AddComponent<MeshRenderer>();
        p.AddComponent<PowerUpVoxel>().giveHealth = true;
        return Engine.Prefab(p);
    }

    /// <summary>
    /// A voxel vehicle: a 2 × 1 × 4 body of 8000 voxels on a rigidbody, its "Chasis" collider,
    /// wheels, exploder (above the body, so the first dummy explosion strips nothing), centre of
    /// mass, effects and a turret mount with its "Turret" and gun.
    /// </summary>
    public static VoxelDamageManager Vehicle(string name, string tag, string chasisLayer, bool isPlayer, int totalHP, Vector3 at)
    {
        GameObject car = Obj(name, null, at.x, at.y, at.z, tag);
        // Body mass is 1000 with drag 0.5, the same for the player and for opponents.
        Body(car, 1000f).drag = 0.5f;
        VoxelDamageManager vdm = car.AddComponent<VoxelDamageManager>();
        vdm.voxelVolume = Voxels(car.transform, "Volume", 20, 10, 40, 0.1f);
        // The Chasis box is 2 × 1 × 4, tagged "Chasis", and put on chasisLayer: "ThePlayer" for
        // the player and "OtherPlayer" for opponents.
        Box(Obj("Chasis", car.transform, 0f, 0f, 0f, "Chasis", chasisLayer), 2f, 1f, 4f);
        // Four wheels at x ±1 and z ±1.4, 0.3 below the body's centre.
        foreach (Vector3 w in new[] { new Vector3(-1f, -0.3f, 1.4f), new Vector3(1f, -0.3f, 1.4f), new Vector3(-1f, -0.3f, -1.4f), new Vector3(1f, -0.3f, -1.4f) })
            Obj("Wheel", car.transform, w.x, w.y, w.z).AddComponent<WheelCollider>();
        Obj("Exploder", car.transform, 0f, 3f, 0f).AddComponent<Exploder>().ExplosionRadius = 0.8f;
        // The child is named "CoM" for the player and "COM" for everyone else. VehicleController
        // looks up "CoM" and the AI components look up "COM", so isPlayer must match the caller.
        Obj(isPlayer ? "CoM" : "COM", car.transform);
        vdm.isPlayer = isPlayer;
        vdm.totalHP = totalHP;
        vdm.smokeParticle = Obj("Smoke", car.transform);
        vdm.fireParticle = Obj("Fire", car.transform);
        vdm.explosionParticle = Obj("Explosion", car.transform);
        vdm.hpCanvas = Obj("HpCanvas", car.transform);
        return vdm;
    }

    /// <summary>
    /// Builds the chain TurretMount → Turret → Gun, 1.2 above the vehicle root, with Turret_CS on
    /// the mount. The gun is tagged "TurretUpper" only on non-player vehicles.
    /// </summary>
    public static Turret_CS Turret(GameObject vehicle, bool isPlayer)
    {
        GameObject mount = Obj("TurretMount", vehicle.transform, 0f, 1.2f, 0f);
        Turret_CS turret = mount.AddComponent<Turret_CS>();
        turret.gun = Obj("Gun", Obj("Turret", mount.transform).transform, 0f, 0f, 0f, isPlayer ? null : "TurretUpper").transform;
        return turret;
    }

    /// <summary>The player's car, with its vehicle camera (GameManager.vcc) and its "Turret"-tagged
    /// turret that fires shells (PlayerHandler finds it by the tag when a special vehicle is picked).</summary>
    public static GameObject PlayerCar(string name, GameManager gm, Vector3 at, GameObject shell)
    {
        // The player car is tagged "Player", has its Chasis on layer ThePlayer and 6000 HP.
        GameObject car = Vehicle(name, "Player", "ThePlayer", true, 6000, at).gameObject;
        Turret_CS turret = Turret(car, true);
        // The tag goes on the mount that holds Turret_CS, not on its child named "Turret".
        turret.gameObject.tag = "Turret";
        // The 1.8 × 0.9 × 3.8 body box on layer PlayerBody sits just inside the 2 × 1 × 4 Chasis.
        Box(Obj("Body", car.transform, 0f, 0f, 0f, null, "PlayerBody"), 1.8f, 0.9f, 3.8f);
        VehicleController vc = car.AddComponent<VehicleController>();
        vc.centerOfMass = car.transform.FindChild("CoM");
        vc.maxSpeedForward = 20f;
        // The four WheelColliders created by Vehicle become this controller's wheels; the Body
        // child has none of its own.
        vc.wheels = car.GetComponentsInChildren<WheelCollider>().Select(w => new Wheel { wheelCollider = w }).ToArray();
        car.AddComponent<PlayerHealth>();
        car.AddComponent<AudioSource>().loop = true;
        PlayerHandler ph = car.AddComponent<PlayerHandler>();
        ph.boostParticles = Inactive(Obj("BoostParticles", car.transform));
        ph.boostParticles.AddComponent<AudioSource>().enabled = false;
        // The mask has one bit set, for the OtherPlayer layer that opponent Chasis objects use.
        turret.layerMask = 1 << LayerMask.NameToLayer("OtherPlayer");
        TankShellFire tsf = turret.gameObject.AddComponent<TankShellFire>();
        tsf.shell = shell.GetComponent<Rigidbody>();
        // The muzzle sits 1 unit ahead of the gun, and TankShellFire fires the shell prefab's
        // Rigidbody from it.
        tsf.firePoint = Obj("Muzzle", turret.gun, 0f, 0f, 1f).transform;

        // The camera rig is not parented to the car; it is placed in world space 3 up and 8 behind
        // the start. With start (0, 0.51, 0) that gives (0, 3.51, -8).
        GameObject vcc = Obj("VehicleCamera", null, at.x, at.y + 3f, at.z - 8f);
        WarpBoost warp = vcc.AddComponent<WarpBoost>();
        warp.warpParticle = Inactive(Obj("WarpParticle", vcc.transform));
        // The child camera is tagged MainCamera and has a 30 degree field of view.
        warp.mainCam = Obj("Main Camera", vcc.transform, 0f, 0f, 0f, "MainCamera").AddComponent<Camera>();
        warp.mainCam.fieldOfView = 30f;
        gm.vcc = vcc;
        gm.playerObject = car;
        return car;
    }
}
