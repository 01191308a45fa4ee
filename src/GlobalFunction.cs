using UnityEngine;

public static class GlobalFunction
{
	/// <summary>The component T of the object named name under root (at any depth), or null.</summary>
	public static T FindTargetComponent<T>(Transform root, string name) where T : Component
	{
		foreach (T component in root.GetComponentsInChildren<T>(true))
		{
			if (component.name == name)
			{
				return component;
			}
		}
		return null;
	}
}
