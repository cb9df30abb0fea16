using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music from the clips under "Audio/" in the game's assets. Each play
/// gets an id to pause, resume or stop it by; sound and music follow their Settings volumes, and
/// music can be turned down while a voice plays.
/// </summary>
public class AudioPlayer : MonoSingleton<AudioPlayer>
{
    private const string AudioFolder = "Audio/";
    private const float DownMusicScale = 0.3f;

    private class Playing
    {
        public AudioSource source;
        public AudioType type;
        public Action<bool> onFinish;
        public bool paused;
        public float endTime;
    }

    private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
    private Dictionary<int, Playing> _playing = new Dictionary<int, Playing>();
    private int _nextId = 1;
    private float _soundVolume = 1f;
    private float _musicVolume = 1f;
    private float _musicScale = 1f;
    private Coroutine _musicFade;

    protected override void OnAwake()
    {
        _soundVolume = Settings.soundOff ? 0f : Settings.sound;
        _musicVolume = Settings.musicOff ? 0f : Settings.music;
    }

    /// <summary>
    /// Plays a sound once; returns its id.
    /// </summary>
    public static int Play(string name)
    {
        return Instance.Play(new AudioParms(name), null);
    }

    /// <summary>
    /// Starts loading the audio clips' bundle so the first sounds play without waiting.
    /// </summary>
    public void Preload()
    {
        string assetName = string.Empty;
        string bundleName = string.Empty;
        if (GameAssetRequest.ParsePath(AudioFolder + "Preload", ref assetName, ref bundleName))
            AssetBundleManager.Load(bundleName);
    }

    /// <summary>
    /// Plays as parms say; onFinish(true) follows when it ends by itself, onFinish(false) when it
    /// is stopped first or its clip cannot be loaded.
    /// </summary>
    public int Play(AudioParms parms, Action<bool> onFinish = null)
    {
        int id = _nextId++;
        StartCoroutine(PlayCoroutine(id, parms, onFinish));
        return id;
    }

    /// <summary>
    /// A guide voice; its callers turn the music down before it and, through onFinish, back up.
    /// </summary>
    public int PlayGuide(string name, Action<bool> onFinish, float delay = 0f)
    {
        return Play(new AudioParms(name).Delay(delay), onFinish);
    }

    private IEnumerator PlayCoroutine(int id, AudioParms parms, Action<bool> onFinish)
    {
        Playing playing = new Playing { type = parms.type, onFinish = onFinish };
        _playing[id] = playing;
        if (parms.delay > 0f)
            yield return new WaitForSeconds(parms.delay);

        AudioClip clip;
        if (!_clips.TryGetValue(parms.name, out clip))
        {
            GameAssetRequest request = GameAssets.LoadAsync<AudioClip>(AudioFolder + parms.name);
            yield return request;
            clip = request.asset as AudioClip;
            if (clip != null)
                _clips[parms.name] = clip;
        }

        // Stopped while waiting, or nothing to play.
        if (!_playing.ContainsKey(id) || clip == null)
        {
            Finish(id, false);
            yield break;
        }

        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = parms.loop;
        source.volume = VolumeOf(parms.type);
        source.Play();
        playing.source = source;
        playing.endTime = parms.duration > 0f ? Time.time + parms.duration : (parms.loop ? float.MaxValue : Time.time + clip.length);
    }

    private void Update()
    {
        List<int> ended = null;
        foreach (KeyValuePair<int, Playing> pair in _playing)
        {
            Playing playing = pair.Value;
            if (playing.source == null)
                continue;
            if (playing.paused)
                playing.endTime += Time.deltaTime;
            else if (Time.time >= playing.endTime)
                (ended ?? (ended = new List<int>())).Add(pair.Key);
        }
        if (ended != null)
        {
            foreach (int id in ended)
                Finish(id, true);
        }
    }

    private void Finish(int id, bool completed)
    {
        Playing playing;
        if (!_playing.TryGetValue(id, out playing))
            return;
        _playing.Remove(id);
        if (playing.source != null)
        {
            playing.source.Stop();
            Destroy(playing.source);
        }
        if (playing.onFinish != null)
            playing.onFinish(completed);
    }

    public void Stop(int id)
    {
        Finish(id, false);
    }

    /// <summary>
    /// Stops everything playing, as on logout.
    /// </summary>
    public void StopAll()
    {
        foreach (int id in new List<int>(_playing.Keys))
            Finish(id, false);
    }

    /// <summary>
    /// Forgets the loaded clips so they are loaded again when next played.
    /// </summary>
    public void UnloadAll()
    {
        _clips.Clear();
    }

    public bool Pause(int id)
    {
        Playing playing;
        if (!_playing.TryGetValue(id, out playing) || playing.source == null)
            return false;
        playing.paused = true;
        playing.source.Pause();
        return true;
    }

    public bool UnPause(int id)
    {
        Playing playing;
        if (!_playing.TryGetValue(id, out playing) || playing.source == null)
            return false;
        playing.paused = false;
        playing.source.UnPause();
        return true;
    }

    private float VolumeOf(AudioType type)
    {
        return type == AudioType.Music ? _musicVolume * _musicScale : _soundVolume;
    }

    private void ApplyVolumes()
    {
        foreach (Playing playing in _playing.Values)
        {
            if (playing.source != null)
                playing.source.volume = VolumeOf(playing.type);
        }
    }

    public void ChangeSoundVolume(float volume)
    {
        _soundVolume = volume;
        ApplyVolumes();
    }

    public void ChangeMusicVolume(float volume)
    {
        _musicVolume = volume;
        ApplyVolumes();
    }

    /// <summary>
    /// Turns music down to DownMusicScale of its volume over the given seconds, for a voice.
    /// </summary>
    public void DownMusic(float seconds)
    {
        FadeMusicTo(DownMusicScale, seconds);
    }

    public void UpMusic()
    {
        FadeMusicTo(1f, 1f);
    }

    private void FadeMusicTo(float target, float seconds)
    {
        if (_musicFade != null)
            StopCoroutine(_musicFade);
        _musicFade = StartCoroutine(FadeMusic(target, seconds));
    }

    private IEnumerator FadeMusic(float target, float seconds)
    {
        float from = _musicScale;
        for (float time = 0f; time < seconds; time += Time.deltaTime)
        {
            _musicScale = Mathf.Lerp(from, target, time / seconds);
            ApplyVolumes();
            yield return null;
        }
        _musicScale = target;
        ApplyVolumes();
    }
}
