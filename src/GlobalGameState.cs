using UnityEngine;

/// <summary>
/// Rules of the level being played that SceneConfigure sets from its level type.
/// </summary>
public class GlobalGameState
{
	private static GlobalGameState instance;

	public static GlobalGameState Instance
	{
		get { return instance ?? (instance = new GlobalGameState()); }
	}

	public bool IsCalculateScore = true;
	public bool IsDropVitaeOnKill = true;

	/// <summary>True when the point is behind the main camera or outside its view.</summary>
	public bool IsOutOfScreen(Vector3 position)
	{
		Vector3 viewportPoint = Camera.main.WorldToViewportPoint(position);
		return viewportPoint.z < 0f || !new Rect(0, 0, 1, 1).Contains(viewportPoint);
	}
}
