/*
 * Sound holds the Inspector settings for one clip. AudioManager keeps a single instance across
 * scene loads and gives each Sound its own AudioSource in Awake. In Start it plays the clip named
 * "Bg" and applies the musicOn setting. Play looks up other clips by name, and only while soundsOn
 * is true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume;

    [Range(.1f, 3f)]
    public float pitch;

    public bool loop;

    [HideInInspector]
    public AudioSource source;
}
public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    public static AudioManager instance;

    private void Awake()
    {
        // The object is marked persistent before the duplicate check; a second copy is destroyed
        // and returns before creating any sources.
        DontDestroyOnLoad(gameObject);

        if (instance == null)
            instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;

            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    public bool soundsOn;
    public bool musicOn;

    void Start()
    {
        // A sound named "Bg" must exist in sounds for this lookup to find a source.
        Array.Find(sounds, sound => sound.name == "Bg").source.Play();

        if (!musicOn)
        {
            MuteUnmuteMusic(false);
        }

    }
    public void Play(string name)
    {
        if (soundsOn)
        {
            // Unknown names log a warning and play nothing.
            Sound s = Array.Find(sounds, sound => sound.name == name);
            if (s == null)
            {
                Debug.LogWarning("Sound: " + name + " not found!");
                return;
            }
            s.source.Play();
        }
    }
    public void SetMusicOnOff(bool music)
    {
        musicOn = music;
        MuteUnmuteMusic(music);
    }
    public void SetSoundOnOff(bool sound)
    {
        soundsOn = sound;
    }
    public void MuteUnmuteMusic(bool choice)
    {
        // Mutes by the fixed index 2, not by name, so the music Sound must be at index 2 of
        // sounds.
        sounds[2].source.mute = !choice;
    }
}
