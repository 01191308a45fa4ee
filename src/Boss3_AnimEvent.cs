/*
 * Forwards animation end and cast attack callbacks to the assigned Boss_FarmerWithHammer.
 */
using UnityEngine;

public class Boss3_AnimEvent : MonoBehaviour
{
	public Boss_FarmerWithHammer boss3 = null;
	
	public void AnimationEnd()
	{
		boss3.OnAnimationEnd();
	}
	
	public void CastAttack()
	{
		boss3.OnCastAttack();
	}
}
