/*
 * Draws a line from the player to a cross object. The line first grows from source to target, then
 * its end alpha fades in. getIn shows the line and adds one to the drainGlow link count, and
 * getOut or a disable hides it again. The flag field records what this line added, so OnDisable
 * subtracts exactly that amount. Outside the three defend win conditions, the line starts at the
 * player's spine bone and drives drainGlow. In those modes it starts at the player's root and
 * never touches glow.
 */
using UnityEngine;

public class lineEnergy : MonoBehaviour {
	private Priest priest;
	public GameObject crossObj;
	public GameObject crossGlowObj;
	public int level;
	private Vector3 endPosition;
	public Color startColor;
	public Color endColor;
	private LineRenderer lineRenderer;
	private drainGlow glow;
	private float per;
	
	public float width = 0.5f;
	public float widthToken = 0.2f;
	public float opacityToken = 0.1f;
	private float startOpacity;
	private float endOpacity;
	
	private string state;
	private int flag;
	private float initStartAlpha;
	private float initEndAlpha;
	public Vector3 srcPos;
	public Vector3 desPos;
	public Vector3 startLocal = new Vector3(0, 1, 0);
	public Vector3 endLocal = new Vector3(0, 1, 0);
	
	public string ______________________________ = "Controls for drain line";
	public float fadeSpeed = 2;
	private GameObject crossGlow;
	
	public string _________________________________ = "Controls for glow on Fang";
	public float glowScale = 0.3f;
	public float glowScaleToken = 0.2f;
	
	public string ________________________________ = "Read only";
	
	
	void Awake()
	{
		// The Priest component must be on the parent, because it supplies FangObj.
		priest = transform.parent.GetComponent<Priest>();
		lineRenderer = GetComponent<LineRenderer>();
		if(WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendTargetObject
			&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip
			&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip2)
		{
			// glow is set only outside the defend conditions, and every later use repeats that
			// check.
			glow = priest.FangObj.GetComponent<drainGlow>();
		}
		initStartAlpha = startColor.a;
		initEndAlpha = endColor.a;
		
		if(crossGlowObj != null)
		{
			// The glow is parented here at local zero. Update then moves it to the line's end each
			// frame.
			crossGlow = Instantiate(crossGlowObj,transform.position,Quaternion.identity) as GameObject;
			crossGlow.transform.parent = this.transform;
			crossGlow.transform.localPosition = Vector3.zero;
		}
		
	}
	
	void Start()
	{	
		state = "born";
		// Calling OnDisable here hides the line and zeroes flag before anything is linked.
		OnDisable();
		startOpacity = initStartAlpha + level*opacityToken;
		endOpacity = initEndAlpha + level*opacityToken;
		
		float linewidth = width + level * widthToken;
		lineRenderer.SetWidth(linewidth,linewidth);
		startColor.a = 0;
		endColor.a = 0;
		per = 0;
		
		if(WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendTargetObject
			&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip
			&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip2)
		{
			// With glowScale 0.3, glowScaleToken 0.2 and level 2, the visual scale is 0.7.
			glow.visualScale = glowScale + level * glowScaleToken;
		}
	}
	
	void Update () {
	
		// The renderer stays disabled until getIn, so nothing updates before then.
		if(!lineRenderer.enabled) return;
		
		if(WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendTargetObject
			&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip
			&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip2)
		{
			string bone = null;
			// The bone path depends on the current model style.
			if((int)DataDictionary.Instance.CurFangModelStyle == (int)FangModelStyleType.QiPao) bone = "fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine";
			else bone = "fang/Bip01/Bip01 Pelvis/Bip01 Spine";
			Transform spine = priest.FangObj.transform.FindChild(bone);
			srcPos = spine.position + startLocal;
		}
		else
		{
			srcPos = priest.FangObj.transform.position+startLocal;
		}
		
		desPos = crossObj.transform.position + endLocal;
		
		if(crossGlowObj!=null)
		{
			crossGlow.transform.position = desPos;
		}

		fadeIn();
		lineRenderer.SetColors(startColor,endColor);

		lineRenderer.SetPosition(0,srcPos);
        // endPosition, not desPos, is drawn, so the line's tip moves from source to target while
        // it grows.
        lineRenderer.SetPosition(1,endPosition);

	}
	
	/// <summary>
	/// A linear interpolation that is not clamped. A percent of 0.5 gives the midpoint.
	/// </summary>
	public Vector3 setLinePercent(float percent) {
		Vector3 path = desPos - srcPos;
		Vector3 result = srcPos + path * percent;
		return result;
	}
		
	void fadeIn()
	{
		if(per < 1)
		{
			// With fadeSpeed 2, growth takes 0.5 s, and the end alpha is held at 0 throughout.
			per += fadeSpeed * Time.deltaTime;
			endPosition = setLinePercent(per);
			endColor.a = 0;
			
		}
		else
		{
			endPosition = desPos;
			if(endColor.a < endOpacity)
			{
				endColor.a += fadeSpeed * Time.deltaTime;
			}
		}
	}
	
	void fadeOut()
	{
		if(startColor.a > 0)
		{
			startColor.a -= fadeSpeed * Time.deltaTime;
		}
		// The end fades only once the start alpha is below 0.5.
		if(startColor.a < 0.5f)
		{
			if(endColor.a > 0)
			{
				endColor.a -= fadeSpeed * Time.deltaTime;
			}
		}
	}
	
	void OnDisable()
	{
		// Subtracting flag returns enemyLink to its value before this line's getIn.
		if(WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendTargetObject
		&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip
		&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip2
			&& glow!= null)
			{glow.enemyLink -= flag;}
		// Zeroing flag stops a later disable from subtracting a second time.
		flag = 0;
		lineRenderer.enabled = false;
		lineRenderer.SetPosition(0,Vector3.zero);
        lineRenderer.SetPosition(1,Vector3.zero);
	}
	
	public void getIn()
	{
		// Repeat calls are ignored, so enemyLink rises once per entry.
		if(state == "getin") return;
		state = "getin";
		
		if(WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendTargetObject
			&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip
			&& WiningConditionManager.Instance.winingCondition.type!=WiningConditionType.DefendVip2)
		{
			glow.enemyLink ++;
		}
		flag ++;
		lineRenderer.enabled = true;
		startColor.a = startOpacity;
	
	}
	
	public void getOut()
	{
		// getOut acts only from the getin state. Resetting per makes the next getIn regrow the
		// line.
		if(state != "getin") return;
		state = "getout";
		per = 0;
		OnDisable();
	}
	
	public void enemyKill()
	{
		// After this, getOut returns early, while getIn can still enter.
		state = "dead";
	}
}
