/*
 * Loads key=value strings for the system language from a Resources text asset, falling back to the
 * default language when no asset exists for it. GetString returns the key itself when it is
 * missing, so untranslated text shows its key instead of failing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Localization : AppComponent
{
    public SystemLanguage m_DefaultLanguage    = SystemLanguage.English;
    public SystemLanguage m_EditorTestLanguage = SystemLanguage.English;

    private Dictionary<string, string> m_Strings = new Dictionary<string, string>();

    public override void OnAppInit()
    {
        // get app system language
        SystemLanguage lang = Application.systemLanguage;

        if(!Load(lang))
        {
            // load default language if something went wrong
            Load(m_DefaultLanguage);
        }
    }

    private bool Load(SystemLanguage lang)
    {
        // The resource path is Localizations/ plus the enum name, such as Localizations/English;
        // the table is cleared only when an asset is found.
        TextAsset t = Resources.Load<TextAsset>(string.Format("Localizations/{0}", lang.ToString()));
        if (t != null)
        {
            m_Strings.Clear();
            LoadStrings(t.text);

            Resources.UnloadAsset(t);
            return true;
        }

        return false;
    }

    private void LoadStrings(string text)
    {
        string[] lines = text.Split(new string[] { "\r\n", "\r", "\n" },
               System.StringSplitOptions.RemoveEmptyEntries);

        for(int i=0; i<lines.Length; i++)
        {
            string s = lines[i];
            // Only lines beginning exactly with // are skipped; a comment indented with spaces is
            // parsed as an entry.
            if(s.IndexOf("//") == 0)
            {
                // comment
                continue;
            }

            string key, value;
            int find = s.IndexOf("=");
            // find > 0 requires a non-empty key, so a line starting with = or lacking one is only
            // logged; the value is everything after the first =, with literal \n and \t turned
            // into a newline and a tab.
            if(find > 0)
            {
                key = s.Substring(0, find).Trim();
                value = s.Substring(find+1).Trim().Replace("\\n", "\n").Replace("\\t", "\t");

                // A repeated key takes the later value.
                m_Strings[key] = value;
            }
            else
            {
                // The reported number counts non-empty lines from 0.
                Debug.LogWarningFormat("Wrong format at line {0}", i);
            }

        }

        Debug.LogFormat("Loaded {0} localized strings", m_Strings.Count);
    }

    public string GetString(string lockey)
    {
        string text;

        if(m_Strings.TryGetValue(lockey, out text))
        {
            return text;
        }

        return lockey;
    }
}
