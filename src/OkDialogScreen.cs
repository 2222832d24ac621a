/*
 * One-button dialog: SetParameters fills in the title and message and stores a callback that OK or
 * Escape invokes, skipping it when it is null; the screen does not switch away by itself.
 */
using UnityEngine;

public class OkDialogScreen : UIScreen
{
    public UnityEngine.UI.Text m_TitleText;
    public UnityEngine.UI.Text m_MessageText;
    public UnityEngine.UI.Text m_OkText;

    DialogCallback m_Callback;

    public void SetParameters(string title, string message, DialogCallback callback)
    {
        m_TitleText.text   = title;
        m_MessageText.text = message;
        m_Callback = callback;
    }

    public override void OnEscapeKey()
    {
        OkButtonClick();
    }

    public void OkButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();

        if (m_Callback != null)
        {
            m_Callback();
        }
    }
}
