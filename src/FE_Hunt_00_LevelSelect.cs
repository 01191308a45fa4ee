/*
 * Drives a horizontal level carousel: the strip first slides down into view, then the player drags
 * it sideways, and on release it eases to the nearest cell, clamped between the first and last
 * item. Every frame, before the state logic runs, each item is scaled by its distance from the
 * centre, so the centred item reaches full size and the others shrink toward 1/enlargeScale. The
 * largest item then becomes currentIndex. Item i is centred when the strip's x equals -cellOffset
 * * i.
 */
using UnityEngine;

public class FE_Hunt_00_LevelSelect : MonoBehaviour {

	public GameObject[] itemList;
	public float cellOffset = 225f;
	public float enlargeScale = 1.2f;

	private Rect detectRect;
	/// <summary>
	/// Not set in Start, so it begins at ENTERING, the enum's first member.
	/// </summary>
	private ScrollState currentState;
	private Vector3 startPosition;

	private float startTransform;
	private float desiredPosition;
	private int totalCells;

	private float currentOffset;

	// Use this for initialization
	void Start () {
		// Input.mousePosition counts y from the bottom, so this rect covers the full width from
		// about a quarter of the height up to the top edge; presses below it never start a drag.
		detectRect = new Rect( 0, Screen.height * 0.25925925f, Screen.width, Screen.height * 0.7407407f );

		totalCells = itemList.Length;

		transform.localPosition = new Vector3( currentOffset, 600f, -132f );
		currentIndex = -1;
	}

	private int currentIndex = -1;
	private enum ScrollState
	{
		ENTERING,
		NORMAL,
		DRAGGING,
		AUTO_CALIBRATING
	}

	void UpdateItemScaleDisplay()
	{
		// Past the ends the whole branch is skipped: one cell beyond the first item keeps item 0
		// full size, and beyond -cellOffset * totalCells keeps the last item full size.
		if( currentOffset >= cellOffset )
		{			
			for( int i = 0; i < totalCells; ++i )
			{
				if( i == 0 )
					itemList[ i ].transform.localScale = Vector3.one;
				else
					itemList[ i ].transform.localScale = new Vector3( 1f / enlargeScale, 1f / enlargeScale, 1f / enlargeScale );
			}			
		}
		else if( currentOffset <= - cellOffset * totalCells )
		{			
			for( int i = 0; i < totalCells; ++i )
			{
				if( i == totalCells - 1 )
					itemList[ i ].transform.localScale = Vector3.one;
				else
					itemList[ i ].transform.localScale = new Vector3( 1f / enlargeScale, 1f / enlargeScale, 1f / enlargeScale );
			}
		}
		else
		{
			for( int i = 0; i < totalCells; ++i )
			{
				float currentDist = Mathf.Abs( - cellOffset * i - currentOffset );
				if( currentDist > cellOffset )
				{
					itemList[ i ].transform.localScale = new Vector3( 1f / enlargeScale, 1f / enlargeScale, 1f / enlargeScale );
				}
				else
				{
					// Example with cellOffset 225 and enlargeScale 1.2: at offset -337.5, items 1
					// and 2 are both 112.5 away, so each gets Lerp(1, 0.833, 0.5) ≈ 0.917.
					itemList[ i ].transform.localScale = Vector3.Lerp( Vector3.one, new Vector3( 1f / enlargeScale, 1f / enlargeScale, 1f / enlargeScale ), ( currentDist / cellOffset ) );
				}
			}
		}

		// Starting from the current item's scale means another item must be strictly larger to
		// take over, so ties keep the old index; with -1, the first item wins.
		float currentMax = 
			currentIndex >= 0 ? 
			itemList[ currentIndex ].transform.localScale.x : 
			-1f;

		bool hasChange = false;
		for( int i = 0; i < totalCells; ++i )
		{
			if( itemList[ i ].transform.localScale.x > currentMax )
			{
				currentIndex = i;
				currentMax = itemList[ i ].transform.localScale.x;
				hasChange = true;	
			}
		}
	}			
	
	// Update is called once per frame
	void Update () {
		UpdateItemScaleDisplay();

		switch( currentState )
		{
		case ScrollState.ENTERING:
		{
			// The lerp factor is capped at 0.25 so a long frame cannot overshoot the target; the
			// strip counts as arrived once y is below 1.
			float currentY = Mathf.Lerp( transform.localPosition.y, 0f, Time.deltaTime * 7f > 0.25f ? 0.25f : Time.deltaTime * 7f );
			transform.localPosition = new Vector3( currentOffset, currentY, -132f );
			if( currentY < 1f )
			currentState = ScrollState.NORMAL;
			break;
		}
		case ScrollState.NORMAL:
		{
			if( Input.GetMouseButtonDown(0) && detectRect.Contains( Input.mousePosition ) )
			{
				startPosition = Input.mousePosition;
				startTransform = transform.localPosition.x;
				currentOffset = startTransform;

				currentState = ScrollState.DRAGGING;
			}
			break;
		}
		case ScrollState.DRAGGING:
		{
			if( Input.GetMouseButton( 0 ) )
			{
				float deltaX = Input.mousePosition.x - startPosition.x;
				// Rescales the pixel drag to a 960-unit width: on a 1920-pixel screen, a 480-pixel
				// drag moves the strip 240 units.
				deltaX = deltaX / Screen.width * 960f;		

				currentOffset = startTransform + deltaX;
				transform.localPosition = new Vector3( currentOffset, 0f, -132f );
			}
			else
			{
				// Example: a release at -300 with cellOffset 225 rounds -1.33 to -1, giving -225;
				// results above 0 or below the last cell are clamped.
				desiredPosition = 
					Mathf.Round( transform.localPosition.x / cellOffset ) * cellOffset;
				
				if( desiredPosition >= 0f )
				{
					desiredPosition = 0f;
				}

				if( desiredPosition <= -cellOffset * ( totalCells - 1 ) )
				{
					desiredPosition = -cellOffset * ( totalCells - 1 );
				}

				currentState = ScrollState.AUTO_CALIBRATING;
			}
			break;
		}
		case ScrollState.AUTO_CALIBRATING:
		{
			// Closes 20% of the remaining gap each frame, whatever the frame time; the snap ends
			// within 1 unit.
			currentOffset = Mathf.Lerp( currentOffset, desiredPosition, 0.2f );
			transform.localPosition = new Vector3( currentOffset, 0f, -132f );

			if( Mathf.Abs( currentOffset - desiredPosition ) < 1f )
			{
				currentState = ScrollState.NORMAL;
			}

			// A new press inside the rect during the snap hands control back to dragging from the
			// current x.
			if( Input.GetMouseButtonDown(0) && detectRect.Contains( Input.mousePosition ) )
			{
				startPosition = Input.mousePosition;
				startTransform = transform.localPosition.x;

				currentState = ScrollState.DRAGGING;
			}
			break;
		}
		}
	}
}
