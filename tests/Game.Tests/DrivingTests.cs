/*
 * These tests drive PlayerCar in scene 2 with the Nitro axis and with direct calls. They check the
 * VehicleController limits, the PlayerHandler boost meter, the super-boost sequence of slow time,
 * wider field of view and warp particle, and the highway steering clamp. The static properties
 * look up their objects again on every access, so they stay valid after each Play.Scene reload.
 */
using EVP;
using UnityEngine;
using Xunit;

public class DrivingTests
{
    static GameObject Player { get { return GameObject.Find("PlayerCar"); } }
    static PlayerHandler Handler { get { return Player.GetComponent<PlayerHandler>(); } }
    /// <summary>
    /// WarpBoost is read from GameManager.I.vcc rather than from the player object.
    /// </summary>
    static WarpBoost Warp { get { return GameManager.I.vcc.GetComponent<WarpBoost>(); } }

    // The scene's boost pick-up lies on the way; these tests take it away.
    static void Scene()
    {
        Play.Scene(2);
        GameObject.Find("Boost").SetActive(false);
    }

    [Fact]
    public void NitroThenSuperBoost()
    {
        Scene();
        VehicleController vc = Player.GetComponent<VehicleController>();
        Play.Run(1f);
        Engine.SetAxis("Nitro", 1f);
        // Three seconds of nitro raise the drive force from 2000 to 4000 and the top speed from 20
        // to 35, and drain the meter to about 40.
        Play.Run(3f);
        Assert.Equal(1f, vc.throttleInput);
        Assert.Equal(4000f, vc.maxDriveForce);
        Assert.Equal(35f, vc.maxSpeedForward);
        Assert.True(Handler.boostParticles.activeSelf);
        Assert.InRange(Handler.currentBoost, 39f, 41f);
        Assert.True(Player.transform.position.z > 2f);

        Engine.SetAxis("Nitro", 0f);
        float released = Player.GetComponent<Rigidbody>().velocity.magnitude;
        // Four seconds after release the meter has recovered from about 40 to about 60, roughly 5
        // per second. The car has also lost more than half its speed.
        Play.Run(4f);
        Assert.Equal(0f, vc.throttleInput);
        Assert.True(Player.GetComponent<Rigidbody>().velocity.magnitude < released / 2f);
        Assert.Equal(2000f, vc.maxDriveForce);
        Assert.Equal(20f, vc.maxSpeedForward);
        Assert.InRange(Handler.currentBoost, 59f, 61f);

        float speed = Player.GetComponent<Rigidbody>().velocity.magnitude;
        // Program.Click calls DoSuperBoost by name, as a button would. The meter drops from about
        // 60 to about 10, so a super boost costs about 50. Time runs at half speed, the field of
        // view widens to 70, and the car gains more than 20 of speed at once.
        Program.Click("PlayerCar", "PlayerHandler.DoSuperBoost", null);
        Assert.InRange(Handler.currentBoost, 9f, 11f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(70f, Handler.fov);
        Assert.True(Warp.warpParticle.activeSelf);
        Assert.True(Player.GetComponent<Rigidbody>().velocity.magnitude > speed + 20f);
        // The steps unwind in order. After 1.62 seconds the field of view is 60 and the particle
        // is off. After another 0.42 seconds time is back to 1 and fov equals fovCache. A second
        // later the camera itself shows fovCache.
        Play.Run(1.62f);
        Assert.Equal(60f, Handler.fov);
        Assert.False(Warp.warpParticle.activeSelf);
        Play.Run(0.42f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Handler.fovCache, Handler.fov);
        Play.Run(1f);
        Assert.Equal(Handler.fovCache, Warp.mainCam.fieldOfView);
    }

    [Fact]
    public void BoostStaysWithinItsBounds()
    {
        Scene();
        Engine.SetAxis("Nitro", 1f);
        Play.Run(6f);
        // Six seconds of nitro empty the meter down to its floor near zero and no lower.
        // Twenty-five seconds of recovery then stop it at exactly 100.
        Assert.InRange(Handler.currentBoost, 0f, 0.11f);
        Engine.SetAxis("Nitro", 0f);
        Play.Run(25f);
        Assert.Equal(100f, Handler.currentBoost);
    }

    [Fact]
    public void SuperBoostNeedsMoreThan51()
    {
        Play.Scene(2);
        Play.Run(0.5f);
        // A meter of exactly 51 is not enough, so the test pins a strict greater-than. Recovery is
        // set to 0 so the meter can change only through DoSuperBoost.
        Handler.currentBoost = 51f;
        Handler.boostRecoverRate = 0f;
        Handler.DoSuperBoost();
        Assert.Equal(51f, Handler.currentBoost);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Warp.warpParticle.activeSelf);
    }

    [Fact]
    public void HighwayKeepsTheCarStraightAndInside()
    {
        Play.Scene(2);
        Play.Run(0.5f);
        Handler.isHighway = true;
        VehicleController vc = Player.GetComponent<VehicleController>();
        Play.Run(0.1f);
        // With no input, highway mode keeps center at 0 and the front wheel straight.
        Assert.Equal(0f, Handler.center);
        Assert.Equal(0f, vc.wheels[0].wheelCollider.steerAngle);

        Player.transform.rotation = Quaternion.Euler(0f, 10f, 0f);
        Play.Run(0.1f);
        // A 10 degree yaw is met by a -10 degree steer angle (to two decimals), which turns the
        // car back parallel to the road.
        Assert.Equal(-10f, vc.wheels[1].wheelCollider.steerAngle, 2);

        Player.transform.rotation = Quaternion.identity;
        Player.transform.position = new Vector3(12f, 0.51f, 0f);
        vc.steerInput = 1f;
        Play.Run(0.1f);
        // At x = 12, steering further right is held at 0, while steering left gets the full
        // -maxSteerAngle. Within 5 seconds the car is back under x = 10.
        Assert.Equal(0f, vc.wheels[0].wheelCollider.steerAngle);
        vc.steerInput = -1f;
        Play.Run(0.1f);
        Assert.Equal(-vc.maxSteerAngle, vc.wheels[0].wheelCollider.steerAngle);
        Assert.True(Player.transform.position.x < 12f);
        Play.Run(5f);
        Assert.True(Player.transform.position.x < 10f);
    }
}
