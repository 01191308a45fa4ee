/*
 * Makes unitList match itemTypes. Surplus units are hidden and dropped from the list without being
 * destroyed. Existing units are repositioned and reinitialised. Missing units are cloned from
 * unitPrefeb under the same parent, named with a two-digit index and given the default scale.
 * Every unit starts at InitPosition plus ItemXGap per index, ready for the base class slide-in.
 * When the flow chart is enabled, new units get their tutorial setup.
 */
using UnityEngine;

public class UpdatePageLogic_Upgrade : UpdatePageLogic
{
    public FangAbilityType[] itemTypes;


    protected override void SpawnUnits()
    {
        // Removal runs from the end so earlier indices stay valid.
        if (unitList.Count > itemTypes.Length)
            for (var i = unitList.Count - 1; i >= itemTypes.Length; i--)
            {
                unitList[i].SetActive(false);
                unitList.RemoveAt(i);
            }

        for (var i = 0; i < itemTypes.Length; i++)
            if (i < unitList.Count)
            {
                unitList[i].transform.localPosition =
                    new Vector3(InitPosition.x + ItemXGap * i, InitPosition.y, InitPosition.z);
                unitList[i].GetComponent<UI_FangAbility>().InitUI(itemTypes[i]);
                unitList[i].SetActive(true);
            }
            else
            {
                var unit = (GameObject) Instantiate(unitPrefeb);
                unit.SetActive(true);
                // For example, a prefab named "Unit" at index 0 gives "Unit01".
                unit.name = unitPrefeb.name + string.Format("{0:d2}", i + 1);
                unit.transform.parent = unitPrefeb.transform.parent;
                unit.transform.localPosition =
                    new Vector3(InitPosition.x + ItemXGap * i, InitPosition.y, InitPosition.z);
                unit.transform.localScale = DefaultScale;
                unit.GetComponent<UI_FangAbility>().InitUI(itemTypes[i]);

                if (GameConfiguration.enableFlowChart)
                {
                    // Tutorial input filtering on the buy buttons applies to every new unit except
                    // the first.
                    if (i != 0)
                    {
                        unit.GetComponent<UI_FangAbility>().RedGemBuyButton.TutorialType = FE_MainMap.InputFilterType.Others;
                        unit.GetComponent<UI_FangAbility>().GreenGemBuyButton.TutorialType = FE_MainMap.InputFilterType.Others;
                    }

                    if (i == 0)
                    {
                        var tmark = GameObject.Find("TutorialMark_BuyUpgrade");
                        if (tmark)
                        {
                            // The first unit is added to the tutorial mark's popup list. If the
                            // mark is absent, this is only logged.
                            tmark.GetComponent<TalkBox_TutorialMark>().objsToPopup.Add(unit);
                        }
                        else
                        {
                            Debug.Log("can not find tutorial mark");
                        }
                    }
                }

                unitList.Add(unit);
            }
    }
}
