/*
 * Holds scene references for the FPS player's weapon, cameras, minimap and HUD, and passes pause
 * requests to MenuHandlerGameplay.
 */
using UnityEngine;
using UnityEngine.UI;
using PicaVoxel;

public class VoxelFpsPlayer : MonoBehaviour
{

    public Transform weaponTransform;
    public GameObject mainCamera;
    public GameObject uiCamera;
    public MiniMap miniMap;

    //Player Stats UI
    public Slider hpSlider;
    public Text waveInfoLabel;
    public Text targetsInfoLabel;

    public void PauseGame()
    {
        MenuHandlerGameplay.Instance.PauseGame();
    }
}
