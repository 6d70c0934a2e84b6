using System.Collections;
using UnityEngine;

/// <summary>
/// The main tutorial, started by PreTutorial.EndTutorial. Its screens are shown one at a time over
/// a fader that blocks input, as in PreTutorial.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public static Tutorial Instance;
    public bool isTutorial;
    public int currentScreen = 0;
    //layer for making a block
    public GameObject bgFader;
    //input block shown while a delayed screen waits
    public GameObject block;
    //our tutorial screens
    public GameObject[] screens;

    private void Awake()
    {
        Instance = this;
        // Runs once the pre-tutorial is done and until the main tutorial has ended.
        isTutorial = PlayerPrefs.GetInt("IsPreTutorial", 1) == 0 && PlayerPrefs.GetInt("IsTutorial", 1) != 0;
    }

    private void Start()
    {
        // A restart in the middle of the tutorial begins it again.
        if (isTutorial)
            OpenScreen(0);
    }

    public void ActivateMe()
    {
        isTutorial = true;
        OpenScreen(0);
    }

    public void CloseCurrent()
    {
        bgFader.SetActive(false);
        screens[currentScreen].SetActive(false);
    }

    private void ShowCurrent()
    {
        block.SetActive(false);
        bgFader.SetActive(true);
        screens[currentScreen].SetActive(true);
    }

    IEnumerator DelayedScreen(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowCurrent();
    }

    public void OpenScreen(int index, bool isDelay = false, float delay = 2.15f)
    {
        CloseCurrent();
        if (isTutorial)
        {
            currentScreen = index;
            if (isDelay)
                StartCoroutine(DelayedScreen(delay));
            else
                ShowCurrent();
        }
    }

    /// <summary>
    /// Advancing past the last screen ends the tutorial for good.
    /// </summary>
    public void NextScreen(bool isDelay = false)
    {
        CloseCurrent();
        if (isTutorial)
        {
            // currentScreen stays on the last screen, so later calls still close a real one.
            if (currentScreen + 1 >= screens.Length)
            {
                isTutorial = false;
                PlayerPrefs.SetInt("IsTutorial", 0);
                return;
            }
            currentScreen++;
            if (isDelay)
                StartCoroutine(DelayedScreen(2.15f));
            else
                ShowCurrent();
        }
    }
}
