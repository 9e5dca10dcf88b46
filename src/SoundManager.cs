/*
 * Plays named sound effects and music through one AudioSource per configured Sound, and respects
 * the stored mute setting. The first SoundManager to wake becomes the shared instance and creates
 * a child AudioSource for each entry. Every request then looks the sound up by name.
 */
using UnityEngine;
using PritaLor;

[System.Serializable]
public class Sound
{
    public string name;

    public AudioClip clip;

    [Range(0f, 3f)]
    public float volume = .5f;

    [Range(.5f, 1.5f)]
    public float pitch = 1f;

    [Range(0f,.5f)]
    public float volumeFluctuation;

    [Range(0f,.2f)]
    public float pitchFluctuation;

    private AudioSource source;
    
    public void SetSource(AudioSource src)
    {
        source = src;
        source.clip = clip;
    }

    public void Play()
    {
        // Volume and pitch vary uniformly within the fluctuation ranges; for example, volume 0.5
        // with 0.1 fluctuation plays between 0.4 and 0.6.
        source.volume = volume + Random.Range(-volumeFluctuation, volumeFluctuation);
        source.pitch = pitch + Random.Range(-pitchFluctuation, pitchFluctuation);
        // PlayOneShot lets repeated effects overlap on the same source.
        source.PlayOneShot(clip);
    }

    public void Stop()
    {
        source.Stop();
    }

    public void PlayMusic()
    {
        source.volume = volume;
        source.pitch = pitch;
        source.loop = true;
        source.Play();
    }
}

public class SoundManager : MonoBehaviour
{
    [SerializeField]
    public Sound[] sounds;

    private static SoundManager _instance;

    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("SoundManager not present in the scene. Please add GameManager object");
            }
            return _instance;
        }
    }

    private Sound lastMusic;

    private void Awake()
    {
        // Each later instance destroys its whole GameObject. The warning is skipped when that
        // object also carries a GameManager.
        if (_instance != null)
        {
            if (GetComponent<GameManager>() == null)
            {
                Debug.LogWarning("More than one SoundManager in the scene");
            }
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            _instance.Init();
        }
    }

    void Init()
    {
        for (int i = 0; i < sounds.Length; ++i)
        {
            // Each child is named from its index and sound name; for example, the third entry
            // named Step becomes Sound2_Step.
            GameObject go = new GameObject("Sound" + i + "_" + sounds[i].name, typeof(AudioSource));
            go.transform.SetParent(this.transform);
            sounds[i].SetSource(go.GetComponent<AudioSource>());
        }
    }

    Sound getSound(string soundName)
    {
        for (int i = 0; i < sounds.Length; ++i)
        {
            // The first entry with a matching name wins. An unknown name logs a warning and
            // returns null, which Play, PlayMusic and Stop each check.
            if (sounds[i].name == soundName)
            {
                return sounds[i];
            }
        }
        Debug.LogWarning("SoundManager: No sound found (" + soundName + ")");
        return null;
    }

    public void Play(string soundName)
    {
        Sound sound = getSound(soundName);
        if (sound != null && !PersistentDataManager.Instance.soundMuted)
        {
            sound.Play();
        }
    }

    public void PlayMusic(string soundName)
    {
        Sound sound = getSound(soundName);
        // Recorded even when muted or not found, so that ToggleMute can start it later.
        lastMusic = sound;
        if (sound != null && !PersistentDataManager.Instance.soundMuted)
        {
            sound.PlayMusic();
        }
    }

    public void Stop(string soundName)
    {
        Sound sound = getSound(soundName);
        if (sound != null)
        {
            sound.Stop();
        }
    }

    public void StopAll()
    {
        for (int i = 0; i < sounds.Length; ++i)
        {
            sounds[i].Stop();
        }
    }

    public void ToggleMute()
    {
        // Acts on the flag's current value: when muted, every source is stopped; when unmuted, the
        // last requested music restarts if there is one.
        if (PersistentDataManager.Instance.soundMuted)
        {
            StopAll();
        } else
        {
            // need to restore music
            Debug.Log("Trying to restore music");
            if (lastMusic != null)
            {
                Debug.Log("Music restarted");
                lastMusic.PlayMusic();
            }
        }
    }
}
