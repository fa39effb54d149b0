/*
 * These tests load arena scene 2 and check the opponent pool that Play.Arena exposes: opponents
 * spawning, being crushed, being recycled and parked, the score and UI labels, and the pref keys
 * that change the spawn interval and cap. Each test begins with Play.Scene, which resets the
 * engine and stores any pref pairs before the scene loads. It then advances simulated time in
 * fixed steps with Play.Run and reads public fields and label texts. Each run length is chosen so
 * the state being asserted is already in place.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArenaTests
{

    [Fact]
    public void OpponentSpawnsCrashesIsCrushedAndIsRecycled()
    {
        Play.Scene(2, "isSpecial", "No");
        Play.Run(5.1f);
        Assert.Single(Play.Arena.activeAiTransforms);
        Assert.Equal("Opponent ready!", Play.Arena.greenTextLabel.GetComponent<Text>().text);
        VoxelDamageManager player = Play.Find<VoxelDamageManager>("PlayerCar");

        // Polls every half second, up to 60 times (30 simulated seconds), and stops at the first
        // pooled opponent whose isDead is set. The search covers allAiTransforms, not only the
        // active ones.
        VoxelDamageManager wreck = null;
        for (int i = 0; i < 60 && wreck == null; i++)
        {
            Play.Run(0.5f);
            wreck = Play.Arena.allAiTransforms.Select(t => t.GetComponent<VoxelDamageManager>()).FirstOrDefault(v => v.isDead);
        }
        Assert.NotNull(wreck);
        // The crash that killed the opponent also cost the player chunks and raised the arena's
        // totalDamage.
        Assert.True(player.destroyedChunks > 0);
        Assert.True(Play.Arena.totalDamage > 0);
        Assert.Equal("Opponents crushed: 1", Play.Arena.oppCounterLabel.text);
        Assert.Equal("Opponent crushed!", Play.Arena.redTextLabel.GetComponent<Text>().text);
        // About 1.3 seconds after a crush, the green label switches from the crush message to
        // "Time Added!".
        Play.Run(1.3f);
        Assert.Equal("Time Added!", Play.Arena.greenTextLabel.GetComponent<Text>().text);

        // After 15.5 more seconds the wreck has been recycled. It is revived but inactive, its
        // destroyedChunks is back to 0, its voxel volume is full again at 8000, and it is parked
        // at inactivePosition.
        Play.Run(15.5f);
        Assert.False(wreck.isDead);
        Assert.False(wreck.isActive);
        Assert.Equal(0, wreck.destroyedChunks);
        Assert.Equal(8000, wreck.voxelVolume.GetCurrentFrame().CountVoxels());
        Assert.Equal(Play.Arena.inactivePosition.position, wreck.transform.position);
        // Parked off the walkable ground, it stays there until a spawn tick sends it out again.
        Play.Arena.maxOpponents = 0;
        // With maxOpponents at 0 no spawn tick may take the parked wreck, so ten seconds later it
        // is still at inactivePosition.
        Play.Run(10f);
        Assert.Equal(Play.Arena.inactivePosition.position, wreck.transform.position);
        // Engine.errors collects errors raised during the run; the test requires that list to be
        // empty.
        Assert.Empty(Engine.errors);
    }

    /// <summary>
    /// The same damage of 10 shows as $4 in normal mode and as $2 when isSpecial is "Yes". The
    /// special mode also shrinks the opponent exploder's radius from 0.8 to 0.6 and limits it to
    /// SelfOnly.
    /// </summary>
    [Theory]
    [InlineData("No", 4)]
    [InlineData("Yes", 2)]
    public void ScoreIsDamageScaledDown(string special, int score)
    {
        Play.Scene(2, "isSpecial", special);
        Play.Run(0.1f);
        Play.Arena.UpdateScore(10);
        Assert.Equal("Total Damage: $" + score, Play.Arena.scoreLabel.text);
        // The pool is already filled a tenth of a second after start, so allAiTransforms[0] exists
        // before any opponent has spawned.
        PicaVoxel.Exploder exploder = Play.Arena.allAiTransforms[0].FindChild("Exploder").GetComponent<PicaVoxel.Exploder>();
        Assert.Equal(special == "Yes" ? 0.6f : 0.8f, exploder.ExplosionRadius);
        Assert.Equal(special == "Yes", exploder.ExplodeTarget == PicaVoxel.Exploder.ExplodeTargets.SelfOnly);
    }

    [Fact]
    public void SuperBounceModePushesTheHitBody()
    {
        Play.Scene(2, "_superBounceMode", "1");
        Play.Run(5.1f);
        Transform opponent = Play.Arena.activeAiTransforms[0];
        Rigidbody body = opponent.GetComponent<Rigidbody>();
        // Velocity is zeroed first, so any speed measured afterwards can only come from the
        // collision handler.
        body.velocity = Vector3.zero;
        // The Collision is built by hand with the opponent's Chasis collider and one contact at
        // the opponent's position. SendMessage then hands it to every component on PlayerCar, and
        // DontRequireReceiver avoids an error if none handles it.
        Collision hit = new Collision { collider = opponent.FindChild("Chasis").GetComponent<Collider>(), contacts = new[] { new ContactPoint { point = opponent.position } } };
        GameObject.Find("PlayerCar").SendMessage("OnCollisionEnter", hit, SendMessageOptions.DontRequireReceiver);
        Assert.True(body.velocity.magnitude > 1f);

        // The opponent's own contact with the player pushes nothing, and a later crash still costs it voxels.
        opponent.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = GameObject.Find("PlayerCar").transform.FindChild("Chasis").GetComponent<Collider>(), contacts = hit.contacts }, SendMessageOptions.DontRequireReceiver);
        Play.Run(0.2f);
        // The coin's collider stands in for any object other than the player; hitting it still
        // counts as a crash that removes chunks.
        opponent.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = GameObject.Find("Coin").GetComponent<Collider>(), contacts = hit.contacts }, SendMessageOptions.DontRequireReceiver);
        Play.Run(0.1f);
        Assert.True(opponent.GetComponent<VoxelDamageManager>().destroyedChunks > 0);
    }

    [Fact]
    public void PrefsSetTheSpawnIntervalAndCap()
    {
        Play.Scene(2, "_spawnDelayCar", "2", "_maxOpponentsCar", "3");
        // With a 2 second delay and a cap of 3, three opponents are active by 9.1 seconds.
        Play.Run(9.1f);
        Assert.Equal(3, Play.Arena.activeAiTransforms.Length);
        // While spawns are in use, allSpanPositions holds fewer positions than spawnPositions.
        // Eight seconds later it holds the same set again; both sides are sorted by name, so list
        // order does not matter.
        Assert.Equal(2, Play.Arena.allSpanPositions.Count);
        Play.Run(4f);
        Assert.Equal(3, Play.Arena.currentOpponentCount);
        Play.Run(4f);
        Assert.Equal(Play.Arena.spawnPositions.OrderBy(t => t.name), Play.Arena.allSpanPositions.OrderBy(t => t.name));
    }

    [Fact]
    public void PoolHoldsEveryOpponentKind()
    {
        Play.Scene(2);
        Play.Run(0.1f);
        // Distinct folds the many clones of each kind into one name, and OrderBy makes the
        // comparison independent of pool order.
        Assert.Equal(new[] { "LaserCar(Clone)", "OpponentCar(Clone)" }, Play.Arena.allAiTransforms.Select(t => t.name).Distinct().OrderBy(n => n));
    }

    [Fact]
    public void PlayerCrushedEndsTheRun()
    {
        // CarIndex 1 with ResistValue_1 of 12.3 gives the player a totalHP of 6013. Passing all of
        // it to UpdateChunks crushes the car in one call.
        Play.Scene(2, "CarIndex", "1", "ResistValue_1", "12.3");
        Play.Run(1f);
        VoxelDamageManager player = Play.Find<VoxelDamageManager>("PlayerCar");
        Assert.Equal(6013, player.totalHP);
        player.UpdateChunks(player.totalHP, player.voxelVolume.gameObject);
        Assert.Equal("Player crushed!", Play.Arena.redTextLabel.GetComponent<Text>().text);
        // About 3.1 seconds after the crush, the run has ended: a banner ad is logged, the
        // game-over canvas is up and inGame is false.
        Play.Run(3.1f);
        Assert.True(Play.Logged("Ad: banner shown"));
        Assert.True(MenuHandlerGameplay.Instance.gameoverCanvas.activeSelf);
        Assert.False(GameManager.I.inGame);
    }
}
