/*
 * These tests cover the pick-ups in scene 2: coin, repair, boost, bomb and oil. The long test
 * drives the car through them under nitro. The others trigger a pick-up directly by sending
 * OnTriggerEnter with one of the player's child colliders. Results are read from the green message
 * label, the coin count, destroyedChunks, the boost meter and the sideways stiffness of the wheel
 * colliders. The last test moves to tank scene 3 and checks the health pick-up dropped by a
 * recycled tank.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PickUpTests
{
    static GameObject Player { get { return GameObject.Find("PlayerCar"); } }

    static void Enter(GameObject trigger, string colliderName)
    {
        // Sends OnTriggerEnter to every component on the trigger object. The collider passed is
        // the player's named child, so a pick-up sees it as the player entering.
        trigger.SendMessage("OnTriggerEnter", Player.transform.FindChild(colliderName).GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
    }

    [Fact]
    public void DrivingThroughThePickUpsAndTheOil()
    {
        Play.Scene(2);
        Engine.SetAxis("Nitro", 1f);
        VoxelDamageManager damage = Player.GetComponent<VoxelDamageManager>();
        Play.Run(1f);
        // Damage is set high enough that the repair has something to remove.
        damage.destroyedChunks = 2500;
        HashSet<string> shown = new HashSet<string>();
        float slipped = 0f, boostAfter = 0f;
        bool restored = false;
        // Runs 400 frames of 0.02 seconds, eight seconds in all, stepped one frame at a time. Each
        // frame records the green label text, time spent on oil, whether the stiffness came back
        // afterwards, and the meter on the first frame after Boost is gone.
        for (int i = 0; i < 400; i++)
        {
            Engine.Frame(0.02f);
            shown.Add(Play.Arena.greenTextLabel.GetComponent<Text>().text);
            // A stiffness of 0.25 marks the car as on oil. Time is summed in 0.02 second steps, so
            // the check against 1.98 allows for float rounding on about two seconds of slip.
            if (Player.GetComponentInChildren<WheelCollider>().sidewaysFriction.stiffness == 0.25f) slipped += 0.02f;
            else restored |= slipped > 0f;
            if (GameObject.Find("Boost") == null && boostAfter == 0f) boostAfter = Player.GetComponent<PlayerHandler>().currentBoost;
        }
        Assert.Equal("25", MenuHandlerGameplay.Instance.coinsNumberLabel.text);
        Assert.Contains("33% HP repaired!!!", shown);
        // The repair takes destroyedChunks from 2500 down to 500.
        Assert.Equal(500, damage.destroyedChunks);
        Assert.Contains("Boost added!!!", shown);
        Assert.True(boostAfter > 50f);
        // The bomb has either gone off, so its blast object exists, or it is already gone.
        Assert.True(GameObject.Find("BombBlast") != null || GameObject.Find("Bomb") == null);
        Assert.True(slipped > 1.98f, slipped + " " + Player.transform.position);
        Assert.True(restored);
        Assert.All(new[] { "Coin", "Repair", "Boost", "Bomb" }, n => Assert.Null(GameObject.Find(n)));
    }

    [Fact]
    public void PickUpGrantsOnceAndIsGoneSoonAfter()
    {
        Play.Scene(2);
        Play.Run(0.1f);
        GameObject coin = GameObject.Find("Coin");
        Enter(coin, "Body");
        // Entering twice still grants 25 coins, not 50, and the coin is gone 0.12 seconds later.
        Enter(coin, "Body");
        Assert.Equal(25, Player.GetComponent<PlayerHandler>().totalCoins);
        Play.Run(0.12f);
        Assert.Null(GameObject.Find("Coin"));
    }

    [Fact]
    public void RepairStopsAtZeroDamage()
    {
        Play.Scene(2);
        Play.Run(0.6f);
        VoxelDamageManager damage = Player.GetComponent<VoxelDamageManager>();
        damage.destroyedChunks = 500;
        // A repair with only 500 chunks lost stops at 0 and goes no lower.
        Play.Arena.UpdatePlayerHealth();
        Assert.Equal(0, damage.destroyedChunks);
    }

    [Fact]
    public void OilRestoresEachCarsOwnWheels()
    {
        Play.Scene(2, "_spawnDelayCar", "1");
        Play.Run(5.1f);
        GameObject oil = GameObject.Find("Oil");
        Transform opponent = Play.Arena.activeAiTransforms[0];
        WheelCollider[] theirs = opponent.GetComponentsInChildren<WheelCollider>();
        // The opponent's wheels are given a stiffness of 2, so restoring can be told apart from
        // resetting to the player's value of 1.
        foreach (WheelCollider w in theirs) w.sidewaysFriction = new WheelFrictionCurve { stiffness = 2f };
        Enter(oil, "Chasis");
        Play.Run(0.5f);
        // The opponent hits the oil 0.5 seconds after the player. At the check 1.6 seconds later
        // the player, 2.1 seconds in, has its own value of 1 back, while the opponent, 1.6 seconds
        // in, is still at 0.25. Another 0.5 seconds restores the opponent's 2, so a slip lasts
        // between 1.6 and 2.1 seconds.
        oil.SendMessage("OnTriggerEnter", opponent.FindChild("Chasis").GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        Assert.All(theirs, w => Assert.Equal(0.25f, w.sidewaysFriction.stiffness));
        Play.Run(1.6f);
        Assert.All(Player.GetComponentsInChildren<WheelCollider>(), w => Assert.Equal(1f, w.sidewaysFriction.stiffness));
        Assert.All(theirs, w => Assert.Equal(0.25f, w.sidewaysFriction.stiffness));
        Play.Run(0.5f);
        Assert.All(theirs, w => Assert.Equal(2f, w.sidewaysFriction.stiffness));
    }

    [Fact]
    public void RecycledTankDropsHealthWhereItWasCrushed()
    {
        Play.Scene(3);
        Play.Run(5.1f);
        VoxelDamageManager tank = Play.Arena.activeAiTransforms[0].GetComponent<VoxelDamageManager>();
        // Passing its full totalHP to UpdateChunks crushes the tank in one call. About 16.6
        // seconds later a HealthPickUp clone lies within 0.5 of where it was crushed, and the tank
        // is parked.
        tank.UpdateChunks(tank.totalHP, tank.voxelVolume.gameObject);
        Vector3 crushedAt = tank.transform.position;
        Play.Run(16.6f);
        GameObject health = GameObject.Find("HealthPickUp(Clone)");
        Assert.True((health.transform.position - crushedAt).magnitude < 0.5f);
        Assert.Equal(Play.Arena.inactivePosition.position, tank.transform.position);
        // In the tank arena a chassis that reaches it repairs the player, once even when it is on the body layer.
        GameObject player = GameObject.Find("PlayerTank");
        player.transform.FindChild("Chasis").gameObject.layer = LayerMask.NameToLayer("PlayerBody");
        player.GetComponent<VoxelDamageManager>().destroyedChunks = 5000;
        player.transform.position = health.transform.position;
        Play.Run(0.1f);
        // One repair takes destroyedChunks from 5000 down to 3000.
        Assert.Equal(3000, player.GetComponent<VoxelDamageManager>().destroyedChunks);
    }
}
