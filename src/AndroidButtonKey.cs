using UnityEngine;



public class AndroidButtonKey : MonoBehaviour {

	public static AndroidButtonKey Instance = null;

	/// <summary>
	/// The first instance wins. Later copies destroy their whole GameObject, so a scene reload
	/// leaves one handler.
	/// </summary>
	void Awake(){
		if (Instance == null) { 
			Instance = this;
		} else if (Instance != null && Instance != this) {
			Destroy (this.gameObject);
			return;
		}
	}
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// On Android, Unity maps the back key to Escape. The same press pauses the game and then
		// reaches the quit dialog if one exists.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(GameConfiguration.IsInGameScene()){
				IG_HUDPage.Instance.PauseGameOnDeviceInput();
			}
			if(UIQuitConfirm.Instance != null){
				UIQuitConfirm.Instance.OnReceiveKey(KeyCode.Escape);
			}		
		} else if (Input.GetKeyDown(KeyCode.Menu)){
			// the android menu key has no response
		}
	}
}
