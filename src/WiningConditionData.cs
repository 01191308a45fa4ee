/*
 * Serializable winning-condition entry: type, generic string and float slots, and timeLimit.
 */
using UnityEngine;

[System.Serializable]
public class WiningConditionData
{
	public WiningConditionType type;
	public string string1 = string.Empty;
	public float float1;
	public float float2;
	public float float3;
	public float float4;

	public int timeLimit = -1;
}
