/*
 * Greys out a UI widget and disables its parent's collider while the shared
 * GameLocalization.bStoreUp flag is set, and restores both when the flag clears. Start records the
 * widget's starting colour. Update rechecks the flag every frame. CheckGray picks the colour from
 * the attached localization component for the current language.
 */
using UnityEngine;

public class ControlStoreUp : MonoBehaviour 
{
	
	
	private UIWidget myWidget;
	
	/// <summary>
	/// Start multiplies this by the widget's starting colour; cGray2 stays a fixed half-brightness
	/// factor.
	/// </summary>
	private Color cGray = new Color (0.5f,0.5f,0.5f,1);
	
	private Color cWhite = new Color (1,1,1,1);
	
	private Color cGray2 = new Color (0.5f,0.5f,0.5f,1);
	
	void Start () 
	{
		myWidget = gameObject.GetComponent<UIWidget>();
		if (myWidget != null) {
			cWhite = myWidget.color;
			// The component-wise product halves RGB and keeps alpha, so a white widget (1,1,1,1)
			// gives (0.5,0.5,0.5,1).
			cGray = cWhite * cGray;
		}
	}
	
	void Update () 
	{
	   bool myBool = GameLocalization.instance.bStoreUp;
		if (myBool) {
			CheckGray (true);
		} else {
			CheckGray (false);
		}
	}
	
	
	void CheckGray (bool bcheck)
	{
		if (myWidget != null) {
			if (bcheck) {
				if (GameLocalization.instance.currentLanguage == "chinese") {
					if (GetComponent<IGameUILocalization>() && GetComponent<UILabel>()) {
						string myStr = GetComponent<UILabel>().text;
						int dd=0;
						// For Chinese, a label whose text parses as an integer, or whose component
						// sets a Chinese font, keeps the grey already stored.
						if(!int.TryParse(myStr,out dd) && GetComponent<IGameUILocalization>().ChineseFont == null)
						{
							cGray = GetComponent<IGameUILocalization>().ChineseColor2 * cGray2;
						}
					}
				} else {
					if (GetComponent<IGameUILocalization>()) {
						cGray = GetComponent<IGameUILocalization>().EnglishColor2 * cGray2;
					}
				}
				
				// The chosen colour stays in the field, so later frames reuse it when no override
				// applies.
				myWidget.color = cGray;
				if (transform.parent && transform.parent.collider) {
					transform.parent.collider.enabled = false;
				}
			} else {
				if (GameLocalization.instance.currentLanguage == "chinese") {
					if (GetComponent<IGameUILocalization>() && GetComponent<UILabel>()) {
						string myStr = GetComponent<UILabel>().text;
						int dd=0;
						if(!int.TryParse(myStr,out dd) && GetComponent<IGameUILocalization>().ChineseFont == null)
						{
							cWhite = GetComponent<IGameUILocalization>().ChineseColor2;
						}
					}
				} else {
					if (GetComponent<IGameUILocalization>()) {
						cWhite = GetComponent<IGameUILocalization>().EnglishColor2;
					}
				}
				
				myWidget.color = cWhite;
				if (transform.parent && transform.parent.collider) {
					transform.parent.collider.enabled = true;
				}
			}
		}
	}
}
