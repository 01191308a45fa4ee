using UnityEngine;

/// <summary>
/// Holds objects loaded from resources for the current page; FE_GUI destroys it when the page
/// changes.
/// </summary>
public class ObjectResourceLoader : MonoBehaviour
{
	private static ObjectResourceLoader currentInstance;

	void Awake()
	{
		currentInstance = this;
	}

	public static void DestoryCurrentInstance()
	{
		if (currentInstance != null)
		{
			Destroy(currentInstance.gameObject);
			currentInstance = null;
		}
	}
}
