/*
 * Runs the in-game menus and pause state. Start reads the saved sound and music settings and sets
 * the time scale. Button handlers switch canvases, pause or freeze play, and load scenes.
 * EnableMenu is the shared step that hides the options, loading, exit and gameplay canvases before
 * showing one. Pausing and the options menu mute every AudioSource except those on a Soundtracks
 * object, so music keeps playing. Settings live in PlayerPrefs under keys prefixed by
 * PlayersList.Instance.getPrefsPrefix().
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MenuHandlerGameplay : MonoBehaviour {

    private static MenuHandlerGameplay _Instance;
    /// <summary>
    /// Finds the scene's MenuHandlerGameplay on first use and caches it. Unity's == treats a
    /// destroyed object as null, so the search runs again after the cached one is destroyed. The
    /// getter returns null if none exists.
    /// </summary>
    public static MenuHandlerGameplay Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<MenuHandlerGameplay>();
            }
            return _Instance;
        }
    }

    public JSON_CrossPromo[] CrossPromos;

    /// <summary>
    /// totalEnergyBar, totalHPBar, overSpeedBar and lostPointsLabel are written by PlayerHandler
    /// through Instance, not by this class.
    /// </summary>
    public Slider totalEnergyBar;
    public Slider totalHPBar;
    public Text totalPointsLabel;
    public Animator overSpeedBar;
    public Text coinsNumberLabel;
    public Text ringsNumberLabel;
    public GameObject gameplayCanvas;
    public GameObject gameoverCanvas;
    public GameObject gamewinCanvas;
    public GameObject loadingCanvas;
    public GameObject exitMenu;

    public AudioClip batterySFX;
    public AudioClip coinsSFX;
    public AudioClip lowBatterySFX;
    public AudioClip crashSFX;
    public AudioClip blastSFX;

    public GameObject optionsMenu;
    public Image soundSprite;
    public Sprite soundsONSprite;
    public Sprite soundsOFFSprite;
    public bool optionsMenuOn;
    public bool exitMenuOn;
    public bool soundsOn;

    public GameObject lostPointsLabel;

    public GameObject[] disabledOnWeb;

    public AudioSource musicSource;

    public bool gamePaused;

    public bool customCombinedUI;

    // Use this for initialization
    void Start () {
        // Requires a Soundtracks object in the scene; its AudioSource is the one the MusicVolume
        // setting switches on or off.
        Soundtracks s = FindObjectOfType<Soundtracks>();
        musicSource = s.gameObject.GetComponent<AudioSource>();

        // The global time scale is read only when an object named GameManagers exists; otherwise
        // play runs at scale 1.
        if (GameObject.Find("GameManagers") != null)
        {
            Time.timeScale = ALRORIOSingleton<GameManager>.I.globalTimeScale;
        }
        else
        {
            Time.timeScale = 1f;
        }

        // A missing PlayerVolume key leaves AudioListener.volume as it is and counts as sound on.
        // A stored 0 mutes, and any other value restores full volume.
        if (!PlayerPrefs.HasKey(PlayersList.Instance.getPrefsPrefix() + "PlayerVolume"))
        {
            soundsOn = true;
        }
        else
        {
            if (PlayerPrefs.GetInt(PlayersList.Instance.getPrefsPrefix() + "PlayerVolume") == 0)
            {
                AudioListener.volume = 0;
                soundsOn = false;
            }
            else
            {
                AudioListener.volume = 1;
                soundsOn = true;
            }
        }

        // MusicVolume follows the same rule, but it enables or disables the music AudioSource
        // component instead of changing volume.
        if (!PlayerPrefs.HasKey(PlayersList.Instance.getPrefsPrefix() + "MusicVolume"))
        {
            musicSource.enabled = true;
        }
        else
        {
            if (PlayerPrefs.GetInt(PlayersList.Instance.getPrefsPrefix() + "MusicVolume") == 0)
            {
                musicSource.enabled = false;
            }
            else
            {
                musicSource.enabled = true;
            }
        }
    }

    /// <summary>
    /// Hides the options, loading, exit and gameplay canvases and only then shows activeMenu, so
    /// passing one of those four still leaves it visible. gameoverCanvas and gamewinCanvas are left
    /// as they are. Null only hides the options menu.
    /// </summary>
    public void EnableMenu(GameObject activeMenu) {
        if (activeMenu == null) {
            optionsMenu.SetActive(false);
            return;
        }

        optionsMenu.SetActive(false);

        loadingCanvas.SetActive(false);
        exitMenu.SetActive(false);
        gameplayCanvas.SetActive(false);
        activeMenu.SetActive(true);
    }

    private IEnumerator showAdDelayed()
    {
        yield return new WaitForSeconds(0.5f);
        ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
    }

    /// <summary>
    /// Resets Time.timeScale to 1, undoing FreezeGame's near-zero value, before GameManager ends
    /// the game with "Fail".
    /// </summary>
    public void showAdFromPauseMainMenu()
    {
        Time.timeScale = 1f;
        ALRORIOSingleton<GameManager>.I.EndGame("Fail");
    }

    private void showAdPause()
    {
        ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
    }
	
	// Update is called once per frame
	void Update () {
        // Escape acts only while GameManager reports inGame, and each press starts its own
        // ShowQuitDelayed coroutine.
        if (Input.GetKeyDown(KeyCode.Escape) && ALRORIOSingleton<GameManager>.I.inGame){
            StartCoroutine(ShowQuitDelayed());
        }
    }

    IEnumerator ShowExitDelayed()
    {
        yield return new WaitForSeconds(0.2f);
        EnableMenu(exitMenu);
    }

    /// <summary>
    /// After one second of scaled time, shows the banner ad and ends the run as "Fail".
    /// </summary>
    IEnumerator ShowQuitDelayed()
    {
        yield return new WaitForSeconds(1f);
        ALRORIOSingleton<AdManager>.I.DisplayBanner();
        ALRORIOSingleton<GameManager>.I.EndGame("Fail");
    }

    public void DisableMenu(GameObject activeMenu) {
        activeMenu.SetActive(false);
    }

    /// <summary>
    /// Toggles on gamePaused. Resuming clears both pause flags and restores time and sound through
    /// UnFreezeGame. It then either only hides the options menu (customCombinedUI) or swaps back to
    /// the gameplay canvas, restarts any tank arena and hides the banner. Pausing stops any tank
    /// arena, shows the banner, freezes play and opens the options menu through EnableMenu.
    /// </summary>
    public void PauseGame()
    {
        if (gamePaused)
        {
            gamePaused = false;
            ALRORIOSingleton<TimeManager>.I.isGamePaused = false;
            UnFreezeGame();
            if (customCombinedUI)
            {
                optionsMenu.SetActive(false);
            }
            else
            {
                EnableMenu(gameplayCanvas);
            }
            if (TankArenaManager.Instance != null)
            {
                TankArenaManager.Instance.StartTankGame();
            }
            ALRORIOSingleton<AdManager>.I.HideBanner();
            ALRORIOSingleton<AdManager>.I.isNativeReady = false;
            Debug.Log("Game was paused, resuming...");
        }
        else
        {
            gamePaused = true;
            if (TankArenaManager.Instance != null)
            {
                TankArenaManager.Instance.EndTankGame();
            }
            ALRORIOSingleton<AdManager>.I.DisplayBanner();
            FreezeGame();
            EnableMenu(optionsMenu);
            ALRORIOSingleton<TimeManager>.I.isGamePaused = true;
            Debug.Log("Game was running, pausing...");
        }
    }

    public void FreezeGame()
    {
        AudioSource[] sources = FindObjectsOfType<AudioSource>();
        // Uses a near-zero scale rather than 0, so scaled timers barely advance: a 1 s
        // WaitForSeconds would need 1 / 0.0001 = 10000 real seconds.
        Time.timeScale = 0.0001f;

        foreach (AudioSource child in sources)
        {
            // Sources on an object carrying Soundtracks are skipped, so music keeps playing while
            // other sounds are switched off.
            if (child.GetComponent<Soundtracks>() == null)
            {
                child.enabled = false;
            }
        }
    }

    public void UnFreezeGame()
    {
        AudioSource[] sources = FindObjectsOfType<AudioSource>();
        Time.timeScale = ALRORIOSingleton<GameManager>.I.globalTimeScale;
        foreach (AudioSource child in sources)
        {
            if (child.GetComponent<Soundtracks>() == null)
            {
                child.enabled = true;
            }
        }
        optionsMenuOn = false;
    }

    public void OptionsMenu()
    {
        AudioSource[] sources = FindObjectsOfType<AudioSource>();
        // Opening runs at time scale 1, not frozen, while still muting non-music sources. Closing
        // picks the time scale by the same GameManagers rule as Start and unmutes them.
        if (!optionsMenuOn)
        {
            EnableMenu(optionsMenu);
            Time.timeScale = 1;
            optionsMenuOn = true;
            foreach (AudioSource child in sources)
            {
                if (child.GetComponent<Soundtracks>() == null)
                {
                    child.enabled = false;
                }
            }
        }
        else
        {
            EnableMenu(null);
            if (GameObject.Find("GameManagers") != null)
            {
                Time.timeScale = ALRORIOSingleton<GameManager>.I.globalTimeScale;
            }
            else
            {
                Time.timeScale = 1f;
            }
            optionsMenu.SetActive(false);
            optionsMenuOn = false;
            foreach (AudioSource child in sources)
            {
                if (child.GetComponent<Soundtracks>() == null)
                {
                    child.enabled = true;
                }
            }
        }

    }

    public void EnableSound()
    {
        // A missing key reads as 1 (sound on), as Start treats it, so the first press turns sound
        // off.
        if (PlayerPrefs.GetInt(PlayersList.Instance.getPrefsPrefix() + "PlayerVolume", 1) == 0)
        {
            PlayerPrefs.SetInt(PlayersList.Instance.getPrefsPrefix() + "PlayerVolume", 1);
            AudioListener.volume = 1;
            soundSprite.sprite = soundsONSprite;
            soundsOn = true;
        }
        else
        {
            PlayerPrefs.SetInt(PlayersList.Instance.getPrefsPrefix() + "PlayerVolume", 0);
            AudioListener.volume = 0;
            soundSprite.sprite = soundsOFFSprite;
            soundsOn = false;
        }
    }

    /// <summary>
    /// Moves the object tagged Player to the SceneVehicleSpawner's position and rotation. Both
    /// objects must exist, and the rigidbody's velocity is not changed.
    /// </summary>
    public void ResetCar()
    {
        SceneVehicleSpawner p = FindObjectOfType<SceneVehicleSpawner>();
        GameObject.FindGameObjectWithTag("Player").transform.position = p.transform.position;
        GameObject.FindGameObjectWithTag("Player").transform.rotation = p.transform.rotation;
    }

    public void RestartScene()
    {
        ALRORIOSingleton<AdManager>.I.HideBanner();
        StartCoroutine(RestartSceneNoAd());
    }

    /// <summary>
    /// Starts the interstitial at once, then reloads the current scene by build index after one
    /// second of scaled time.
    /// </summary>
    IEnumerator RestartSceneNoAd()
    {
        ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    public void MainMenu()
    {
        ALRORIOSingleton<AdManager>.I.HideBanner();
        StartCoroutine(MainMenuNoAd());
    }

    IEnumerator MainMenuNoAd()
    {
        ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(0);

    }

    public void OpenURL(string mgURL)
    {
        Application.OpenURL(mgURL);
    }

    public void Exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Builds the next scene name from the current level number, so "Level 4" gives "Level 5", and
    /// saves it under both SceneIndex and SelectedLevelGameObjectName. The ad coroutine (0.5 s) and
    /// the GameScene load (1 s) run side by side, so the ad is requested first.
    /// </summary>
    public void NextLevel()
    {
        int selectedLevel = ParseLevelData() + 1;

        string selectedSceneName = "Level " + selectedLevel.ToString();

        Debug.Log(selectedSceneName);
        PlayerPrefs.SetString(PlayersList.Instance.getPrefsPrefix() + "SceneIndex", selectedSceneName);

        StartCoroutine(showAdDelayed());
        SetLevelStringName(selectedSceneName);
        StartCoroutine(startSceneDelayed("GameScene"));
    }

    public void SetLevelStringName(string name)
    {
        PlayerPrefs.SetString(PlayersList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", name);
    }

    IEnumerator startHomeDelayed()
    {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(0);

    }

    IEnumerator startSceneDelayed(string selectedLevelName)
    {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(SceneManager.GetSceneByName(selectedLevelName).buildIndex);

    }

    /// <summary>
    /// Returns the token after the first space of SimulatorManager.currentLevelName: "Level 3"
    /// gives 3. A name with no space throws IndexOutOfRangeException, and a non-numeric token makes
    /// int.Parse throw FormatException.
    /// </summary>
    public int ParseLevelData()
    {
        string currentLevelString = ALRORIOSingleton<SimulatorManager>.I.currentLevelName;
        string[] levelStringSplits = currentLevelString.Split(' ');
        return int.Parse(levelStringSplits[1]);
    }

    private void DisableForWeb()
    {

        foreach (GameObject obj in disabledOnWeb)
        {
            obj.SetActive(false);
        }

    }

}
