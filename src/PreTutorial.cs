/*
 * Runs a short introductory tutorial as a sequence of screen objects shown over a fader, with
 * currentScreen tracking the open one. It is active only while both the IsPreTutorial and
 * IsTutorial preferences are unset or positive. StartTutorial opens screen 0, and NextScreen or
 * OpenScreen close the current screen before showing another, optionally after a delay. Finishing
 * clears the flag, stores it and hands over to Tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreTutorial : MonoBehaviour
{
    public static PreTutorial Instance;
    public bool isTutorial;
    public int currentScreen = 0;
    //layer for making a block
    public GameObject bgFader;
    public GameObject tutorialStarter;
    //our tutorial screens
    public GameObject[] screens;

    private void Awake()
    {
        Instance = this;
        // Both keys default to 1, so the pre-tutorial runs until EndTutorial stores 0 for the
        // first.
        isTutorial = PlayerPrefs.GetInt("IsPreTutorial", 1) > 0 && PlayerPrefs.GetInt("IsTutorial", 1) > 0;
        tutorialStarter.SetActive(isTutorial);
    }

    public void CloseCurrent()
    {
        bgFader.SetActive(false);
        // Closes whatever currentScreen points at, so currentScreen must stay a valid index.
        screens[currentScreen].SetActive(false);
    }

    public void StartTutorial()
    {
        tutorialStarter.SetActive(false);
        if (isTutorial)
        {
            currentScreen = 0;
            bgFader.SetActive(true);
            screens[currentScreen].SetActive(true);
        }
    }

    IEnumerator DelayedScreen(float delay)
    {
        // currentScreen is read when the delay ends, so a later OpenScreen call changes which
        // screen this shows.
        yield return new WaitForSeconds(delay);
        bgFader.SetActive(true);
        screens[currentScreen].SetActive(true);
    }

    public void OpenScreen(int index, bool isDelay = false, float delay = 2.15f)
    {
        // The current screen closes even after the tutorial has ended.
        CloseCurrent();
        if (isTutorial)
        {
            currentScreen = index;
            if (isDelay)
                StartCoroutine(DelayedScreen(delay));
            else
            {
                bgFader.SetActive(true);
                screens[currentScreen].SetActive(true);
            }
        }
    }

    public void NextScreen(bool isDelay = false)
    {
        CloseCurrent();
        if (isTutorial)
        {
            currentScreen++;
            // Advancing past the last screen ends the pre-tutorial instead of indexing out of
            // range, and leaves currentScreen on the last screen for later closes.
            if (currentScreen >= screens.Length)
            {
                currentScreen--;
                EndTutorial();
            }
            else
            {
                if (isDelay)
                    StartCoroutine(DelayedScreen(2.15f));
                else
                {
                    bgFader.SetActive(true);
                    screens[currentScreen].SetActive(true);
                }
            }
        }
    }

    public void EndTutorial()
    {
        bgFader.SetActive(false);
        isTutorial = false;
        PlayerPrefs.SetInt("IsPreTutorial", 0);
        // IsTutorial is stored as 1 so the main Tutorial runs next.
        PlayerPrefs.SetInt("IsTutorial", 1);
        Tutorial.Instance.ActivateMe();
    }
}
