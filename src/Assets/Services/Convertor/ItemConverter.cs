/*
 * Builds the consumable item table from a list of item parameter records. Entries whose type is
 * not below ConsumeItemType.Max are left out, and the rest keep their order.
 */
using Assets.Services.Parameter;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Services.Convertor
{
    public static class ItemConverter
    {
        /// <summary>
        /// Replaces items with a new array. With five params, one of which has type equal to Max,
        /// the array holds four items. ServerValue is stored as addNumAtOnceBuy.
        /// </summary>
        public static void ToComponent(List<ItemParams> paramList, ref ConsumeItemService.ItemInfo[] items)
        {
            // Only the upper bound is checked, so negative type values pass the filter and are
            // cast as they are.
            List<ConsumeItemService.ItemInfo> itemInfoList = paramList.Where(itemParamse => itemParamse.type < (int)ConsumeItemType.Max).Select(itemParamse => new ConsumeItemService.ItemInfo
            {
                delayTimer = itemParamse.delayTimer,
                description = itemParamse.description,
                icon = itemParamse.icon,
                itemNumber = itemParamse.itemNumber,
                itemType = (ConsumeItemType) itemParamse.type,
                itemValue = itemParamse.itemValue,
                name = itemParamse.name,
                priceCoin = itemParamse.priceCoin,
                priceLifeEssence = itemParamse.priceLifeEssence,
                unlockAfterLevel = itemParamse.unlockAfterLevel,
                addNumAtOnceBuy = itemParamse.ServerValue
            }).ToList();

            items = new ConsumeItemService.ItemInfo[itemInfoList.Count];
            for (int i = 0; i < itemInfoList.Count; i++)
            {
                items[i] = itemInfoList[i];
            }
        }
    }
}
