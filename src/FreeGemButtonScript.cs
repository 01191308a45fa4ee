/*
 * Hides this button at start whenever GameService.FangObject exists and is active.
 */
using UnityEngine;

public class FreeGemButtonScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

        if (GameService.FangObject != null && GameService.FangObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
	}
}
