using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A door of the level (a child of DoorObjects). Enabled means shut: its collider (on this object)
/// stops the enemies, who then knock on it (AddObject/RemoveObject) until it breaks open after
/// timeToBreak seconds of one enemy's knocking. Open, the enemies ignore its collider. The hero
/// shuts or opens it with a tap and shuts it by dashing into it; the trigger and touch colliders
/// are its children.
/// </summary>
public class Door : MonoBehaviour
{
	public bool enableAtStart = true;
	public float timeToBreak = 5f;
	public string openAnimation = "open";
	public string closeAnimation = "close";
	public AudioClip clipOpen;
	public AudioClip clipClose;
	public GameObject operateEffect;

	private static int lastChangeFrame = -10;
	private bool isDoorEnabled;
	private float breakTimer;
	private readonly List<GameObject> knockingObjects = new List<GameObject>();

	void Awake()
	{
		isDoorEnabled = enableAtStart;
	}

	void ReplayReset()
	{
		knockingObjects.Clear();
		EnableDoor(enableAtStart, false, false, false);
	}

	void Update()
	{
		if (isDoorEnabled && knockingObjects.Count > 0)
		{
			breakTimer += Time.deltaTime * knockingObjects.Count;
			if (breakTimer >= timeToBreak)
			{
				EnableDoor(false);
			}
		}
	}

	/// <summary>
	/// True in the frame a door changed and the next, so every enemy updates its collision with
	/// the doors.
	/// </summary>
	public static bool ShouldUpdateIgnoreCollision()
	{
		return Time.frameCount - lastChangeFrame <= 1;
	}

	public void EnableDoor(bool enable, bool playAnimation = true, bool playSound = true, bool playEffect = true)
	{
		isDoorEnabled = enable;
		breakTimer = 0f;
		lastChangeFrame = Time.frameCount;
		if (playAnimation && animation)
		{
			animation.Play(enable ? closeAnimation : openAnimation);
		}
		if (playSound && audio)
		{
			audio.PlayOneShot(enable ? clipClose : clipOpen);
		}
		if (playEffect && operateEffect)
		{
			operateEffect.SetActive(false);
			operateEffect.SetActive(true);
		}
	}

	public bool GetEnableDoor()
	{
		return isDoorEnabled;
	}

	public bool IsDoorEnabled()
	{
		return isDoorEnabled;
	}

	public bool IsDoorAnimPlaying()
	{
		return animation && animation.isPlaying;
	}

	public void AddObject(GameObject knocker)
	{
		if (!knockingObjects.Contains(knocker))
		{
			knockingObjects.Add(knocker);
		}
	}

	public void RemoveObject(GameObject knocker)
	{
		knockingObjects.Remove(knocker);
	}
}
