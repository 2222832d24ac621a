/*
 * Plays the clips in m_Playlist one after another through an AudioSource it adds itself, starting
 * from the first clip and wrapping back to it after the last.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicController : AppComponent
{
    public AudioMixerGroup m_AudioMixerGroup;
    public AudioClip[] m_Playlist;

    private AudioSource m_AudioSource;
    private int m_PlayIndex;

    void Start()
    {
        m_AudioSource = gameObject.AddComponent<AudioSource>();

        m_AudioSource.playOnAwake = false;
        // m_Playlist must hold at least one clip, or this index fails.
        m_AudioSource.clip = m_Playlist[0];
        m_AudioSource.loop = false;
        m_AudioSource.mute = false;
        m_AudioSource.outputAudioMixerGroup = m_AudioMixerGroup;
        m_AudioSource.Play();
    }

    void Update()
    {
        // Any stop, including a clip that has ended, advances to the next clip.
        if (m_AudioSource.isPlaying == false)
        {
            m_PlayIndex++;
            if (m_PlayIndex >= m_Playlist.Length)
                m_PlayIndex = 0;

            m_AudioSource.clip = m_Playlist[m_PlayIndex];
            m_AudioSource.Play();
        }
    }
}
