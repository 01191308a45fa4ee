/*
 * Instantiates one copy of FxPrefab as a child of this GameObject and drives its particle system,
 * legacy emitter or animation. InitInstant creates the copy once, inactive, and caches its
 * components. Every play method calls InitInstant first, so the copy exists whichever of Awake,
 * Start or a play call runs first. The FxActive setter is the general switch: it can defer showing
 * by ShowAfterDelay seconds of real time, which Update then completes, or it hands off to the
 * particle or animation methods. When the build disables some effects and EnableInLowRes is false,
 * play requests become stop requests.
 */
using UnityEngine;


/// <summary>
/// use as common 3d particle and animation instance related control. 
/// = replace instance
/// = show animating
/// = repeace animating
/// = stop animating
/// = ...etc
/// </summary>
public class FxInstanceLoader : MonoBehaviour {
	
	//if in ngui, must use this script to calc instanceTransform.localScale correctly
	public GameObject FxPrefab;
	public float ShowAfterDelay = 0.0f;
	public bool activeAtBeginning = false;
	public bool isInNGUI = false;
	
	protected bool instantDone = false;
	protected GameObject instant = null;
	protected Transform instantTransform = null;
	protected ParticleSystem instantParticle = null;
	protected ParticleEmitter instantEmitter = null;
	protected Animation instantAnimation = null;
	protected ParticleSystem[] instantChildParticle = null;
	
	private bool needTimeCount = false;
	private float starterTime = 0.0f;

	private bool enableInLowRes = false;

	// Use this for initialization
	void Start () 
	{
		InitInstant();
		if( activeAtBeginning )
		{
			FxActive = true;
		}
	}
	
	public GameObject Instant
	{
		get { return instant; }
	}
	
	public Transform  InstantTransform
	{
		get { return instantTransform; }
	}
	
	public ParticleSystem InstantParticleSystem
	{
		get { return instantParticle; }
	}
	
	public Animation InstantAnimation
	{
		get { return instantAnimation; }
	}
	
	public ParticleSystem[] InstantChildParticleSystem
	{
		get { return instantChildParticle; }
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(needTimeCount)
		{
			float currentTime = Time.realtimeSinceStartup;
			// Once the delay passes, this only activates the objects. Unlike the immediate path of
			// FxActive, it restarts no particle or animation.
			if (currentTime - starterTime >  ShowAfterDelay) 
			{
				if( null != instant )
				{
					this.gameObject.active = true;
					instant.SetActiveRecursively( newValue );
				}
				needTimeCount = false;
			}
		}
	}

	void Awake()
	{
		InitInstant();
	}

	public void InitInstant()
	{
		// instantDone turns repeat calls, such as those from both Awake and Start, into no-ops.
		// With no FxPrefab, nothing is created and every instant field stays null.
		if( instantDone || null == FxPrefab )
		{
			return;
		}
		instant = Instantiate(FxPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		instant.name = FxPrefab.name + "_instance";
		instantTransform = instant.transform;
		instantTransform.parent = this.gameObject.transform;
		instantTransform.localPosition = Vector3.zero;
		instantTransform.localRotation = Quaternion.identity;
		if( isInNGUI )
		{
			// Assigning transform.parent keeps the world scale, so under a scaled NGUI root the
			// local scale would change. Copying the prefab's local scale restores the size it was
			// authored at.
			instantTransform.localScale = FxPrefab.transform.localScale;
		}
		// Only the root of the copy takes the holder's layer, so layer-based rendering treats that
		// root like its holder.
		instant.layer = this.gameObject.layer;
		
		instantParticle = instant.GetComponent<ParticleSystem>();
		// ForcePlayParticle uses the legacy emitter only when the root has no ParticleSystem.
		instantEmitter = instant.GetComponent<ParticleEmitter>();
		instantChildParticle = instant.GetComponentsInChildren<ParticleSystem>();
		instantAnimation = instant.GetComponent<Animation>();
        instant.SetActiveRecursively ( false );
        instantDone = true;
	}

	public void ForcePlayAnimation( bool play = true )
	{
		if( BaseBuildDifferenceService.DisableSomeVfx && !EnableInLowRes )
		{//custom disable vfx in low resolutiong
			play = false;
		}
		
		InitInstant();
		if( null != instantAnimation )
		{
			if( play )	
			{
				this.gameObject.active = true;
				instant.SetActiveRecursively ( true );
				if( instantAnimation.isPlaying )
				{
					instantAnimation.Stop();
				}
				instantAnimation.Play();
			}
			else
			{
				if( instantAnimation.isPlaying )
				{
					instantAnimation.Stop();
				}
				instant.SetActiveRecursively ( false );
			}
		}
	}
	
	public void ContinuePlayAnimation()
	{
		if( BaseBuildDifferenceService.DisableSomeVfx && !EnableInLowRes )
		{//custom disable vfx in low resolutiong
			return;
		}

		InitInstant();
		if( null != instantAnimation )
		{
			this.gameObject.active = true;
			instant.SetActiveRecursively ( true );
			// Leaves a running animation where it is, whereas ForcePlayAnimation restarts it.
			if( !instantAnimation.isPlaying )
			{
				instantAnimation.Play();
			}
		}
	}
	
	public bool IsPlayingAnimation()
	{
		if( null != instantAnimation )
		{
			return instantAnimation.isPlaying;
		}
		return false;
	}
	
	public void ForcePlayParticle( bool play = true )
	{
		if( BaseBuildDifferenceService.DisableSomeVfx && !EnableInLowRes )
		{//custom disable vfx in low resolutiong
			play = false;
		}

		InitInstant();
		if( null != instantParticle )
		{
			if( play )	
			{
				this.gameObject.active = true;
				instant.SetActiveRecursively ( true );
				if( instantParticle.isPlaying )
				{
					// Clearing and stopping before Play restarts a running effect from empty
					// instead of continuing it. This is what sets it apart from
					// ContinuePlayParticle.
					instantParticle.Clear();
    				instantParticle.Stop();
				}
				instantParticle.Play();
			}
			else
			{
				if( instantParticle.isPlaying )
				{
					instantParticle.Clear();
					instantParticle.Stop();
				}
				instant.SetActiveRecursively ( false );
			}
		}
		else if( null != instantEmitter )
		{
			if( play )	
			{
				this.gameObject.active = true;
				instant.SetActiveRecursively ( true );
				instantEmitter.emit = true;
			}
			else
			{
				instantEmitter.emit = false;
				instant.SetActiveRecursively ( false );
			}
		}
	}
	
	public void ContinuePlayParticle()
	{
		if( BaseBuildDifferenceService.DisableSomeVfx && !EnableInLowRes )
		{//custom disable vfx in low resolutiong
			return;
		}

		InitInstant();
		if( null != instantParticle )
		{
			this.gameObject.active = true;
			instant.SetActiveRecursively ( true );
			if( !instantParticle.isPlaying )
			{
				instantParticle.Play();
			}
		}
	}
	
	public bool IsPlayingParticle()
	{
		if( null != instantParticle )
		{
			return instantParticle.isPlaying;
		}
		return false;
	}
	
	public bool FxActive
	{
		get
		{
			if( null != instant )
			{
				// Reports the active flag of the copy, not of this GameObject, and returns false
				// before the copy exists.
				return instant.active;
			}
			return false;
		}
		set
		{
			if( BaseBuildDifferenceService.DisableSomeVfx && !EnableInLowRes )
			{//custom disable vfx in low resolutiong
				value = false;
			}
			
			InitInstant();
			// Every set first cancels a pending delayed show, so setting false during the delay
			// keeps the effect hidden.
			needTimeCount = false;
			if( ShowAfterDelay > 0 && value )
			{
				starterTime = Time.realtimeSinceStartup;
				needTimeCount = true;
				newValue = value;
			}
			else if( null != instant )
			{
				// Particle support takes precedence over animation; a prefab with neither is only
				// toggled active.
				if( instantParticle || instantEmitter )
				{
					ForcePlayParticle( value );
				}
				else if( instantAnimation )
				{
					ForcePlayAnimation( value );
				}
				else
				{
					this.gameObject.active = true;
					instant.SetActiveRecursively ( value );
				}
			}
		}
	}

	/// <summary>
	/// Only ever set to true, by the delayed branch of FxActive, and read by Update when the delay
	/// ends.
	/// </summary>
	private bool newValue = true;

	public bool EnableInLowRes {
		get { return enableInLowRes; }
		set { enableInLowRes = value; }
	}
}
