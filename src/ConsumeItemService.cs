/*
 * Holds the consumable item catalogue and the set of items the player currently owns, and answers
 * item queries from them. Ownership is a static array of flags indexed by ConsumeItemType, so
 * every instance of the component shares it. Catalogue getters search infoList for the first entry
 * of the requested type; when none matches, they log an error and return a fallback value.
 * InitSettings overwrites two lanInfoList prices from localized strings. The double-score getters
 * choose between two parameter sets depending on whether the double-score item is owned.
 */
using UnityEngine;

[System.Serializable]
public class DoubleScoreParameter
{
    public float coinProbablityOnKill;
    public float coinProbablityOnKillBonus;
    public float coinProbablityOnFeed;
    public float coinProbablityOnFeedBonus;
    
    public float scoreMultiplier;
    
    /// <summary>
    /// Sets a neutral multiplier of 1, so a newly created parameter set leaves scores unchanged;
    /// the probabilities stay 0.
    /// </summary>
    public DoubleScoreParameter() { scoreMultiplier = 1.0f; }
}

[System.Serializable]
public class DoubleScoreParameters
{
    /// <summary>
    /// Used while the player does not own ITEM_DOUBLE_SCORE; hasItem is used while it is owned.
    /// </summary>
    public DoubleScoreParameter noItem;
    public DoubleScoreParameter hasItem;
}

public class ConsumeItemService : MonoBehaviour 
{
    /// <summary>
    /// Static, so ownership is shared by all instances. Its 11 slots must cover every
    /// ConsumeItemType value cast to int, or the item methods throw IndexOutOfRangeException.
    /// </summary>
    protected static bool[] itemList = new bool[11];
    public ItemInfo[] infoList;
    
    public ItemLanInfo[] lanInfoList;
    
    /// <summary>
    /// These four are localization keys, not values; InitItemLanPrice looks them up and parses the
    /// results.
    /// </summary>
    public string lan1PriceType;
    public string lan1Price;
    public string lan2PriceType;
    public string lan2Price;

    public DoubleScoreParameters doubleScoreParameter;

    public int maxItemCount = 60000;
    
    [System.Serializable]
    public class ItemInfo
    {
        public ConsumeItemType itemType;
        
        public int itemNumber;
        public float itemValue;

        public float delayTimer;

        public string name;
        public string description;
        public int unlockAfterLevel;

        public string icon = "upgrade_01";

        /// <summary>
        /// hackDorsalioIapItem writes -1 to clear a currency price, and the price getters return -1
        /// unchanged.
        /// </summary>
        public int priceCoin = -1;
        public int priceLifeEssence = -1;
        public int priceRealMoney = -1;

        /// <summary>
        /// GetItemAddNumOnceBuy reads this through Mathf.Max, so 0 or a negative value counts as 1.
        /// </summary>
        public int addNumAtOnceBuy = 1;
    }
    
    [System.Serializable]
    public class ItemLanInfo
    {
        public bool isLock;
        public int priceCoin;
        public int priceLifeEssence;
        public string descript;
    }
    
    /// <summary>
    /// First removes every real-money price; only on the DORSALIO payment platform do the dash and
    /// extra-life items become real-money purchases, dash adding 2 per buy.
    /// </summary>
    public void hackDorsalioIapItem()
    {
        foreach (ItemInfo info in infoList)
    	{
    		info.priceRealMoney = -1;
    	}
        if (IapPlatform.DORSALIO == BasePaymentsService.CurIapPlatform)
        {
            // Only the dash and extra-life entries change here; every other entry keeps its coin
            // and life-essence prices.
            foreach (ItemInfo info in infoList)
        	{
                if (info.itemType == ConsumeItemType.ITEM_DASH)
                {
                    info.priceCoin = -1;
                    info.priceLifeEssence = -1;
                    info.priceRealMoney = 1;
                    info.addNumAtOnceBuy = 2;
                }
                else if (info.itemType == ConsumeItemType.ITEM_EXTRALIFE)
                {
                    info.priceCoin = -1;
                    info.priceLifeEssence = -1;
                    info.priceRealMoney = 1;
                }
            }
        }
    }
    
    public void InitSettings()
    {
        InitItemLanPrice();
    }
    
    // limit loadding
    private void InitItemLanPrice()
    {
        // Does nothing when no GameLocalization instance exists. GetSuccess is checked right after
        // each Get, so one missing key stops the whole update and every price keeps its serialized
        // value.
        if(GameLocalization.instance)
        {
            string sType1 = GameLocalization.instance.Get( lan1PriceType );
            if(!GameLocalization.instance.GetSuccess)
                return;
            
            string sPrice1 = GameLocalization.instance.Get( lan1Price );
            if(!GameLocalization.instance.GetSuccess)
                return;
            
            string sType2 = GameLocalization.instance.Get( lan2PriceType );
            if(!GameLocalization.instance.GetSuccess)
                return;
            
            string sPrice2 = GameLocalization.instance.Get( lan2Price );
            if(!GameLocalization.instance.GetSuccess)
                return;
            
            int iType1;
            int iPrice1;
            int iType2;
            int iPrice2;
            
            // All four strings must parse as ints before any price changes. Type 1 sets a coin
            // price and clears life essence, and type 2 does the reverse; any other type leaves
            // the entry alone. Example: type "2" and price "150" give lanInfoList[1] a priceCoin
            // of 0 and a priceLifeEssence of 150.
            if(	int.TryParse(sType1, out iType1) &&
                int.TryParse(sPrice1, out iPrice1) &&
                int.TryParse(sType2, out iType2) &&
                int.TryParse(sPrice2, out iPrice2) )
            {
                // The first key pair drives slot 1 and the second drives slot 2. Slot 0 is never
                // changed, and each length check skips a slot the array does not have.
                if(lanInfoList.Length >= 2)
                {
                    if( 1 == iType1)
                    {
                        lanInfoList[ 1 ].priceCoin = iPrice1;
                        lanInfoList[ 1 ].priceLifeEssence = 0;
                    }
                    else if( 2 == iType1)
                    {
                        lanInfoList[ 1 ].priceCoin = 0;
                        lanInfoList[ 1 ].priceLifeEssence = iPrice1;
                    }
                }
                
                if(lanInfoList.Length >= 3)
                {
                    if( 1 == iType2)
                    {
                        lanInfoList[ 2 ].priceCoin = iPrice2;
                        lanInfoList[ 2 ].priceLifeEssence = 0;
                    }
                    else if( 2 == iType2)
                    {
                        lanInfoList[ 2 ].priceCoin = 0;
                        lanInfoList[ 2 ].priceLifeEssence = iPrice2;
                    }
                }
                
            }
            
        }
    }
    
    /// <summary>
    /// Adding an owned item only logs a warning and keeps it owned. RemoveConsumeItem likewise only
    /// warns about an item that is not owned, so repeated calls of either have no further effect.
    /// </summary>
    public void AddConsumeItem(ConsumeItemType item)
    {
        if (itemList[(int)item])
        {
            Debug.LogWarning("Already has consume item: " + item);
        }
        
        itemList[(int)item] = true;
    }
    
    public void RemoveConsumeItem(ConsumeItemType item)
    {
        if(!itemList[(int)item])
        {
            Debug.LogWarning("Having no consume item: " + item);
        }
        
        itemList[(int)item] = false;
    }
    
    public bool HasConsumeItem(ConsumeItemType item)
    {
        return itemList[(int)item];
    }
    
    public void ClearAllItem()
    {
        // The bound 11 matches the array length declared above; a different array size would leave
        // flags uncleared or throw.
        for( int i = 0; i < 11; ++i)
            itemList[i] = false;
    }
    
    /// <summary>
    /// index goes straight into lanInfoList without a check, so it must lie within the array's
    /// bounds.
    /// </summary>
    public bool GetItemLanLock(int index)
    {
        return lanInfoList[index].isLock;
    }
    
    public int GetItemLanPriceCoin(int index)
    {
        return lanInfoList[index].priceCoin;
    }
    
    public int GetItemLanPriceLifeEssence(int index)
    {
        return lanInfoList[index].priceLifeEssence;
    }
    
    public string GetItemLanDescript(int index)
    {
        return lanInfoList[index].descript;
    }
    
    /// <summary>
    /// Linear search, so when a type has duplicate entries, the first one wins. A missing type logs
    /// an error and returns 0, which callers cannot tell apart from a stored 0.
    /// </summary>
    public float GetItemValue(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.itemValue;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return 0;
    }
    
    public float GetItemDelayTimer(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.delayTimer;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return 0;
    }
    
    public string GetItemName(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                // Unlike GetItemDescription, this passes the stored name through localization, so
                // the call needs GameLocalization.instance to exist.
                return GameLocalization.instance.Get(info.name);
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return "name";
    }
    
    public string GetItemDescription(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.description;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return "description";
    }
    
    public int GetItemNumber(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.itemNumber;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return 0;
    }
    
    public int GetItemUnlockLevel(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.unlockAfterLevel;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return 0;
    }
    
    public string GetItemIcon(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.icon;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        // Falls back to the same default icon name that a new ItemInfo starts with.
        return "upgrade_01";
    }
    
    public int GetItemPriceCoin(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.priceCoin;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return 0;
    }
    
    public int GetItemPriceLifeEssence(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.priceLifeEssence;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return 0;
    }
    
    public int GetItemPriceRealMoney(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                return info.priceRealMoney;
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return 0;
    }
    
    public int GetItemAddNumOnceBuy(ConsumeItemType type)
    {
        foreach(ItemInfo info in infoList)
        {
            if(info.itemType == type)
            {
                // Example: an addNumAtOnceBuy of 0 or -3 returns 1, and 2, as set for dash on
                // DORSALIO, returns 2.
                return Mathf.Max(1, info.addNumAtOnceBuy);
            }
        }
        
        Debug.LogError("Item: " + type + " dose not have a value.");
        
        return 1;
    }
    
    /// <summary>
    /// Picks the parameter set by whether ITEM_DOUBLE_SCORE is owned, then returns the probability
    /// for the drop occasion; an occasion not listed returns 0. doubleScoreParameter and both of
    /// its sets must be assigned, or the lookup throws.
    /// </summary>
    public float GetDoubleCoinProbablity(Coin.DropOccasion occasion)
    {
        DoubleScoreParameter currentParams = HasConsumeItem(ConsumeItemType.ITEM_DOUBLE_SCORE) ? doubleScoreParameter.hasItem : doubleScoreParameter.noItem;
        float coefficent = 0.0f;
        switch (occasion)
        {
            case Coin.DropOccasion.ON_KILL:
                coefficent = currentParams.coinProbablityOnKill;
                break;

            case Coin.DropOccasion.ON_KILL_BONUS:
                coefficent = currentParams.coinProbablityOnKillBonus;
                break;

            case Coin.DropOccasion.ON_FEED:
                coefficent = currentParams.coinProbablityOnFeed;
                break;

            case Coin.DropOccasion.ON_FEED_BONUS:
                coefficent = currentParams.coinProbablityOnFeedBonus;
                break;

            default:
                break;
        }

        return coefficent;
    }

    /// <summary>
    /// Uses the same selection as above: hasItem.scoreMultiplier while ITEM_DOUBLE_SCORE is owned,
    /// otherwise noItem.scoreMultiplier.
    /// </summary>
    public float GetDoubleScoreMultiplier()
    {
        DoubleScoreParameter currentParams = HasConsumeItem(ConsumeItemType.ITEM_DOUBLE_SCORE) ? doubleScoreParameter.hasItem : doubleScoreParameter.noItem;
        return currentParams.scoreMultiplier;
    }
}
