/*
 * Shows one upgrade entry for a fang ability. It reads the costs, unlock rules and level data for
 * its FangAbilityType from the shared settings. It then shows either a red-gem or a green-gem buy
 * button and fills in the name, level bar, lock text or current and next values. InitUI sets the
 * icon and does the first refresh, in which the first-upgrade tutorial may show a cost of zero.
 * The buy handlers mark that tutorial done and ask the scene manager to upgrade, passing SyncUI as
 * the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class UI_FangAbility : MonoBehaviour
{
	/// <summary>
	/// These are the inspector-wired parts of one buy button. CurrentValue holds the cost last
	/// written to the label, which is also the amount the buy handlers charge.
	/// </summary>
	[Serializable]
	public class GemBuyButtonStruct
	{
		public GameObject Button;
		public GameObject Background;
		public UILabel Value;
		
		public BoxCollider ButtonCollider;
		
		public UISprite MainColorObject;
		
		public UIButtonMessage MessageScript;
		
		public int CurrentValue { get; private set; }
		public bool IsActive { get; private set; }
		
		public void Active(bool active)
		{
			IsActive = active;
			Button.SetActive(active);
		}
		
		public void ActiveBackground(bool active)
		{
			Background.SetActive(active);
		}
		
		public void LabelValue(int value)
		{
			CurrentValue = value;
			Value.text = CurrentValue.ToString(CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// A disabled button stays visible but is tinted grey and ignores clicks.
		/// </summary>
		public void EnableCollider(bool active)
		{
			if(active)
			{
				ButtonCollider.enabled = true;
				MainColorObject.color = Color.white;
			}
			else
			{
				ButtonCollider.enabled = false;
				MainColorObject.color = Color.grey;
			}
		}
		
		public FE_MainMap.InputFilterType TutorialType
		{
			set{MessageScript.tutorialInputType = value;}
		}
		
	}

	
	public GemBuyButtonStruct GreenGemBuyButton;
	public GemBuyButtonStruct RedGemBuyButton;
	public UISprite itemIcon;
	public FangAbilityType itemType;
	public UILabel labelLock;
	public UILabel labelUpgradeDescription;
	public UILabel labelUpgradeDescription2;
	public Upgrade_LevelbarType1 levelBar1;
	public GameObject maxUpgradeObj;
	public UILabel nameLabel;
	public MainMap_Upgrade sceneManager;
	public UISprite spriteArrow;

	private readonly Vector3 _defaultIconPosition = new Vector3(0, 25, 0);
	private readonly Vector3 _defaultIconScale = new Vector3(120, 120, 0);
	
	private int _greenGemCostNumber;

	private bool _isUnlockLevel;
	private bool _isUnlockSmile;

	private bool _itemLocked;
	private int _needSmileNumber;
	private bool _reachMaxLevel;
	private int _redGemCostNumber;
	private int _unlockLevel;
	public string lockDesc = "LOC_UI_LOCKED";
	public string smileDesc = "need more smile: ";

	/// <summary>
	/// Recomputes the costs and lock state from the settings. Every UpdateUI call runs this first.
	/// </summary>
	private void SyncAbilityInfo()
	{
		_redGemCostNumber = SharedDataBase.Instance.fangAbilitySettings.UpgradeCost(itemType);
		_greenGemCostNumber = SharedDataBase.Instance.fangAbilitySettings.UpgradeCostLifeEssence(itemType);
		_needSmileNumber = SharedDataBase.Instance.fangAbilitySettings.NeedSmile(itemType);
		_unlockLevel = SharedDataBase.Instance.fangAbilitySettings.UnlockLevel(itemType);
		_reachMaxLevel = SharedDataBase.Instance.fangAbilitySettings.IsMaxLevel(itemType);
		
		var levelProgress = (int)DataDictionary.Instance.GlobleLevelProgress;
		var allSmile = DataDictionary.Instance.GetAllSmile();
		
		// The entry is locked if the unlock level is above the level progress or if more smiles
		// are needed than have been collected. The two flags below record which of these
		// conditions is met.
		_itemLocked = (_unlockLevel > levelProgress || _needSmileNumber > allSmile);
		_isUnlockLevel = (_unlockLevel <= levelProgress);
		_isUnlockSmile = (_needSmileNumber <= allSmile);
	}

	public void InitUI(FangAbilityType type)
	{
		itemType = type;
		itemIcon.spriteName = SharedDataBase.Instance.fangAbilitySettings.Icon(itemType);
		itemIcon.transform.localPosition = _defaultIconPosition;
		itemIcon.transform.localScale = _defaultIconScale;
		UpdateUI(true);
	}
	
	private void SyncUI()
	{
		UpdateUI();
	}
	
	
	private void UpdateUI(bool forceTutVerify = false)
	{
		SyncAbilityInfo();
		
		// A locked or maxed entry shows no buy button. Otherwise a positive red-gem cost selects
		// the red button, and the green button is used only when the red cost is zero or less. The
		// green background shows only for a positive green cost.
		if(_itemLocked || _reachMaxLevel)
		{
			RedGemBuyButton.Active(false);
			GreenGemBuyButton.Active(false);
		}
		else
		{
			if(_redGemCostNumber > 0)
			{
				RedGemBuyButton.Active(true);
				GreenGemBuyButton.Active(false);
			}
			else
			{
				GreenGemBuyButton.Active(true);
				RedGemBuyButton.Active(false);
				
				GreenGemBuyButton.ActiveBackground(_greenGemCostNumber > 0);
			}
			
			if(RedGemBuyButton.IsActive)
			{
				RedGemBuyButton.EnableCollider(true);
				var cost = _redGemCostNumber;
				// When the flow chart is on and the first-upgrade tutorial is unfinished, the
				// initial display shows a cost of 0. Because OnBuy charges CurrentValue, this
				// first upgrade is free.
				if(forceTutVerify && GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstUpgradeFree))
				{
					cost = 0; 
				}
				RedGemBuyButton.LabelValue(cost);
			}

			if(GreenGemBuyButton.IsActive)
			{
				GreenGemBuyButton.EnableCollider(true);
				var cost = _greenGemCostNumber;
				if(forceTutVerify && GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstUpgradeFree))
				{
					cost = 0; 
				}
				GreenGemBuyButton.LabelValue(cost);
			}
		}
		

		nameLabel.text = SharedDataBase.Instance.fangAbilitySettings.Name(itemType);
		
		// The arrow is hidden by making it fully transparent rather than deactivating it.
		spriteArrow.color = (_itemLocked || _reachMaxLevel) ? Color.clear : Color.white;

		levelBar1.ShowLevel(itemType, _itemLocked);
		maxUpgradeObj.SetActive(_reachMaxLevel);

		if(_itemLocked)
		{
			labelLock.gameObject.SetActive(true);
			labelLock.text = String.Empty;
			
			labelUpgradeDescription.gameObject.SetActive(false);
			labelUpgradeDescription2.gameObject.SetActive(false);
			
			// The level requirement is reported before the smile requirement. The unlock level is
			// substituted into the localized lock text.
			if(!_isUnlockLevel)
			{
				labelLock.text = GameLocalization.instance.CheckSpecialSymbol(
					GameLocalization.instance.Get(lockDesc), new List<string>(){_unlockLevel.ToString(CultureInfo.InvariantCulture)});
			}
			else if(!_isUnlockSmile)
			{
				// smileDesc is used as a format string, with the needed smile count as argument 0.
				labelLock.text = String.Format(smileDesc, _needSmileNumber);
			}
			else
			{
				labelLock.text = String.Empty;
			}
		}
		else
		{
			labelLock.gameObject.SetActive(false);
			labelUpgradeDescription.gameObject.SetActive(true);
			labelUpgradeDescription2.gameObject.SetActive(true);
			
			labelUpgradeDescription.text = String.Empty;
			labelUpgradeDescription2.text = String.Empty;
			
			var fromNumber = SharedDataBase.Instance.fangAbilitySettings.AbilityValue(itemType);
			var toNumber = SharedDataBase.Instance.fangAbilitySettings.NextValue(itemType);
			
			// Raw values are scaled for display; for example, 0.05 with a multiplier of 100 shows
			// as 5.
			fromNumber *= SharedDataBase.Instance.fangAbilitySettings.UIDisplayMultiplier(itemType);
			toNumber *= SharedDataBase.Instance.fangAbilitySettings.UIDisplayMultiplier(itemType);
			
			if(_reachMaxLevel)
			{
				// At max level each label gets a single space, so it stays active but looks empty.
				labelUpgradeDescription.text = " ";
				labelUpgradeDescription2.text = " ";
			}
			else
			{
				labelUpgradeDescription.text = GameLocalization.instance.Get(SharedDataBase.Instance.fangAbilitySettings.Abbreviation(itemType)) + " " + fromNumber;
				labelUpgradeDescription2.text = toNumber.ToString(CultureInfo.InvariantCulture);
			}
		}
	}

	public virtual void OnBuy()
	{
		// The collider is disabled before the upgrade request, so a second click cannot start
		// another purchase. UpdateUI turns it back on if the button is still shown.
		RedGemBuyButton.EnableCollider(false);
		OnClickUnit();

		// The tutorial is marked complete before the upgrade call, so a later SyncUI refresh
		// (without forceTutVerify) shows the real cost.
		if(GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstUpgradeFree))
		{
			MainMap_TalkBox.CompleteTutorial(TutorialInfoType.FirstUpgradeFree);
		}

		
		sceneManager.UpgradeAbility(itemType, MainMap_Shop.MoneyType.RedGem, RedGemBuyButton.CurrentValue, SyncUI);
	}

	/// <summary>
	/// This is the green-gem counterpart of OnBuy and charges the green button's shown cost.
	/// </summary>
	public virtual void OnBuyLifeEssence()
	{
		GreenGemBuyButton.EnableCollider(false);
		OnClickUnit();
		
		if(GameConfiguration.enableFlowChart && !MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.FirstUpgradeFree))
		{
			MainMap_TalkBox.CompleteTutorial(TutorialInfoType.FirstUpgradeFree);
		}
		
		sceneManager.UpgradeAbility(itemType, MainMap_Shop.MoneyType.GreenGem, GreenGemBuyButton.CurrentValue, SyncUI);
	}

	/// <summary>
	/// Highlights this entry and shows its ability description through the scene manager.
	/// </summary>
	public virtual void OnClickUnit()
	{
		sceneManager.ShowSelectFrame(transform);
		sceneManager.ShowDescription(SharedDataBase.Instance.fangAbilitySettings.Description(itemType));
	}
}
