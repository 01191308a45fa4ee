/*
 * Holds timing, lifetime, fade and rotation settings for an attack made of circle, cylinder, dust
 * and smoke objects. Its lifecycle methods have empty bodies, so the component only carries these
 * Inspector values.
 */
using UnityEngine;

public class priestBossAttack : MonoBehaviour {
	public GameObject circleObject;
	public GameObject cylinderObject;
	public GameObject dustObject;
	public GameObject smokeObject;
	/// <summary>
	/// Each part has its own start time and life value, along with overallLife, which defaults to
	/// 6.
	/// </summary>
	public float circleStartTime;
	
	private float enableTime;
	private float currentTime;
	public float overallLife = 6;
	public float circleFadeDuration = 3;
	public float circleLife = 6;
	private Color circleColor;
	private Color originalCircleColor;
	private float circleStartSpeed;
	public float circleRotateSpeed = 2;
	private Vector3 circleScale;
	private float circleFactor;
	private float circleRotateCurrentSpeed;
	private float circleFadePoint;
	
	/// <summary>
	/// The cylinder has a start time and a lifetime, plus a fade speed instead of a fade duration.
	/// </summary>
	public float cylinderStartTime = 1;
	public float cylinderLife = 0.2f;
	public float cylinderFadeSpeed = 1;
	
	private Color cylinderColor;
	private Color originalCylinderColor;
	private float cylinderStartSpeed;
	private Vector3 cylinderScale;
	
	public float dustStartTime = 1;
	public float dustLife = 5;
	public float smokeStartTime = 1.2f;
	public float smokeLife = 1;
	
	void Awake()
	{
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	void init()
	{
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
