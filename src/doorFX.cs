/*
 * Draws a line from the Player-tagged object's spine bone to a fixed door position, with width and
 * target opacity growing with level. Each enable sets both endpoints and resets the alpha values
 * to 0. Update then raises the alpha toward the targets and pushes the colors to the LineRenderer.
 */
using UnityEngine;

public class doorFX : MonoBehaviour {
	
	public Vector3 doorPostion;
	public int level;
	public Color startColor;
	public Color endColor;
	private Vector3 srcPos;
	private Vector3 desPos;
	private LineRenderer lineRenderer;
	
	public float width = 0.5f;
	public float widthToken = 0.2f;
	public float opacityToken = 0.1f;
	private float startOpacity;
	private float endOpacity;
	private Transform fangSpine;
	public Vector3 startLocal = new Vector3(0, 1, 0);
	public Vector3 endLocal = new Vector3(0, 1, 0);
	
	public float fadeSpeed = 2;
	private float initStartAlpha;
	private float initEndAlpha;
	
	void Awake()
	{
		lineRenderer = GetComponent<LineRenderer>();
		GameObject fang = GameObject.FindGameObjectWithTag("Player");
		
		string fangBone = "fang/Bip01/Bip01 Pelvis/Bip01 Spine";
		// Awake needs a Player-tagged object that has this child path.
		fangSpine = fang.transform.FindChild(fangBone);
		initStartAlpha = startColor.a;
		initEndAlpha = endColor.a;
	}
	
	void OnEnable () {
		
		// With a starting alpha of 0.5, opacityToken 0.1 and level 2, the target is 0.7.
		startOpacity = initStartAlpha + level*opacityToken;
		endOpacity = initEndAlpha + level*opacityToken;
		
		float linewidth = width + level * widthToken;
		lineRenderer.SetWidth(linewidth,linewidth);
		startColor.a = 0;
		endColor.a = 0;
		
		// The endpoints are set only on enable, so the line does not follow later movement.
		srcPos = fangSpine.position + startLocal;
		desPos = doorPostion + endLocal;
		lineRenderer.SetPosition(0,srcPos);
        lineRenderer.SetPosition(1,desPos);
	}
	
	
	void Start () {
	}

	void Update () {
		fadeIn();
		
		lineRenderer.SetColors(startColor,endColor);
	}
	
	void fadeIn()
	{
		// Alpha rises at fadeSpeed per second and can overshoot the target by one frame's step.
		if(endColor.a < endOpacity)
			{
				endColor.a += fadeSpeed * Time.deltaTime;
			}
		if(startColor.a < startOpacity)
			{
				startColor.a += fadeSpeed * Time.deltaTime;
			}
	}
	
	void fadeOut()
	{
		if(endColor.a > 0)
		{
			endColor.a -= fadeSpeed * Time.deltaTime;
		}
		if(startColor.a > 0)
		{
			startColor.a -= fadeSpeed * Time.deltaTime;
		}
	}
	
	void OnDisable()
	{
		// Collapsing both points to the origin hides the line until the next enable.
		lineRenderer.SetPosition(0,Vector3.zero);
        lineRenderer.SetPosition(1,Vector3.zero);
	}
}
