/*
 * These tests cover small scene scripts: the menu camera that orbits the showcase car and the mod
 * panel buttons, the blinking slow-motion label in scene 4, and SmartCollider taking a mesh for
 * its MeshCollider.
 */
using UnityEngine;
using Xunit;

public class SmallScriptTests
{
    [Fact]
    public void OrbitCameraCirclesTheShowcaseCar()
    {
        Play.Scene(0);
        Transform cam = GameObject.Find("Main Camera").transform, car = GameObject.Find("ShowcaseCar").transform;
        Play.Run(3f);
        float yaw = cam.eulerAngles.y;
        // The camera keeps a 2 degree pitch and sits at offset (0, 1, -8), turned by its own
        // rotation, so its distance to the car is constant while its yaw grows by more than 5
        // degrees a second.
        Assert.Equal(2f, cam.eulerAngles.x, 1);
        Assert.Equal(new Vector3(0f, 1f, -8f).magnitude, (cam.position - car.position).magnitude, 2);
        Assert.Equal(car.position + cam.rotation * new Vector3(0f, 1f, -8f), cam.position);
        Play.Run(1f);
        Assert.True(cam.eulerAngles.y > yaw + 5f);

        // Open and close find the panel by the name passed as the argument.
        Program.Click("ModHandler", "ModHandler.OpenModPanel", "ModPanel");
        Assert.NotNull(GameObject.Find("ModPanel"));
        Program.Click("ModHandler", "ModHandler.CloseModPanel", "ModPanel");
        Assert.Null(GameObject.Find("ModPanel"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SlowMotionLabelBlinksWhileEnabled()
    {
        Play.Scene(4);
        SloMoCamUI slomo = Play.Find<SloMoCamUI>("SloMoUI");
        Play.Run(0.1f);
        // The label is shown at 0.1 seconds, hidden at 0.4 and shown again at 0.7. Disabling the
        // script hides it at once, and it stays hidden.
        Assert.True(slomo.bgImg.activeSelf && slomo.textLabel.activeSelf);
        Play.Run(0.3f);
        Assert.False(slomo.bgImg.activeSelf || slomo.textLabel.activeSelf);
        Play.Run(0.3f);
        Assert.True(slomo.bgImg.activeSelf && slomo.textLabel.activeSelf);
        slomo.enabled = false;
        Assert.False(slomo.bgImg.activeSelf || slomo.textLabel.activeSelf);
        Play.Run(0.7f);
        Assert.False(slomo.bgImg.activeSelf || slomo.textLabel.activeSelf);
    }

    [Theory]
    [InlineData(false, "Chunk Rear")]
    [InlineData(true, "Chunk Front")]
    public void SmartColliderTakesItsChunksMesh(bool isFront, string chunk)
    {
        Play.Scene(2);
        SmartCollider smart = Play.Find<SmartCollider>("SmartCollider");
        smart.isFront = isFront;
        // The collider has no mesh at 0.9 seconds and has one by 1.1. isFront picks "Chunk Front"
        // over "Chunk Rear".
        Play.Run(0.9f);
        Assert.Null(smart.GetComponent<MeshCollider>().sharedMesh);
        Play.Run(0.2f);
        Assert.Equal(chunk, smart.GetComponent<MeshCollider>().sharedMesh.name);
        Assert.Equal(2f, smart.GetComponent<MeshCollider>().sharedMesh.bounds.size.z);
    }
}
