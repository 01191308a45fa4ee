/*
 * Splits two UITouchMarkerAnimation components by validType into marker1 and marker2; SetShowType
 * enables one, disables the other and shows the enabled one's first sprite.
 */
using UnityEngine;

public class UITouchMarkerSelecter : MonoBehaviour
{
	UITouchMarkerAnimation marker1;
	UITouchMarkerAnimation marker2;
	
	// Use this for initialization
	void Awake ()
	{
		UITouchMarkerAnimation[] m = GetComponents<UITouchMarkerAnimation>();
		
		if( m != null && m.Length == 2 )
		{
			foreach(UITouchMarkerAnimation uuTma in m )
			{
				if( uuTma.validType )
					marker1 = uuTma;
				else
					marker2 = uuTma;
			}
		}
		else
			Debug.Log("error, no touch marker");
	}
	
	public void SetShowType(bool bValid)
	{
		if( marker1 )
		    marker1.enabled = bValid;
		if( marker2 )
			marker2.enabled = !bValid;
		
		if( bValid )
		{
			if( marker1 )
				marker1.SetSprite0();
		}
		else
		{
			if( marker2 )
				marker2.SetSprite0();
		}
	}
}
