using UnityEngine;

/// <summary>
/// A hunter's arrow: from OnStart it flies straight ahead at speed and is gone after dist.
/// </summary>
public class SimpleArrow : MonoBehaviour
{
	public float speed = 40f;
	[HideInInspector] public float dist;

	private Vector3 startPosition;
	private bool isFlying;

	public void OnStart()
	{
		startPosition = transform.position;
		isFlying = true;
	}

	void Update()
	{
		if (!isFlying)
		{
			return;
		}
		transform.position += transform.forward * speed * Time.deltaTime;
		if ((transform.position - startPosition).sqrMagnitude >= dist * dist)
		{
			Destroy(gameObject);
		}
	}
}
