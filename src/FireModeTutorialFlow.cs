/*
 * Runs a timed torch sequence in lightening mode: after timeOfThrowFire seconds it spawns a torch,
 * and after timeOfTriggerTutorial seconds it shows the Night12TutAfterCameraMove talk box if that
 * tutorial is unfinished, clears makeTorchDamageCdLonger and disables itself. Its two public
 * static flags outlive the object, so Start and OnDestroy reset them.
 */
using UnityEngine;

public class FireModeTutorialFlow : MonoBehaviour {
    public float timeOfThrowFire = 1.0f;
    public float timeOfTriggerTutorial = 5.0f;
    float timerCounter = 0.0f;
    bool hasThrowFire = false;
    bool hasTriggerTutorial = false;
    //change global torch DO damage
    public static bool changeTorchDamage = false;
    public static bool makeTorchDamageCdLonger = false;
	// Use this for initialization
	void Start () {
        makeTorchDamageCdLonger = false;
        changeTorchDamage = false;
		timerCounter = 0.0f;
		hasThrowFire = false;
		hasTriggerTutorial = false;
		//done tutorial or this night no need to display
		if (!GameConfiguration.isLighteningMode()
            || !GameConfiguration.enableFlowChart
            || MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Night12TutAfterCameraMove))
        {
			gameObject.SetActive(false);
		}
	}
    void OnDestroy()
    {
        makeTorchDamageCdLonger = false;
        changeTorchDamage = false;
    }
    void ReplayReset()
    {
        // Reruns the resets, but Start never reactivates an object that has already been disabled.
        Start();
    }
	// Update is called once per frame
	void Update () {
		timerCounter += Time.deltaTime;
		if (!hasThrowFire && timerCounter >= timeOfThrowFire) {
			hasThrowFire = true;
			changeTorchDamage = true;
			//throw a fire
			GameService.FangScript.SpawnALighteningModeTorch();
		}
		if (!hasTriggerTutorial && timerCounter >= timeOfTriggerTutorial) {
			//trigger the tutorial
			hasTriggerTutorial = true;
            if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Night12TutAfterCameraMove))
            {
                IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.Night12TutAfterCameraMove);
            }
            makeTorchDamageCdLonger = false;
			gameObject.SetActive (false);
		} else {
            // Runs every frame until the tutorial time is reached, so both torch flags are already
            // true from the first frame, before the torch is thrown.
            makeTorchDamageCdLonger = true;
			changeTorchDamage = true;
		}
	}
}
