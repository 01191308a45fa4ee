/*
 * Toggles the saved notification setting with two buttons and reschedules local reminder
 * notifications to match. Each click saves the flag, swaps which of the two UI objects is active
 * and calls SetNotification. SetNotification always clears the existing notifications and, when
 * enabled, schedules fifteen new ones.
 */
using UnityEngine;

public class NotificationUIScript : MonoBehaviour 
{
	public GameObject EnableUI;
	public GameObject DisableUI;

    private bool _defaultValue;

    private void Start()
    {
        // The panel shows the saved value when it starts.
        _defaultValue = GameConfiguration.GetGameSaveInfo(false).EnableNotification;

        if ( _defaultValue )
        {
            EnableUI.SetActive ( true );
            DisableUI.SetActive ( false );
        }
        else
        {
            EnableUI.SetActive ( false );
            DisableUI.SetActive ( true );
        }
    }

	public void OnClickEnable()
	{
        SaveInfo tempSaveInfo = GameConfiguration.GetGameSaveInfo ( false );
        tempSaveInfo.EnableNotification = true;
        SaveAndLoad.DoSave ( tempSaveInfo );

        _defaultValue = GameConfiguration.GetGameSaveInfo ( false ).EnableNotification;

		EnableUI.SetActive(true);
		DisableUI.SetActive(false);

        SetNotification ( true );
	}

    public static void SetNotification(bool enable)
    {
		NotificationService.Instance.Init();
		NotificationService.Instance.DestroyNotificationService();
		if(enable)
		{
			System.DateTime date = System.DateTime.Now;
			// The target is 19:00 today, or 19:00 two days later when the current hour is 20 or
			// more. For example, at 21:10 the first reminder is 19:00 the day after tomorrow.
			date = (date.TimeOfDay.Hours > 19) ? (date - date.TimeOfDay + new System.TimeSpan(19,0,0)).AddDays(2) : date - date.TimeOfDay + new System.TimeSpan(19,0,0);
			int seconds = System.Convert.ToInt32((date - System.DateTime.Now).TotalSeconds);
			for(int i = 0 ; i < 15 ; i++)
			{
				// Each pass adds i times two days to the previous offset, so reminders fall 0, 2,
				// 6, 12, 20 days after the first. The fifteenth falls 210 days after it.
				seconds += i * 86400 * 2;
				NotificationService.Instance.CreateNotificationEvent(new NotificationParams(seconds , GameLocalization.instance.Get("LOC_NOTIFOCATION_RECALL_TITLE"),GameLocalization.instance.Get("LOC_NOTIFOCATION_RECALL_TITLE"),GameLocalization.instance.Get("LOC_NOTIFOCATION_RECALL_TEXT"),true));
			}
			NotificationService.Instance.StartNotificationService();
		}
    }

    public void OnClickDisable()
    {
        SaveInfo tempSaveInfo = GameConfiguration.GetGameSaveInfo ( false );
        tempSaveInfo.EnableNotification = false;
        SaveAndLoad.DoSave ( tempSaveInfo );

        EnableUI.SetActive(false);
        DisableUI.SetActive(true);

        SetNotification ( false );
    }
}
