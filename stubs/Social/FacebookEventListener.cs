// Stand-in for the Facebook plugin's event listener (FacebookEventListener): keeps the dialog state the
// game sets. Nobody is signed in to Facebook here, so no dialog ever opens.
public class FacebookEventListener
{
	public enum ShowDialogStates
	{
		None,
	}

	public static readonly FacebookEventListener Instance = new FacebookEventListener();

	public ShowDialogStates ShowDialogState;
}
