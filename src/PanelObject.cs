/*
 * Base for panels, with empty virtual hooks for entering, updating, exiting and finishing a
 * switch.
 */
using UnityEngine;

public class PanelObject : MonoBehaviour
{
	public virtual void PanelEnter(){}
	public virtual void PanelUpdate(){}
	public virtual void PanelExit(){}
	public virtual void OnPanelSwitchEnd(){}
}
