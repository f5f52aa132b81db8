/*
 * Plays background music that survives scene changes and limits how often each named effect sound
 * may play. Init creates the clip table with the title track and finds or adds the AudioSource,
 * and RegistBGMClip adds the remaining clips. The playback methods rely on those two fields.
 * Scenes map to track names through _bgmNameForScene, filled in Awake. In battle, PlayBattleBGM
 * stops the music and Update chooses the next track whenever the source goes silent.
 * CheckEffectSoundAble lets a name through at most once per _fEffectSoundCheckInterval seconds.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Per-name record for CheckEffectSoundAble. fTime is the time after which that name may play
/// again.
/// </summary>
public class EffectSoundCheck
{
	public string strName;
	public float fTime;
}
public class SoundManager : MonoSingleton<SoundManager>
{
	public Dictionary<string, string> _bgmNameForScene = new Dictionary< string, string >();

	private Dictionary<string, AudioClip> _bgmTable;
	private AudioSource _bgmSource;

	/// <summary>
	/// While true, Update replaces the track each time the source stops playing.
	/// </summary>
	private bool _bIsBattleLoop = false;
	/// <summary>
	/// Chosen in PlayBattleBGM: 0 alternates BGM_Battle and BGM_Battle2, and 1 loops BGM_Battle3.
	/// </summary>
	private byte _btRandomBattleBGMCode = 0;

	private bool _bIsInitOK = false;
	public Dictionary< string, EffectSoundCheck > _effectSoundCheck = new Dictionary<string, EffectSoundCheck>();
	public float _fEffectSoundCheckInterval = 0.2f;

	/// <summary>
	/// After this, PlayBGMForScene and PlayBGM find nothing until both tables are filled again.
	/// </summary>
	public void Clear()
	{
		_bIsBattleLoop = false;
		_btRandomBattleBGMCode = 0;
		_bgmNameForScene.Clear();
		_effectSoundCheck.Clear();
		_bgmTable.Clear();
    }

    private void Awake()
    {
		// 씬 전환이 되어도 삭제되지 않도록.
        DontDestroyOnLoad(gameObject);

        // Dictionary.Add throws on a duplicate key, so each scene name may appear only once.
        _bgmNameForScene.Add("Opening", "BGM_Opening");
        _bgmNameForScene.Add("LoadingScene","BGM_Title");
        _bgmNameForScene.Add("TerritoryManage01","BGM_Town");
        _bgmNameForScene.Add("DeckEdit","BGM_EditDeck");
        _bgmNameForScene.Add("BattleTypeChoice","BGM_ReadyForBattle");
        _bgmNameForScene.Add("BattleHero", "BGM_ReadyForBattle");
		_bgmNameForScene.Add( "BattleQuest", "BGM_ReadyForBattle" );
        _bgmNameForScene.Add("battlemap01", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap02", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap03", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap04", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap05", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap06", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap07", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap08", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap09", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("battlemap10", "BGM_ReadyForBattle");
		_bgmNameForScene.Add("territory01", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("territory02", "BGM_ReadyForBattle");
        _bgmNameForScene.Add("territory03", "BGM_ReadyForBattle");
		_bgmNameForScene.Add("territory04", "BGM_ReadyForBattle");
		_bgmNameForScene.Add("adventuremap01", "BGM_ReadyForBattle");
		_bgmNameForScene.Add("adventuremap02", "BGM_ReadyForBattle");
		_bgmNameForScene.Add("adventuremap03", "BGM_ReadyForBattle");
	}

    public void RegistBGMClip()
    {
        AudioClip clip  = AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BGMSound", "BGM_Opening");
        // Entries are keyed by clip.name. Because Add throws on duplicate keys, a second call
        // would fail at the first clip.
        _bgmTable.Add(clip.name, clip);

        clip =  AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BGMSound", "BGM_Town");
        _bgmTable.Add(clip.name, clip);

        clip =  AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BGMSound", "BGM_EditDeck");
        _bgmTable.Add(clip.name, clip);

        clip =  AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BGMSound", "BGM_ReadyForBattle");
        _bgmTable.Add(clip.name, clip);

        clip =  AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BGMSound", "BGM_Battle");
        _bgmTable.Add(clip.name, clip);

        clip =  AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BGMSound", "BGM_Battle2");
        _bgmTable.Add(clip.name, clip);

        clip =  AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BGMSound", "BGM_Battle3");
        _bgmTable.Add(clip.name, clip);

        clip = AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", "Victory");
        _bgmTable.Add(clip.name, clip);

        clip = AssetController.UniqueInstance.GetAsset<AudioClip>("Sound/BattleSound", "lose");
        _bgmTable.Add(clip.name, clip);
    }

    public void PlayBGMForScene(string sceneName, bool loop = true)
    {
		// Turning battle mode off first stops Update from replacing the scene track.
		_bIsBattleLoop = false;
        string bgmName = string.Empty;
        // An unknown scene name leaves the current music playing.
        if(_bgmNameForScene.TryGetValue(sceneName, out bgmName))
            PlayBGM(bgmName, loop);
    }
    public void PlayBGM(string bgmName, bool loop = true)
    {
        if(_bgmTable.ContainsKey(bgmName))
        {
            // If the clip is already loaded it keeps playing without a restart, and loop is not
            // updated. Scenes that share a track therefore do not cut the music.
            if (_bgmSource.clip != _bgmTable[bgmName])
            {
                _bgmSource.clip = _bgmTable[bgmName];
                _bgmSource.loop = loop;
                _bgmSource.Play();
            }
        }
    }

    public void PlayBattleBGM()
    {
        _bIsBattleLoop = true;
        // Integer Random.Range excludes its maximum, so the code is 0 or 1.
        _btRandomBattleBGMCode = (byte)Random.Range(0, 2);

        // Stopping makes isPlaying false, so the next Update starts the first battle track.
        _bgmSource.Stop();
    }

	public void BattleEnd()
	{
		_bIsBattleLoop = false;
	}

    public void StopBGM()
    {
        _bgmSource.Stop();
    }

	public void SetVolumn( float fPercent )
	{
		_bgmSource.volume = fPercent;
	}

    public void Init()
    {
        if (_bIsInitOK == true)
            return;

        _bgmTable = new Dictionary<string, AudioClip>();

        // Only the title track is loaded here, from Resources. The other tracks come in through
        // RegistBGMClip.
        AudioClip clip = Resources.Load<AudioClip>("Sound/BGMSound/BGM_Title");
        _bgmTable.Add(clip.name, clip);

        // An existing AudioSource on this object is reused, otherwise one is added, so _bgmSource
        // is set either way.
        AudioSource audioSource = gameObject.GetComponent<AudioSource> ();
        if (audioSource == null)
        {
            _bgmSource = gameObject.AddComponent<AudioSource>();
        }

        if (_bgmSource == null)
        {
            _bgmSource = audioSource;
        }
    }

	public void Update()
	{
		if( _bIsBattleLoop == true )
		{
			if( _bgmSource.isPlaying == false )
			{
				if( _btRandomBattleBGMCode == 0 )
				{
					// Example with code 0: BGM_Battle ends and BGM_Battle2 plays once, then
					// BGM_Battle plays again, alternating for the whole battle.
					if( _bgmSource.clip.name == "BGM_Battle" )
					{
						PlayBGM( "BGM_Battle2", false );
					}
					else
					{
						PlayBGM( "BGM_Battle", false );
					}
				}
				else
				{
					// Played looped, so once it starts the source stays playing and this branch is
					// not reached again.
					PlayBGM( "BGM_Battle3", true );
				}
			}
		}
	}

	public bool CheckEffectSoundAble( string strName )
	{
		if( string.IsNullOrEmpty( strName ) == true )
		{
			return false;
		}
		EffectSoundCheck pESC;
		float fCurrentTime = Time.time;

		// A known name passes only after its stored time, and each pass pushes that time forward
		// by the interval. Example: with an interval of 0.2 and a play at 1.0, a call at 1.1
		// returns false and one at 1.25 returns true.
		if( _effectSoundCheck.TryGetValue( strName, out pESC ) == true )
		{
			if( fCurrentTime > pESC.fTime )
			{
				pESC.fTime = fCurrentTime + _fEffectSoundCheckInterval;
				return true;
			}
			return false;
		}
		// The first request for a name always passes and starts its timer.
		pESC = new EffectSoundCheck();
		pESC.strName = strName;
		pESC.fTime = fCurrentTime + _fEffectSoundCheckInterval;
		_effectSoundCheck.Add( strName, pESC );
		return true;
	}
}
