/*
 * Builders for two scenes. MainMenu adds the menu handler, ad and shop managers, and a PlayersList
 * with a fixed set of five active indexes. It also adds a showcase voxel car with an orbit camera
 * aimed at it, and a mod handler whose panel starts hidden. Editor builds an editable voxel
 * vehicle and the tools that edit it. VoxelClickActions and LeanTapActions each hold a reference
 * to the other and to VoxelEditorManager, so both are added before either one's fields are filled.
 */
using Lean;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Build index 0, the main menu (showcase car, orbit camera, mod panel, editor button, shop), and
/// build index 1, the voxel vehicle editor.
/// </summary>
public static class MenuScenes
{
    public static void MainMenu()
    {
        Obj("MainMenu").AddComponent<MenuHandlerMainMenu>();
        Obj("AdManager").AddComponent<AdManager>();
        PlayersList players = Obj("PlayersList").AddComponent<PlayersList>();
        players.activePlayerIndexes = new[] { 0, 1, 2, 100, 101 };
        Obj("ShopManager").AddComponent<ShopManager>();
        Obj("EditorButton").AddComponent<EditorMenuHelper>();
        // The showcase car is the same 20 × 10 × 40 grid at 0.1 as the gameplay body, giving 2 × 1
        // × 4 units, raised 0.5.
        Transform car = Voxels(null, "ShowcaseCar", 20, 10, 40, 0.1f, 0f, 0.5f, 0f).transform;
        // The camera starts at (0, 3, -10) and orbits the car at distance 8.
        OrbitCamera orbit = Obj("Main Camera", null, 0f, 3f, -10f, "MainCamera").AddComponent<OrbitCamera>();
        orbit.gameObject.AddComponent<Camera>();
        orbit.target = car;
        orbit.distance = 8f;
        ModHandler mods = Obj("ModHandler").AddComponent<ModHandler>();
        // The mod panel starts inactive; the open and close buttons beside it stay active.
        Inactive(Obj("ModPanel", mods.transform));
        Obj("OpenModButton", mods.transform);
        Obj("CloseModButton", mods.transform);
    }

    public static void Editor()
    {
        // The editable vehicle uses the same grid as the gameplay bodies. Its VoxelColliderBox
        // goes on the volume object itself.
        PicaVoxel.Volume vehicle = Voxels(null, "Vehicle", 20, 10, 40, 0.1f);
        vehicle.gameObject.AddComponent<VoxelColliderBox>();
        VoxelEditorManager vem = Obj("VoxelEditorManager").AddComponent<VoxelEditorManager>();
        vem.eoVolume = vehicle;
        Camera cam = Obj("Main Camera", null, 0f, 0f, -6f, "MainCamera").AddComponent<Camera>();
        cam.gameObject.AddComponent<bl_CameraOrbit>();
        Obj("LeanTouch").AddComponent<LeanTouch>();
        GameObject tools = Obj("EditorTools");
        VoxelClickActions vca = tools.AddComponent<VoxelClickActions>();
        LeanTapActions lta = tools.AddComponent<LeanTapActions>();
        vca.lta = lta;
        vca.vem = vem;
        // Voxels gave the volume a single frame, so the current frame is that frame.
        vca.voxelFrameToEdit = vehicle.GetCurrentFrame();
        vca.voxelVolumeToEdit = vehicle;
        vca.activeVoxelColor = Color.red;
        lta.vca = vca;
        lta.vem = vem;
        lta.mainCam = cam;
        // Touches are read from the TouchPad's bl_OrbitTouchPad component.
        lta.touchArea = Obj("TouchPad").AddComponent<bl_OrbitTouchPad>();

        ColorOutliner outliner = Obj("Colors").AddComponent<ColorOutliner>();
        // There are three colour buttons, Red, Green and Blue, each a child of the outliner.
        outliner.colorButtons = new[] { ColorButton(outliner, "Red"), ColorButton(outliner, "Green"), ColorButton(outliner, "Blue") };
        ToggleButtonsTankMode toggles = Obj("TankModeToggles").AddComponent<ToggleButtonsTankMode>();
        toggles.toggleWheelsButton = Obj("ToggleWheels", toggles.transform);
        toggles.toggleTurretButton = Obj("ToggleTurret", toggles.transform);
        toggles.infoText = Label(toggles.transform, "Info");
        Obj("Storage").AddComponent<SaveAndLoadByteArray>();
    }

    /// <summary>
    /// Each button starts with its Outline disabled.
    /// </summary>
    static GameObject ColorButton(ColorOutliner outliner, string name)
    {
        GameObject b = Obj(name, outliner.transform);
        b.AddComponent<Outline>().enabled = false;
        return b;
    }
}
