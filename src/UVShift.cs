/*
 * Steps a sprite-sheet offset through numOfColumns by numOfRows tiles: tiles advance every
 * columnChangeInterval seconds, the wrap to the next row waits rowChangeInterval, and without loop
 * it stops when the index wraps to 0. ShowWing restarts from tile 0 or hides the object.
 */
using UnityEngine;

public class UVShift : MonoBehaviour
{
	public bool enableUVAnimate = true;
	public Vector2 size = Vector2.zero;
	public float intervalTimer = 0;
	public int	tileIndex;
	public bool	canUVAnimate = false;
	public bool	isTileIndexChanged = false;
	public bool loop = false;
	
	public bool invertX = false;
	public bool invertY = false;
	
     public int numOfColumns =1;
     public int numOfRows =1;
     public float columnChangeInterval = 0.5f;
     public float rowChangeInterval =1;
	
	// Use this for initialization
	void Start () 
	{
		// One tile in UV units: 4 columns and 2 rows give (0.25, 0.5).
		size = new Vector2( 1.0f/numOfColumns, 1.0f/numOfRows );
	}
	
	// Update is called once per frame
	void Update () {
	
	    if( enableUVAnimate )
		{
	        intervalTimer += Time.deltaTime;
	 
	        // The last column of each row waits the row interval before moving on.
	        if (tileIndex %numOfColumns == numOfColumns-1)
	        {
	            if (intervalTimer > rowChangeInterval)
	            {
	                intervalTimer = 0;
	                tileIndex++;
	                tileIndex = tileIndex % (numOfColumns * numOfRows);
	                isTileIndexChanged = true;
					// Stopping returns before the offset is written, so the last tile stays shown.
					if( !loop && tileIndex == 0 )
					{
						StopUV();
						return;
					}
	            }
	         }
	         else
	         {
	            if (intervalTimer > columnChangeInterval)
	            {
	                intervalTimer = 0;
	                tileIndex++;
	                tileIndex = tileIndex % (numOfColumns * numOfRows);
	                isTileIndexChanged = true;
					if( !loop && tileIndex == 0 )
					{
						StopUV();
						return;
					}
	            }
	        }
	       
	        if (isTileIndexChanged)
	        {
	            isTileIndexChanged = false;
	 
	            int column = tileIndex %numOfColumns;
	            int row = tileIndex / numOfColumns;
	 
	            float x = column * size.x;
	            // Rows count from the top: with 2 rows, row 0 gets y 0.5 and row 1 gets y 0.
	            float y = 1 - size.y - row * size.y;
	 
				x = invertX ? 1 - x : x;
				y = invertY ? 1 - y : y;
				
	            Vector2 temp = new Vector2(x, y);
	            renderer.material.SetTextureOffset("_MainTex", temp);
	        }
		}
	}
	
	public void EnableUVAnimate( bool enable )
	{
		canUVAnimate = enable;
	}

	/// <summary>
	/// Update is gated by enableUVAnimate, not by canUVAnimate.
	/// </summary>
	public void Reset()
	{
		EnableUVAnimate( false );
		intervalTimer = 0;
	}
	
	private void StopUV()
	{
		enableUVAnimate = false;
	}
	
	public void ShowWing(bool bShow)
	{
		// With DisableMoreVfx set the object is hidden whatever bShow is.
		if( BaseBuildDifferenceService.DisableMoreVfx )
		{
			gameObject.SetActive( false );
			return;
		}
		
		if( bShow )
		{
			gameObject.SetActive( true );
			intervalTimer = 0;
			tileIndex = 0;
			isTileIndexChanged = false;
			enableUVAnimate = true;
		}
		else
		{
			gameObject.SetActive( false );
		}
		
	}
}
