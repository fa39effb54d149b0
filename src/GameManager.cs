using UnityEngine;

/// <summary>
/// Lives on "GameManagers". The run starts with the scene; EndGame shows the game-over canvas for
/// "Fail" and the win canvas for any other result.
/// </summary>
public class GameManager : ALRORIOSingleton<GameManager>
{
    public bool inGame;
    public float globalTimeScale = 1f;
    public GameObject playerObject;
    public GameObject vcc;

    void Awake()
    {
        if (playerObject == null)
        {
            playerObject = GameObject.FindGameObjectWithTag("Player");
        }
    }

    void Start()
    {
        inGame = true;
    }

    public void EndGame(string result)
    {
        inGame = false;
        MenuHandlerGameplay menu = MenuHandlerGameplay.Instance;
        menu.EnableMenu(result == "Fail" ? menu.gameoverCanvas : menu.gamewinCanvas);
    }
}
