/*
 * Plays looping background music picked by BGMType. Awake maps the inspector list SoundClips by
 * type, Set changes the AudioSource clip only when the requested entry differs from the last one
 * played, and entering the in-game state restarts playback.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BGMClip{
	public BGMMgr.BGMType type;
	public AudioClip audioClip;
}

[RequireComponent(typeof(AudioSource))]
public class BGMMgr : ManagerBase<BGMMgr>
{
	public enum BGMType
	{
		Title,
		InGame,
		GameOver,
		GameClear,
	}

	[SerializeField] public List<BGMClip> SoundClips;

	Dictionary<BGMType , BGMClip> soundDic;

	BGMClip lastPlayedBGM;

	private const float DefaultVolume = 0.6f;

	protected override void Awake ()
	{
		base.Awake();

		initDic();

		audio.loop = true;
	}
	
	
	protected override void InitInGame ()
	{
		base.InitInGame ();

		audio.Play();
	}

	void initDic()
	{
		soundDic = new Dictionary<BGMType, BGMClip>();
		
		foreach( BGMClip c in SoundClips )
		{
			// Add throws on a second clip with the same type, so each BGMType may appear only once
			// in SoundClips.
			soundDic.Add( c.type , c );
		}
	}

	public void Set(BGMType type)
	{
		BGMClip effect = soundDic[type];
		
		if( effect == null )
		{
			Debug.LogError("Not Found Sound : " + type.ToString());
			return;
		}

		// 前回と同じBGMじゃなかったら
		if( lastPlayedBGM != soundDic[type] )
		{
			// Calling Set again with the current type skips this block, so the track keeps playing
			// instead of restarting.
			audio.clip = soundDic[type].audioClip;
			audio.Play();
			audio.loop = true;

			lastPlayedBGM = soundDic[type];
		}
	}

	public void SetVolumeOnOff( bool isOn )
	{
		if( isOn )
		{
			// Switching back on restores the fixed DefaultVolume, not any earlier level.
			audio.volume = DefaultVolume;
		}
		else
		{
			audio.volume = 0;
		}
	}

}
