using UnityEngine;

/// <summary>
/// One level button: tracks its index, lock state and unlock cost, and keeps its icons and labels
/// in step with them.
/// </summary>
public class LevelDisplayInfo : MonoBehaviour {
	
	[System.Serializable]
	public class UIElements {
		public UILabel levelIndexLabel;				// label for index that this level actually is.
		public UILabel unlockCostLabel;				// Used for the cost to unlock (when it is unlockable).
		public UISprite coinIcon; 					// Icon of the coin to indicate the money to unlock.
		public UISprite levelIcon;					// The level icon to indicate this level button.
		public UISprite lockIcon;					// The lock icon to specify that this level is locked.
	};
	
	public enum LevelPlayableState{
		NOT_SET		= 0,							// Not set yet
		PLAYABLE	= 1,							// The level is playable
		COMING_SOON	= 2,							// Coming soon (or other)
	}
	
	public enum LevelLockedState{
		UNLOCKED	= 0,							// The level is unlocked.
		UNLOCKABLE	= 1,							// The level is unlockable with money.
		LOCKED		= 2,							// The level is locked, unlockable by unlocking the previous level.
	}
	
	public bool IsUnlocked{
		get { return lockedState == LevelLockedState.UNLOCKED; }
	}
	
	public bool IsUnlockable{
		get { return lockedState == LevelLockedState.UNLOCKABLE; }
	}
	
	public bool IsPlayable{
		get { return playableState == LevelPlayableState.PLAYABLE; }
	}
	
	public int LevelIndex{
		get { return levelIndex; }
	}
	
	public LevelPlayableState playableState;			// Is this level playable?
	
	public int unlockCost=0;							// The cost to unlock this level.
	
	public UIElements uiElements;
	
	private LevelLockedState lockedState = LevelLockedState.LOCKED;	// The unlock state of this level.
	
	private int levelIndex;					// where this level index is.
	
	// Use this for initialization
	void Awake () {
		// Find the information for the ui elements.
		if (uiElements == null)
		{
			uiElements = new UIElements();
		}
		
		// The name contains the type of the UI element
		if (uiElements.levelIndexLabel == null
			|| uiElements.unlockCostLabel == null)
		{
			UILabel[] labels = GetComponentsInChildren<UILabel>();
			for(int i=0;i<labels.Length;++i)
			{
				// Children are matched by lowercased name prefix and the first match wins, so a
				// second child with the same prefix is ignored.
				if ((uiElements.levelIndexLabel == null) && (labels[i].name.ToLower().StartsWith("label_index")) )
				{
					uiElements.levelIndexLabel = labels[i];
				}
				else if ( (uiElements.unlockCostLabel == null) && (labels[i].name.ToLower().StartsWith("label_unlockcost"))  )
				{
					uiElements.unlockCostLabel = labels[i];
				}
				else
				{
					// unknown? 
				}
			}
		}
		
		// Fields already wired in the inspector are kept; only missing ones are searched for among
		// the children.
		if (uiElements.coinIcon == null 
			|| uiElements.levelIcon == null
			|| uiElements.lockIcon == null)
		{
			UISprite[] imgs = GetComponentsInChildren<UISprite>();
			for(int i=0;i<imgs.Length;++i)
			{
				if ((uiElements.coinIcon == null) && (imgs[i].name.ToLower().StartsWith("sprite_coin")) )
				{
					uiElements.coinIcon = imgs[i];
				}
				else if ( (uiElements.levelIcon == null) && (imgs[i].name.ToLower().StartsWith("sprite_levelicon"))  )
				{
					uiElements.levelIcon = imgs[i];
				}
				else if ( (uiElements.lockIcon == null) && (imgs[i].name.ToLower().StartsWith("sprite_lock"))  )
				{
					uiElements.lockIcon = imgs[i];
				}
				else
				{
					// unknown? 
				}
			}
		}
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// Set the level index
	public void SetLevelIndex(int iLevelIndex)
	{
		levelIndex = iLevelIndex;
		if (uiElements.levelIndexLabel != null)
		{
			uiElements.levelIndexLabel.text = levelIndex.ToString();
		}
	}
	
	// Set the lock state of this level.
	public void SetLevelLockState(LevelLockedState state)
	{
		lockedState = state;
		if (uiElements.unlockCostLabel != null)
		{
			if (state == LevelLockedState.LOCKED)
			{
				// A LOCKED level hides its cost behind "?" until it becomes UNLOCKABLE.
				uiElements.unlockCostLabel.text = "?";
			}
			else
			{
				uiElements.unlockCostLabel.text = unlockCost.ToString();
			}
		}
		if (uiElements.levelIcon != null)
		{
			// The level icon shows only when unlocked, while the lock icon, coin icon and cost
			// label show in every other state.
			uiElements.levelIcon.enabled = (lockedState == LevelLockedState.UNLOCKED);
		}
		if (uiElements.lockIcon != null)
		{
			uiElements.lockIcon.enabled = (lockedState != LevelLockedState.UNLOCKED);
		}
		if (uiElements.coinIcon != null)
		{
			uiElements.coinIcon.enabled = (lockedState != LevelLockedState.UNLOCKED);
		}
		if (uiElements.unlockCostLabel != null)
		{
			uiElements.unlockCostLabel.enabled = (lockedState != LevelLockedState.UNLOCKED);
		}
	}
	
	// Unlock this level.
	public void UnlockLevel()
	{
		// Unlike SetLevelLockState, this does not change the cost label text, only hides it.
		lockedState = LevelLockedState.UNLOCKED;
		if (uiElements.levelIcon != null)
		{
			uiElements.levelIcon.enabled = true;
		}
		if (uiElements.lockIcon != null)
		{
			uiElements.lockIcon.enabled = false;
		}
		if (uiElements.coinIcon != null)
		{
			uiElements.coinIcon.enabled = false;
		}
		if (uiElements.unlockCostLabel != null)
		{
			uiElements.unlockCostLabel.enabled = false;
		}
	}
	
	// Set this level to be unlockable and display the cost.
	public void SetUnlockable()
	{
		// Only the state and the cost text change here; icon visibility is left as it was.
		lockedState = LevelLockedState.UNLOCKABLE;
		if (uiElements.unlockCostLabel != null)
		{
			uiElements.unlockCostLabel.text = unlockCost.ToString();
		}
	}
}
