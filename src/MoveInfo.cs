/*
 * Holds inspector settings for a move: orientation, wrap mode, duration and look-at options, each
 * with a default.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveInfo : MonoBehaviour
{
	public eOrientationMode OrientationMode;
	public eWrapMode WrapMode;
	public Boolean AutoStart;
	public Single LookAtOffsetY;
	public Single Duration = 3.0f;
	public Boolean AutoClose = true;
	public Boolean HideOnExecute = true;
	public Boolean AlwaysLookAtTarget = true;
}
