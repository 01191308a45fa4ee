/*
 * Forwards animation event callbacks on the character model to the Fang script, obtained from
 * GameService in Start. Most handlers play a one-shot sound on channel 0, using a random clip from
 * one of Fang's sound groups. Awake adds a reverb filter and caches the audio source, and
 * ReplayReset stops that source.
 */
using UnityEngine;

public class FangAnimEvent : MonoBehaviour
{
    private AudioSource burstAudio;
    public AudioClip[] burstClip;
    public AudioClip clipActOutInTutorial;
    public ParticleSystem[] feedFx;
    public GameObject fangBip;
    private Fang fang;

    private void Awake()
    {
        AutoAddReverbFilter.AddThisComponent(gameObject);
        DisableAllFeedFx();
        // Uses the legacy Component.audio shortcut, so an AudioSource must be on this object.
        burstAudio = audio;
    }

    private void Start()
    {
        // An event firing before Start would find fang still null.
        fang = GameService.FangScript;
    }

    public void ReplayReset()
    {
        DisableAllFeedFx();
        burstAudio.Stop();
    }

    #region 一些特效的播放

    private void PlayBurstSound()
    {
    }

    private void PlayAppearFx()
    {
    }
    private void PlayDisappearFx()
    {
    }

    private void DisableAllFeedFx()
    {
    }
    #endregion
    /// <summary>
    /// These private handlers have no caller in this class; Unity animation events invoke methods
    /// by name.
    /// </summary>
    private void EventBeginBulletTimeFX()
    {
        fang.StartBulletTimeFX();
    }
    private void SoundOnPlayFangJumpDashVox()
    {
        fang.PlaySoundOneShot(0, fang.fangSoundGroup[15].GetARandomClip());
    }
    private void SoundOnPlayFangClothVox()
    {
        fang.PlaySoundOneShot(0, fang.fangSoundGroup[17].GetARandomClip());
    }
    private void SoundOnPlayFangFeedVox()
    {
        fang.PlaySoundOneShot(0, fang.fangSoundGroup[16].GetARandomClip());
    }

    //特殊绑定暴风挥舞手臂时候的声音
    private void SoundOnPlayRebornInTutorial()
    {
        // Plays the inspector clip directly instead of picking from a sound group.
        fang.PlaySoundOneShot(0, clipActOutInTutorial);
    }

    private void SoundOnPlayYeahVox()
    {
        fang.CheckAndPlayYeahVox();
    }
}
