/*
 * Forwards parameterless event callbacks to the assigned Boss_PriestWithBook. These are animation
 * end and prepare end for its state machine, book, shield, death and explosion effect toggles,
 * bleeding, and random one-shot sounds.
 */
using UnityEngine;

public class Boss2_AnimEvent : MonoBehaviour
{
	public Boss_PriestWithBook boss2 = null;
	public Transform neckObj = null;
	
	public void ChangeRageMaterial()
	{
		boss2.ChangeRageTexture();
	}
	
	public void AnimationEnd()
	{
		boss2.OnAnimationEnd();
	}
	
	/// <summary>
	/// Reaches the current FSM state's OnPrepareEnd through Boss_Base.
	/// </summary>
	public void PrepareEnd()
	{
		boss2.OnPrepareEnd();
	}
	
	
	public void BookFxOn()
	{
		boss2.ActiveBookFx(true);
	}
	
	
	public void BookFxOff()
	{
		boss2.ActiveBookFx(false);
	}

	public void PreShieldFXOn()
	{
		boss2.ActiveSpineShieldFx(true);
	}

	public void PreShieldFXOff()
	{
		boss2.ActiveSpineShieldFx(false);
	}

	public void Boss2DieFXOn()
	{
		boss2.ActiveDieFx(true);
	}
	
	public void Boss2ExplosionFXOn()
	{
		boss2.ActiveExplosionFx(true);
	}
	
	void SoundPlayVoxAttack()
	{	
		boss2.PlaySoundOneShot(boss2.audioClips.voxAtk.GetARandomClip());
	}
	
	void StartBleeding()
	{
		boss2.PlayBleedFx(true);
	}
	
	void EndBleeding()
	{
		boss2.PlayBleedFx(false);
	}
	
	public void ShowFeedBloodFx()
	{
		// neckObj must be assigned; it anchors the feed blood effect and the bleed effect.
		boss2.ShowFeedBloodFx( neckObj.gameObject);
		boss2.PlayBossBleedFx(neckObj, true);
	}
	
	public void SoundPlayBeFed()
	{	
		boss2.PlaySoundOneShot(boss2.enemyClip.beFed.GetARandomClip());
	}
}
