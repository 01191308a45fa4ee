/*
 * Each frame, shows or hides the attached UISprite to match
 * GameConfiguration.highLightUpgradeIcon.
 */
using UnityEngine;

public class HighLightUpgradeIcon : MonoBehaviour 
{
	UISprite sprite = null;
	
	void Start () 
	{
		sprite = GetComponent<UISprite>();
	}
	
	void Update () 
	{
		if(sprite && sprite.enabled != GameConfiguration.highLightUpgradeIcon)
		{
			sprite.enabled = GameConfiguration.highLightUpgradeIcon;
		}
	}
}
