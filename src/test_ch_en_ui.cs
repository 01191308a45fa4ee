/*
 * Swaps a label between English and Chinese text and fonts: pressing C or E broadcasts OnLocalize
 * with "ch" or "en" to the UI, and each receiver sets its own label.
 */
using UnityEngine;

public class test_ch_en_ui : MonoBehaviour
{
	public string engString;
	public string chnString;
	public UIFont engFont;
	public UIFont chnFont;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.C))
		{
			UIRoot.Broadcast("OnLocalize","ch");
		}
		else if (Input.GetKeyDown(KeyCode.E))
		{
			UIRoot.Broadcast("OnLocalize", "en");
		}
		
	}

	void OnLocalize(string lang)
	{
		// Any language other than "ch" falls back to the English font and text.
		if(lang=="ch")
		{
			UILabel lbl = gameObject.GetComponent<UILabel>();
			lbl.font=chnFont;
			lbl.text=chnString;
			
		}
		else
		{
			UILabel lbl = gameObject.GetComponent<UILabel>();
			lbl.font=engFont;
			lbl.text=engString;
		}
		
	}
}
