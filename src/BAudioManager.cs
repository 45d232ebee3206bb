using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays music on two channels (0 and 1, for cross-fades) held by this object, and each sound
/// effect on a child object of its own. Created on first use and kept across scene loads.
/// </summary>
public class BAudioManager : MonoBehaviour
{
    private AudioSource[] musicSources;
    private Tweener[] musicTweens = new Tweener[2];

    private static BAudioManager instance;

    public static BAudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = SingletonScriptGenerator.Create<BAudioManager>();
            }

            return instance;
        }
    }

    public static bool MusicMuted { get; private set; }
    public static bool SfxMuted { get; private set; }

    private void Awake()
    {
        instance = this;

        musicSources = new AudioSource[] { gameObject.AddComponent<AudioSource>(), gameObject.AddComponent<AudioSource>() };
        foreach (AudioSource source in musicSources)
        {
            source.loop = true;
            source.mute = MusicMuted;
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// A sound that does not loop destroys itself once its clip ends; the caller of a looping one
    /// destroys its GameObject.
    /// </summary>
    public AudioSource CreateAndPlayAudio(AudioClip _clip, bool _loop = false, float _volume = 1f, float _pitch = 1f)
    {
        GameObject go = new GameObject("Sfx");
        go.transform.SetParent(transform);

        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = _clip;
        source.loop = _loop;
        source.volume = _volume;
        source.pitch = _pitch;
        source.mute = SfxMuted;
        source.Play();

        if (!_loop)
        {
            StartCoroutine(destroyWhenDone(source));
        }

        return source;
    }

    /// <summary>
    /// Music loops, so _onEnd is never reached; no caller passes one.
    /// </summary>
    public void PlayMusic(AudioClip _clip, Action _onEnd = null, float _fadeInTime = 0f, float _volume = 1f, int _track = 0)
    {
        // Kills a fade-out still running on the channel, so it does not stop the new music.
        musicTweens[_track].Kill();

        AudioSource source = musicSources[_track];
        source.clip = _clip;
        source.volume = _fadeInTime > 0 ? 0 : _volume;
        source.Play();

        if (_fadeInTime > 0)
        {
            AdjustMusicVolume(_volume, _fadeInTime, _track);
        }
    }

    public void StopMusic(float _fadeTime, int _track)
    {
        AudioSource source = musicSources[_track];
        AdjustMusicVolume(0, _fadeTime, _track);
        musicTweens[_track].OnComplete(source.Stop);
    }

    /// <summary>
    /// Music stops both channels; Sfx fades out and ends every sound effect that plays.
    /// </summary>
    public void StopMusic(float _fadeTime, AudioType _type)
    {
        if (_type == AudioType.Music)
        {
            StopMusic(_fadeTime, 0);
            StopMusic(_fadeTime, 1);
        }
        else
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                AudioSource source = transform.GetChild(i).GetComponent<AudioSource>();
                if (source.isPlaying)
                {
                    source.DOFade(0, _fadeTime).SetUpdate(true).OnComplete(() => Destroy(source.gameObject));
                }
            }
        }
    }

    public void AdjustMusicVolume(float _volume, float _time, int _track)
    {
        musicTweens[_track].Kill();
        // Unscaled, so a gameplay sleep does not hold the fade.
        musicTweens[_track] = musicSources[_track].DOFade(_volume, _time).SetUpdate(true);
    }

    public void ToggleMuteSound(AudioType _type)
    {
        if (_type == AudioType.Music)
        {
            MusicMuted = !MusicMuted;
            foreach (AudioSource source in musicSources)
            {
                source.mute = MusicMuted;
            }
        }
        else
        {
            SfxMuted = !SfxMuted;
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).GetComponent<AudioSource>().mute = SfxMuted;
            }
        }
    }

    private IEnumerator destroyWhenDone(AudioSource _source)
    {
        // StopMusic(_fadeTime, AudioType.Sfx) may have destroyed it already.
        while (_source != null && _source.isPlaying)
        {
            yield return null;
        }

        if (_source != null)
        {
            Destroy(_source.gameObject);
        }
    }
}
