using UnityEngine;

/// <summary>
/// The impact of a fishman's axe (pooled by SpawnerService): Begin shows it at hitPosition, turned
/// away from the one who struck, and it goes back to the pool after lifeTime.
/// </summary>
public class AxeImpact : MonoBehaviour
{
	public float lifeTime = 1f;
	[HideInInspector] public Vector3 farmerPosition;
	[HideInInspector] public Vector3 hitPosition;

	private float timer;

	public void Begin()
	{
		transform.position = hitPosition;
		transform.rotation = Quaternion.LookRotation(hitPosition - farmerPosition);
		timer = lifeTime;
	}

	void Update()
	{
		if (timer > 0f)
		{
			timer -= Time.deltaTime;
			if (timer <= 0f)
			{
				GameService.Spawner.ReleaseVfxAxe(gameObject);
			}
		}
	}
}
