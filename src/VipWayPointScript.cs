/*
 * Only holds two inspector-set values, an idle time in seconds and a flag.
 */
using UnityEngine;

public class VipWayPointScript : MonoBehaviour
{
	public float IdleSeconds;
	public bool IdlelOnReach;
}
