/*
 * Forwards parameterless event callbacks to the assigned Boss_FarmerWithTrunk: the rage texture
 * swap and animation end for its state machine, plus random one-shot sounds from its clip groups,
 * hit particles and bleed effects. boss1 must be set. The two particle systems are optional. Unity
 * calls callbacks like these by name, so the private methods can be reached too.
 */
using UnityEngine;

public class Boss1_AnimEvent : MonoBehaviour
{
	public Boss_FarmerWithTrunk boss1 = null;
	public ParticleSystem vfxHitGround = null;
	public ParticleSystem vfxHitFace = null;
	public Transform neckObj = null;
	
	public void ChangeRageMaterial()
	{
		boss1.ChangeRageTexture();
	}

	public void AnimationEnd()
	{
		boss1.OnAnimationEnd();
	}
	
	public void SoundPlayCuttree()
	{
		boss1.PlaySoundOneShot(boss1.audioClips.actCuttree.GetARandomClip());
	}
	
	public void VfxPlayHitGround()
	{
		if(null != vfxHitGround)
		{
			vfxHitGround.Play();
		}
	}
	
	public void VfxPlayHitFace()
	{
		if(null != vfxHitFace)
		{
			vfxHitFace.Play();
		}
		
		// The ground crack object is switched on together with the face-hit particles, and this
		// class never switches it off.
		if(boss1.fxGroundCrack)
		{
			boss1.fxGroundCrack.SetActive(true);
		}
	}
	
	public void SoundPlayBeHitWood()
	{
		boss1.PlaySoundOneShot(boss1.audioClips.actBeHit.GetARandomClip());
	}
	
	
	public void SoundPlayDied()
	{
		boss1.PlaySoundOneShot(boss1.audioClips.voxDie.GetARandomClip());
	}
	
	
	public void SoundPlayTornadoPreAtK()
	{
		boss1.PlaySoundOneShot(boss1.audioClips.tornadoPreAtk.GetARandomClip());
	}
	
	
	void SoundPlayWeakFall()
	{
		boss1.PlaySoundOneShot(boss1.audioClips.actWeakFall.GetARandomClip());
	}
	
	
	void SoundPlayAngry()
	{
		boss1.PlaySoundOneShot(boss1.audioClips.voxAngry.GetARandomClip());
		// Both clips go to the boss's one-shot channel, so they play over each other.
		boss1.PlaySoundOneShot(boss1.audioClips.voxRampage.GetARandomClip());
	}
	
	
	void StartBleeding()
	{
		boss1.PlayBleedFx(true);
	}
	
	
	void EndBleeding()
	{
		boss1.PlayBleedFx(false);
	}
	
	public void ShowFeedBloodFx()
	{
		// neckObj must be assigned; it is used both as the blood effect anchor and as the bleed
		// transform.
		boss1.ShowFeedBloodFx(neckObj.gameObject);
		boss1.PlayBossBleedFx(neckObj, true);
	}
	
	public void SoundPlayBeFed()
	{	
		boss1.PlaySoundOneShot(boss1.enemyClip.beFed.GetARandomClip());
	}
}
