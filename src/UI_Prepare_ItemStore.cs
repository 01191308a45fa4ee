/*
 * Lists consumable items as a vertical column of cloned rows, one per entry in itemTypes. The
 * template row is hidden in Awake. Each OnPageEnter reuses rows made earlier and clones new ones
 * only when the list has grown, initialising every row with its item type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Prepare_ItemStore : MonoBehaviour
{
	#region Member
	public float basicWidth;
	public float basicHeight;

	public ConsumeItemType[] itemTypes;
	
	public GameObject unitPrefeb;
	
	protected List<GameObject> unitList = new List<GameObject>();
	
	
	protected int totalCells;
	#endregion
	
	#region HandleProperty
	public List<GameObject> ItemUnitList
	{
		get{return unitList;}
	}
	
	public Panel_Consume SceneManager
	{ get; set; }

	#endregion
	
	#region Handler
	protected void Awake()
	{
		// The template stays inactive, so only its clones are visible.
		if (unitPrefeb)
			unitPrefeb.SetActive(false);
	}
	
	
	protected void Update ()
	{
		
	}
	
	public void OnPageEnter()
	{
		SpawnUnits();
	}
	public void OnPageExit()
	{
	}

	#endregion
	#region Private
	protected virtual void SpawnUnits()
	{
		if (unitPrefeb == null)
		{
			return;
		}
		
		int amount = itemTypes.Length;

		totalCells = amount;

		// Every pooled row is hidden first, so rows beyond the current item count stay hidden.
		for (int i = 0; i < unitList.Count; i ++)
		{
			unitList[i].SetActive(false);
		}
		for (int i = 0; i < amount; i ++)
		{
			if (i < unitList.Count)
			{
				unitList[i].SetActive(true);
				unitList[i].GetComponent<UI_Prepare_ItemStore_Item>().InitUI(itemTypes[i]);
			}
			else
			{
				GameObject go = Instantiate(unitPrefeb) as GameObject;
				go.SetActive(true);
				// Names get a two-digit suffix counting from 1; for example, the third clone of a
				// template named Unit is Unit03.
				go.name = unitPrefeb.name + string.Format("{0:d2}", i + 1);
				
				go.transform.parent = unitPrefeb.transform.parent;
				go.transform.localPosition	= unitPrefeb.transform.localPosition;
				go.transform.localRotation	= unitPrefeb.transform.localRotation;
				go.transform.localScale		= unitPrefeb.transform.localScale;
				
				// Row i is placed basicHeight*i below the template, stacking the rows downward.
				go.transform.localPosition = new Vector3(go.transform.localPosition.x,
														go.transform.localPosition.y - basicHeight*i,
														go.transform.localPosition.z);

				
				go.GetComponent<UI_Prepare_ItemStore_Item>().InitUI(itemTypes[i]);

				// When the flow chart is on, every new row except the first has its buttons'
				// tutorial input type set to Others. Reused rows are not changed here.
				if(GameConfiguration.enableFlowChart  && i != 0)
				{
					GameObject[] ggg = go.GetComponent<UI_Prepare_ItemStore_Item>().buttonCollision;
					foreach(var g in ggg)
					{
						if(g && g.GetComponent<UIButtonMessage>())
						{
							g.GetComponent<UIButtonMessage>().tutorialInputType = FE_MainMap.InputFilterType.Others;
						}
					}
					
				}

				unitList.Add(go);
			}
		}
	}
	#endregion
	void OnClickBackToLeaderBoard()
	{
		this.SceneManager.OnClickBackToLeaderBoard();
	}
}
