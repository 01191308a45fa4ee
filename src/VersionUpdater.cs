/*
 * Lazily creates one VersionUpdater and forwards update prompts to Java methods on the current
 * Android activity. Every call fetches the activity from UnityPlayer afresh and first attaches the
 * calling thread to JNI, so a thread not yet known to the JVM can make the call. The activity's
 * Java class has to define ShowDownloadAlert, SetAlertMessage and CanGoToGame with matching
 * parameters.
 */
using UnityEngine;


public class VersionUpdater
{
	public enum VersionUpdateMode
	{
		Normal,
		Enforce,
	}

	private static VersionUpdater instance = null;
	public static VersionUpdater Instance {
		get {
			if (instance == null) {
				instance = new VersionUpdater ();
				instance.Init ();
			}
			return instance;
		}
	}

	public void Init() {

	}

	private static AndroidJavaObject ajcUpdater {
		get {
			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			return unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		}
	}

	public void ShowDownloadAlert(string name, bool force) {
		AndroidJNI.AttachCurrentThread ();
		ajcUpdater.Call ("ShowDownloadAlert", name, force);
	}

	public void SetAlertMessage(string title, string message, string update, string cancel, string download) {
		AndroidJNI.AttachCurrentThread ();
		ajcUpdater.Call ("SetAlertMessage", title, message, update, cancel, download);
	}

	public bool CanGoToGame() {
		AndroidJNI.AttachCurrentThread ();
		return ajcUpdater.Call<bool> ("CanGoToGame");
	}

    public VersionUpdater()
    {
    }
}
