/*
 * Shows up to three star sprites for a map level, tinting earned stars and their shadows white and
 * the rest clear. ShowStars also checks the shared new-rating record and flags the newly earned
 * stars. Update consumes those flags on the following frame, playing the star animation and sound
 * once per flagged star. HideStars clears every star, and ShowStars calls it for locked levels.
 */
using UnityEngine;

public class MainMap_PopupStar : MonoBehaviour
{

	private string imagePass="btn_star_bg";
	private string imageUnpass="btn_star_bg_dark";
    private string imageUnpassSpecial = "btn_star_bg_dark_blue";

	public UISprite[] spriteStars; // 三个星的image
	public UISprite[] spriteShadows; // 星的阴影
	public AudioClip clipSmile;

	public Vector3 defaultScale=new Vector3(40f,38f,1f);
	
	/// <summary>
	/// Set by ShowStars and cleared by Update, with one flag per star.
	/// </summary>
	private bool[] playAnimation=new bool[3];
	// Use this for initialization
	void  Start (){}
	
	// Update is called once per frame
	void  Update (){
		for(int i = 0; i < 3; i ++){
			if(playAnimation[i]){
				// Clearing the flag first means each flagged star animates only once.
				playAnimation[i]=false;
				spriteStars[i].animation.Play("pass_ani");
				NGUITools.PlaySound(clipSmile);
			}
		}
	}
	
	public void ShowStars (int nightIndexGlobal, int starNum, bool isUnlock, EGAMEMODE gm, WiningConditionType winingType)
	{
		if(!isUnlock){ //没通过
			HideStars();
			return;
		}
		bool playSmile=false;
		for(int i=0;i<playAnimation.Length;i++){
			playAnimation[i]=false;
		}
		for (int i = 0; i < 3; i ++) {
			if(i<starNum){
                spriteStars[i].color=Color.white;
                // Shadow entries may be left empty, and Unity's object truth test skips them.
                if (spriteShadows[i])
                {
                    spriteShadows[i].color = Color.white;
                }
                // Only the level named in the saved new-rating record gets animation flags.
                if(GameConfiguration.getNewSimle.needPlay&&GameConfiguration.getNewSimle.nightIndexGlobal==nightIndexGlobal){
					playSmile=true;
					// Only stars beyond the previous rating animate; with oldRating 1 and starNum
					// 3, stars 1 and 2 play.
					if(i>GameConfiguration.getNewSimle.oldRating-1){
						playAnimation[i]=true;
					}
				}
			}else{
                spriteStars[i].color=Color.clear;
                if (spriteShadows[i])
                {
                    spriteShadows[i].color = Color.clear;
                }
			}
				
		}
		if(playSmile){
			// Clearing needPlay stops later ShowStars calls from animating the same stars again.
			GameConfiguration.getNewSimle.needPlay=false;
		}
		
	}

    public void HideStars()
    {
        for (int i = 0; i < 3; i++)
        {
            spriteStars[i].color = Color.clear;
            if (spriteShadows[i])
            {
                spriteShadows[i].color = Color.clear;
            }
        }
    }

}
