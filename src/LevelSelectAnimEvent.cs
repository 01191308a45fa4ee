using UnityEngine;

/// <summary>
/// Holds a reference to the menu logic; MoveInFinish does nothing.
/// </summary>
public class LevelSelectAnimEvent : MonoBehaviour
{
	///////////////////////////////////////////////////////////////////////////////
	// Vars visible in the editor.
	///////////////////////////////////////////////////////////////////////////////
	
	public FE_LevelSelect menuLogic;		// Reference to our menu logic so we can call back to it
		
	public void MoveInFinish()
	{
	}
}
