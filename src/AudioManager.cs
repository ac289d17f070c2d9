/*
 * Plays short sound effects on a pool of ten AudioSources and music on one more source, all on a
 * single persistent GameObject, with clips looked up by key in inspector lists. Volume and mute
 * choices are saved in PlayerPrefs. Volume is applied as decibels on exposed mixer parameters,
 * while mute sets the source volume to 0. Awake builds the sources, so play, stop and mute calls
 * need a woken instance. Start then pushes the saved settings to the mixer and sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using ActionExtension;

/// <summary>
/// Volumes are 0–1 levels that the implementation clamps, and the Off flags mute without touching
/// the stored volume.
/// </summary>
public interface IAudioManager
{
    float SoundVolume { get; set; }
    float MusicVolume { get; set; }

    bool SoundOff { get; set; }
    bool MusicOff { get; set; }

    void PlaySound(string key);
    void PlaySound(string key, System.Action onSuccess);

    void PlaySound(AudioClip audioClip);
    void PlaySound(AudioClip audioClip, System.Action onSuccess);

    void PlaySound(AudioClip audioClip, float volume, bool loop);
    void PlaySound(AudioClip audioClip, float volume, bool loop, float duckValue, System.Action onSuccess = null);


    void PlayMusic(string key);
    void PlayMusic(AudioClip audioClip);
    void PlayMusic(AudioClip audioClip, float volume, bool loop);

    void StopSound(string key);
    void StopSound(AudioClip audioClip);
    void StopMusic();

    void PauseMusic();
    void UnPauseMusic();
}

/// <summary>
/// The first instance to wake becomes Instance and owns a pool of ten sound sources and one music
/// source on its own GameObject.
/// </summary>
public class AudioManager : MonoBehaviour, IAudioManager
{
    private const string SoundVolumeKey = "SoundVolumeKey";
    private const string MusicVolumeKey = "MusicVolumeKey";

    private const string SoundOffKey = "SoundOffKey";
    private const string MusicOffKey = "MusicOffKey";

    /// <summary>
    /// Stays null until the first AudioManager runs Awake, and after that it always points at that
    /// one instance.
    /// </summary>
    private static IAudioManager instance;
    public static IAudioManager Instance { get { return instance; } }

    public AudioMixer mixer;
    public AudioMixerGroup soundMixerGroup;
    public AudioMixerGroup musicMixerGroup;
    public AudioMixerGroup duckSoundMixerGroup;


    /// <summary>
    /// Searched linearly by Key, and the first entry with a matching key wins, so a duplicate key
    /// after it is never reached.
    /// </summary>
    public List<AudioKey> SoundList = new List<AudioKey>();

    public List<AudioKey> MusicList = new List<AudioKey>();

    /// <summary>
    /// Built only on the instance that became Instance, so on destroyed duplicates this stays null.
    /// </summary>
    private AudioSource[] soundAudioSources;
    private AudioSource musicAudioSource;

    public float SoundVolume
    {
        // A volume that was never saved reads as 1, which is full volume and 0 dB on the mixer.
        get { return PlayerPrefs.HasKey(SoundVolumeKey) ? PlayerPrefs.GetFloat(SoundVolumeKey) : 1; }
        set
        {
            // The clamped value is stored first and then pushed to the mixer, so a setting of 1.7
            // is saved and applied as 1.
            PlayerPrefs.SetFloat(SoundVolumeKey, Mathf.Clamp01(value));
            UpdateSoundVolume();
        }
    }

    public float MusicVolume
    {
        get { return PlayerPrefs.HasKey(MusicVolumeKey) ? PlayerPrefs.GetFloat(MusicVolumeKey) : 1; }
        set
        {
            PlayerPrefs.SetFloat(MusicVolumeKey, Mathf.Clamp01(value));
            UpdateMusicVolume();
        }
    }

    /// <summary>
    /// Only the instance that became Instance builds its sources; later copies are destroyed.
    /// </summary>
    void Awake()
    {

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A duplicate returns here, before any sources are built, so its fields are never
            // used.
            Destroy(gameObject);
            return;
        }

        // The pool size caps concurrent sound effects at ten; an eleventh overlapping sound is not
        // played.
        soundAudioSources = new AudioSource[10];

        for (int i = 0; i < soundAudioSources.Length; i++)
        {
            soundAudioSources[i] = AddAudioSource(soundMixerGroup);
        }

        musicAudioSource = AddAudioSource(musicMixerGroup);

    }

    void Start()
    {
        // This runs in Start rather than Awake, so the saved settings are applied after the
        // sources exist.
        UpdateSetting();
    }

    void UpdateSetting()
    {
        UpdateSoundVolume();
        UpdateMusicVolume();
        UpdateSoundOff();
        UpdateMusicOff();
    }


    /// <summary>
    /// Returns the first idle source in pool order, or null when all ten are busy.
    /// </summary>
    AudioSource AvailableSoundAudioSource()
    {
        for (int i = 0; i < soundAudioSources.Length; i++)
        {
            if (!soundAudioSources[i].isPlaying)
            {
                return soundAudioSources[i];
            }
        }

        return null;
    }

    AudioSource AddAudioSource(AudioMixerGroup mixerGroup)
    {
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.outputAudioMixerGroup = mixerGroup;
        // Sources must stay silent until a clip is assigned and Play is called explicitly.
        audioSource.playOnAwake = false;
        return audioSource;
    }

    /// <summary>
    /// Keyed sounds play once at volume 1 with no ducking, and an unknown key only logs an error.
    /// </summary>
    public void PlaySound(string key, System.Action onSuccess)
    {
        AudioClip audioClip = GetSound(key);
        if (audioClip != null)
            PlaySound(audioClip, 1, false, 0, onSuccess);
        else
            Debug.LogError("Sound not found: " + key);
    }

    AudioClip GetSound(string key)
    {
        foreach (var sound in SoundList)
        {
            if (sound.Key == key)
            {
                return sound.AudioClip;
            }
        }

        return null;
    }

    public void PlaySound(AudioClip audioClip, System.Action onSuccess)
    {
        PlaySound(audioClip, 1, false, 0, onSuccess);
    }

    public void PlaySound(AudioClip audioClip, float volume, bool loop)
    {
        PlaySound(audioClip, volume, loop, 0, null);
    }

    public void PlaySound(AudioClip audioClip, float volume, bool loop, float duckValue, System.Action onSuccess = null)
    {

        if (audioClip != null)
        {
            AudioSource audioSource = AvailableSoundAudioSource();

            // With no idle source the request is dropped quietly, and onSuccess is never called.
            if (audioSource != null)
            {
                audioSource.clip = audioClip;
                // Muting uses the source volume, so a sound started while muted stays silent until
                // UpdateSoundOff runs.
                audioSource.volume = SoundOff ? 0 : volume;
                audioSource.loop = loop;

                audioSource.Play();

                // DuckValue is a single mixer parameter, so the most recent ducking call sets the
                // depth for every source in the duck group.
                if (duckValue > 0)
                {
                    audioSource.outputAudioMixerGroup = duckSoundMixerGroup;
                    mixer.SetFloat("DuckValue", AudioUtil.DuckToDb(duckValue));
                }
                else
                {
                    audioSource.outputAudioMixerGroup = soundMixerGroup;
                }

                // The callback fires after the clip length in scaled game time, whether the sound
                // looped, was stopped early or is still playing.
                if (onSuccess != null)
                    StartCoroutine(DelayCallback(audioClip.length, onSuccess));
            }
        }
    }

    IEnumerator DelayCallback(float delay, System.Action callback)
    {
        yield return new WaitForSeconds(delay);

        if (callback != null)
            callback();
    }

    public void PlayMusic(string key)
    {
        AudioClip audioClip = GetMusic(key);
        if (audioClip != null)
        {
            // If the same clip is already assigned, whether playing or paused, it keeps going and
            // is not restarted; StopMusic clears the clip so that a later call plays it again.
            if (audioClip != musicAudioSource.clip)
            {
                StopMusic();
                PlayAudioClipMusic(audioClip, 1, true);
            }
        }
        else
        {
            Debug.LogError("Music not found: " + key);
        }
    }

    AudioClip GetMusic(string key)
    {
        foreach (var music in MusicList)
        {
            if (music.Key == key)
            {
                return music.AudioClip;
            }
        }

        return null;
    }

    public void StopMusic()
    {
        musicAudioSource.Stop();
        // Clearing the clip is what lets PlayMusic(string) restart the same track after a stop.
        musicAudioSource.clip = null;
    }

    public void PlayMusic(AudioClip audioClip)
    {
        PlayMusic(audioClip, 1, true);
    }

    public void PlayMusic(AudioClip audioClip, float volume, bool loop)
    {
        // Unlike the keyed overload, this one always restarts, even when the clip is the current
        // one.
        StopMusic();
        PlayAudioClipMusic(audioClip, volume, loop);
    }

    public void PauseMusic()
    {
        musicAudioSource.Pause();
    }

    public void UnPauseMusic()
    {
        musicAudioSource.UnPause();
    }

    void PlayAudioClipMusic(AudioClip audioClip, float volume, bool loop)
    {
        musicAudioSource.clip = audioClip;
        musicAudioSource.volume = MusicOff ? 0 : volume;
        musicAudioSource.loop = loop;
        musicAudioSource.Play();
    }

    /// <summary>
    /// An unknown key is ignored without logging, unlike PlaySound.
    /// </summary>
    public void StopSound(string key)
    {
        AudioClip audioClip = GetSound(key);
        if (audioClip != null)
        {
            StopSound(audioClip);
        }
    }

    /// <summary>
    /// Stops every pooled source currently playing this clip, so overlapping copies all end.
    /// </summary>
    public void StopSound(AudioClip audioClip)
    {

        foreach (var item in soundAudioSources)
        {
            if (item.isPlaying && item.clip == audioClip)
            {
                item.Stop();
            }
        }
    }

    void SetVolume(string key, float volume)
    {
        // For example, 0.5 becomes about -6 dB and 0 is floored at -80 dB before the named mixer
        // parameter is set.
        float db = AudioUtil.VolumeToDb(Mathf.Clamp01(volume));
        mixer.SetFloat(key, db);
    }

    public void PlaySound(string key)
    {
        PlaySound(key, null);
    }

    public void PlaySound(AudioClip audioClip)
    {
        PlaySound(audioClip, null);
    }

    public bool SoundOff
    {
        // Muted means the key exists, whatever its stored value; unmuting deletes the key.
        get { return PlayerPrefs.HasKey(SoundOffKey); }
        set
        {
            if (value)
                PlayerPrefs.SetInt(SoundOffKey, 1);
            else
                PlayerPrefs.DeleteKey(SoundOffKey);

            UpdateSoundOff();
        }
    }

    public bool MusicOff
    {
        get { return PlayerPrefs.HasKey(MusicOffKey); }
        set
        {
            if (value)
                PlayerPrefs.SetInt(MusicOffKey, 1);
            else
                PlayerPrefs.DeleteKey(MusicOffKey);

            UpdateMusicOff();
        }
    }

    void UpdateSoundOff()
    {
        // Every sound source is reset to 0 or full volume, which replaces any volume passed to
        // PlaySound.
        int volume = SoundOff ? 0 : 1;

        foreach (var soundAudioSource in soundAudioSources)
        {
            soundAudioSource.volume = volume;
        }
    }

    void UpdateMusicOff()
    {
        musicAudioSource.volume = MusicOff ? 0 : 1;
    }

    void UpdateSoundVolume()
    {
        // These strings must match the mixer's exposed parameter names for SetFloat to have any
        // effect.
        SetVolume("SoundVolume", SoundVolume);
    }

    void UpdateMusicVolume()
    {
        SetVolume("MusicVolume", MusicVolume);
    }
}
