/*
 * Plays the game's background music by crossfading between two looping AudioSources (slots 0 and
 * 1), and keeps level ambience on a third slot with its own fade-in. Awake loads the clips from
 * Resources. Start takes the object's AudioSources in component order, sets them looping, 2D and
 * independent of listener volume, then starts normal music, level ambience and a one-shot monster
 * sound. Every music request goes through ChangeActiveSource, which starts the new clip silent on
 * the idle slot; Update then fades it up and fades the other slot down until it stops. The
 * heartbeat and reward flags and the player's invincibility keep normal music from replacing
 * special tracks.
 */
using UnityEngine;
using System.Collections.Generic;

public class StreamingSoundManager : MonoBehaviour
{
	/// <summary>
	/// Each name must equal a Resources path, because LoadFromResources loads
	/// levelAmbienceType.ToString(); amb_castle loads "amb_castle".
	/// </summary>
	public enum AmbType
	{
		amb_graveyard,
		amb_castle,
	}
	
	/// <summary>
	/// Cast to int and used as indexes into sources, so the AudioSource components must sit on the
	/// object in this order; Update reads all three slots.
	/// </summary>
	public enum AudioSourceType
	{
		Exchange1,
		Exchange2,
		levelAmbience
	}

	private AudioClip normalAmbience;
	private List<AudioClip> normalAmbienceArray = new List<AudioClip>();
	private int currentNormalAmbienceIndex = 0;
	
/// <summary>
/// Returns the list entry at currentNormalAmbienceIndex when it is in range, otherwise the single
/// default clip; Awake puts that default at index 0 so index 0 always resolves.
/// </summary>
AudioClip GetCurrentNormalAmbience()
{
	if( normalAmbienceArray!=null && normalAmbienceArray.Count > currentNormalAmbienceIndex )
	{
		return normalAmbienceArray[ currentNormalAmbienceIndex ];
	}
	else
	{
		return normalAmbience;
	}
}
	/// <summary>
	/// Loaded lazily by PlayNormalAmbientMusic, which falls back to normalAmbience when the
	/// high-emotion clip is missing.
	/// </summary>
	private AudioClip clipHighEmotion;
	private AudioClip normalAmbiencePosionMode;

	private string rewardAmbienceStr = "mus_ingame_bonus";
	private AudioClip rewardAmbience;
	
	private AudioClip heartBeatAmbience;
	
	private string invincibleAmbienceStr = "mus_fang_god";
	private AudioClip invincibleAmbience;
	
	private string resultMusicStr = "mus_menu";
	private AudioClip resultMusic;
	
	private AudioClip levelAmbience;
	public AmbType levelAmbienceType;
	
	private AudioClip[] crowAmbience;
	
	private string ambVoxMonsterStr = "amb_vox_monster";
	private AudioClip ambVoxMonster;
	
	private string gameoverWinStr = "mus_win";
	private string gameoverLoseStr = "mus_lose";
	private AudioClip gameoverWin;
	private AudioClip gameoverLose;
	
	/// <summary>
	/// With these values each track stays silent for 0.1 s, then ramps to full volume over 1 s,
	/// timed by fadeInTimeCounter, which Update advances.
	/// </summary>
	private float timeForAmbFadeInStart = 0.1f;
	private float timeForMusicFadeInStart = 0.1f;
	private float timeForFadeInLast = 1.0f;
	private float fadeInTimeCounter;
	
	/* AudioSource ID in this script
	 * AudioSource in script was added in order
	 * 
	 *  ID = 0 : BGM and heartBeat or reward BGM
	 *  ID = 1 : BGM and heartBeat or reward BGM
	 *  ID = 2 : level Ambience
	 **/
	private AudioSource[] sources = {};
	/// <summary>
	/// A value of -1 means no music slot has been chosen, and Update skips the crossfade while it
	/// is negative.
	/// </summary>
	private int currentActiveSource = -1; // 0 or 1
	/// <summary>
	/// Seconds for a full crossfade: each frame the volume moves by deltaTime/fadeTime, so at 60
	/// fps with 1.0 it takes about 60 frames.
	/// </summary>
	float fadeTime = 1.0f;

	private bool isInHeartBeat = false;
	private bool isInReward = false;
	
	// threshold of enemy count that get into high emotion
	private int checkHighEmotionEnemyCount = 10;

	/// <summary>
	/// Loads clips here, before Start runs, so that a levelAmbienceType set in the inspector is
	/// already applied when the clip is chosen.
	/// </summary>
	void Awake()
	{
		LoadFromResources();
		GameService.RegistSoundManager(this);
		
		if(GetComponent<AudioBgmSwitch>() == null)
		{
			gameObject.AddComponent<AudioBgmSwitch>();
		}

		normalAmbience = SoundData.GetClip(SoundData.SoundType.BgmNormalEmotion);
		normalAmbienceArray = new List<AudioClip>();
		normalAmbienceArray.Add(normalAmbience); // 这边还是需要加上默认的音效，要不然会没有音乐播放
	}
	
	void OnDestroy()
	{
		GameService.UnregistSoundManager(this);
	}


	// Use this for initialization
	void Start () {
		// After this reset, the first ChangeActiveSource moves -1 to 0, finds no matching clip on
		// slot 0, flips to slot 1 and plays there.
		currentActiveSource = -1; // do not activate any
		isInHeartBeat = false;
		isInReward = false;
		sources = GetComponents<AudioSource>();
		for(int i=0; i<sources.Length; ++i)
		{
			sources[i].loop = true;
			// A panLevel of 0 makes the sources 2D, so the music volume does not depend on where
			// the listener is.
			sources[i].panLevel = 0;
			sources[i].ignoreListenerVolume = true;
		}
		
		// Passing true for checkEnemySpawn makes the opening music high-emotion whenever a boss is
		// already active.
		PlayNormalAmbientMusic(false, true);
		PlayLevelAmbientMusic();
		PlayCrowAmbienceOnce();
	}
	
	/// <summary>
	/// A replay reruns Start, which clears the flags and restarts the music and ambience.
	/// </summary>
	void ReplayReset()
	{
		  Start();
	}

	// Update is called once per frame
	void Update () {
		if( currentActiveSource >= 0 )
		{
			// 只对最上面的两个ID的AUdiosource进行淡出淡出处理
			for(int i=0; i < sources.Length; ++i)
			{
				// Only the two exchange slots crossfade here; the level ambience slot is faded by
				// the block below.
				if( i != 0 && i != 1 )
				{
					continue;
				}
                
				if(sources[i].isPlaying)
				{
					if(i==currentActiveSource)
					{
						// The 0.99 and 0.01 thresholds stop the volume being nudged forever; once
						// an inactive slot falls below 0.01 it is stopped, which frees it for the
						// next ChangeActiveSource.
						if(sources[i].volume < 0.99f)
						{
							sources[i].volume = Mathf.Clamp01(sources[i].volume + Time.deltaTime/fadeTime);
						}
					}
					else
					{
						if(sources[i].volume > 0.01f)
						{
							sources[i].volume = Mathf.Clamp01(sources[i].volume - Time.deltaTime/fadeTime);
						}
						else
						{
							sources[i].Stop();
						}
					}
				}
			}
		}

		fadeInTimeCounter += Time.deltaTime;
		if( fadeInTimeCounter < timeForAmbFadeInStart )
		{
			sources[(int)AudioSourceType.levelAmbience].volume = 0;
		}
		else
		{
			if( fadeInTimeCounter < timeForAmbFadeInStart + Mathf.Max( 0.0001f , timeForFadeInLast ) )
			{
				// For example, a counter of 0.6 gives (0.6 - 0.1) / 1.0 = 0.5; Mathf.Max keeps the
				// divisor positive if timeForFadeInLast is 0.
				sources[(int)AudioSourceType.levelAmbience].volume = Mathf.Clamp01( (fadeInTimeCounter-timeForAmbFadeInStart) / Mathf.Max( 0.0001f , timeForFadeInLast ) );
			}
		}
		if( fadeInTimeCounter < timeForMusicFadeInStart )
		{
			sources[(int)AudioSourceType.Exchange1].volume = 0;
			sources[(int)AudioSourceType.Exchange2].volume = 0;
		}
		else
		{
			if( fadeInTimeCounter < timeForMusicFadeInStart + Mathf.Max( 0.0001f , timeForFadeInLast ) )
			{
				// During the opening window both exchange slots are zeroed every frame and only
				// the active one gets the ramp value, overriding the crossfade above; after the
				// window the crossfade alone sets the volumes.
				sources[(int)AudioSourceType.Exchange1].volume = 0;
				sources[(int)AudioSourceType.Exchange2].volume = 0;
				
				if( currentActiveSource >= 0 )
				{
					sources[currentActiveSource].volume = Mathf.Clamp01( ( fadeInTimeCounter-timeForMusicFadeInStart ) / Mathf.Max( 0.0001f , timeForFadeInLast ) );
				}
			}
		}
	}		
	
	//參考PlayHeartBeatAmbientMusic的使用方式
	private void ChangeActiveSource(AudioClip clip1)
	{
		// A null clip is ignored, so a clip that failed to load leaves the current music as it is.
		if(clip1 == null)
		{
			return;
		}
		
		if( sources.Length <= 0 )
		{
			return;
		}
		
		if( currentActiveSource < 0 )
		{
			currentActiveSource = 0;
		}
		
		// Asking again for the clip that is already playing on the active slot changes nothing, so
		// repeated calls do not restart the track.
		bool bsame = (sources[currentActiveSource].clip == clip1 && sources[currentActiveSource].isPlaying);
		if(!bsame)
		{
			// change to inactive source
			if(currentActiveSource == 0)
			{
				currentActiveSource = 1;
			}
			else
			{
				currentActiveSource = 0;
			}
			
			// With only one AudioSource, slot 1 fails this check, so no clip is assigned and
			// nothing starts.
			if( currentActiveSource < sources.Length )
			{
				sources[currentActiveSource].clip = clip1;
				sources[currentActiveSource].volume = 0;
				sources[currentActiveSource].Play();
			}
		}
	}

	public void PlayCrowAmbienceOnce() {
		// Plays as an NGUI one-shot, outside the three managed slots.
		NGUITools.PlaySound(ambVoxMonster);
	}

	public void StopAmbientMusic() {
		// Stops both slots at once with no fade; currentActiveSource keeps its value.
		sources[(int)AudioSourceType.Exchange1].Stop();
		sources[(int)AudioSourceType.Exchange2].Stop();
	}
	
	public void PlayNormalAmbientMusic(bool ensureCurrentIsNormal,bool checkEnemySpawn) {
		// ensureCurrentIsNormal : 防止 fang 刚好隐身或者吃到骨头，随后 AI 开始喊或播放的音乐 fang 仍在播放
		
		if (isInReward)
		{
			return;
		}

		if (GameService.FangScript.IsInvincible)
		{
			return;
		}
		
		if (isInHeartBeat)
		{
			return ;
		}
		
		if( clipHighEmotion == null )
		{
			clipHighEmotion = SoundData.GetClip(SoundData.SoundType.BgmHighEmotion);
		}
				
		if( clipHighEmotion == null )
		{
			clipHighEmotion = normalAmbience;
		}
				
		// With ensureCurrentIsNormal set, the switch happens only when the active slot is already
		// playing a normal or high-emotion clip; any other track, or silence, makes the method
		// return.
		if(ensureCurrentIsNormal)
		{
			if( sources.Length <= 0 )
			{
				return;
			}
		
			if( currentActiveSource < 0 )
			{
				return;
			}
		
			if(sources[currentActiveSource].isPlaying)
			{
				// do not change playing
				if(sources[currentActiveSource].clip == GetCurrentNormalAmbience()
				|| sources[currentActiveSource].clip == normalAmbience
				|| sources[currentActiveSource].clip == clipHighEmotion
				)
				{
					
				}
				else
				{
					return;
				}			
			}
			else
			{
				return;
			}
		}
		
		System.Boolean bInBossMode = false;
		if(checkEnemySpawn)
		{
			if(GameService.Spawner)
			{
				System.Boolean bHasBossEnemy = false;
				
				// A group counts as a boss when its first object has Boss_Base, and the first
				// match ends the scan; with checkEnemySpawn false the normal clip is chosen.
				foreach (List<GameObject> temp in GameService.Spawner.ActiveEnemyList)
				{
					if( temp == null )
					{
						continue;
					}
					
					if(temp.Count > 0)
					{
						if (temp[0].GetComponent<Boss_Base>() != null)
						{
							bHasBossEnemy = true;
							break;
						}
					}
				}
				
				bInBossMode = bHasBossEnemy;
			}
			else
			{
				bInBossMode = false;
			}
		}
		
		if (bInBossMode)
		{
			ChangeActiveSource(clipHighEmotion);
		}
		else
		{
			ChangeActiveSource(GetCurrentNormalAmbience());
		}
	}
   
	public void PlayHeartBeatAmbientMusic() {
		// Heartbeat music gives way to reward and invincibility but is not blocked by its own
		// flag.
		if (isInReward)
		{
			return;
		}
		
		if (GameService.FangScript.IsInvincible)
		{
			return;
		}
		
		ChangeActiveSource(heartBeatAmbience);
	}

	public void PlayRewardAmbientMusic() {
		// Reward, result and invincible music skip every gate and always go to ChangeActiveSource.
		ChangeActiveSource(rewardAmbience);
	}
	
	public void PlayResultMusic()
	{
		ChangeActiveSource(resultMusic);
	}
	
	public void PlayInvincibleAmbientMusic()
	{
		ChangeActiveSource(invincibleAmbience);
	}

	public void StopLevelAmbientMusic() {
		sources[(int)AudioSourceType.levelAmbience].Stop();
	}

	public void PlayLevelAmbientMusic() {
		// Returns when there are fewer than three sources; otherwise it restarts the slot only
		// when it is stopped or holds a different clip, so the call from UIManager on entering
		// INGAME does not restart the ambience.
		if( sources.Length <= (int)AudioSourceType.levelAmbience )
		{
			return;
		}
		
		if( sources[(int)AudioSourceType.levelAmbience].isPlaying )
		{
			// do not change playing
			if(sources[(int)AudioSourceType.levelAmbience].clip == levelAmbience)
			{
				
			}
			else
			{
				sources[(int)AudioSourceType.levelAmbience].clip = levelAmbience;
				sources[(int)AudioSourceType.levelAmbience].Play();
			}			
		}
		else
		{
			// do change
			sources[(int)AudioSourceType.levelAmbience].clip = levelAmbience;
			sources[(int)AudioSourceType.levelAmbience].Play();
		}
	}
	
	
	public void PlayGameoverWin(bool bWin) {
		if(bWin)
		{
			// A win crossfades the win track into the music slots, while a loss plays a one-shot
			// and leaves the current music running.
			ChangeActiveSource(gameoverWin);
		}
		else
		{
			NGUITools.PlaySound(gameoverLose);
		}
	}
	
	/// <summary>
	/// These flags are read only by the PlayNormal/PlayHeartBeat gates, so callers must clear them
	/// before normal music can return.
	/// </summary>
	public void SetHeartBeat(bool isheart)
	{
		isInHeartBeat = isheart;
	}
	public void SetReward(bool isreward)
	{
		isInReward = isreward;
	}

	private void LoadFromResources() {
		LoadClip(ref rewardAmbience, rewardAmbienceStr);
		LoadClip(ref invincibleAmbience, invincibleAmbienceStr);
		LoadClip(ref resultMusic, resultMusicStr);
		LoadClip(ref levelAmbience, levelAmbienceType.ToString());
		LoadClip(ref ambVoxMonster, ambVoxMonsterStr);
		LoadClip(ref gameoverWin, gameoverWinStr);
		LoadClip(ref gameoverLose, gameoverLoseStr);
	}
	
	private void LoadClip(ref AudioClip rClip, string path) {
		// A missing resource leaves the field null and logs a warning.
		rClip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
		if (rClip == null)
			Debug.LogWarning("cannot find audio: " + path);
	}
}
