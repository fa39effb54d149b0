/*
 * These tests cover the voxel editor in scene 1. Screen touches are made with Engine.SetMouse, and
 * SetClickAction picks what a touch does: 0 adds a voxel, 1 removes one and 2 recolours one. Each
 * test changes the current frame of the "Vehicle" volume and checks its voxel count. It also
 * checks how many voxels the Red property counts. Other tests check entry from the menu, the tank
 * turret toggle, and switching between tapping and camera orbit.
 */
using System.Linq;
using PicaVoxel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
    static Frame Vehicle { get { return Play.Find<Volume>("Vehicle").GetCurrentFrame(); } }
    static VoxelEditorManager Manager { get { return Play.Find<VoxelEditorManager>("VoxelEditorManager"); } }
    /// <summary>
    /// Counts active voxels whose green channel is zero. The untouched vehicle has none, so this
    /// tells created and painted voxels apart from the original ones.
    /// </summary>
    static int Red { get { return Vehicle.Voxels.Count(v => v.Active && v.Color.g == 0); } }

    /// <summary>
    /// Presses at a screen point, holds for the given time and releases. It then waits 0.7 seconds
    /// so the next touch starts clear of this one.
    /// </summary>
    static void Touch(float x, float y, float seconds)
    {
        Engine.SetMouse(true, new Vector3(x, y, 0f));
        Play.Run(seconds);
        Engine.SetMouse(false, new Vector3(x, y, 0f));
        Play.Run(0.7f);
    }

    static void Editor()
    {
        Play.Scene(1);
        // Tapping must be switched on through LeanTapActions.SetTapBool before any touch edits the
        // vehicle.
        Program.Click("EditorTools", "LeanTapActions.SetTapBool", "true");
        Play.Run(0.4f);
    }

    [Fact]
    public void FromTheMenuIntoTheEditorAndEditByTouch()
    {
        Play.Scene(0);
        Play.Run(1f);
        // Loading the editor stores editingVehicleIndex 0 and logs an interstitial ad. After 1.1
        // seconds the editor's info label reads the wheels toggle.
        Program.Click("EditorButton", "EditorMenuHelper.LoadVoxelEditor", null);
        Assert.Equal(0, PlayerPrefs.GetInt("editingVehicleIndex"));
        Assert.True(Play.Logged("Ad: interstitial"));
        Play.Run(1.1f);
        Assert.Equal("Toggle Wheels Display", Play.Find<Text>("Info").text);

        Program.Click("EditorTools", "LeanTapActions.SetTapBool", "true");
        Play.Run(0.2f);
        Program.Click("VoxelEditorManager", "VoxelEditorManager.SetClickAction", "1");
        // The first touch after choosing action 1 leaves the count at 8000. A second touch 0.2
        // seconds later removes one voxel, leaving 7999.
        Touch(640f, 360f, 0.1f);
        Assert.Equal(8000, Vehicle.CountVoxels());
        Play.Run(0.2f);
        Touch(640f, 360f, 0.1f);
        Assert.Equal(7999, Vehicle.CountVoxels());
        Program.Click("VoxelEditorManager", "VoxelEditorManager.SetClickAction", "0");
        // Action 0 adds the voxel back, and the new one counts as red.
        Touch(640f, 360f, 0.1f);
        Assert.Equal(8000, Vehicle.CountVoxels());
        Assert.Equal(1, Red);
        Program.Click("VoxelEditorManager", "VoxelEditorManager.SetClickAction", "2");
        // Action 2, touched a little to the right, recolours a voxel without changing the count,
        // so Red goes from 1 to 2.
        Touch(700f, 360f, 0.1f);
        Assert.Equal(8000, Vehicle.CountVoxels());
        Assert.Equal(2, Red);
        // A line from above the vehicle recolours the column of voxels under it.
        Play.Find<VoxelClickActions>("EditorTools").FindVoxelLine(new Vector3(0.55f, 3f, 1.55f), new Vector3(0.55f, 0.45f, 1.55f));
        // The red count rises from 2 to 12.
        Assert.Equal(12, Red);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void CreateNeedsAnEmptyCellInFrontAndMissesChangeNothing()
    {
        Editor();
        Manager.SetClickAction(0);
        // On a fresh vehicle, action 0 at the centre adds nothing and paints nothing.
        Touch(640f, 360f, 0.1f);
        Assert.Equal(8000, Vehicle.CountVoxels());
        Assert.Equal(0, Red);
        Manager.SetClickAction(1);
        // A touch near the screen corner misses the vehicle and removes nothing.
        Touch(5f, 5f, 0.1f);
        Assert.Equal(8000, Vehicle.CountVoxels());
    }

    [Fact]
    public void HeldTouchEditsOncePerTapDelay()
    {
        Editor();
        Manager.SetClickAction(1);
        // Holding action 1 for one second removes exactly two voxels, not one per frame.
        Touch(640f, 360f, 1f);
        Assert.Equal(7998, Vehicle.CountVoxels());
    }

    [Fact]
    public void TankIndexesShowTheTurretToggle()
    {
        Play.Scene(0);
        // With activePlayerIndex 3, the editor shows the turret toggle and no wheel toggle.
        ShopManager.Instance.activePlayerIndex = 3;
        Play.Find<EditorMenuHelper>("EditorButton").LoadVoxelEditor();
        Play.Run(1.1f);
        Assert.Equal("Toggle Turret Display", Play.Find<Text>("Info").text);
        Assert.True(GameObject.Find("ToggleTurret") != null);
        Assert.Null(GameObject.Find("ToggleWheels"));
    }

    [Fact]
    public void ToggleTapOrbitAndOutline()
    {
        Play.Scene(1);
        Play.Run(0.1f);
        // Turning tapping on also turns off the camera orbit and the touch pad, so a drag cannot
        // both edit and rotate.
        Program.Click("EditorTools", "LeanTapActions.ToggleTapOrbit", null);
        Assert.True(Play.Find<LeanTapActions>("EditorTools").canTap);
        Assert.False(Play.Find<bl_CameraOrbit>("Main Camera").enabled);
        Assert.False(Play.Find<bl_OrbitTouchPad>("TouchPad").enabled);
        Program.Click("Colors", "ColorOutliner.ToggleOutline", "Green");
        // ToggleOutline("Green") leaves only the Green swatch outlined.
        Assert.Equal(new[] { false, true, false }, new[] { "Red", "Green", "Blue" }.Select(n => Play.Find<Outline>(n).enabled));
    }
}
