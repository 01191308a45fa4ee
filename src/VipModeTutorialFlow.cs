/*
 * Shows the defend-VIP tutorial talk box once, a short delay after the level starts. Start turns
 * the object off when that tutorial is already done, when the flow chart is disabled, or when the
 * level's end type is neither DefendVip nor DefendVip2. Otherwise Update waits
 * timeOfTriggerTutorial seconds, shows the box if it is still needed, and deactivates itself.
 */
using UnityEngine;

public class VipModeTutorialFlow : MonoBehaviour {

    public float timeOfTriggerTutorial = 0.2f;

    private float timerCounter;
    private bool hasTriggerTutorial;

    void Start()
    {
        timerCounter = 0f;
        hasTriggerTutorial = false;

        if (MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.WiningCondition_DefendVip) || !GameConfiguration.enableFlowChart || (!WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip) && !WiningConditionManager.IsInLevelEndType(WiningConditionType.DefendVip2)))
        {
            this.gameObject.SetActive(false);
        }
    }

    void ReplayReset()
    {
        Start();
    }

	// Update is called once per frame
    void Update()
    {
        timerCounter += Time.deltaTime;
        if (!hasTriggerTutorial && timerCounter >= timeOfTriggerTutorial)
        {
            hasTriggerTutorial = true;

            if (!MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.WiningCondition_DefendVip))
            {
    			IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.WiningCondition_DefendVip);
            }

    		this.gameObject.SetActive(false);
        }
    }
}
