/*
 * At Start, gives each non-null object in colliderObjects a RotateOnDrag, reusing one already
 * attached, and copies this component's drag settings onto it, with this object's transform as the
 * rotation target.
 */
using UnityEngine;

public class AddComponentRotateOnDrag : MonoBehaviour {
	public GameObject[] colliderObjects;
	public GameObject menuLogic;
	public string menuMsg;
	public RotateOnDrag.DragEffect dragEffect = RotateOnDrag.DragEffect.MomentumAndSpring;
	public float momentumAmount = 150f;
	public Vector2 degrees = new Vector2(180f, 180f);
	public float snapBeginTrigger = 1.0f;
	void Start()
	{
		foreach (GameObject p in colliderObjects)
		{
			if (p == null) continue;
			
			RotateOnDrag bc = p.GetComponent<RotateOnDrag>();
			// Reusing an existing component means any settings it already had are overwritten, and
			// no second copy is added.
			if (bc == null) bc = p.AddComponent<RotateOnDrag>();
			
			// Setup the RotateOnDrag
			bc.target = this.gameObject.transform;
			bc.dragEffect = dragEffect;
			bc.momentumAmount = momentumAmount;
			bc.degrees = degrees;
			bc.menuLogic = menuLogic;
			bc.menuMsg = menuMsg;	
			bc.snapBeginTrigger = snapBeginTrigger;
		
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
