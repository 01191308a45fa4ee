/*
 * Holds a pause time and a duration for one node. AddZoom clones this node into zoom-in, stay and
 * zoom-out nodes next to it. CameraTargetFangPosition moves this object to a fixed height above
 * the first child of PlayerSpawner.
 */
using System;
using UnityEngine;

[Serializable]
public class NodeInfo : MonoBehaviour
{
	public Single PuaseTime;
	public Single DurationTime = 1;
	
	private void Start()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Returns a 20-slot array. Slot 0 is this object, and the following slots hold the zoom-in
	/// clone, two stay clones and the zoom-out clone. Unused slots stay null. If a clone fails, the
	/// next clone takes its slot.
	/// </summary>
	public UnityEngine.Object[] AddZoom()
	{
		Single ZoomInDistance = 0.5f;
		Single ZoomStayDistance = 1f;
		Single ZoomOutDistance = 0.5f;
		
		Vector3 direct = new Vector3(0f,-4.531539f,2.113091f);

		Int32 iresNum = 0;
		UnityEngine.Object[] objs = new UnityEngine.Object[20];
		objs[iresNum ++] = gameObject;
		
		UnityEngine.GameObject go2 = Instantiate(gameObject) as UnityEngine.GameObject;
		if(go2)
		{
		    InitNodeInfo(ref go2, iresNum, "ZoomIn", transform.localPosition, ZoomInDistance);
		    objs[iresNum ++] = go2;
		}
		
		UnityEngine.GameObject go3 = Instantiate(gameObject) as UnityEngine.GameObject;
		if(go3)
		{
		    // The stay clones sit at this node's local position plus the fixed direct offset; the
		    // in and out clones keep the original position.
		    InitNodeInfo(ref go3, iresNum, "ZoomStay", transform.localPosition + direct, ZoomStayDistance);
		    objs[iresNum ++] = go3;
		}
		
		
		UnityEngine.GameObject go4 = Instantiate(gameObject) as UnityEngine.GameObject;
		if(go4)
		{
		    InitNodeInfo(ref go4, iresNum, "ZoomStay", transform.localPosition + direct, ZoomOutDistance);
		    objs[iresNum ++] = go4;
		}
		
		UnityEngine.GameObject go5 = Instantiate(gameObject) as UnityEngine.GameObject;
		if(go5)
		{
		    InitNodeInfo(ref go5, iresNum, "ZoomOut", transform.localPosition, ZoomOutDistance);
		    objs[iresNum ++] = go5;
		}
		
		return objs;
	}
	
	/// <summary>
	/// Moves the clone under this node's parent, copies its layer, and resets its scale and
	/// rotation. It then gives the clone a NodeInfo with the new duration and zero pause. resNum
	/// goes into the name, so the first clone's name ends with "1ZoomIn".
	/// </summary>
	private void InitNodeInfo(ref UnityEngine.GameObject obj, Int32 resNum, String toName, Vector3 toLocalPosition , Single toDurationTime)
	{
		obj.name = gameObject.name + ".000000a" + resNum + toName;
		obj.transform.parent = transform.parent;
		obj.layer = gameObject.layer;
		obj.transform.localPosition = toLocalPosition;
		obj.transform.localScale = Vector3.one;
		obj.transform.rotation = Quaternion.identity;
		
		NodeInfo info = obj.GetComponent<NodeInfo>();
		if(info == null)
		{
		    info = obj.AddComponent<NodeInfo>();
		}
		
		info.DurationTime = toDurationTime;
		info.PuaseTime = 0;
	}
	
	
	public void CameraTargetFangPosition()
	{
		const Single CAMERA_Y = 15f;
		GameObject obj = GameObject.Find("PlayerSpawner");
		// Needs a PlayerSpawner with at least one child; otherwise the position is left as it is.
		if (obj != null && obj.transform.GetChildCount() > 0)
		{
		    Vector3 fPosition = obj.transform.GetChild(0).position;
		    // Puts the object at height CAMERA_Y over the child and moves it back along z by
		    // CAMERA_Y divided by the tangent of a fixed angle.
		    transform.position =  new Vector3(fPosition.x, CAMERA_Y, fPosition.z - CAMERA_Y / Mathf.Tan(1.134464f));
		}
	}
}
