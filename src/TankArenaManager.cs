/*
 * Each frame copies the active AI array from the VoxelArenaManager on SimulatorManager's object,
 * so StartTankGame and EndTankGame act on the current tanks. SetAiRunning enables or disables each
 * tank's TankAI and resumes or stops its agent. The label methods write text into a green label
 * that flashes for a second or a red one that stays shown, and UpdateScore adds to the score and
 * prints it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The tank arena's HUD and AI switch. The scene's VoxelArenaManager pools and spawns the AI tanks;
/// this keeps their list and pauses or resumes them.
/// </summary>
public class TankArenaManager : MonoBehaviour
{
    private static TankArenaManager _Instance;
    public static TankArenaManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<TankArenaManager>();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Starts empty rather than null, so SetAiRunning can loop over it before the first refresh.
    /// </summary>
    public Transform[] activeAiTransforms = new Transform[0];
    public Turret_CS tankTurret;
    public FP_Lookpad lookPad;
    public GameObject redTextLabel;
    public GameObject greenTextLabel;
    public Text scoreLabel;
    public int totalScore;

    void Update()
    {
        RefreshActiveAi();
    }

    void RefreshActiveAi()
    {
        // SimulatorManager's object must carry a VoxelArenaManager, or the next line meets a null
        // reference.
        VoxelArenaManager vam = SimulatorManager.I.GetComponent<VoxelArenaManager>();
        // A null array from the arena manager leaves the previous list in place instead of
        // clearing it.
        if (vam.activeAiTransforms != null)
        {
            activeAiTransforms = vam.activeAiTransforms;
        }
    }

    public void StartTankGame()
    {
        SetAiRunning(true);
    }

    public void EndTankGame()
    {
        SetAiRunning(false);
    }

    void SetAiRunning(bool running)
    {
        foreach (Transform t in activeAiTransforms)
        {
            // A tank without TankAI skips the enable step but still has its agent stopped or
            // resumed.
            TankAI.TankAI ai = t.GetComponent<TankAI.TankAI>();
            if (ai != null)
            {
                ai.enabled = running;
            }
            NavMeshAgent agent = t.GetComponent<NavMeshAgent>();
            // vdm is read whenever an agent exists, so each AI with an agent also needs a
            // VoxelDamageManager.
            VoxelDamageManager vdm = t.GetComponent<VoxelDamageManager>();
            // A crushed or parked tank keeps its agent as it is, so it stays still until it is
            // spawned again.
            if (agent != null && vdm.isActive && !vdm.isDead)
            {
                if (running)
                {
                    agent.Resume();
                }
                else
                {
                    agent.Stop();
                }
            }
        }
    }

    public void ShowGreen(string text)
    {
        StartCoroutine(ShowGreenLabel(text));
    }

    IEnumerator ShowGreenLabel(string text)
    {
        greenTextLabel.GetComponentInChildren<Text>().text = text;
        greenTextLabel.SetActive(true);
        // Each call runs its own coroutine, so with two overlapping calls the first to finish
        // hides the label while it shows the later text.
        yield return new WaitForSeconds(1f);
        greenTextLabel.SetActive(false);
    }

    public void ShowRedLoop(string text)
    {
        // Unlike the green label, this one stays shown; nothing here hides it.
        redTextLabel.GetComponentInChildren<Text>().text = text;
        redTextLabel.SetActive(true);
    }

    public void UpdateScore(int amount)
    {
        totalScore += amount;
        // For example, a total of 150 followed by UpdateScore(25) shows "Score: 175".
        scoreLabel.text = "Score: " + totalScore;
    }

    public void RecycleOpponent(int opponentIndex)
    {
        // Refreshes the list at once rather than waiting for the next Update; the index does not
        // change what happens.
        RefreshActiveAi();
    }
}
