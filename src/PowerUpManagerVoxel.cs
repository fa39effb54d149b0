/*
 * Routes pick-up events: repair and boost go to the VoxelArenaManager on the same object, coins
 * add to the player's total and refresh the coin label, and DropHealth spawns a health pick-up.
 */
using UnityEngine;

/// <summary>
/// On SimulatorManager's object: receives PowerUpVoxel's messages and drops health pick-ups.
/// </summary>
public class PowerUpManagerVoxel : MonoBehaviour
{
    public GameObject healthPowerUp;

    void RepairPowerUp(GameObject powerUp)
    {
        gameObject.GetComponent<VoxelArenaManager>().UpdatePlayerHealth();
    }

    void BoostPowerUp(GameObject powerUp)
    {
        gameObject.GetComponent<VoxelArenaManager>().UpdatePlayerBoost();
    }

    void CoinCollected(GameObject coin)
    {
        PlayerHandler ph = GameManager.I.playerObject.GetComponent<PlayerHandler>();
        ph.totalCoins += coin.GetComponent<PowerUpVoxel>().coinValue;
        MenuHandlerGameplay.Instance.coinsNumberLabel.text = ph.totalCoins.ToString();
    }

    public void DropHealth(Transform at)
    {
        // The pick-up appears at the transform's position with no rotation, whatever way the
        // transform faces.
        Instantiate(healthPowerUp, at.position, Quaternion.identity);
    }
}
