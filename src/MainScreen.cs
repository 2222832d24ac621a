/*
 * Main menu: each button does nothing while screenAnim is set, and otherwise plays the button
 * sound and switches to its named screen; Escape quits the application.
 */
using UnityEngine;

public class MainScreen : UIScreen
{
    public override void OnEscapeKey()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }

    public void PlayButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        app.SwitchScreen("ThemeSelectionScreen");
    }

    public void HelpButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        app.SwitchScreen("HelpScreen");
    }

    public void OptionsButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        app.SwitchScreen("OptionsScreen");
    }

    public void AboutButtonClick()
    {
        if (screenAnim == true)
            return;

        ButtonSound();
        app.SwitchScreen("AboutScreen");
    }
}
