/*
 * Plays a sprite-sheet animation by setting the shared material's texture scale to one tile and
 * stepping its offset one tile every 1/playSpeed seconds. A coroutine starts itself again after
 * each wait. The original scale and offset are restored on disable.
 */
using UnityEngine;
using System.Collections;

public class flipBook : MonoBehaviour {
	public Vector2 tileUV = 2 * Vector2.one;
	public float playSpeed = 30;
	private Vector2 UVCoord;
	private Vector2 offsetTok;
	
	private float timeToWait;
	
	private Vector2 checker;
	public bool reverse;
	
	private MeshRenderer mrenderer;
	private Vector2 originalScale;
	private Vector2 originalOffset;
	
	// Use this for initialization
	void Awake () {
		mrenderer = GetComponent<MeshRenderer>();
		
		timeToWait = 1/playSpeed;
		
		// A 4 by 2 sheet gives tiles of 0.25 by 0.5.
		offsetTok = new Vector2(1/tileUV.x, 1/tileUV.y);
		
		originalScale = mrenderer.sharedMaterial.mainTextureScale;
		originalOffset = mrenderer.sharedMaterial.mainTextureOffset;
		if(mrenderer.sharedMaterial != null) mrenderer.sharedMaterial.mainTextureScale = offsetTok;
    }
	
	void OnEnable()
	{
		if(reverse)
		{
			// Made negative on every enable, so a reversed object always steps backwards
			// however often it is re-enabled.
			offsetTok = new Vector2(-Mathf.Abs(offsetTok.x), -Mathf.Abs(offsetTok.y));
			UVCoord = Vector2.one;
			checker = Vector2.zero;
		}
		else
		{
			UVCoord = Vector2.zero;
			checker = Vector2.one;
		}
		
		StartCoroutine(PlayUvAnim());
	}
	
	void OnDisable()
	{
		mrenderer.sharedMaterial.mainTextureScale = originalScale;
		mrenderer.sharedMaterial.mainTextureOffset = originalOffset;
	}
	
	void Start () {
	
	}
	
	public IEnumerator PlayUvAnim()
	{
		
		UVCoord.x += offsetTok.x;
		if(mrenderer.sharedMaterial != null) mrenderer.sharedMaterial.mainTextureOffset = UVCoord;
		
		
		
		// Going forward, the checker is (1,1). When x reaches 1 it wraps to 0 and y advances, and
		// when y reaches 1 it wraps to 0. This relies on the sums landing exactly on the checker
		// value.
		if(UVCoord.x == checker.x )
		{
			
			UVCoord.x = 1 - checker.x;
			UVCoord.y += offsetTok.y;
		}
		else if(UVCoord.y == checker.y)
		{
			UVCoord.y = 1 - checker.y;
		}
		yield return new WaitForSeconds(timeToWait);
		// Each run schedules the next frame by starting a new coroutine.
		StartCoroutine(PlayUvAnim());
	}
	
	// Update is called once per frame
	void Update () {}
}
