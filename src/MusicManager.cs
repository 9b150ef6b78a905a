/*
 * Plays background music and sound effects. The constructor maps each ClipEnum to a Resources
 * path. Init loads every clip, creates the parent object for audio sources and hooks a per-frame
 * check that plays the click sound. Play takes a free pooled AudioSource of the right kind: the
 * main BGM loops on a Music_Bgm source, and any other clip plays once on an effects source. The
 * pool only grows.
 */
using System.Collections.Generic;
using UnityEngine;
using BDFramework.Mgr;
using BDFramework.ResourceMgr;
using BDFramework;

public class MusicManager : ManagerBase<MusicManager, MusicAttribute>
{
    /// <summary>
    /// Only clips listed here are loaded, and Play indexes the loaded clips, so a ClipEnum left out
    /// of this map throws KeyNotFoundException in Play.
    /// </summary>
    Dictionary<ClipEnum, string> musicPath;

    Dictionary<ClipEnum, AudioClip> musicAudioClip;

    /// <summary>
    /// A source is reused only when it matches the requested kind and has stopped playing.
    /// </summary>
    List<AudioSourceInfo> musicAudioSource;

    GameObject musicFather;


    public MusicManager()
    {
        musicPath = new Dictionary<ClipEnum, string>();
        musicPath.Add(ClipEnum.BGM_Main, "Music/BGM_Main");
        musicPath.Add(ClipEnum.effects_BtnClick, "Music/effects_BtnClick");
        musicPath.Add(ClipEnum.effects_BabyCryBig, "Music/effects_BabyCryBig");
        musicPath.Add(ClipEnum.effects_Door, "Music/effects_Door");
        musicPath.Add(ClipEnum.effects_GetJYB, "Music/effects_GetJYB");
        musicPath.Add(ClipEnum.effects_Student_a, "Music/effects_Student_a");
        musicPath.Add(ClipEnum.effects_CR_pa, "Music/effects_CR_pa");
        musicPath.Add(ClipEnum.effects_CR_LvUp, "Music/effects_CR_LvUp");
        musicPath.Add(ClipEnum.effects_QuestionCorrect, "Music/effects_QuestionCorrect");
        musicPath.Add(ClipEnum.effects_QuestionError, "Music/effects_QuestionError");
        musicPath.Add(ClipEnum.effects_GetStudent, "Music/effects_GetStudent");

        musicAudioClip = new Dictionary<ClipEnum, AudioClip>();
        musicAudioSource = new List<AudioSourceInfo>();
    }

    public override void Init()
    {
        base.Init();

        LoadAudioClip();
        musicFather = new GameObject("musicFather");

        // The hook is added without being removed.
        BDLauncher.OnUpdate += OnClickMusic;
    }

    void OnClickMusic()
    {
        // Fires once per left mouse press anywhere, not only on buttons.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            Play(ClipEnum.effects_BtnClick);
        }
    }

    /// <summary>
    /// 加载组
    /// </summary>
    public void LoadAudioClip()
    {
        foreach (var data in musicPath)
        {
            // Assigned by indexer, so calling this again replaces the clips instead of throwing on
            // duplicate keys.
            musicAudioClip[data.Key] = BResources.Load<AudioClip>(data.Value);
        }
    }

    public void Play(ClipEnum type)
    {
        if (type == ClipEnum.BGM_Main)
        {
            var audio = getAudioSource(SourceEnum.Music_Bgm);
            audio.playOnAwake = false;
            audio.clip = musicAudioClip[ClipEnum.BGM_Main];
            audio.loop = true;
            audio.Play();
        }
        else
        {
            var audio = getAudioSource(SourceEnum.effects);
            audio.playOnAwake = false;
            audio.clip = musicAudioClip[type];
            audio.Play();
        }
    }

    public AudioSource getAudioSource(SourceEnum sourceType)
    {
        AudioSource audio;
        foreach (var data in musicAudioSource)
        {
            if (data.type == sourceType && !data.source.isPlaying)
            {
                return data.source;
            }
        }

        // No idle source of this kind exists, so a new one is made under musicFather; this needs
        // Init to have created musicFather first.
        GameObject go = new GameObject();
        go.transform.SetParent(musicFather.transform);
        audio = go.AddComponent<AudioSource>();
        musicAudioSource.Add(new AudioSourceInfo(audio, sourceType));
        return audio;
    }

    public override void Start()
    {
        base.Start();
    }

    public class AudioSourceInfo
    {
        public AudioSource source;
        public SourceEnum type;

        public AudioSourceInfo(AudioSource sou, SourceEnum t)
        {
            source = sou;
            type = t;
        }
    }
}
