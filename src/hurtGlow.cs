/*
 * Gives the second material of this skinned mesh a pulsing outline on frames where the player's HP
 * dropped since the last frame while enemyLink is positive. On any other frame it swaps in the
 * empty shader and zeroes the outline alpha. The outline pulses faster at lower HP.
 */
using UnityEngine;

public class hurtGlow : MonoBehaviour {
	public Shader emptyShader;
	public Shader outlineShader;
	private Fang fang;
	private Color outlineColor;
	public float glowSpeed = 1;
	private float alphaChange = -1;
	private float recordedHp;
	private float lastRecordTime;
	public float outlineThickness = 1;
	private SkinnedMeshRenderer skinRenderer;
	private bool switcher;
	public int enemyLink;
	
	
	public string description = "Do not set values bellow";
	private float lastHp = 1;
	private float[] HP = new float[30];
	
	// Use this for initialization
	void Start () 
	{
		skinRenderer = GetComponent<SkinnedMeshRenderer>();
		removeMaterial();
		fang = GameService.FangScript;
		lastHp = fang.CurrentHP;
		lastRecordTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		float nowHp = fang.CurrentHP;
		// HP is compared frame to frame, so the outline stays only through consecutive frames of
		// loss.
		if(nowHp < lastHp && enemyLink > 0)
		{
			if(!switcher) addMaterial();
			shine(Mathf.Max(0.1f,1-fang.HpRatio));
		}
		else
		{
			if(switcher) removeMaterial();
			outlineColor.a = 0;
		}
		// Accessing materials this way uses the renderer's per-instance copies, so the mesh needs
		// at least two materials.
		skinRenderer.materials[1].SetColor("_OutlineColor",outlineColor);
		lastHp = nowHp;
	}
	
	void addMaterial()
	{
		skinRenderer.materials[1].shader = outlineShader;
		outlineColor = new Color(1, 0.9f ,0.7f, 1);
		Color mainColor = new Color(1,1,1,0);
		skinRenderer.materials[1].SetColor("_MainColor", mainColor);
		skinRenderer.materials[1].SetColor("_OutlineColor",outlineColor);
		skinRenderer.materials[1].SetFloat("_Outlinewidth", outlineThickness);
		switcher = true;
	}
	
	void removeMaterial()
	{
		skinRenderer.materials[1].shader = emptyShader;
		Color mainColor = Color.black;
		mainColor.a = 0;
		skinRenderer.materials[1].SetColor("_MainColor", mainColor);
		// Resetting the history is part of turning the outline off.
		HP = new float[30];
		switcher = false;
	}
	
	void recordHp(float hurt)
	{
		// This is a 30-slot ring buffer indexed by frame count, and recordedHp is ten times its
		// average. One entry of 3 with the rest 0 gives 10*3/30 = 1.
		int index = Time.frameCount % HP.Length;
		HP[index] = hurt;
		float totalhurt = 0;
		foreach(float i in HP)
		{
			totalhurt += i;
		}
		recordedHp = 10*totalhurt/HP.Length;
	}
	
	void shine(float speed)
	{
		float tempAlpha = outlineColor.a + speed * glowSpeed * alphaChange * Time.deltaTime;
		if(tempAlpha > 1)
		{
			alphaChange = -1;
			tempAlpha = outlineColor.a + speed * glowSpeed * alphaChange * Time.deltaTime;
		}
		if(tempAlpha < 0)
		{
			alphaChange = 1;
			tempAlpha = outlineColor.a + speed * glowSpeed * alphaChange * Time.deltaTime;
		}
		outlineColor.a = tempAlpha;	
	}
}
