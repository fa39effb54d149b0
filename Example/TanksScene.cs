/*
 * Builds the tank arena. It sets the shared managers to 180 s and uses a Tank-type simulator with
 * its own parking point and spawn points. A TankArenaManager gets its own HUD labels, and the
 * player is built by PlayerCar as in the car arena. Four shell prefabs are made once and shared by
 * four AI tank prefabs. Each prefab uses the same Vehicle body but a different TankAI subtype, and
 * AiTank fills TankShooting's non-public fields through Build.Set.
 */
using System.Linq;
using UnityEngine;
using TankAI;
using static Build;

/// <summary>
/// Build index 3: the tank arena. The player's tank ("Turret"-tagged turret with Turret_CS and
/// TankShellFire) against pooled AI tanks, one prefab per personality.
/// </summary>
public static class TanksScene
{
    public static void Build()
    {
        // The menu stores this when the player picks a tank.
        if (!PlayerPrefs.HasKey("isSpecial")) PlayerPrefs.SetString("isSpecial", "Yes");
        PlayersList players;
        GameManager gm = GameScenes.Managers(180f, out players);
        MenuHandlerGameplay menu = GameScenes.GameplayMenu();
        Transform hud = menu.gameplayCanvas.transform;
        GameObject shell = Shell("Shell", 0.2f);
        Vector3 start = new Vector3(0f, 0.51f, 0f);
        // Opponents are parked at (0, 0.51, -250), beyond the floor's -200 edge. Four spawn points
        // sit on the ±20 diagonals and one at z 30.
        GameScenes.Simulator(VoxelArenaManager.Type.Tank, hud, GameScenes.HealthPickUp(), new Vector3(0f, 0.51f, -250f),
            new Vector3(20f, 0.51f, 20f), new Vector3(-20f, 0.51f, 20f), new Vector3(20f, 0.51f, -20f), new Vector3(-20f, 0.51f, -20f), new Vector3(0f, 0.51f, 30f));
        TankArenaManager tam = Obj("TankArenaManager").AddComponent<TankArenaManager>();
        tam.redTextLabel = Inactive(Label(hud, "TankRedLabel").gameObject);
        tam.greenTextLabel = Inactive(Label(hud, "TankGreenLabel").gameObject);
        // The tank score label starts at "Score: 0".
        tam.scoreLabel = Label(hud, "TankScore", "Score: 0");
        Obj("LockButton", hud).AddComponent<TankLockTarget>();
        Obj("Spawner", null, start.x, start.y, start.z).AddComponent<SceneVehicleSpawner>();
        // The return value isn't kept; PlayerCar has already stored the car and camera rig in the
        // GameManager.
        GameScenes.PlayerCar("PlayerTank", gm, start, shell);

        // Four shell prefabs, TankShell0 to TankShell3. The same array goes to every AI tank.
        Rigidbody[] shells = Enumerable.Range(0, 4).Select(i => Shell("TankShell" + i, 0.2f).GetComponent<Rigidbody>()).ToArray();
        // Opponent order is RedFalcon, BlueHeron, Default, GreyWolf; all are Type.Tank.
        players.opponent = new[] { AiTank<TankAIA>("RedFalcon", shells), AiTank<TankAIDQ>("BlueHeron", shells), AiTank<TankAIDefault>("Default", shells), AiTank<TankAIZun>("GreyWolf", shells) }
            .Select(p => new PlayersList.Opponent { prefab = p, type = VoxelArenaManager.Type.Tank }).ToArray();
    }

    /// <summary>
    /// The constraint guarantees that the component added last is a TankAI subtype.
    /// </summary>
    static GameObject AiTank<T>(string name, Rigidbody[] shells) where T : TankAI.TankAI
    {
        GameObject tank = GameScenes.Vehicle(name, "OtherPlayerCar", "OtherPlayer", false, 3000, Vector3.zero).gameObject;
        // AI tanks move at speed 4, slower than the arena's AI cars at 6.
        tank.AddComponent<NavMeshAgent>().speed = 4f;
        // TankTurret is a separate object 0.8 above the root, distinct from the TurretMount that
        // Vehicle does not add here.
        GameObject turret = Obj("TankTurret", tank.transform, 0f, 0.8f, 0f);
        TankShooting shooting = tank.AddComponent<TankShooting>();
        shooting.turret = turret.transform;
        shooting.m_Shells = shells;
        // The fire point sits 0.3 up and 1.5 forward of the tank turret. These four fields are set
        // by name, so a misspelt name makes Set throw.
        Set(shooting, "m_FireTransform", Obj("FireTransform", turret.transform, 0f, 0.3f, 1.5f).transform);
        // The aim slider runs from 0 to 1 and starts at 0.
        Set(shooting, "m_AimSlider", Bar(turret.transform, "AimSlider", 1f, 0f));
        Set(shooting, "m_ShootingAudio", tank.AddComponent<AudioSource>());
        Set(shooting, "m_FireClip", Clip("TankFire"));
        // "COM" exists because Vehicle was called with isPlayer false.
        tank.AddComponent<TankAITH>().centerOfMass = tank.transform.FindChild("COM");
        tank.AddComponent<T>();
        return Engine.Prefab(tank);
    }
}
