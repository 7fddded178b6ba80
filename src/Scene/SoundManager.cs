using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's sounds by ID. Each sound is an AudioSource on its own object named by the ID: the
/// game's own sounds under one object kept across levels, a role's sounds under the role.
/// </summary>
public class SoundManager
{
    private static SoundManager instance = null;
    private GameObject m_Root;
    private Dictionary<int, AudioSource> m_Sounds = new Dictionary<int, AudioSource>();
    private List<AudioSource> m_Audios = new List<AudioSource>();

    // The race's background music loops.
    private const int BACKGROUND_MUSIC = 10002;

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SoundManager();
            }
            return instance;
        }
    }

    private AudioSource GetSound(int id)
    {
        if (null == m_Root)
        {
            m_Root = new GameObject("SoundManager");
            Object.DontDestroyOnLoad(m_Root);
            m_Sounds.Clear();
        }
        if (!m_Sounds.ContainsKey(id))
        {
            m_Sounds[id] = AddAudio(m_Root, id);
        }
        return m_Sounds[id];
    }

    public void PlaySound(int id)
    {
        AudioSource source = GetSound(id);
        source.Stop();
        source.Play();
    }

    /// <summary>
    /// Starts the sound only if it is not playing already, so it can be called every frame.
    /// </summary>
    public void PlaySoundEx(int id)
    {
        AudioSource source = GetSound(id);
        if (!source.isPlaying)
        {
            source.Play();
        }
    }

    public void StopSound(int id)
    {
        if (m_Sounds.ContainsKey(id) && null != m_Sounds[id])
        {
            m_Sounds[id].Stop();
        }
    }

    public void SetVolume(int id, float volume)
    {
        GetSound(id).volume = volume;
    }

    public void PlayBackgroundMusic()
    {
        AudioSource source = GetSound(BACKGROUND_MUSIC);
        source.loop = true;
        source.Play();
    }

    /// <summary>
    /// The speaker cannot fade: the sound stops.
    /// </summary>
    public void FadeSoundToStop(int id, float time)
    {
        StopSound(id);
    }

    /// <summary>
    /// Every source AddAudio made: the game's own sounds and the roles'.
    /// </summary>
    public void StopAllSound()
    {
        foreach (AudioSource source in m_Audios)
        {
            if (null != source)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// A new sound source on a child of owner named by the sound ID.
    /// </summary>
    public AudioSource AddAudio(GameObject owner, int id)
    {
        if (null == owner)
        {
            return null;
        }
        GameObject sound = new GameObject(id.ToString());
        sound.transform.parent = owner.transform;
        sound.transform.localPosition = Vector3.zero;
        AudioSource source = sound.AddComponent<AudioSource>();
        source.clip = Resources.Load("Sound/" + id) as AudioClip;
        // Sources that went with their level are forgotten.
        m_Audios.RemoveAll(audio => audio == null);
        m_Audios.Add(source);
        return source;
    }

    public void PlayAudio(GameObject owner, AudioSource source, int priority)
    {
        if (null != source)
        {
            source.Play();
        }
    }

    public void StopAudio(AudioSource source)
    {
        if (null != source)
        {
            source.Stop();
        }
    }
}
