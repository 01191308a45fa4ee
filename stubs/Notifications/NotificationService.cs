// Stand-in for the local notification plugin (NotificationService, NotificationParams): keeps the
// scheduled notifications and whether the service was started; nothing is shown.
using System.Collections.Generic;

public class NotificationParams
{
	public int delaySeconds;
	public string tickerText;
	public string title;
	public string text;
	public bool sound;

	public NotificationParams(int delaySeconds, string tickerText, string title, string text, bool sound)
	{
		this.delaySeconds = delaySeconds;
		this.tickerText = tickerText;
		this.title = title;
		this.text = text;
		this.sound = sound;
	}
}

public class NotificationService
{
	public static readonly NotificationService Instance = new NotificationService();

	public bool initialized;
	public bool started;
	public readonly List<NotificationParams> notifications = new List<NotificationParams>();

	public void Init()
	{
		initialized = true;
	}

	public void CreateNotificationEvent(NotificationParams notification)
	{
		notifications.Add(notification);
	}

	public void StartNotificationService()
	{
		started = true;
	}

	// Cancels everything scheduled.
	public void DestroyNotificationService()
	{
		notifications.Clear();
		started = false;
	}
}
