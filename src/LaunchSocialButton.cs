using UnityEngine;

public class LaunchSocialButton : MonoBehaviour {

    public string targetSpriteName;

	// Use this for initialization
	private void Start ()
	{
	    // The sprite name is set once at start; changing targetSpriteName later has no effect.
	    var spritePart = (UISprite)GetComponent("UISprite");
	    spritePart.spriteName = targetSpriteName;
	}
	
	// Update is called once per frame
    private void Update ()
    {
	
	}
}
