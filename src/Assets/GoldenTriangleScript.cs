/*
 * Deactivates its own GameObject in Awake, so the object stays inactive until something activates
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
	public class GoldenTriangleScript : MonoBehaviour
	{
		private bool _isTriggered;

		private readonly List<int> _triggerList = new List<int>();
        public string TriggerSequence = "321";
		
		// Use this for initialization
		private void Awake()
		{
            gameObject.SetActive(false);
		}

	}
}
