/*
 * Shows one SunLight at a time while the level uses the SunLight end condition. Every timeInterval
 * seconds it steps through the list indices written as digits in orderStr, wrapping back to the
 * start at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class SunLightManager : MonoBehaviour
{
    public List<SunLight> sunLightList;
    public float timeInterval = 5.0f;
    /// <summary>
    /// Each character must be a single digit naming a position in sunLightList, and the string must
    /// not be empty. "0123" cycles lights 0, 1, 2, 3 and back to 0.
    /// </summary>
    public string orderStr = "0123";

    private int currentOrderIndex = 0;
    private float timer = 0;

    // Use this for initialization
    void Start()
    {
        // Index -1 and timer 0 make the first qualifying Update switch at once: nothing is turned
        // off, since -1 converts to -1, and the light named by the first character comes on.
        this.currentOrderIndex = -1;
        this.timer = 0;
        foreach (SunLight it in sunLightList)
        {
            if (null != it)
            {
                it.gameObject.SetActive(false);
            }
        }
    }

    void ReplayReset()
    {
        this.Start();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameService.CurrentUIManager.CurrentPage != UIManager.UIPage.INGAME)
        {
            return;
        }

        if (WiningConditionManager.IsInLevelEndType(WiningConditionType.SunLight))
        {
            this.timer -= Time.deltaTime;
            if (this.timer <= 0)
            {
                this.ChangeSunLight();
                this.timer = this.timeInterval;
            }
        }
    }

    private void ChangeSunLight()
    {
        Debug.Log("ChangeSunLight " + this.currentOrderIndex);
        int sunLightIndex = this.ConvertIndex(this.currentOrderIndex);
        if (sunLightIndex >= 0 && sunLightIndex < this.sunLightList.Count &&
            null != this.sunLightList[sunLightIndex])
        {
            this.sunLightList[sunLightIndex].gameObject.SetActive(false);
        }
        ++this.currentOrderIndex;
        // Wraps the position, so with four characters 3 becomes 0. Enabling a light re-runs its
        // OnEnable, so each turn starts fresh.
        this.currentOrderIndex = this.currentOrderIndex % this.orderStr.Length;

        sunLightIndex = this.ConvertIndex(this.currentOrderIndex);
        if (sunLightIndex >= 0 && sunLightIndex < this.sunLightList.Count &&
            null != this.sunLightList[sunLightIndex])
        {
            this.sunLightList[sunLightIndex].gameObject.SetActive(true);
        }
    }

    private int ConvertIndex(int orderIndex)
    {
        if (orderIndex >= 0 && orderIndex < this.orderStr.Length)
        {
            return int.Parse(this.orderStr.Substring(orderIndex, 1));
        }
        else
        {
            return -1;
        }
    }
}
