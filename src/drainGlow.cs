/*
 * Shows pulsing glow planes on the player character while enemyLink is positive and hides them
 * when it drops back to 0. All planes share one material, whose tint alpha ping-pongs at a speed
 * that rises as HP falls. It also switches two cage effects on and off through their
 * FxInstanceLoader components.
 */
using UnityEngine;

public class drainGlow : MonoBehaviour {
	public GameObject[] glowPlanes;
	public int enemyLink;
	public float glowSpeed = 1;
	public float visualScale = 1;
	public GameObject prefebCage;
	public GameObject prefebCageBroken;
	private Fang fang;
	private Color glowColor;
	private float alphaChange = -1;
	private float lastRecordTime;
	private bool switcher;

	private Material planeMat;
	private FxInstanceLoader cage;
	private FxInstanceLoader cageBroken;
	
	private Color originalColor;
	
	void Awake()
	{
		cage = prefebCage.GetComponent<FxInstanceLoader>();
		cage.EnableInLowRes = true;
		cage.FxActive = false;
		
		cageBroken = prefebCageBroken.GetComponent<FxInstanceLoader>();
		cageBroken.FxActive = false;
		
		// The material is shared, so changing the tint affects every plane that uses it. The saved
		// color is restored in OnDisable.
		planeMat = glowPlanes[0].GetComponent<MeshRenderer>().sharedMaterial;
		originalColor = planeMat.GetColor("_TintColor");
		
		// This replaces the first five entries, so glowPlanes needs at least five slots. planeMat
		// was read beforehand and stays the Inspector plane's material.
		if((int)DataDictionary.Instance.CurFangModelStyle == (int)FangModelStyleType.QiPao)
		{
			glowPlanes[0] = GameObject.Find("Fang/fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head/Bip01 HeadNub/head_drainDot");
			glowPlanes[1] = GameObject.Find("Fang/fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand/L_hand_drainDot");
			glowPlanes[2] = GameObject.Find("Fang/fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/R_hand_drainDot");
			glowPlanes[3] = GameObject.Find("Fang/fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 L Thigh/Bip01 L Calf/Bip01 L Foot/Bip01 L Toe0/L_toe_drainDot");
			glowPlanes[4] = GameObject.Find("Fang/fang_sf/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 R Thigh/Bip01 R Calf/Bip01 R Foot/Bip01 R Toe0/R_toe_drainDot");
		}
	}
	
	void Start () 
	{
		fang = gameObject.GetComponent<Fang>();
		lastRecordTime = Time.time;
		glowColor = planeMat.GetColor("_TintColor");
		enemyLink = 0;
		
		foreach(GameObject go in glowPlanes)
		{
			go.transform.localScale *= visualScale;
			go.active = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The speed factor is 1-HpRatio with a floor of 0.1. At an HpRatio of 0.3 the factor is
		// 0.7, and at full HP it is 0.1.
		if(enemyLink > 0)
		{
			if(!switcher) glowOn();
			shine(Mathf.Max(0.1f,1-fang.HpRatio));
		}
		else
		{
			if(switcher) ReplayReset();
			glowColor.a = 0;
		}
	}
	
	void shine(float speed)
	{	
		// Alpha moves by speed*glowSpeed per second in the current direction. If the step would
		// leave the range 0 to 1, the direction flips and the step is recomputed from the old
		// alpha.
		float tempAlpha = glowColor.a + speed * glowSpeed * alphaChange * Time.deltaTime;
		
		if(tempAlpha > 1)
		{
			alphaChange = -1;
			tempAlpha = glowColor.a + speed * glowSpeed * alphaChange * Time.deltaTime;
		}
		if(tempAlpha < 0)
		{
			alphaChange = 1;
			tempAlpha = glowColor.a + speed * glowSpeed * alphaChange * Time.deltaTime;
		}
		glowColor.a = tempAlpha;	
		planeMat.SetColor("_TintColor",glowColor);
		
		// The planes turn toward the main camera every frame.
		foreach(GameObject go in glowPlanes)
			go.transform.LookAt(Camera.mainCamera.transform.position);
	}
	
	void glowOn()
	{
		switcher = true;
		foreach(GameObject go in glowPlanes)
		{
			go.active = true;
		}
		// Starting at 1 means the first pulse runs downward.
		glowColor.a = 1;
	}
	
	void OnDisable()
	{
		planeMat.SetColor("_TintColor",originalColor);
	}
	
	void ReplayReset()
	{
		switcher = false;
		foreach(GameObject go in glowPlanes)
		{
			go.active = false;
		}
		// Clearing the count keeps Update from turning the glow straight back on.
		enemyLink = 0;
	}
	
	public void EnableFreezeCage(bool isEnable)
	{
		cage.FxActive = isEnable;
	}
	
	public void EnableCageBroken(bool isEnable)
	{
		cageBroken.FxActive = isEnable;
		// The sound is played only when the broken cage is switched on.
		if(isEnable) fang.PlaySoundOneShot(0, fang.fangSoundGroup[25].GetARandomClip());
	}
}
