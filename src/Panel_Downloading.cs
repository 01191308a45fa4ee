/*
 * Shows a download panel that switches between a downloading look, a no-internet look and a
 * complete look, driven by the asset bundle manager's percentage. ShowDownloading stores the
 * calling scene object and applies the downloading look. Update then re-reads the progress every
 * 60 frames and restyles the panel. The button sends CloseDownloadingUI back to the stored scene
 * object.
 */
using UnityEngine;

public class Panel_Downloading : MonoBehaviour  {

	public UILabel labelProgress;
	public UILabel labelButton;
	
	public GameObject objProgress;

    public GameObject SubObjDownloading;
    public GameObject SubObjNoInternet;

	private GameObject sceneObj;
	private int checkDownloadNightIndex;
	
	// Update is called once per frame
	void Update () {
		UpdateDownloadingProgress();
	}

	public void ShowDownloading(GameObject toScene, int toCheckDownloadNightIndex)
	{
		sceneObj = toScene;
		checkDownloadNightIndex = toCheckDownloadNightIndex;
		SetUiStyle(true);
	}

    private void SetUiStyle(bool isDownloading)
    {
        // The no-internet view only replaces the downloading view while still downloading; the
        // complete look always shows the downloading sub-object.
        if (isDownloading && Application.internetReachability == NetworkReachability.NotReachable)
        {
            SubObjDownloading.SetActive(false);
            SubObjNoInternet.SetActive(true);
        }
        else
        {
            SubObjDownloading.SetActive(true);
            SubObjNoInternet.SetActive(false);
        }
        if (labelProgress)
            labelProgress.text = isDownloading ? " 0% " : " 100% ";
        if (labelButton)
            labelButton.text = isDownloading ? "LOC_UI_DOWNLOADING_BUTTON" : "LOC_UI_DOWNLOADING_COMPLETE";
        if (objProgress)
            objProgress.SetActive(isDownloading);
    }
    private void UpdateDownloadingProgress()
    {
        // Polls once every 60 frames; between polls the label keeps its last text.
        if (Time.frameCount % 60 != 0)
            return;
        int progress = 0;
        // Without a manager instance the progress stays 0, so the panel keeps showing the
        // downloading look at 0%.
        if (AssetBundlesManager.instance)
            progress = AssetBundlesManager.instance.GetDownloadProgress();

        const int requiredProgress = 100;
        if (progress == requiredProgress)
        {
            SetUiStyle(false);
        }
        else
        {
            // SetUiStyle(true) first writes " 0% ", which is then overwritten by the real value,
            // e.g. 42 becomes " 42% ".
            SetUiStyle(true);
            if (labelProgress)
                labelProgress.text = " " + progress.ToString() + "% ";
        }
    }

	void OnClickButton()
	{
		// If ShowDownloading was never called, nothing is sent; DontRequireReceiver avoids an
		// error when no receiver has the method.
		if (sceneObj)
			sceneObj.SendMessage("CloseDownloadingUI", SendMessageOptions.DontRequireReceiver);
			
	}
}
