/*
 * Lets the player pick a night index with plus and minus buttons, jump the global level progress
 * to it, and save. The label shows the pick one-based and adds "*" while it differs from the
 * current progress.
 */
using UnityEngine;

public class JumpNightCheatMode : MonoBehaviour {
	
	public UILabel labelNumber;
	
	SaveInfo save;
	
	int levelToJump;
	// Use this for initialization
	void Start () 
	{
		save = GameConfiguration.GetGameSaveInfo(false) ;
		
		// Starts at the current progress; a progress of 0 shows "1".
		levelToJump = (int)DataDictionary.Instance.GlobleLevelProgress;
		labelNumber.text = (levelToJump+1).ToString();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(levelToJump == (int)DataDictionary.Instance.GlobleLevelProgress)
		{
			labelNumber.text = (levelToJump+1).ToString();
		}
		else
		{
			labelNumber.text = (levelToJump+1).ToString() + "*";
		}
	}
	
	void OnClickMinus()
	{	
		levelToJump --;
		
		if(levelToJump < 0)
		{
			levelToJump = 0;
		}
	}	
	
	void OnClickPlus()
	{
		int maxNightCount = SharedDataBase.Instance.levelData.MaxNightCount;
		
		levelToJump ++;
		
		// The upper bound is MaxNightCount - 1, so with MaxNightCount 10 the value caps at 9.
		if(levelToJump > (maxNightCount - 1))
		{
			levelToJump = maxNightCount - 1;
		}
	}
	
	void OnClickJump()
	{
		// The previous progress is read before syncing so DoAfterUnlockLevel receives it; the save
		// fetched in Start is then written.
		int origin = (int)DataDictionary.Instance.GlobleLevelProgress;
		
		DataDictionary.Instance.SyncLevelProgress(levelToJump);
		
		
		PayEssenceToUnlockLevelManager.DoAfterUnlockLevel(origin);
		
		SaveAndLoad.DoSave(save);
	}
}
