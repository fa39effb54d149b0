/*
 * These tests cover the in-game menu in scene 2 through MenuHandlerGameplay.Instance. They check
 * pause and resume, resetting the car, ending the run with Escape, restarting, returning to the
 * main menu, the sound toggle and stored volumes, the options panel, advancing the level, and the
 * end of the run when time runs out. Results are read from Time.timeScale, audio components,
 * canvases, PlayerPrefs and the log lines that Play collects.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    static MenuHandlerGameplay Menu { get { return MenuHandlerGameplay.Instance; } }
    static AudioSource EngineSound { get { return GameObject.Find("PlayerCar").GetComponent<AudioSource>(); } }

    [Fact]
    public void PauseResumeQuitAndRestart()
    {
        Play.Scene(2);
        Play.Run(2f);
        Program.Click("Menu", "MenuHandlerGameplay.PauseGame", null);
        // Pausing sets the time scale to 0.0001, not to 0. It silences the car's engine sound but
        // keeps the music, opens the options menu and shows a banner ad.
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.False(EngineSound.enabled);
        Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().enabled);
        Assert.True(Menu.optionsMenu.activeSelf);
        Assert.True(TimeManager.I.isGamePaused);
        Assert.True(Play.Logged("Ad: banner shown"));

        Play.Run(1f);
        // A second PauseGame call resumes the game: time is back to 1, the engine sound returns
        // and the banner is hidden.
        Program.Click("Menu", "MenuHandlerGameplay.PauseGame", null);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(EngineSound.enabled);
        Assert.True(Menu.gameplayCanvas.activeSelf);
        Assert.False(Menu.optionsMenu.activeSelf);
        Assert.False(TimeManager.I.isGamePaused);
        Assert.True(Play.Logged("Ad: banner hidden"));

        GameObject.Find("PlayerCar").transform.position = new Vector3(5f, 3f, 5f);
        Program.Click("Menu", "MenuHandlerGameplay.ResetCar", null);
        // ResetCar puts the car back at the Spawner's position.
        Assert.Equal(GameObject.Find("Spawner").transform.position, GameObject.Find("PlayerCar").transform.position);

        Engine.PressKey(KeyCode.Escape);
        // After Escape the game-over canvas appears between 0.9 and 1.1 seconds later.
        Play.Run(0.9f);
        Assert.False(Menu.gameoverCanvas.activeSelf);
        Play.Run(0.2f);
        Assert.True(Menu.gameoverCanvas.activeSelf);
        Assert.False(GameManager.I.inGame);

        GameObject before = GameObject.Find("PlayerCar");
        Program.Click("Menu", "MenuHandlerGameplay.RestartScene", null);
        Assert.True(Play.Logged("Ad: interstitial"));
        Play.Run(1.1f);
        // Two loads of scene 2 are expected: the one from Play.Scene and the restart.
        Assert.Equal(2, Play.Log.Count(l => l.Contains("Loading scene 2")));
        // The old car is checked with == null rather than Assert.Null. Unity overloads == to
        // report a destroyed object as null while the reference itself is still set.
        Assert.True(before == null);
        Assert.NotNull(GameObject.Find("PlayerCar"));
        Assert.True(GameManager.I.inGame);
        Program.Click("Menu", "MenuHandlerGameplay.MainMenu", null);
        Play.Run(1.1f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SoundButtonOnANewInstallTurnsSoundOff()
    {
        Play.Scene(2);
        Play.Run(0.1f);
        Assert.True(Menu.soundsOn);
        // On a new install sound starts on, so the first EnableSound call turns it off and stores
        // PlayerVolume 0. The second call turns it back on.
        Menu.EnableSound();
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerVolume"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("SoundOff", Menu.soundSprite.sprite.name);
        Menu.EnableSound();
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("SoundOn", Menu.soundSprite.sprite.name);
    }

    [Fact]
    public void StoredVolumesApplyAtStart()
    {
        // Volumes stored before the scene loads are applied at start: sound off, listener at 0 and
        // the music source disabled.
        Play.Scene(2, "PlayerVolume", "0", "MusicVolume", "0");
        Play.Run(0.1f);
        Assert.False(Menu.soundsOn);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Menu.musicSource.enabled);
    }

    [Fact]
    public void OptionsMenuTogglesAtNormalTime()
    {
        Play.Scene(2);
        Play.Run(0.1f);
        // The options panel mutes the engine sound but leaves the time scale at 1, unlike
        // PauseGame.
        Menu.OptionsMenu();
        Assert.True(Menu.optionsMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(EngineSound.enabled);
        Menu.OptionsMenu();
        Assert.False(Menu.optionsMenu.activeSelf);
        Assert.True(EngineSound.enabled);
    }

    [Fact]
    public void NextLevelStoresTheNextNameAndReloads()
    {
        Play.Scene(2);
        Play.Run(0.1f);
        // NextLevel stores the next level's name, and the reload 1.1 seconds later activates the
        // level object with that name.
        Menu.NextLevel();
        Assert.Equal("Level 2", PlayerPrefs.GetString("SelectedLevelGameObjectName"));
        Play.Run(1.1f);
        Assert.Equal("Level 2", SimulatorManager.I.currentLevelName);
        Assert.Equal(GameObject.Find("Level 2"), SimulatorManager.I.currentActiveLevel);

        Play.Scene(2, "SelectedLevelGameObjectName", "Bonus");
        Play.Run(0.1f);
        // A stored name that is not in the level list makes NextLevel throw
        // IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => Menu.NextLevel());
    }

    [Fact]
    public void RunEndsOnTheGameOverCanvasWhenTimeRunsOut()
    {
        Play.Scene(2);
        Play.Run(0.1f);
        // With only one second to complete, the run ends on the game-over canvas rather than the
        // win canvas.
        TimeManager.I.timeToComplete = 1f;
        Play.Run(1.1f);
        Assert.True(Menu.gameoverCanvas.activeSelf);
        Assert.False(Menu.gamewinCanvas.activeSelf);
        Assert.False(GameManager.I.inGame);
    }
}
