/*
 * Holds an inspector-editable list pairing each game mode with a MoveInfo camera entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStartCameraContainer : MonoBehaviour {

	[System.Serializable]
	public class ModeCameraPair {
		public EGAMEMODE mode; 
		public MoveInfo camera;
	}

	public List<ModeCameraPair> cameras = new List<ModeCameraPair>();
}
