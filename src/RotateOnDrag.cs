/*
 * Turns NGUI press and drag events into rotation of a target, with an optional momentum spin after
 * release. OnPress records the touch position and rotation at press time and clears momentum.
 * OnDrag sets the rotation from the screen distance dragged since that press and builds up
 * mMomentum. LateUpdate fades momentum while the press is held and spends it as incremental
 * world-space rotation after release. The target is told about progress by SendMessage: OnSnapEnd
 * on press, OnSelfRotationStop while held or spinning, and OnDragRotationEnd once when the spin
 * ends.
 */
using UnityEngine;

/// <summary>
/// Simple script of how a GameObject can be rotated with the mouse or touch.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Rotate Object(LL)")]
public class RotateOnDrag : IgnoreTimeScale
{
	public Transform target;
	public Vector3 scale = new Vector3(60f, 60f, 60f);
	public enum DragEffect
	{
		None,					/// Object teleports instantly
		Momentum,				/// Uses momentum and friction
		MomentumAndSpring,		/// Uses momentum and spring.
	}

	/// <summary>
	/// None stops the post-release spin in LateUpdate; Momentum and MomentumAndSpring both allow it
	/// and differ only in the panel-constraint branches.
	/// </summary>
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public float momentumAmount = 150;
	/// <summary>
	/// Momentum magnitude above which LateUpdate keeps spinning after release; at or below it the
	/// spin stops.
	/// </summary>
	public float snapBeginTrigger = 1;
	public float scrollWheelFactor = 0;
	public Vector2 degrees = new Vector2(180, 180);

	private bool restrictWithinPanel = false;
	public GameObject menuLogic=null;
	public string menuMsg=null;


	Plane mPlane;
	Vector2 mRot = Vector3.zero;
	Vector3 mLastPos;
	Vector3 mMomentum = Vector3.zero;
	UIPanel mPanel;
	bool mPressed = false;
	float mScroll = 0f;
	Bounds mBounds;
	float lastDragTime = 0f;
	/// <summary>
	/// Set on release and cleared when OnDragRotationEnd is sent, so that message goes out once per
	/// release.
	/// </summary>
	bool pressUpAndNotYetSnap = false;
	/// <summary>
	/// Cleared when PlayUIMove is sent and set again once momentum drops below 1 during the same
	/// press.
	/// </summary>
	bool preesDownAndNotYetPlaySound = false;

	Vector2 startMousePositon ;
	Quaternion startQuaternion; 

	void FindPanel ()
	{
		mPanel = (target != null) ? UIPanel.Find(target.transform, false) : null;

		if (mPanel == null) 
        {
        	restrictWithinPanel = false;
		}	
	}

	void OnPress (bool pressed)
	{
		if (target != null)
		{
			mPressed = pressed;

			if (pressed)
			{
				pressUpAndNotYetSnap = false;
				preesDownAndNotYetPlaySound = true;
				if (restrictWithinPanel && mPanel == null) FindPanel();
				if(restrictWithinPanel) mBounds = NGUIMath.CalculateRelativeWidgetBounds(mPanel.cachedTransform, target);

				// Remove all momentum on press
				mMomentum = Vector3.zero;

				SpringPosition sp = target.GetComponent<SpringPosition>();
				if (sp != null) sp.enabled = false;

				// Prepare for dragging
				mLastPos = UICamera.lastHit.point;
				Transform trans = UICamera.currentCamera.transform;

				mPlane = new Plane( (mPanel != null ? mPanel.cachedTransform.rotation : trans.rotation) * Vector3.back, mLastPos);
				
				target.SendMessage("OnSnapEnd", gameObject, SendMessageOptions.DontRequireReceiver);

				// Both values are kept for the whole drag, so OnDrag rotates from the press pose
				// by the total screen distance instead of adding up per-event deltas.
				startMousePositon = new Vector2(UICamera.lastTouchPosition.x,UICamera.lastTouchPosition.y);
				startQuaternion = Quaternion.Euler(target.rotation.eulerAngles);
			}
			else
			{ 
				pressUpAndNotYetSnap = true;
				preesDownAndNotYetPlaySound = false;

				if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect == DragEffect.MomentumAndSpring)
				{
					mPanel.ConstrainTargetToBounds(target, ref mBounds, false);
				}
			}
		}
	}


	void OnDrag (Vector2 delta)
	{
		if (target != null)
		{
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
			float dist = 0f;

			if (mPlane.Raycast(ray, out dist))
			{
				Vector3 currentPos = ray.GetPoint(dist);
				Vector3 offset = currentPos - mLastPos;
				mLastPos = currentPos;

				if (offset.x != 0f || offset.y != 0f) 
				{
					offset.Scale(scale);
				}

				// The rotation below uses the pixel distance from the press point; the plane hit
				// above still moves mLastPos forward.
				offset = (Vector3)(UICamera.lastTouchPosition - startMousePositon);
				// Adjust the momentum
				mMomentum = Vector3.Lerp(mMomentum, (offset * momentumAmount) / realTimeDelta, 0.5f);
                lastDragTime = Time.timeSinceLevelLoad;
                
				// Move the target
				if(restrictWithinPanel)
				{
					Vector3 beforeContrain = target.localPosition;
					target.position += offset;
					mBounds.center += (target.localPosition - beforeContrain);

					if (dragEffect != DragEffect.MomentumAndSpring && mPanel.clipping != UIDrawCall.Clipping.None)
						if (mPanel.ConstrainTargetToBounds(target, ref mBounds, true)) mMomentum = Vector3.zero;
				}
				else
				{
					float halfwidth = Screen.width * 0.5f;
                    float halfheight = Screen.height * 0.5f;
					// The full screen width maps to ±1: on a 1000 px wide screen a 250 px drag
					// right gives rotX 0.25, which with degrees.x 180 is -45 degrees about world Y
					// from startQuaternion.
					float rotX = Mathf.Clamp(offset.x /( halfwidth*2), -1f, 1f);
					float rotY = Mathf.Clamp(offset.y / (halfheight*2), -1f, 1f);
					mRot = new Vector2(rotX, rotY);
					// Both steps start from startQuaternion, so dragging back to the press point
					// restores the original pose.
					target.rotation = RotateWorld(startQuaternion.eulerAngles,0,-mRot.x * degrees.x ,0);
					target.rotation = RotateWorld(target.rotation.eulerAngles, mRot.y * degrees.y, 0,0);
				}
				if(menuLogic!=null)
					menuLogic.SendMessage(menuMsg,gameObject,SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void LateUpdate ()
	{
		float delta = UpdateRealTimeDelta();

		if (target == null) return;

		if (mPressed)
		{
			// Disable the spring movement
			SpringPosition sp = target.GetComponent<SpringPosition>();
			if (sp != null) sp.enabled = false;

			mScroll = 0f;

			// While held, momentum fades only after 0.1 s with no drag event, so holding still
			// bleeds off the release spin.
			if(Time.timeSinceLevelLoad - lastDragTime > 0.1f)
				mMomentum = Vector3.Lerp(mMomentum, Vector3.zero , 0.9f);

			if(preesDownAndNotYetPlaySound && mMomentum.magnitude > (momentumAmount * Screen.width) * 10)
			{
				preesDownAndNotYetPlaySound = false;
				// menuLogic is optional here, as in OnDrag.
				if(menuLogic!=null)
					menuLogic.SendMessage("PlayUIMove",SendMessageOptions.DontRequireReceiver);
			}
			if(!preesDownAndNotYetPlaySound && mMomentum.magnitude < 1)
			{
				preesDownAndNotYetPlaySound = true;
			}
			target.SendMessage("OnSelfRotationStop",gameObject,SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// Scroll input is turned into momentum here, scaled per axis, so the wheel spins the
			// target through the same path as a flick.
			mMomentum += scale * (-mScroll * 0.05f);

			// Lerp the scroll
			mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);

			// Move the target
			if (dragEffect != DragEffect.None && mMomentum.magnitude > snapBeginTrigger)
			{
				// The spin runs only when the target sits under a UIPanel; without one, momentum
				// is kept but not applied.
				if (mPanel == null) FindPanel();

				if (mPanel != null)
				{					
					// Eliminate the spring movement
					SpringPosition sp = target.GetComponent<SpringPosition>();
					if (sp != null) sp.enabled = false;

					// SpringDampen returns this frame's share of the momentum and shrinks
					// mMomentum until it falls under snapBeginTrigger.
					Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
                    
					float width = Screen.width * 0.5f;
                    float height = Screen.height * 0.5f;
					// Half the screen maps to ±1 per frame here, and the turn is added to the
					// current rotation instead of being set from the start pose.
					float rotX = Mathf.Clamp(offset.x / width, -1f, 1f);
					float rotY = Mathf.Clamp(offset.y / height, -1f, 1f);
					mRot = new Vector2(rotX, rotY);
					target.Rotate(mRot.y * degrees.y, -mRot.x * degrees.x, 0f,Space.World);
					target.SendMessage("OnSelfRotationStop",gameObject,SendMessageOptions.DontRequireReceiver);

					if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
					{
						mBounds = NGUIMath.CalculateRelativeWidgetBounds(mPanel.cachedTransform, target);
						mPanel.ConstrainTargetToBounds(target, ref mBounds, false);
					}
				}
			}
			else
			{
				mScroll = 0f;

				// drag momentum end, notify target to snap
				if (pressUpAndNotYetSnap) 
				{
					pressUpAndNotYetSnap = false;
					target.SendMessage("OnDragRotationEnd",gameObject, SendMessageOptions.DontRequireReceiver);
				}
			
			}
		}
	}

	void OnScroll (float delta)
	{
		// Reversing the wheel direction discards built-up scroll, so the spin changes direction at
		// once.
		if (Mathf.Sign(mScroll) != Mathf.Sign(delta))
        {
        	mScroll = 0f;
		}	
		mScroll += delta * scrollWheelFactor;
        
	}

	/// <summary>
	/// Returns Euler(x, y, z) * Euler(angle), because qAngle * (qAngle⁻¹ * t * qAngle) reduces to t
	/// * qAngle; the new rotation is applied about world axes on top of the existing orientation.
	/// </summary>
	public static Quaternion RotateWorld(Vector3 angle, float x, float y, float z)
	{
		Quaternion tmpQuanternion = Quaternion.Euler (x, y, z);
		Quaternion qAngle = Quaternion.Euler (angle.x, angle.y, angle.z);
		qAngle *= (Quaternion.Inverse(qAngle) * tmpQuanternion) * qAngle;
		return qAngle;
	}
}
