/*
 * Runs a combo-system tutorial on one night only. Start leaves the object active only when the
 * global night index equals nightIndex, ComboSystem_Complete is not yet recorded, and the flow
 * chart is enabled; otherwise it deactivates the object. While active, Update shows the first talk
 * box once after enough in-game time. Callers use the CheckAndTrigget methods to show each later
 * lesson once, GiveMoreTime for a single time bonus, and CheckWhenKillOrFeedEnemy to move the
 * lesson along by the current input filter. ComboVisual reads IsInTutorial and StopComboTime.
 */
using UnityEngine;

public class ComboSystemTutorial : MonoBehaviour
{
    public int nightIndex = 1;
    public Vector3 firstFeedEnemyPos;

	public float giveMoreEffectTime = 10;

    public static ComboSystemTutorial Instance = null;
	private float timeOfTriggerTutorial_FirstTalk;
    private float timerCounter;

	private bool hasTriggerTutorial_FirstTalk;
	private bool hasTriggerTutorial_IntroduceBar;
	private bool hasTriggerTutorial_TeachFeedEffect;

	/// <summary>
	/// Number of counted events before the success talk box can appear; FeedAnyCounter also counts
	/// kills, so with 2, a kill followed by a feed is enough.
	/// </summary>
	public int feedEnemyCountAfterFirstFeed = 2;
	private int feedAnyCounter;
	private bool stopComboTime;
	private bool isInTutorial;

	private bool firstTimeGiveMoreTime = true;

	public int FeedAnyCounter
	{
		get{
			return feedAnyCounter;
		}
		set{
			feedAnyCounter = value;
		}
	}

	public bool StopComboTime
	{
		get{
			return stopComboTime;
		}
		set{
			stopComboTime = value;
		}
	}
	public bool IsInTutorial
	{
		get{
			return isInTutorial;
		}
		set{
			isInTutorial = value;
		}
	}

    void Awake()
    {
        Instance = this;
    }
    void Start ()
    {
		isInTutorial = true;
        timerCounter = 0;
		feedAnyCounter = 0;
		stopComboTime = false;

		hasTriggerTutorial_FirstTalk = false;
		hasTriggerTutorial_IntroduceBar = false;
		hasTriggerTutorial_TeachFeedEffect = false;
		firstTimeGiveMoreTime = true;

		// Any one of these conditions skips the tutorial, and clearing firstTimeGiveMoreTime also
		// removes the time bonus.
		if( GameConfiguration.nightIndexGlobal != nightIndex ||
			MainMap_TalkBox.IsTutorialComplete( TutorialInfoType.ComboSystem_Complete ) ||
			!GameConfiguration.enableFlowChart )
		{
			isInTutorial = false;
			firstTimeGiveMoreTime = false;
			this.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Re-running Start restores every flag and counter, and deactivates the object again if the
	/// tutorial has since been completed.
	/// </summary>
	void ReplayReset() { Start(); }

	void Update ()
    {
		if( GameService.CurrentUIManager.CurrentPage != UIManager.UIPage.INGAME )
			return;

        timerCounter += Time.deltaTime;

		// Once timerCounter passes the trigger time this block runs only once, because the flag is
		// set before the talk box is shown.
		if( hasTriggerTutorial_FirstTalk == false &&  timerCounter >= timeOfTriggerTutorial_FirstTalk )
        {
			// The flag is set even when the tutorial is already complete, so the first talk is
			// never tried again.
			hasTriggerTutorial_FirstTalk = true;
			if( MainMap_TalkBox.IsTutorialComplete( TutorialInfoType.ComboSystem_Complete ) == false )
            {
                IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.ComboSystem_FirstTalk);
            }
        }
	}

	/// <summary>
	/// Returns true only on the call that actually shows the talk box; every later call, and any
	/// call while the object is inactive, returns false.
	/// </summary>
	public bool CheckAndTriggetTutorial_IntroduceBar()
	{
		if( this.gameObject.activeSelf == false )
		{
			return false;
		}

		if( hasTriggerTutorial_IntroduceBar == false )
        {
			hasTriggerTutorial_IntroduceBar = true;
			if( MainMap_TalkBox.IsTutorialComplete( TutorialInfoType.ComboSystem_Complete ) == false )
            {
                IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.ComboSystem_IntroduceBar);
				return true;
            }
        }
		return false;
	}

	public bool CheckAndTriggetTutorial_TeachFeedEffect()
	{
		if( this.gameObject.activeSelf == false )
		{
			return false;
		}

		if( hasTriggerTutorial_TeachFeedEffect == false )
        {
			hasTriggerTutorial_TeachFeedEffect = true;
			if( MainMap_TalkBox.IsTutorialComplete( TutorialInfoType.ComboSystem_Complete ) == false )
            {
			    IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.ComboSystem_Feed);
				return true;
			}
        }
		return false;
	}



	/// <summary>
	/// The first call returns giveMoreEffectTime (10 by default) and every later call returns 0.
	/// </summary>
	public float GiveMoreTime()
    {
		if( firstTimeGiveMoreTime )
		{
			firstTimeGiveMoreTime = false;
			return giveMoreEffectTime;
		}
		return 0;
    }

	public bool CheckCanFeedTargerInUseItemTutorial( Transform target )
    {
        Vector3 targetPos = target.localPosition;
        // Only x and z are compared, in local space; a squared distance under 0.3 means within
        // about 0.55 units.
        if ((new Vector3(targetPos.x - firstFeedEnemyPos.x, 0, targetPos.z - firstFeedEnemyPos.z)).sqrMagnitude < 0.3f)
        {
            return true;
        }
        return false;
    }
	
	public void CompleteTutorial()
	{
		isInTutorial = false;
		MainMap_TalkBox.CompleteTutorial( TutorialInfoType.ComboSystem_Complete );

		Debug.Log( "complete combo system tutorial" );
	}

	public void CheckWhenKillOrFeedEnemy( bool isFeed, bool isKill )
	{
		if( isInTutorial == true )
		{
			// A feed while the FeedFirst filter is active only closes the talk box; the counter
			// below is used only while the FeedAny filter is active.
			if( isFeed == true &&
				GameConfiguration.CheckIsInInputFilter( FE_MainMap.InputFilterType.ComboSystem_FeedFirst ) == true )
			{
				MainMap_TalkBox.Instance.gameObject.SendMessage("OnCloseTalkBox", true, SendMessageOptions.DontRequireReceiver);
			}

			else if( GameConfiguration.CheckIsInInputFilter( FE_MainMap.InputFilterType.ComboSystem_FeedAny ) == true )
			{
				// Counts every call in this branch, kill or feed, but success is checked only on a
				// feed.
				feedAnyCounter++;

				if( isFeed == true && feedAnyCounter >= feedEnemyCountAfterFirstFeed )
				{
					MainMap_TalkBox.Instance.gameObject.SendMessage("OnCloseTalkBox", true, SendMessageOptions.DontRequireReceiver);
					IG_HUDPage.Instance.ShowTalkBoxInfo(TutorialInfoType.ComboSystem_Success);
				}
			}
		}
	}
}
