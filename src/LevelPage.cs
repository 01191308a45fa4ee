using UnityEngine;

/// <summary>
/// One page of level buttons. Levels unlock strictly in array order: the first numUnlockLevels are
/// unlocked and at most the next one is unlockable.
/// </summary>
public class LevelPage : MonoBehaviour {
	
	public LevelDisplayInfo[] levels;								// The levels that are in this page.
	
	private int levelStartIndex;									// Indices of the starting levels in this page.
	
	public int defaultUnlockedLevels = 1;							// The number of levels to unlock by default.
	
	private int numUnlockLevels = 1;								// The number of current unlocked levels.
	
	public int NumUnlockedLevels
	{
		get { return numUnlockLevels; }
		// Setting this goes through the clamp and refreshes every button rather than storing the
		// value directly.
		set { UpdateLevelUnlockState(value); }
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	// Update the status of the levels with the number of levels to unlock.
	public void UpdateLevelUnlockState( int iNewNumUnlockedLevels )
	{
		// clamp to valid number ranges.
		numUnlockLevels = Mathf.Clamp(iNewNumUnlockedLevels, 0, levels.Length);
		
		// now do a pass and update the level state of those levels.
		for(int i=0;i<levels.Length;++i)
		{
			LevelDisplayInfo.LevelLockedState state = LevelDisplayInfo.LevelLockedState.LOCKED;
			if (i < numUnlockLevels)
			{
				state = LevelDisplayInfo.LevelLockedState.UNLOCKED;
			}
			else if (i == numUnlockLevels)
			{
				// check to make sure that the previous level is playable first.
				if ( i == 0 || levels[i-1].IsPlayable)
				{
					state = LevelDisplayInfo.LevelLockedState.UNLOCKABLE;
				}
			}
			levels[i].SetLevelLockState(state);
		}
	}
	
	// Unlocks the next level. Returns a bool indicating if it did unlock a new level.
	public bool UnlockNextLevel()
	{
		// reached the end already?
		if ( numUnlockLevels >= levels.Length)
			return false;
		
		// is the current last level playable? if not, don't unlock the next one
		if ( numUnlockLevels > 0 && !levels[numUnlockLevels-1].IsPlayable)
			return false;
		
		// unlock and update the NumLevelsUnlocked
		if (levels[numUnlockLevels].IsUnlockable)
		{
			levels[numUnlockLevels].UnlockLevel();
			
			// if the level is playable, then unlock the next level.
			if (levels[numUnlockLevels].IsPlayable)
			{
				// Guards the array end when the last level on the page is the one being unlocked.
				if (numUnlockLevels + 1 < levels.Length)
				{
					levels[numUnlockLevels+1].SetUnlockable();
				}
			}
			
			// increment the num unlocked levels;
			numUnlockLevels++;
		}
		
		return true;
	}
	
	// Update the level indices to display
	public int UpdateLevelIndices(int startIndex)
	{
		levelStartIndex = startIndex;

		for(int i=0;i<levels.Length;++i)
		{
			levels[i].SetLevelIndex(startIndex);
			startIndex++;
		}
		
		return startIndex;		// return the next index to be used by the next level page.
	}
}
