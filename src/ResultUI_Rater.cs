/*
 * Switches a rating icon from its default sprite to a pass sprite and can show a smile sprite
 * picked by the result. On a pass it turns on VFX and adds a star to
 * IG_ResultPage2_mainStory_RatingWin.starCount; Reset restores the default look.
 */
using UnityEngine;

public class ResultUI_Rater : MonoBehaviour {

	public UISprite spriteMan;
	public UISprite spriteManPass;
	public UISprite spriteRewardSmile;
	public GameObject VFX;

	public Vector3 passSpriteScale = new Vector3(58f, 60f, 1f);
	public string passSpriteName;
	public string unpassSpriteName;

	private bool mIsPass;

	// Use this for initialization
	void Start ()
	{
		VFX.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void Reset()
	{
		VFX.SetActive(false);
		spriteMan.enabled = true;
		spriteManPass.enabled = false;

		// for star --------------------
		if (spriteRewardSmile)
			spriteRewardSmile.color = Color.clear;
		// ---------------------------------------------
	}

	public void ShowPass(bool isPass)
	{
		mIsPass = isPass;
		spriteMan.enabled = false;
		spriteManPass.enabled = true;

		// for star --------------------
		if (spriteRewardSmile)
		{
			spriteRewardSmile.color = Color.white;
			// The sprite is first resized to its pixel size, then a pass overrides the scale with
			// passSpriteScale.
			spriteRewardSmile.spriteName = isPass? passSpriteName : unpassSpriteName;
			spriteRewardSmile.MakePixelPerfect();
			if (isPass)
			{
				spriteRewardSmile.transform.localScale = passSpriteScale;
			}
		}
		// -------------------------------------------

		if (isPass)
		{
			VFX.SetActive(true);
			// A star is counted on every call with true, so calling ShowPass(true) twice adds two
			// stars.
			IG_ResultPage2_mainStory_RatingWin.starCount += 1;
		}
	}

	/// <summary>
	/// Same icon switch as ShowPass, without the smile sprite, the stored result or the star count.
	/// </summary>
	public void ShowPassEx(bool isPass)
	{
		spriteMan.enabled = false;
		spriteManPass.enabled = true;
		if (isPass)
		{
			VFX.SetActive(true);
		}
	}

	public void ShowRewardSmile(bool isPass = false)
	{
		if (spriteRewardSmile)
		{
			// Ignores its parameter and uses the result stored by the last ShowPass, which is
			// false before any call.
			spriteRewardSmile.color = (mIsPass)? Color.white : Color.clear; 
		}
	}

}
