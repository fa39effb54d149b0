/*
 * These tests cover tank scene 3. The arena's pool and TankArenaManager share the same active
 * tanks, and pausing freezes their AI. TankShooting aims and reloads shells, and each AI
 * personality moves in its own way. Tank places one opponent from the PlayersList prefabs directly
 * and steps one frame so its start-up code has run. Shells finds shells by name so tests can count
 * shots and compare them before and after.
 */
using System.Linq;
using TankAI;
using UnityEngine;
using Xunit;

public class TankTests
{
    static Vector3 PlayerPosition { get { return GameObject.Find("PlayerTank").transform.position; } }

    /// <summary>
    /// Matches every rigidbody whose name starts with TankShell, whatever the shell's number or
    /// clone suffix.
    /// </summary>
    static Rigidbody[] Shells() { return Object.FindObjectsOfType<Rigidbody>().Where(r => r.name.StartsWith("TankShell")).ToArray(); }

    // One tank of a personality, placed before the pool spawns any.
    static GameObject Tank(string name, float x, float z)
    {
        GameObject prefab = PlayersList.Instance.opponent.Select(o => o.prefab).First(p => p.name == name);
        GameObject tank = (GameObject)Object.Instantiate(prefab, new Vector3(x, 0.51f, z), Quaternion.identity);
        Engine.Frame(0.02f);
        return tank;
    }

    [Fact]
    public void AiTanksSpawnFightAndPauseWithTheGame()
    {
        Play.Scene(3);
        Play.Run(5.1f);
        Transform tank = Play.Arena.activeAiTransforms[0];
        // Play.Arena and TankArenaManager.Instance expose the same active list, first at spawn and
        // again 12 seconds later.
        Assert.Equal(tank, TankArenaManager.Instance.activeAiTransforms[0]);
        Play.Run(12f);
        Assert.Equal(Play.Arena.activeAiTransforms, TankArenaManager.Instance.activeAiTransforms);
        Assert.Contains(Play.Arena.allAiTransforms, t => t.GetComponent<VoxelDamageManager>().isDead);
        Assert.NotEqual("Score: 0", TankArenaManager.Instance.scoreLabel.text);

        MenuHandlerGameplay.Instance.PauseGame();
        // Pausing disables TankAI on each active tank, so a tank does not move during a second of
        // paused time. Resuming enables it again.
        Assert.All(TankArenaManager.Instance.activeAiTransforms, t => Assert.False(t.GetComponent<TankAI.TankAI>().enabled));
        Vector3 at = tank.position;
        Play.Run(1f);
        Assert.Equal(at, tank.position);
        MenuHandlerGameplay.Instance.PauseGame();
        Assert.All(TankArenaManager.Instance.activeAiTransforms, t => Assert.True(t.GetComponent<TankAI.TankAI>().enabled));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void CrushedTanksStayStillAndSilentAcrossAPause()
    {
        Play.Scene(3, "_spawnDelayCar", "1");
        // The pool is drawn at random: this draw spawns a Default, a GreyWolf and a RedFalcon.
        Random.InitState(4);
        GameObject.Find("PlayerTank").transform.position = new Vector3(10f, 0.51f, 0f);
        // Reseeding with 4 overrides Play.Scene's seed of 7 before the first spawn draws. A one
        // second delay with the player moved to x = 10 gives the three tanks by 7.1 seconds.
        Play.Run(7.1f);
        Transform[] tanks = Play.Arena.activeAiTransforms;
        Assert.Equal(new[] { "Default(Clone)", "GreyWolf(Clone)", "RedFalcon(Clone)" }, tanks.Select(t => t.name).OrderBy(n => n));
        // Each tank is crushed with its full totalHP. Positions, turret aims and the existing
        // shells are then recorded, so any later movement or shot shows up across the pause and
        // resume.
        foreach (VoxelDamageManager v in tanks.Select(t => t.GetComponent<VoxelDamageManager>())) v.UpdateChunks(v.totalHP, v.voxelVolume.gameObject);
        Vector3[] at = tanks.Select(t => t.position).ToArray();
        Quaternion[] aim = tanks.Select(t => t.FindChild("TankTurret").rotation).ToArray();
        Rigidbody[] shells = Shells();
        Play.Run(2f);
        MenuHandlerGameplay.Instance.PauseGame();
        Play.Run(1f);
        MenuHandlerGameplay.Instance.PauseGame();
        Play.Run(5f);
        Assert.Equal(at, tanks.Select(t => t.position));
        Assert.Equal(aim, tanks.Select(t => t.FindChild("TankTurret").rotation));
        Assert.Empty(Shells().Except(shells));
    }

    [Fact]
    public void ShellsLandOnTargetsInReachAndFlyLevelOutOfReach()
    {
        Play.Scene(3);
        GameObject tank = Tank("BlueHeron", 0f, -30f);
        // With the AI off, only the explicit Fire calls below shoot.
        tank.GetComponent<TankAI.TankAI>().enabled = false;
        TankShooting shooting = tank.GetComponent<TankShooting>();
        Transform fire = tank.transform.FindChild("TankTurret/FireTransform");
        Vector3 target = fire.position + new Vector3(0f, 0f, 20f);
        shooting.Fire(target);
        Rigidbody shell = Object.FindObjectsOfType<Rigidbody>().Single(r => r.name == "TankShell1(Clone)");
        // A shell that lands back at launch height rises and falls in equal halves, so its flight
        // time is 2 vy / g. With a launch speed of 24, vz times that time must equal the 20 units
        // to the target.
        float flight = 2f * shell.velocity.y / -Physics.gravity.y;
        Assert.Equal(24f, shell.velocity.magnitude, 2);
        Assert.Equal(20f, shell.velocity.z * flight, 1);

        Play.Run(0.5f);
        shooting.Fire(fire.position + new Vector3(0f, 0f, 200f));
        Rigidbody level = Object.FindObjectsOfType<Rigidbody>().Last(r => r.name == "TankShell1(Clone)");
        // A target 200 units away is out of reach at speed 24, so the shell is fired level, with
        // all of its 24 forward.
        Assert.Equal(0f, level.velocity.y, 2);
        Assert.Equal(24f, level.velocity.z, 2);

        // A target up a hill: the shell passes through it.
        Play.Run(0.5f);
        shooting.Fire(fire.position + new Vector3(0f, 3f, 20f));
        Rigidbody up = Object.FindObjectsOfType<Rigidbody>().Last(r => r.name == "TankShell1(Clone)");
        float time = 20f / up.velocity.z;
        // For a target 3 units up and 20 ahead, the time to cover 20 horizontally is 20 / vz, and
        // vy t + ½ g t² at that time must be 3.
        Assert.Equal(3f, up.velocity.y * time + 0.5f * Physics.gravity.y * time * time, 1);
    }

    [Fact]
    public void OneShotPerReloadUntilTheRoundsRunOut()
    {
        Play.Scene(3);
        TankShooting shooting = Tank("BlueHeron", 0f, -30f).GetComponent<TankShooting>();
        // Two Fire calls in a row give one shell, and a third after 0.32 seconds gives the second.
        // Once roundsLeft is zeroed, two more reload-spaced attempts leave the total at 3.
        Assert.Equal(20, shooting.roundsLeft);
        Vector3 target = new Vector3(0f, 1f, 0f);
        shooting.Fire(target);
        shooting.Fire(target);
        Assert.Single(Shells());
        Play.Run(0.32f);
        shooting.Fire(target);
        Assert.Equal(2, Shells().Length);
        shooting.roundsLeft = 0;
        Play.Run(0.32f);
        shooting.Fire(target);
        Play.Run(0.32f);
        shooting.Fire(target);
        Assert.Equal(3, Shells().Length);
    }

    [Fact]
    public void RedFalconShootsAndRetreats()
    {
        Play.Scene(3);
        GameObject tank = Tank("RedFalcon", 0f, -15f);
        Play.Run(1f);
        // After one second RedFalcon has fired, and its move destination lies between about 8 and
        // 25 units from the player.
        float away = (tank.GetComponent<NavMeshAgent>().destination - PlayerPosition).magnitude;
        Assert.InRange(away, 7.9f, 25.1f);
        Assert.True(Shells().Length > 0);
    }

    [Fact]
    public void BlueHeronOnlyTracks()
    {
        Play.Scene(3);
        GameObject tank = Tank("BlueHeron", 0f, -15f);
        Play.Run(1f);
        // BlueHeron keeps its target on the player but has no distance left to travel and has
        // fired no shell.
        Assert.Equal(PlayerPosition, tank.GetComponent<TankAIDQ>().target);
        Assert.Equal(0f, tank.GetComponent<NavMeshAgent>().remainingDistance);
        Assert.Empty(Shells());
    }

    [Fact]
    public void DefaultClosesInAndStopsNear()
    {
        Play.Scene(3);
        GameObject.Find("PlayerTank").transform.position = new Vector3(10f, 0.51f, 0f);
        GameObject tank = Tank("Default", 10f, -30f);
        Play.Run(1f);
        // Default sets its destination to the player's z and moves forward from -30. After four
        // more seconds it is within 12.5 of the player and then holds still.
        Assert.Equal(PlayerPosition.z, tank.GetComponent<NavMeshAgent>().destination.z, 1);
        Assert.True(tank.transform.position.z > -29f);
        Play.Run(4f);
        Vector3 stopped = tank.transform.position;
        Assert.True((stopped - PlayerPosition).magnitude <= 12.5f);
        Play.Run(0.5f);
        Assert.Equal(stopped, tank.transform.position);
    }

    [Fact]
    public void GreyWolfMovesWhenItCannotSeeAndWandersWithNoEnemy()
    {
        Play.Scene(3);
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0f, 1f, -10f);
        wall.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 1f);
        GameObject tank = Tank("GreyWolf", 0f, -20f);
        // The box wall stands at z = -10 in front of the tank at z = -20. Within a tenth of a
        // second GreyWolf heads for the player's x and z.
        Play.Run(0.1f);
        Assert.Equal(PlayerPosition.x, tank.GetComponent<NavMeshAgent>().destination.x, 1);
        Assert.Equal(PlayerPosition.z, tank.GetComponent<NavMeshAgent>().destination.z, 1);

        GameObject.Find("PlayerTank").GetComponent<VoxelDamageManager>().isDead = true;
        GameObject alone = Tank("GreyWolf", 20f, 20f);
        // With the player marked dead there is no enemy, so a new GreyWolf's target is noTarget
        // and it wanders to a point no more than 15 units away on the ground plane.
        Assert.Equal(TankAI.TankAI.noTarget, alone.GetComponent<TankAIZun>().target);
        Vector3 wander = alone.GetComponent<NavMeshAgent>().destination - alone.transform.position;
        Assert.InRange(new Vector3(wander.x, 0f, wander.z).magnitude, 0f, 15f);
    }
}
