/*
 * Keeps the mute settings and the per-level progress, and copies both to and from PlayerPrefs.
 * Start restores them, and Store writes them and flushes them to disk; StartOver and UnlockAll
 * change memory only until the next Store. Setting either mute property pushes a volume into the
 * audio mixer at once, so restored settings take effect too.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SaveData : AppComponent
{
    public AudioMixer m_AudioMixer;

    private bool m_SoundMute = false;
    private bool m_MusicMute = false;

    private GameSaveData m_GameSaveData = new GameSaveData();

    /// <summary>
    /// The setter reapplies the mixer volume even when the value has not changed.
    /// </summary>
    public bool soundMute
    {
        get { return m_SoundMute; }
        set { m_SoundMute = value; SoundMuteChanged(); }
    }

    public bool musicMute
    {
        get { return m_MusicMute; }
        set { m_MusicMute = value; MusicMuteChanged(); }
    }

    public GameSaveData gameSaveData
    {
        get { return m_GameSaveData; }
    }

    private void Start()
    {
        Restore();
    }

    private void OnApplicationQuit()
    {
        Store();
    }

    private void Restore()
    {
        // Restoring through the properties instead of the fields applies the saved mute to the
        // mixer; any stored value other than 1 reads as unmuted.
        soundMute = PlayerPrefs.GetInt("SoundMute", 0) == 1 ? true : false;
        musicMute = PlayerPrefs.GetInt("MusicMute", 0) == 1 ? true : false;

        for(int j=0; j<m_GameSaveData.m_Themes.Length; ++j)
        {
            for(int i=0; i<9; ++i)
            {
                // Both indices are padded to two digits, so theme 3 level 7 uses TopScore_03_07; a
                // missing key reads as 0.
                m_GameSaveData[j][i].m_TopScore = PlayerPrefs.GetInt(string.Format("TopScore_{0:00}_{1:00}", j, i), 0);
                m_GameSaveData[j][i].m_TotalScore = PlayerPrefs.GetInt(string.Format("TotalScore_{0:00}_{1:00}", j, i), 0);
            }
        }
    }

    public void Store()
    {
        PlayerPrefs.SetInt("MusicMute", m_MusicMute == true ? 1 : 0);
        PlayerPrefs.SetInt("SoundMute", m_SoundMute == true ? 1 : 0);

        for (int j = 0; j < m_GameSaveData.m_Themes.Length; ++j)
        {
            for (int i = 0; i < 9; ++i)
            {
                PlayerPrefs.SetInt(string.Format("TopScore_{0:00}_{1:00}", j, i), m_GameSaveData[j][i].m_TopScore);
                PlayerPrefs.SetInt(string.Format("TotalScore_{0:00}_{1:00}", j, i), m_GameSaveData[j][i].m_TotalScore);
            }
        }

        // Store runs on a normal quit and when a level finishes, so changes made since can be lost if
        // the process is killed.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Zeroes every level in memory only; PlayerPrefs keep the old values until Store runs.
    /// </summary>
    public void StartOver()
    {
        for (int j = 0; j < m_GameSaveData.m_Themes.Length; ++j)
        {
            for (int i = 0; i < 9; ++i)
            {
                m_GameSaveData[j][i].m_TopScore = 0;
                m_GameSaveData[j][i].m_TotalScore = 0;
            }
        }
    }

    public void UnlockAll()
    {
        for (int j = 0; j < m_GameSaveData.m_Themes.Length; ++j)
        {
            for (int i = 0; i < 9; ++i)
            {
                m_GameSaveData[j][i].m_TopScore = 0;
                // Setting each total to the level's complete score meets the unlock test on the
                // level selection screen, while the best score is reset to 0.
                m_GameSaveData[j][i].m_TotalScore = app.gameData[j][i].m_CompleteScore;
            }
        }
    }

    void SoundMuteChanged()
    {
        if(m_SoundMute == true)
        {
            // Muted is -80 dB and unmuted 0 dB; the mixer needs an exposed SoundVolume parameter
            // for SetFloat to take effect.
            m_AudioMixer.SetFloat("SoundVolume", -80.0f);
        }
        else
        {
            m_AudioMixer.SetFloat("SoundVolume", 0.0f);
        }
    }

    void MusicMuteChanged()
    {
        if (m_MusicMute == true)
        {
            m_AudioMixer.SetFloat("MusicVolume", -80.0f);
        }
        else
        {
            m_AudioMixer.SetFloat("MusicVolume", 0.0f);
        }
    }
}
