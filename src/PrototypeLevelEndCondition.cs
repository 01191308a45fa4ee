/*
 * Builds the level's win condition from inspector values and installs it as the global
 * GameConfiguration.winingCondition, replacing the previous one.
 */
using UnityEngine;

public class PrototypeLevelEndCondition : WiningConditionManager
{
	public WiningConditionType levelEndType;
	public float valueTarget1;
	public float value2;
	public float value3;
	public float value4;
	public string string1 = "";

	public bool hasTimeLimit;
	public float valueTimeLimit;

	protected override void InitWiningConditionParameter(){
		winingCondition = new WiningConditionData();
		winingCondition.type = levelEndType;
		winingCondition.float1 = valueTarget1;
		winingCondition.float2 = value2;
		winingCondition.float3 = value3;
		winingCondition.float4 = value4;
		winingCondition.string1 = string1;
		// Without a time limit the stored value is -1; otherwise the float is truncated, e.g. 90.7
		// becomes 90.
		winingCondition.timeLimit = hasTimeLimit?(int)valueTimeLimit:-1;


		// Only logs when neither condition is Hand_KillHunters; the new condition is installed
		// either way.
		if (winingCondition.type != WiningConditionType.Hand_KillHunters &&
			GameConfiguration.winingCondition.type != WiningConditionType.Hand_KillHunters) {
			
			Debug.Log(  "error, wining condition conflict with prototype" );
		}

		GameConfiguration.winingCondition = winingCondition;
}

}
