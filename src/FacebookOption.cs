/*
 * When enabled, hides itself unless logged in to Facebook. A click logs off or starts a login.
 */
using UnityEngine;

public class FacebookOption : MonoBehaviour {
	

	
	void OnEnable() {
		gameObject.SetActive( FacebooklLogin.Instance.IsLogin );
	}
	
	void ClickFacebookOption() {
		if ( FacebooklLogin.Instance.IsLogin ) {
			FacebooklLogin.Instance.Logoff();
		} else {
			FacebooklLogin.Instance.Run( null );
		}
	}
}
