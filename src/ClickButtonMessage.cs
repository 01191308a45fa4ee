/*
 * Turns a short, nearly stationary press into a click: on release it sends functionName to target
 * only if the press lasted under clickTheltaTime real seconds and the squared distance moved is
 * under clickTheltaMove.
 */
using UnityEngine;

public class ClickButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	public float clickTheltaTime = 0.1f;
	public float clickTheltaMove = 0.01f;
	
	private float clickRealTime = 0;
	
	private Vector3 clickDownPos = Vector3.down;
	private Vector3 clickUpPos = Vector3.up;
	
	private void OnPress( bool isPressed )
	{
		if( isPressed )
		{
			clickDownPos = UICamera.lastTouchPosition;
			clickRealTime = Time.realtimeSinceStartup;
		}
		else
		{
			clickUpPos = UICamera.lastTouchPosition;
			
			if( Time.realtimeSinceStartup - clickRealTime < clickTheltaTime )
			{
				if( (clickUpPos - clickDownPos).sqrMagnitude < clickTheltaMove )
				{
					target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
					clickDownPos = Vector3.down;
					clickUpPos = Vector3.up;
				}
			}
		}
	}
}
