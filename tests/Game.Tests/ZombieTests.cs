/*
 * Tests for the voxel zombie wave mode in scene 4. Enemies are made of voxel parts, each an
 * EnemyVoxelPart that takes damage through UpdateDamage. The tests check part health and the
 * enemy's death rule, limbs breaking off, the choice of walk and limp animations, a mine explosion
 * with slow motion, damage to the player, wave progress, pausing and game over. FirstEnemy loads
 * the scene and waits until enemies exist before a test reaches them through Enemies or Part.
 */
using System.Linq;
using PicaVoxel;
using UnityEngine;
using Xunit;

public class ZombieTests
{
    static VoxelFpsPlayer Player { get { return Play.Find<VoxelFpsPlayer>("FpsPlayer"); } }
    static VoxelEnemy[] Enemies { get { return Object.FindObjectsOfType<VoxelEnemy>(); } }

    static EnemyVoxelPart Part(VoxelEnemy enemy, string name)
    {
        // Single throws if no part or more than one part has this name.
        return enemy.picaVoxelParts.Single(p => p.name == name).GetComponent<EnemyVoxelPart>();
    }

    static VoxelEnemy FirstEnemy()
    {
        Play.Scene(4);
        // 1.1 s is enough for the first enemy to exist before Enemies[0] is read.
        Play.Run(1.1f);
        return Enemies[0];
    }

    [Fact]
    public void MineKillsPassingEnemiesAndTheOthersHurtThePlayer()
    {
        Play.Scene(4);
        Play.Run(3.5f);
        Assert.Equal("Wave 1", Player.waveInfoLabel.text);
        Assert.Equal(3, Player.miniMap.transform.childCount);
        VoxelEnemy first = Enemies[0];
        while (first.transform.position.z > 20.5f) Engine.Frame(0.02f);
        Exploder mine = GameObject.Find("Mine").GetComponent<Exploder>();
        mine.transform.position = first.transform.position + Vector3.up;
        // Calls Exploder.Explode on the Mine object with the argument "0,0,0".
        Program.Click("Mine", "Exploder.Explode", "0,0,0");
        Assert.True(first.currentDamage > 0);
        // The voxel count summed over all part volumes must fall below 598 after the blast.
        Assert.True(first.picaVoxelParts.Sum(p => p.GetComponent<Volume>().GetCurrentFrame().CountVoxels()) < 598);
        Assert.True(first.isDead);
        // The kill sets a slow-motion time scale, which the check after 3.1 s expects to be back
        // at 1.
        Assert.Equal(0.337f, Time.timeScale);
        // Kills are counted now, before the enemies that survived can reach the player.
        int killed = Enemies.Count(e => e.isDead);
        Assert.NotEqual("Targets: 0", Player.targetsInfoLabel.text);
        Play.Run(3.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(first.gameObject.activeSelf);
        Play.Run(14f);
        Assert.False(first.gameObject.activeSelf);
        // Each surviving enemy costs the player 10 hp out of 100; for example, with 1 killed the
        // two survivors leave 80.
        Assert.Equal(100f - 10f * (3 - killed), Player.hpSlider.value);
        Assert.Equal("Wave 2", Player.waveInfoLabel.text);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PartHealthComesFromVoxelsAndDeathFromHalfTheTotal()
    {
        VoxelEnemy enemy = FirstEnemy();
        Assert.Equal(108, Part(enemy, "Head").maxHealth);
        // Death comes once total damage goes past half of 298: 100 plus 49 makes 149, which is
        // exactly half and not enough, and 1 more reaches 150 and kills.
        Assert.Equal(298, enemy.totalHealth);
        Part(enemy, "Torso").UpdateDamage(100);
        Assert.False(enemy.isDead);
        Part(enemy, "Torso").UpdateDamage(49);
        Assert.False(enemy.isDead);
        Part(enemy, "Torso").UpdateDamage(1);
        Assert.True(enemy.isDead);
    }

    [Fact]
    public void LegsFallOffBodiesStayHeadsKill()
    {
        VoxelEnemy enemy = FirstEnemy();
        // Raised so that the torso and leg damage below cannot kill through the half-of-total
        // rule.
        enemy.totalHealth = 10000;
        EnemyVoxelPart torso = Part(enemy, "Torso"), leg = Part(enemy, "Thigh L");
        // Heavy torso damage leaves the torso attached under Body with no physics, but 40 damage
        // to a leg detaches it, gives it a rigidbody and switches the enemy to a limp.
        torso.UpdateDamage(200);
        Assert.Equal("Body", torso.transform.parent.name);
        Assert.Null(torso.GetComponent<Rigidbody>());
        leg.UpdateDamage(40);
        Assert.Null(leg.transform.parent);
        Assert.NotNull(leg.GetComponent<Rigidbody>());
        Assert.StartsWith("Limp", enemy.charAnimator.playing);
        Assert.False(enemy.isDead);
        // 109 is more than the head's 108 maximum, which kills even with totalHealth at 10000.
        Part(enemy, "Head").UpdateDamage(109);
        Assert.True(enemy.isDead);
    }

    [Fact]
    public void AHeadBlastPastHalfTheHealthCountsOneTarget()
    {
        VoxelEnemy enemy = FirstEnemy();
        // 150 is more than half of the 298 total, so one head hit both kills and adds one to the
        // target count.
        Part(enemy, "Head").UpdateDamage(150);
        Assert.True(enemy.isDead);
        Assert.Equal(1, VoxelFpsManager.Instance.deadZombies);
        Assert.Equal("Targets: 1", Player.targetsInfoLabel.text);
    }

    [Fact]
    public void EveryWalkAnimationCanBePicked()
    {
        FirstEnemy();
        GameObject prefab = Play.Find<VoxelFpsManager>("VoxelFpsManager").enemyPrefab;
        // Twelve enemies, 3 units apart at z 60; one frame lets each pick a walk. With this many,
        // both variants are expected to appear.
        VoxelEnemy[] crowd = Enumerable.Range(0, 12).Select(i => ((GameObject)Object.Instantiate(prefab, new Vector3(i * 3f, 0f, 60f), Quaternion.identity)).GetComponent<VoxelEnemy>()).ToArray();
        Engine.Frame(0.02f);
        Assert.Equal(new[] { "Walk 1", "Walk 2" }, crowd.Select(e => e.charAnimator.playing).Distinct().OrderBy(n => n));
        foreach (VoxelEnemy e in crowd) e.GetComponent<Wander>().StartLimp();
        Assert.Equal(new[] { "Limp 1", "Limp 2" }, crowd.Select(e => e.charAnimator.playing).Distinct().OrderBy(n => n));
    }

    [Fact]
    public void PlayerAtZeroHpEndsTheRunAndPauseWorks()
    {
        FirstEnemy();
        Player.PauseGame();
        // Pause uses a tiny time scale rather than 0, and a second call restores 1.
        Assert.Equal(0.0001f, Time.timeScale);
        Player.PauseGame();
        Assert.Equal(1f, Time.timeScale);
        // 99 damage leaves the player alive, and 1 more brings the total to 100, the full hp used
        // in the first test, which opens the game-over screen.
        VoxelFpsManager.Instance.DamagePlayer(99);
        Assert.False(MenuHandlerGameplay.Instance.gameoverCanvas.activeSelf);
        VoxelFpsManager.Instance.DamagePlayer(1);
        Assert.True(MenuHandlerGameplay.Instance.gameoverCanvas.activeSelf);
        // The run is over: a wave all dead brings no next wave.
        Play.Run(3f);
        // The whole wave is killed by hand after game over, and the label must still read Wave 1.
        foreach (VoxelEnemy e in Enemies) e.EnemyDied();
        Play.Run(5f);
        Assert.Equal("Wave 1", Player.waveInfoLabel.text);
    }
}
