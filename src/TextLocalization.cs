/*
 * Sets the Text component on this GameObject to the localized string for m_LocKey, caching the
 * component once it is found and doing nothing if there is none.
 */
using UnityEngine;

public class TextLocalization : MonoBehaviour
{
    public string m_LocKey;

    private UnityEngine.UI.Text m_Text;

    public void Localize(Localization loc)
    {
        if(m_Text == null)
        {
            m_Text = GetComponent<UnityEngine.UI.Text>();
        }

        if (m_Text != null)
        {
            m_Text.text = loc.GetString(m_LocKey);
        }
    }
}
