/*
 * Plays named sound effects from m_Items, choosing a random clip each time, and lets one sound per
 * group play at a time by queueing later ones. Play either starts a sound at once, queues it
 * behind its group, or drops it. Update returns finished AudioSources to a pool, then starts
 * queued sounds whose group has gone quiet and whose start time has passed. AudioSources are added
 * to this GameObject on demand and reused after that.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class SoundController : AppComponent
{
    [System.Serializable]
    public class SoundItem
    {
        public string m_Name;
        public string m_Group;
        public AudioClip[] m_AudioClips;
    }
    
    /// <summary>
    /// Pairs a reusable AudioSource with the item it last played and, while queued, the Time.time
    /// at which it may start.
    /// </summary>
    public class ExtAudioSource
    {
        public SoundItem m_SoundItem;
        public AudioSource m_AudioSource;
        public float m_PlayTime;
    }

    public AudioMixerGroup m_AudioMixerGroup;
    public SoundItem[] m_Items;

    private Dictionary<string, SoundItem> m_ItemDict = new Dictionary<string, SoundItem>();
    /// <summary>
    /// Sources that have started and have not yet been seen stopped.
    /// </summary>
    private List<ExtAudioSource> m_PlayingSources = new List<ExtAudioSource>();
    /// <summary>
    /// Idle sources waiting for reuse; Play takes them from the end.
    /// </summary>
    private List<ExtAudioSource> m_SourcesPool = new List<ExtAudioSource>();
    /// <summary>
    /// Sources waiting for their group to fall silent and their m_PlayTime to pass.
    /// </summary>
    private List<ExtAudioSource> m_SourceQueue = new List<ExtAudioSource>();

    void Awake()
    {
        foreach (var i in m_Items)
        {
            // Dictionary.Add throws on a duplicate m_Name, so item names must be unique.
            m_ItemDict.Add(i.m_Name, i);
        }
    }

    void Update()
    {
        // update playing sources
        for(int i=0; i<m_PlayingSources.Count; )
        {
            if(!m_PlayingSources[i].m_AudioSource.isPlaying)
            {
                // i is not advanced here because RemoveAt shifts the next item into slot i.
                m_SourcesPool.Add(m_PlayingSources[i]);
                m_PlayingSources.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }

        // update source queue
        for(int i=0; i<m_SourceQueue.Count;)
        {
            bool skip = false;
            // A queued sound waits while any playing source shares its group; a started item joins
            // m_PlayingSources at once, so at most one queued item per group starts per frame and
            // the rest wait for it to end.
            foreach (var ps in m_PlayingSources)
            {
                if(ps.m_SoundItem.m_Group == m_SourceQueue[i].m_SoundItem.m_Group)
                {
                    skip = true;
                    break;
                }
            }

            if (skip == true)
            {
                i++;
                continue;
            }
            else
            {
                var queuedItem = m_SourceQueue[i];

                if(Time.time >= queuedItem.m_PlayTime)
                {
                    m_SourceQueue.RemoveAt(i);
                    m_PlayingSources.Add(queuedItem);
                    queuedItem.m_AudioSource.Play();
                }
                else
                {
                    ++i;
                }
            }
        }
    }

    public void Play(string name, float delay = -1)
    {
        SoundItem item;
        if(m_ItemDict.TryGetValue(name, out item))
        {
            ExtAudioSource source;

            bool grpqueue = false;
            bool grpplay = false;

            // Only the first playing source in the same group is checked; grpqueue marks the group
            // as busy, and grpplay means the request is dropped.
            foreach (var ps in m_PlayingSources)
            {
                if(ps.m_SoundItem.m_Group == item.m_Group)
                {
                    grpqueue = true;
                    if(ps.m_SoundItem.m_Name == item.m_Name)
                    {
                        // A repeat of the sound now playing is dropped unless a positive delay
                        // outlasts its remaining clip time; with 0.3 s left, a delay of 0.5 queues
                        // it and 0.2 drops it.
                        if(delay > 0.0f)
                        {
                            if (delay <= ps.m_AudioSource.clip.length - ps.m_AudioSource.time)
                                grpplay = true;
                        }
                        else
                        {
                            grpplay = true;
                        }
                    }
                    break;
                }
            }

            if(!grpplay)
            {
                if (m_SourcesPool.Count > 0)
                {
                    // Reuses the last pooled source, or adds a new AudioSource component that
                    // stays on this GameObject for later reuse.
                    source = m_SourcesPool[m_SourcesPool.Count - 1];
                    m_SourcesPool.RemoveAt(m_SourcesPool.Count - 1);
                }
                else
                {
                    source = new ExtAudioSource();
                    source.m_AudioSource = gameObject.AddComponent<AudioSource>();
                }

                source.m_SoundItem = item;

                source.m_AudioSource.playOnAwake = false;
                // The integer Random.Range excludes its upper bound, so every clip index can come
                // up; an empty m_AudioClips fails on the index.
                source.m_AudioSource.clip        = item.m_AudioClips[Random.Range(0, item.m_AudioClips.Length)];
                source.m_AudioSource.loop        = false;
                source.m_AudioSource.mute        = false;
                source.m_AudioSource.outputAudioMixerGroup = m_AudioMixerGroup;
                
                if(grpqueue)
                {
                    // Queued sounds keep an absolute start time; a delay of 0 or less means as
                    // soon as the group is free.
                    source.m_PlayTime = Time.time + (delay > 0.0f ? delay : 0.0f);
                    m_SourceQueue.Add(source);
                }
                else
                {
                    m_PlayingSources.Add(source);

                    // The default delay of -1 plays at once; 0 or more goes through PlayDelayed,
                    // counted in seconds.
                    if (delay < 0.0f)
                    {
                        source.m_AudioSource.Play();
                    }
                    else
                    {
                        source.m_AudioSource.PlayDelayed(delay);
                    }
                }
            }
        }
        else
        {
            // An unknown name is only logged, and nothing plays.
            Debug.Log(string.Format("Sound with name \"{0}\" not found", name));
        }
    }
}
