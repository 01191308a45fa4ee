/*
 * Farmer fall-over state that defers entirely to the base entry behaviour.
 */
using UnityEngine;

public class FallingOverEnemyState_Farmer : FallingOverEnemyState
{
	public FallingOverEnemyState_Farmer()
	{
	}
	
	public override void DoBeforeEntering()
	{
		base.DoBeforeEntering();
	}
}
