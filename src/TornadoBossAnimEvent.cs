/*
 * Relays named cues to the linked TornadoBoss. Sound cues play a random clip from the matching
 * group in boss.AudioClips or boss.enemyClip, particle cues play the local hit systems, and bleed
 * and feed cues pass through to the boss. None of these methods is called from the code here. boss
 * must be assigned, since every forwarder uses it without a null check.
 */
using UnityEngine;

public class TornadoBossAnimEvent : MonoBehaviour
{

    public Assets.Scripts._Enemy.Boss.TornadoBoss boss;
    public ParticleSystem vfxHitGround;
    public ParticleSystem vfxHitFace;
    public Transform neckObj;

    public void ChangeRageMaterial()
    {
    }

    public void AnimationEnd()
    {
        boss.OnAnimationEnd();
    }

    public void SoundPlayCuttree()
    {
        boss.PlaySoundOneShot(boss.AudioClips.actCuttree.GetARandomClip());
    }

    public void VfxPlayHitGround()
    {
        // Particle cues do nothing when their system is unassigned.
        if (null != this.vfxHitGround)
        {
            this.vfxHitGround.Play();
        }
    }

    public void VfxPlayHitFace()
    {
        if (null != this.vfxHitFace)
        {
            this.vfxHitFace.Play();
        }
    }

    public void SoundPlayBeHitWood()
    {
        boss.PlaySoundOneShot(boss.AudioClips.actBeHit.GetARandomClip());
    }

    public void SoundPlayDied()
    {
        boss.PlaySoundOneShot(boss.AudioClips.voxDie.GetARandomClip());
    }

    public void SoundPlayTornadoPreAtK()
    {
        boss.PlaySoundOneShot(this.boss.AudioClips.tornadoPreAtk.GetARandomClip());
    }

    private void SoundPlayWeakFall()
    {
        this.boss.PlaySoundOneShot(this.boss.AudioClips.actWeakFall.GetARandomClip());
    }

    private void SoundPlayAngry()
    {
        this.boss.PlaySoundOneShot(this.boss.AudioClips.voxAngry.GetARandomClip());
        this.boss.PlaySoundOneShot(this.boss.AudioClips.voxRampage.GetARandomClip());
    }

    //============bleeding===================
    private void StartBleeding()
    {
        boss.PlayBleedFx(true);
    }

    private void EndBleeding()
    {
        boss.PlayBleedFx(false);
    }

    //============Feed===================
    public void ShowFeedBloodFx()
    {
        // neckObj anchors both the feed blood effect and the boss bleed effect, so it must be set
        // for this cue.
        boss.ShowFeedBloodFx(this.neckObj.gameObject);
        boss.PlayBossBleedFx(this.neckObj, true);
    }

    public void SoundPlayBeFed()
    {
        boss.PlaySoundOneShot(boss.enemyClip.beFed.GetARandomClip());
    }
}
