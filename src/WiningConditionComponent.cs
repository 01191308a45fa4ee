/*
 * Exposes the most recently awakened instance through Instance, together with its defend target.
 */
using UnityEngine;

public class WiningConditionComponent : MonoBehaviour {
	public static WiningConditionComponent Instance;
	public DefendTargetComponent defendTarget;

    void Awake()
    {
    	Instance = this;
    }
}
