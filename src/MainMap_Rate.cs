/*
 * Runs a rating prompt. Choosing yes saves the rated flag, opens the store review page and sets
 * isRating. The next Update then closes the prompt through the same path as choosing no.
 */
using UnityEngine;

public class MainMap_Rate : MonoBehaviour
{
	public void OnShowUI (GameObject toSceneObj)
	{
		sceneObj = toSceneObj;
		// Reset on each show so the prompt is not closed at once.
		isRating = false;
	}
	
	private bool isRating;
	
	private GameObject sceneObj;
	
	// Update is called once per frame
	void Update ()
	{
		if(isRating)
		{
			OnClickNo();
		}
	}
	
	void OnClickYes()
	{
		AppleRateManager.Instance.hasRated=true;
		GameConfiguration.GetGameSaveInfo(false).hasRated=true;
		SaveAndLoad.DoSave(GameConfiguration.GetGameSaveInfo(false));
		isRating=true;
		Rating();
	}
	
	void Rating()
	{
		string url = string.Format( "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id={0}" ,
        "YOUR_APP_STORE_ID" );
		Debug.Log("Rate me");
		Application.OpenURL(url);
	}
	
	void OnClickNo()
	{
		
		gameObject.SetActive(false);
		// Records when the prompt was dismissed.
		AppleRateManager.Instance.lastTriggerTime=Time.realtimeSinceStartup;
		
		if (sceneObj)
		{
			sceneObj.SendMessage("InitBeginUiAnimation", SendMessageOptions.DontRequireReceiver);
		}
	}
	
}
