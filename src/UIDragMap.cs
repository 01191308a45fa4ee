/*
 * Drags a target transform over a plane under NGUI touch input. OnPress sets up the drag plane,
 * bounds and state; OnDrag projects each touch onto that plane, moves the target by the difference
 * and builds momentum. LateUpdate decays momentum while pressed, plays a drag sound, and after
 * release coasts the target with spring damping. With restrictWithinPanel, bounds are refreshed
 * after moves and the target is pushed back to cover a virtual screen 640 units high. All three
 * handlers stop early when GameConfiguration's drag filter rejects input.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Drag Map(Custome)")]
public class UIDragMap : IgnoreTimeScale {
	
	void FindPanel ()
	{
		mPanel = (target != null) ? UIPanel.Find(target.transform, false) : null;
		
		if (mPanel == null) {
			restrictWithinPanel = false;
		}
	}

	private void OnPress (bool pressed )
	{
		if( !GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Drag) )
			return;
		
		//disable on multitouch
		if (pressed) { 
			// A second finger or the middle mouse button cannot start a drag; during a drag it is
			// treated as a release.
			if (Input.touchCount >= 2 || Input.GetMouseButton (2) || Input.GetMouseButtonUp(2)) {
				if(mPressed == false)
					return;
				else
					pressed = false;
			}
		}
		
		
		if (target != null) {
			mPressed = pressed;
			
			if (pressed) {
				offsetInThisMove = 0;
				preesDownAndNotYetPlaySound = true;
				if (restrictWithinPanel && mPanel == null)
					FindPanel ();
				

				// Calculate the bounds
				InitBounds();

				// Remove all momentum
				mMomentum = Vector3.zero;

				// Disable the spring movement
				SpringPosition sp = target.GetComponent<SpringPosition>();
				if (sp != null) sp.enabled = false;

				// Remember the hit position
				mLastPos = UICamera.lastHit.point;
				
				// Create the plane to drag along
				Transform t = UICamera.currentCamera.transform;
				// The plane passes through the press point and faces the panel, or the UI camera
				// without one, so OnDrag can turn later touches into points on it.
				mPlane = new Plane((mPanel != null ? mPanel.cachedTransform.rotation : t.rotation) * Vector3.back, mLastPos);
				
			} else {
				preesDownAndNotYetPlaySound = true;
				if (restrictWithinPanel && dragEffect == DragEffect.MomentumAndSpring)
					ConstrainToBounds(false);
				
				if(GameConfiguration.enableFlowChart)
				{
					// A drag totalling more than one world unit closes the talk box on release
					// when flow-chart mode filters drag input.
					if( GameConfiguration.CheckIsInInputFilter(FE_MainMap.InputFilterType.Drag) && offsetInThisMove > 1  )
						MainMap_TalkBox.Instance.gameObject.SendMessage("OnCloseTalkBox", true, SendMessageOptions.DontRequireReceiver);
				}
			}
        }
    }

	/// <summary>
	/// Drag the object along the plane.
	/// </summary>

	private void OnDrag (Vector2 delta)
	{
		if( !GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Drag) )
			return;
		
		if( Input.touchCount >= 2 || Input.GetMouseButton(2) || Input.GetMouseButtonUp(2))
		{
			return;
		}
		if (target != null && mPressed) {
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			//Cast a Ray against the same plane that the object was dragged along. This allows the object to be clicked without movement.
			Ray ray = UICamera.currentCamera.ScreenPointToRay (UICamera.lastTouchPosition);
			float dist = 0f;
			// A ray parallel to the plane misses, and that touch moves nothing.
			if (mPlane.Raycast (ray, out dist)) {
				Vector3 point = ray.GetPoint (dist);
				Vector3 diff = point - mLastPos;
				
				// initial the last position
				mLastPos = point;
				// Per-axis scale is applied in the target's local space, only when the x or y of
				// the step is approximately zero.
				if(Mathf.Approximately(diff.x, 0) || Mathf.Approximately(diff.y, 0)){
					diff = target.InverseTransformDirection(diff);
					diff.Scale(scale);
					diff = target.TransformDirection(diff);
				}
				offsetInThisMove += diff.magnitude;
				// Inertia
				mMomentum = Vector3.Lerp(mMomentum, diff * (realTimeDelta * momentumAmount), 0.5f);
				// update the last move time
				lastDragTime = Time.timeSinceLevelLoad;

				//Move the object
				if (restrictWithinPanel) {
					Vector3 previousPos = target.localPosition;
					target.position += diff;
					ModifyBounds(target.localPosition - previousPos);

					// Unless the effect is MomentumAndSpring, the target is snapped back inside at
					// once and coasting is cancelled.
					if (dragEffect != DragEffect.MomentumAndSpring && ConstrainToBounds(true))
						mMomentum = Vector3.zero;
				} else {
					target.position += diff;
				}
            }
        }
    }

#region update

	private void LateUpdate ()
	{
		// Taken each frame before the early returns, keeping realTimeDelta per-frame for OnDrag.
		float delta = UpdateRealTimeDelta();
		
		if (target == null)
			return;
		
		
		if( !GameConfiguration.CheckIsValidInputByFilter(FE_MainMap.InputFilterType.Drag))
			return;
		
		if (mPressed) 
		{
			// If pressed and not dragging, disable the spring movement
			SpringPosition sp = target.GetComponent<SpringPosition>();
			if (sp != null) sp.enabled = false;

			// Holding still for more than 0.2 s pulls momentum 90% toward zero each frame, so
			// releasing after a pause barely coasts.
			if (Time.timeSinceLevelLoad - lastDragTime > 0.2f)
				mMomentum = Vector3.Lerp(mMomentum, Vector3.zero, 0.9f);
			
			// The drag sound plays once when momentum passes 0.1 and is re-armed only after it
			// falls below 0.01.
			if( preesDownAndNotYetPlaySound && mMomentum.magnitude >.1f )
			{
				preesDownAndNotYetPlaySound = false;
				if( clipDrag.Length > 0 )
					NGUITools.PlaySound(clipDrag[UnityEngine.Random.Range(0, clipDrag.Length)]);
			}
				
			if( !preesDownAndNotYetPlaySound && mMomentum.magnitude <.01f )
				preesDownAndNotYetPlaySound = true;
			
			
        } else if (dragEffect != DragEffect.None && mMomentum.magnitude > 0.0001f) {
			if (mPanel == null) FindPanel();

			if (mPanel != null)
			{
				SpringPosition sp = target.GetComponent<SpringPosition>();
				if (sp != null) sp.enabled = false;
				// SpringDampen moves the target by a momentum step and shrinks mMomentum in place
				// with strength 9 over the real delta.
				target.position += NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
				// Update the bounds
				InitBounds();
				// Restrict the contents to be within the panel's bounds
				if (restrictWithinPanel)
					ConstrainToBounds(false);
			}
		}
	}
	#endregion
	/// <summary>
	/// Calculate the offset needed to be constrained within the panel's bounds.
	/// </summary>
	Vector3 CalculateConstrainOffset ()
	{
		if (target == null || !restrictWithinPanel) return Vector3.zero;

		// With custom anchors the width is 640 times the aspect ratio, else 960. A 1136x640 screen
		// gives 1136, so the view spans x -568 to 568 and y -320 to 320.
		float screenRatio = GameConfiguration.UseCustomAnchorInNgui ? 
			640f * (float)Screen.width / (float)Screen.height : 960f;
		float verticalRatio = 640f;
		
		// pos and size are the view's min and max corners, centred on the panel-space origin that
		// mBounds is measured in.
		Vector2 pos = new Vector2( - screenRatio /2.0f, -verticalRatio /2.0f );
    	Vector2 size = new Vector2( screenRatio /2.0f, verticalRatio /2.0f );
		Vector2 mapRangeMin = new Vector2( mBounds.min.x, mBounds.min.y );
		Vector2 mapRangeMax = new Vector2( mBounds.max.x, mBounds.max.y );
		return NGUIMath.ConstrainRect(mapRangeMin, mapRangeMax, pos, size);
	}

	/// <summary>
	/// Restrict the scroll view's contents to be within the scroll view's bounds.
	/// </summary>

	public bool ConstrainToBounds (bool immediate)
	{
		if (target != null && restrictWithinPanel) 
		{
			Vector3 offset = CalculateConstrainOffset();

			// Returns true only when a nonzero correction was applied to localPosition.
			if (offset.magnitude > 0f) {
				if (immediate) {
					Vector3 previousPos = target.localPosition;
					target.localPosition += offset;
					ModifyBounds(target.localPosition - previousPos);
				} else {
					Vector3 previousPos = target.localPosition;
					target.localPosition += offset;
					ModifyBounds(target.localPosition - previousPos);
				}
				return true;
			}
		}
		return false;
	}

	public bool InitBounds()
	{
		// FindPanel clears restrictWithinPanel when no panel exists, so the second check also
		// ensures mPanel is set.
		if (restrictWithinPanel && mPanel == null) 
			FindPanel();
		// update the bounds of mPanel
		if (restrictWithinPanel) 
			mBounds = NGUIMath.CalculateRelativeWidgetBounds( mPanel.cachedTransform, target );
		
		return true;
	}
	
	public bool ModifyBounds( Vector3 offset )
	{
		InitBounds();
		
		return true;
	}
	
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}
	
	private float momentumAmount = 35f;
	public Vector3 scale = Vector3.one;
	public bool restrictWithinPanel = false;
	private DragEffect dragEffect = DragEffect.None;
	public Transform target;
	public AudioClip[]	clipDrag;
	
	#region internal
	private bool[] clickArray;
	private int clickId;
		
	private Vector3 mLastPos;
	private bool mPressed = false;
	private UIPanel mPanel;
	private Plane mPlane;
	/// <summary>
	/// Per-frame world-space drift built by OnDrag and spent by LateUpdate's coasting.
	/// </summary>
	private Vector3 mMomentum = Vector3.zero;
	private float scrollWheelFactor = 0f;
	private float raduis = 200;
	// the mPanel's bounds
	private Bounds mBounds;
	private Vector3 [] targetPoints;
	private float lastDragTime;
	private bool preesDownAndNotYetPlaySound = false;
	/// <summary>
	/// Summed step lengths since the last press, compared with 1 on release.
	/// </summary>
	private float offsetInThisMove = 0;
  #endregion
	
	
}
