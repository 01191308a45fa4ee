/*
 * Forwards NGUI hover, press and click events as a SendMessage call with a string parameter to a
 * target object, or to the target and its active descendants. Send drops the event while a page
 * change is in progress, during an input delay, or when the tutorial input filter rejects this
 * button's input type. A click trigger fires at most once per component because the click flag is
 * never cleared here.
 */
using System.Collections.Generic;
using System.Collections; //IEnumerator

using UnityEngine;

using Assets.Scripts._SharedData;

public class KButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public GameObject target;
	public string functionName;
    public string functionParameter;
	public Trigger trigger;
    public bool includeChildren = false;

	/// <summary>
	/// Set on the first sent click and checked in OnClick, blocking every later click.
	/// </summary>
	bool isClicked = false;

    public FE_MainMap.InputFilterType tutorialInputType = FE_MainMap.InputFilterType.Others;

	void OnHover (bool isOver)
    {
		if ((isOver && trigger == Trigger.OnMouseOver) ||
            (!isOver && trigger == Trigger.OnMouseOut)) Send();
	}

	void OnPress (bool isPressed)
    {
		if ((isPressed && trigger == Trigger.OnPress) || 
            (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	void OnClick ()
    {
		if (isClicked)
        {
            return;
        }

		if (trigger == Trigger.OnClick) Send();
	} 

	void Send ()
    {
        if (FE_GUI.isChangeingPage)
        {
            return;
        }

        if (GameConfiguration.CheckDelayInput())
        {
            return;
        }
        
        if (GameConfiguration.enableFlowChart)
        {
            if (!GameConfiguration.CheckIsValidInputByFilter(tutorialInputType))
            {
                return;
            }
            else 
            {
                // With the input filter on and any filter type other than the tutorial screen
                // button or use-item, the talk box is closed before sending, even if the message
                // is then skipped.
                if (GameConfiguration.enableInputFilter && 
                    (GameConfiguration.inputFilterType != FE_MainMap.InputFilterType.TutorialScreenButton) &&
                    (GameConfiguration.inputFilterType != FE_MainMap.InputFilterType.UseItem_UseItem)
                    )
                {
                    MainMap_TalkBox.Instance.gameObject.SendMessage("OnCloseTalkBox", true, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

		if ( enabled && gameObject.active && !string.IsNullOrEmpty(functionName)) 
		{
			if (trigger == Trigger.OnClick) isClicked = true;

			// A missing target falls back to this object and is stored.
			if (target == null) target = gameObject;

            if(includeChildren)
            {
                // The result includes the target itself, so it receives the message along with its
                // active descendants.
                Transform[] tArray = target.GetComponentsInChildren<Transform>();
                for (int i = 0; i < tArray.Length; i++ )
                {
                    tArray[i].gameObject.SendMessage(functionName, functionParameter, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                target.SendMessage(functionName, functionParameter, SendMessageOptions.DontRequireReceiver);
            }
		}
	}
}
