/*
 * Points an off-screen indicator arrow toward its target. SetRotationAndScale compares the target
 * position with a UI rectangle inset by a margin and picks one of eight headings, 45 degrees
 * apart. It rotates rotationTrans to that heading, keeps spriteIcon upright, and sets the arrow's
 * scale. EnableBossIcon only shows or hides the icon.
 */
using UnityEngine;

public class IndicatorRotation : MonoBehaviour
{
	public Transform rotationTrans;
	public UISprite spriteArrow;
	public UISprite spriteIcon;

	public void SetRotationAndScale(Vector3 originalPos, Vector3 offset, float uiWidth, float uiHeight, bool useSmallScall, Vector3 smallScaleScale)
	{
		// Inner rectangle centred on the origin, shrunk by offset on each side; e.g. uiWidth 1000
		// with offset.x 50 gives minX -450 and maxX 450.
		float minX = -0.5f * uiWidth + offset.x;
		float maxX = 0.5f * uiWidth - offset.x;
		float minY = -0.5f * uiHeight + offset.y;
		float maxY = 0.5f * uiHeight - offset.y;

		// A point exactly on a bound counts as outside; if both axes are Center, no branch below
		// sets degree, so it stays 0.
		PositionType xPos = originalPos.x <= minX ? PositionType.Left : (originalPos.x >= maxX ? PositionType.Right : PositionType.Center);
		PositionType yPos = originalPos.y <= minY ? PositionType.Bottom : (originalPos.y >= maxY ? PositionType.Top : PositionType.Center);

		float degree = 0.0f;
		if (xPos==PositionType.Left)
		{
			if (yPos == PositionType.Bottom)
			{
				degree = 135f;
			}
			else if (yPos == PositionType.Top)
			{
				degree = 45f;
			}
			else
			{
				degree = 90f;
			}
		}
		else if (xPos == PositionType.Right)
		{
			if(yPos== PositionType.Bottom)
			{
				degree = 225f;
			}
			else if(yPos == PositionType.Top)
			{
				degree = 315f;
			}
			else
			{
				degree = 270f;
			}
		}
		else if (xPos == PositionType.Center)
		{
			if (yPos == PositionType.Bottom)
			{
				degree = 180f;
			}
			else if (yPos == PositionType.Top)
			{
				degree = 0f;
			}
		}


		float angle = degree; 
		if (rotationTrans)
		{
			rotationTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
		}
		if (spriteIcon)
		{
			// Runs after the parent rotation so the icon's world rotation is reset and it does not
			// turn with the arrow.
			spriteIcon.transform.rotation = Quaternion.identity;
		}
		//调整角度位置后reset
		if (rotationTrans)
		{
			if (useSmallScall)
			{
				rotationTrans.localScale = smallScaleScale;
			}
			else
			{
				rotationTrans.localScale = Vector3.one;
			}
		}
		
	}
	
	//--------------------------------------------------------------------

	#region ui change
	public void EnableBossIcon(bool bEnable)
	{
		if (spriteIcon)
		{
			spriteIcon.enabled = bEnable;
		}
	}
	#endregion

	//--------------------------------------------------------------------
	private enum PositionType
	{
		Center = 0,
		Left,
		Right,
		Top,
		Bottom,
	}
}
