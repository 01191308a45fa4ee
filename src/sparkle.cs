/*
 * Grows or shrinks a sparkle by 0.2 per frame, kept within 0 to 0.5, and deactivates it after it
 * shrinks below zero.
 */
using UnityEngine;

public class sparkle : MonoBehaviour
{
	private bool isFadeIn;
	float size = 0f;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		this.transform.localScale = new Vector3(size, size, size);
	
		if (isFadeIn)
		{
			size += 0.2f;
		}
		else
		{
			size -= 0.2f;
		}
		
		// This check runs before the clamp. At size 0.1, shrinking gives -0.1, which deactivates
		// the object, and the clamp then sets size back to 0.
		if (size < 0f)
			this.gameObject.SetActiveRecursively(false);
			
		size = Mathf.Clamp(size, 0f, 0.5f);
	}
	
	public void EnableSparkleFade(bool fade)
	{
		isFadeIn = fade;
	}
	
	public void SetActiveVfx(bool bActive)
	{
		if (BaseBuildDifferenceService.DisableSomeVfx)
		{
			gameObject.SetActive(false);
			return;
	  	}
	  
	  	this.gameObject.SetActiveRecursively(bActive);
	}
}
