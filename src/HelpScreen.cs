/*
 * Shows one help page from m_Pages at a time, with its description looked up by key; Next and Prev
 * wrap around at either end, and each show starts again at the first page.
 */
using UnityEngine;

public class HelpScreen : UIScreen
{
    public GameObject[] m_Pages;
    public UnityEngine.UI.Text m_DescriptionText;

    private int m_PageIndex;

    public override void OnStartShow()
    {
        m_PageIndex = 0;

        UpdateScreen();
    }

    private void UpdateScreen()
    {
        for(int i=0; i<m_Pages.Length; ++i)
        {
            m_Pages[i].SetActive(m_PageIndex == i);
        }

        // Keys are numbered from 1, so page index 0 reads help1_text.
        m_DescriptionText.text = app.localization.GetString(string.Format("help{0}_text", m_PageIndex+1));
    }

    public override void OnEscapeKey()
    {
        BackButtonClick();
    }

    public void BackButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        app.SwitchScreen("MainScreen");
    }

    public void NextButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        m_PageIndex++;
        // Stepping past the last page wraps to 0; with 3 pages, index 2 goes to 0.
        if(m_PageIndex == m_Pages.Length)
        {
            m_PageIndex = 0;
        }

        UpdateScreen();
    }

    public void PrevButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        m_PageIndex--;
        // Stepping back from page 0 wraps to the last page.
        if (m_PageIndex == -1)
        {
            m_PageIndex = m_Pages.Length-1;
        }

        UpdateScreen();
    }

    /// <summary>
    /// Each LocalizeText method sets one fixed key, whatever the current page is.
    /// </summary>
    public void LocalizeText1()
    {
        m_DescriptionText.text = app.localization.GetString("help1_text");
    }

    public void LocalizeText2()
    {
        m_DescriptionText.text = app.localization.GetString("help2_text");
    }

    public void LocalizeText3()
    {
        m_DescriptionText.text = app.localization.GetString("help3_text");
    }
}
