// Stand-in for the telecom billing SDK's Android bridge (TelecomPayAndroid): keeps that the install was
// reported; nothing is sent anywhere.
public class TelecomPayAndroid
{
	public static readonly TelecomPayAndroid Instance = new TelecomPayAndroid();

	public bool installNotified;

	public void installNotify()
	{
		installNotified = true;
	}
}
