/*
 * Groups generic label, sprite and object slots that result screens fill and toggle for each
 * widget.
 */
using UnityEngine;

public class Result_WidgetList : MonoBehaviour {

	public UILabel label1;
	public UILabel label2;
	public UILabel label3;
	public UISprite sprite1;
	public UISprite sprite2;
	public UISprite sprite3;
	public GameObject object1;
	public GameObject object2;
}
