using UnityEngine;

/// <summary>
/// A camera kept across level loads. FadeInOut shows its BlackGame cover before another level is
/// loaded; the cover goes once the new level is in.
/// </summary>
public class StayonCamera : MonoBehaviour
{
	public static StayonCamera Instance;
	public GameObject BlackGame;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnLevelWasLoaded(int level)
	{
		BlackGame.SetActive(false);
	}
}
