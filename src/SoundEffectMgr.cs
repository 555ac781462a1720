/*
 * Plays sound effects by SEType through the attached AudioSource, using a dictionary built from
 * the Inspector list at Awake. A new effect plays only if three frames have passed since the last
 * one, or if its priority beats that of the last one played. SetVolumeOnOff switches between 0.8
 * and silence.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SoundEffectMgr : ManagerBase<SoundEffectMgr>
{
    const int SoundIntervalFrame = 3;

    const float DefaultVolume = 0.8f;

    [SerializeField]
    public List<SoundEffectClip> SoundClips;

    Dictionary<SEType, SoundEffectClip> soundDic;

    /// <summary>
    /// Holds a frame number from Time.frameCount, not seconds.
    /// </summary>
    int NextAllowedSoundTime;

    SoundEffectClip lastPleyedSound;

    public enum SEType
    {
        BreakBlock,
        Bomb,
        Button,
        BreakJoint,
        BreakGlass,
        Shot
    };

    protected override void Awake()
    {
        base.Awake();

        initDic();

        if (SoundClips != null && SoundClips.Count > 0)
        {
            // Seeded so that Set's priority comparison has a clip even before anything has played.
            lastPleyedSound = SoundClips[0];
        }
    }

    void initDic()
    {
        soundDic = new Dictionary<SEType, SoundEffectClip>();
        foreach (SoundEffectClip clip in SoundClips)
        {
            // Dictionary.Add throws on a repeated key, so each SEType may appear only once in
            // SoundClips.
            soundDic.Add(clip.type, clip);
        }
    }

    public void Set(SEType type)
    {
        bool isPlay = false;

        SoundEffectClip playSound = soundDic.ContainsKey(type) ? soundDic[type] : null;

        if (playSound == null)
        {
            // A type with no clip only logs an error and plays nothing.
            Debug.LogError("Not Found Sound : " + type.ToString());
            return;
        }

        if (Time.frameCount >= NextAllowedSoundTime)
        {
            isPlay = true;
        }
        else if (lastPleyedSound.priority < playSound.priority)
        {
            isPlay = true;
        }

        if (isPlay)
        {
            NextAllowedSoundTime = Time.frameCount + SoundIntervalFrame;
            lastPleyedSound = playSound;

            // PlayOneShot lets the new clip overlap any still playing.
            audio.PlayOneShot(playSound.audioClip);
        }
    }

    public void SetVolumeOnOff(bool isOn)
    {
        if (isOn)
        {
            audio.volume = DefaultVolume;
        }
        else
        {
            audio.volume = 0.0f;
        }
    }

}

[System.Serializable]
public class SoundEffectClip
{
    public SoundEffectMgr.SEType type;
    public AudioClip audioClip;
    /// <summary>
    /// Compared only against the last played clip while inside the frame window.
    /// </summary>
    public float priority = 1.0f;
}
