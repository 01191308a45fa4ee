/*
 * Shows a popup listing rewards the player has received. Each ShowUI call adds its amounts to
 * running totals, so several grants made before the player closes the popup appear as one combined
 * list. OnClickClose zeroes every total and hides the object, so the next ShowUI starts from
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMap_GetGoods : MonoBehaviour
{
	public UILabel labelContent;

	private int greenGem;
	private int levelCount;
	private int vipPack;
	private int vipPack_newYear;
	private Dictionary<int, int> items = new Dictionary<int, int>();

	public void ShowUI (int iGreenGem, int iLevelCount, Dictionary<int, int> dItems = null, int iVipPack = 0, int iVipPack_newYear = 0)
	{
		gameObject.SetActive (true);

		greenGem += iGreenGem;
		levelCount += iLevelCount;
		vipPack += iVipPack;
		vipPack_newYear += iVipPack_newYear;
		if (dItems != null)
		{
			foreach (var item in dItems)
			{
				// Item counts are summed per key. For example, two calls granting key 3 with
				// values 2 and 1 give a single line ending in " X 3".
				if (!items.ContainsKey(item.Key))
				{
					items[item.Key] = 0;
				}
				items[item.Key] += item.Value;
			}
		}

		// The label is rebuilt from the accumulated totals, not from this call's arguments alone.
		labelContent.text = string.Empty;

		string content = string.Empty;
		if (greenGem > 0)
		{
			content += GameLocalization.instance.CheckSpecialSymbol (GameLocalization.instance.Get ("LOC_UI_LIFE_TIP_BUTTON_CONFIRM"),new List<string> (){greenGem.ToString()});
			content += "\n";
		}
		if (levelCount > 0)
		{
			content += GameLocalization.instance.CheckSpecialSymbol(GameLocalization.instance.Get("LOC_UI_ITEMARRIVE_TEXT"), new List<string>() { levelCount.ToString() });
			content += "\n";
		}

		string strItemName;
		int itemCount;
		foreach (var item in items)
		{
			strItemName = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemName((ConsumeItemType)item.Key);
			itemCount = item.Value;
			// Each item line is the name from ConsumeItemService, then " X ", then the total, in
			// dictionary enumeration order.
			content += strItemName + " X " + itemCount;
			content += "\n";
		}

		if (vipPack > 0)
		{
			string strVipPack = GameLocalization.instance.Get ("LOC_UI_VIP_TITLE");;
			int vipPackCount = vipPack;
			content += strVipPack + " X " + vipPackCount;
			content += "\n";
		}

		if (vipPack_newYear > 0)
		{
			string strVipPackNewYear = GameLocalization.instance.Get("LOC_UI_CNEWYEARPACKAGE_PURCHASE_TITLE"); ;
			int vipPackNewYearCount = vipPack_newYear;
			content += strVipPackNewYear + " X " + vipPackNewYearCount;
			content += "\n";
		}

		// When no total is positive and there are no items, a single space is assigned instead of
		// an empty string.
		labelContent.text = string.IsNullOrEmpty (content) ? " " : content;
	}

	void OnClickClose()
	{
		greenGem = 0;
		levelCount = 0;
		vipPack = 0;
		vipPack_newYear = 0;
		items.Clear ();

		gameObject.SetActive (false);
	}
}
