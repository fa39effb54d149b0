/*
 * Declares an empty MonoBehaviour whose only member is an empty public constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class MenuHandlerMainMenu : MonoBehaviour {

    public MenuHandlerMainMenu()
    {

    }

}
