/*
 * Holds the icon, text and price references of an item purchase popup and has no behaviour of its
 * own.
 */
using UnityEngine;

public class UI_FangItemBuyPopup : MonoBehaviour {
	#region Member
	public UISprite buyItemIcon;
	public UILabel buyItemName;
	public UILabel buyItemDesc;
	public UISprite buyItemRedGem;
	public UISprite buyItemGreenGem;
	public UILabel buyItemPrice;
	#endregion 
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
