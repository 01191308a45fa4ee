using UnityEngine;

public class TutScript : MonoBehaviour
{
	//--- Variable
	public float TimeToshowTut;											//time to show tut
	public TutorialInfoType TutorialType;
	private float _timer;

	// Use this for initialization
	void Start()
	{
		_timer = 0;
	}

	// Update is called once per frame
	void Update()
	{
		//-- The Type is Night2TutWhenHpIsLess50
		if (TutorialType == TutorialInfoType.Night2TutWhenHpIsLess50)
		{
			// Nothing to check until the player object exists, so try again next frame.
			if (GameService.FangScript == null)
				return;
			
			//-- Show Tutorial When FanScript's HP < 50
			if (GameService.FangScript.CurrentHP < 50 && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Night2TutWhenHpIsLess50))
			{
				IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialType);
				// Deactivating stops Update, so the prompt fires at most once per activation.
				gameObject.SetActive(false);
			}	
		}
		else		//-- The Other Type Style
		{
			_timer += Time.deltaTime;

			// Counts from Start. The object disables after the delay even if this tutorial is
			// already complete.
			if (_timer > TimeToshowTut)
			{
				if (!MainMap_TalkBox.IsTutorialComplete(TutorialType))
				{
					IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialType);
				}
				gameObject.SetActive(false);
			}
		}
		

	}
}
