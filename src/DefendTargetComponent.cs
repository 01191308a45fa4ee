/*
 * Holds a defend target's spawn location and its ordered path transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class DefendTargetComponent : MonoBehaviour {
	public Transform spawnLocation;
	public List<Transform> pathList = new List<Transform>();

}
