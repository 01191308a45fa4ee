using UnityEngine;

/// <summary>
/// The SunPursueFang night: the sun sets out from this object's place (the spawn point) and follows
/// Fang; he wins on reaching the destination and loses when the sun reaches him.
/// </summary>
public class SunPursueFangManager : MonoBehaviour
{
	public Transform sun;
	public Transform destination;
	public float moveSpeed = 1;
	public float reachRadius = 1.5f;

	void Start()
	{
		if (WiningConditionManager.IsInLevelEndType(WiningConditionType.SunPursueFang))
		{
			sun.position = transform.position;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void ReplayReset()
	{
		Start();
	}

	void Update()
	{
		if (GameService.CurrentUIManager.CurrentPage != UIManager.UIPage.INGAME)
		{
			return;
		}
		Vector3 fangPos = GameService.FangTransform.position;
		sun.position = Vector3.MoveTowards(sun.position, new Vector3(fangPos.x, sun.position.y, fangPos.z), moveSpeed * Time.deltaTime);
		if (GetSqrDistance2d(fangPos, destination.position) < reachRadius * reachRadius)
		{
			WiningConditionManager.Instance.OnEnterSunPursueFangDestination();
		}
		else if (GetSqrDistance2d(fangPos, sun.position) < reachRadius * reachRadius)
		{
			WiningConditionManager.Instance.OnEnterSunPursueFangSun();
		}
	}

	float GetSqrDistance2d(Vector3 a, Vector3 b)
	{
		Vector2 dirVec2d = new Vector2(a.x - b.x, a.z - b.z);
		return dirVec2d.sqrMagnitude;
	}
}
