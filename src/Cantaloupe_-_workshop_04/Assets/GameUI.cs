/*
 * Drives the game's panels: the title screen, the message panel for a collected bottle, and the
 * final screen. Map calls ShowBottle and ShowFinalScreen, while Map.Update polls isShowingUI to
 * freeze ship input while any panel is active. Events from the final animation arrive through the
 * listener wired in Start and play sound effects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

public class GameUI : MonoBehaviour
{
    public static GameUI instance;
    public RectTransform m_BottlePanel;

    public Text m_BottleText;

    public Animation m_BottleAnimation;

    public RectTransform m_FinalScreen;

    public AudioSource m_AudioScroll;

    public RectTransform m_TitleScreen;

    public Text m_FinalText;

    public Animation m_FinalAnimation;

    public AnimationEventListener m_FinalListener;
    public AudioSource m_AudioEnvelope;
    public AudioSource m_AudioCardOpen;

    void Start()
    {
        instance = this;

        m_TitleScreen.gameObject.SetActive(true);

        m_FinalListener.onEvent = OnFinalEvent;
    }

    public void ShowBottle(Bottle bottle)
    {
        m_BottlePanel.gameObject.SetActive(true);

        m_BottleAnimation.Play();

        m_BottleText.text = bottle.m_Text;

        m_AudioScroll.Play();
    }

    public void HideBottle()
    {
        m_BottlePanel.gameObject.SetActive(false);
    }

    public bool isShowingUI()
    {
        return m_BottlePanel.gameObject.activeSelf || m_FinalScreen.gameObject.activeSelf || m_TitleScreen.gameObject.activeSelf;
    }

    public void ShowFinalScreen()
    {
        m_AudioScroll.Play();

        m_FinalScreen.gameObject.SetActive(true);

        List<string> textLines = new List<string>();

        // Builds one line per bottle in m_Bottles order, with "..." for bottles not collected;
        // with three bottles and only index 1 found, the lines read "...", the second bottle's
        // text, "...".
        for (int i = 0; i < Map.instance.m_Bottles.Count; i++)
        {
            if (Map.instance.bottleTexts.Contains(i))
            {
                textLines.Add(Map.instance.m_Bottles[i].m_Text);
            }
            else
            {
                textLines.Add("...");
            }
        }

        m_FinalText.text = String.Join("\n", textLines.ToArray());
    }

    public void OnStartGame()
    {
        m_TitleScreen.gameObject.SetActive(false);
    }

    public void OnRestart()
    {
        // Scene 0 is reloaded only after the final animation has stopped, so restart clicks during
        // it are ignored.
        if (m_FinalAnimation.isPlaying == false)
        {
            SceneManager.LoadScene(0);
        }
    }

    void OnFinalEvent(string e)
    {
        switch (e)
        {
            case "envelope":
                m_AudioEnvelope.Play();
                break;
            case "card_open":
                m_AudioCardOpen.Play();
                break;
        }
    }
}
