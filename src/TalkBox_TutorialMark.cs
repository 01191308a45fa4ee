/*
 * Marks a tutorial target by toggling this object's sprite, hidden in Awake, and raising the depth
 * of all widgets under the listed objects.
 */
using UnityEngine;
using System.Collections.Generic;
public class TalkBox_TutorialMark : MonoBehaviour
{
    public List<GameObject> objsToPopup;
    int currentDepthOffset = 0;
    public int depthOffset = 10000;
    void Awake()
    {
        GetComponent<UISprite>().enabled = false;
    }
    void Start()
    {

    }
    void Update()
    {

    }
    /// <summary>
    /// Removes the previous offset before adding the new one, so calls don't stack: with
    /// depthOffset 10000, depth 5 becomes 10005 on Show(true), stays 10005 on a second Show(true),
    /// and returns to 5 on Show(false).
    /// </summary>
    public void Show(bool bShow)
    {
         
        GetComponent<UISprite>().enabled = bShow;

        foreach(GameObject g in objsToPopup)
        {
            if(g != null)
            {
                UIWidget[] w = g.GetComponentsInChildren<UIWidget>();//can pop up several layers
                foreach (UIWidget aw in w)
                {
                    aw.depth -= currentDepthOffset;
                }
            }
        }
        currentDepthOffset = 0;
        currentDepthOffset = bShow ? depthOffset : 0;

         
        foreach (GameObject g in objsToPopup)
        {
            if (g != null)
            {
                UIWidget[] w = g.GetComponentsInChildren<UIWidget>();
                foreach (UIWidget aw in w)
                {
                    aw.depth += currentDepthOffset;
                }
            }
        }
    }
}
