/*
 * Runs one collectible coin through an optional launch arc, a timed life that blinks before it
 * expires, and pickup by the fang or by a thief. StartDroping solves for a gravity and a launch
 * speed so that the arc peaks and lands after dropTime. Update integrates that motion, then counts
 * down the coin's life and tests each frame whether the fang is inside the magnet-enlarged box.
 * Pooled coins are readied by ResetState and receive idle-animation and flash messages from
 * CoinSpawner. When flagged by SetIsCreateBySpawner they go back to the spawner's pool instead of
 * being destroyed. The static DropVitae rolls a chance and picks one of three coin sizes by
 * amount.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour
{
	public CoinType coinType;
	
	public float dropTime = 0.5f;
	public float dropDistance = 2.0f;
	
    public float dropHightestPointHeight = 3.5f;

    public float dropStartPointHeight = 3.0f;
	
	public float droppedCoinLifeTime = 2.0f;
	public float flashIntervalTime = 0.1f;
	public float landHeight = 0.5f;

	public AudioClip clipDrop;

	public AudioClip clipEat;

	public int NumberCoin { get; set; }

	public Renderer coinRenderer;

	// drop directions
	private static readonly float[] dropDirections = {
		1.0f,	0.0f,
		0.0f,	1.0f,
		-1.0f,	0.0f,
		0.0f,	-1.0f,
		-0.707f,-0.707f,
		-0.707f,0.707f,
		0.707f,	-0.707f,
		0.707f,	0.707f,
	};

	private readonly CoinInitAttribute initAttribute = new CoinInitAttribute();

	// collision check map
	protected static bool[,] collisionMap = null;

	/// <summary>
	/// Seconds left between OnDisappear hiding the model and the coin being released; OnDisappear
	/// sets it back to 1.
	/// </summary>
	private float disappearTimer = 1.0f;
	protected static GameObject vitaePrefab = null;

	/// <summary>
	/// Shared by every coin. The first coin to run Awake copies its dropDistance here, and
	/// GetDropDistance returns -1 until then.
	/// </summary>
	private static float staticDropDistance = -1.0f;
	private float fakeGravity;
	private bool isCreateBySpawner;
	private bool isDisappear;
	private bool isDroping;
	private bool isDropped;
	private bool isEated;
	/// <summary>
	/// Collider size after magnet enlargement, set in ResetState. CheckFangEat uses each axis of it
	/// as the half-width of the pickup box.
	/// </summary>
	private Vector3 newColliderSize;
	private Vector3 oldColliderSize;
	private float verticleSpeed;

	private GameObject coinModel;
	private float currentLifeTime;
	private Vector3 currentVelocity;
	private Vector3 dropTarget;
	private bool beginFlash;

	public GameObject fxFlowPreb;

public FxInstanceLoader fxGem;	// 宝石光效

	public static void SetVitaePrefab(GameObject prefab)
	{
		vitaePrefab = prefab;
	}

	public static void SetCollisionMap(bool[,] aMap)
	{
		collisionMap = aMap;
	}

	public static float GetDropDistance()
	{
		return staticDropDistance;
	}

	private void Awake()
	{
		if (staticDropDistance < 0.0f)
		{
			staticDropDistance = dropDistance;
		}

        coinModel = transform.FindChild("coin").gameObject;

        oldColliderSize = GetComponent<BoxCollider>().size;
    }
    
    private void Start()
    {

    }
	
	private void Update()
	{
		if (isDroping)
		{
			Vector3 tempPosition = transform.position;
			tempPosition += currentVelocity * Time.deltaTime;
			// The coin lands when the integrated height reaches landHeight. It is clamped there,
			// its dropped life timer starts from zero, and it can be picked up on that same frame.
			if (tempPosition.y <= landHeight)
			{
				tempPosition.y = landHeight;
				isDroping = false;
				currentLifeTime = 0.0f;
				OnBeginIdleAnimation();
				CheckFangEat();
			}
			else
			{
				// fakeGravity changes the velocity after the position step, so the next frame
				// moves with the reduced vertical speed.
				currentVelocity.y -= fakeGravity * Time.deltaTime;
			}
			transform.position = tempPosition;
			// Returning here skips the pickup test while the coin is still in the air.
			return;
		}
		else if (isDropped)
		{
            // In tutorial mode a dropped coin never expires.
            if (!GameConfiguration.isTutorialMode)
            {
                currentLifeTime += Time.deltaTime;
                if (currentLifeTime >= droppedCoinLifeTime)
                {
                    DestroySelf();
                    return;
                }
                else if (currentLifeTime > 0.8 * droppedCoinLifeTime)
                {
                    // The coin blinks over the last 20% of its life. With droppedCoinLifeTime 2,
                    // blinking starts after 1.6 s. With flashIntervalTime 0.1, the rounded
                    // Time.time / 0.1 changes parity every 0.1 s; Time.time 1.23 gives 12, which
                    // is even, so alpha 64 hides the renderer.
                    int flash = Mathf.RoundToInt(Time.time / flashIntervalTime) % 2;

                    SetMaterialAlpha((byte)(flash == 1 ? 255 : 64));
                }
            }
            
		}
        else
        {
            // isDisappear is set by OnDisappear, and the coin is released once its one-second
            // timer runs out.
            if (isDisappear)
            {
                disappearTimer -= Time.deltaTime;
                if (disappearTimer <= 0.0f)
                {
                    DestroySelf();
                    return;
                }
            }
            // beginFlash comes from the OnBeginFlash message and keeps the coin blinking until it
            // is removed.
            if (beginFlash)
            {
                int flash = Mathf.RoundToInt(Time.time / flashIntervalTime) % 2;
                SetMaterialAlpha((byte)(flash == 1 ? 255 : 64));
            }            
        }
		// Coins that are not dropping, both landed and spawner-placed, are tested for pickup every
		// frame.
		CheckFangEat();
	}

	void ReplayReset()
	{
		DestroySelf();
	}

	private void DestroySelf()
	{
        // Spawner-made coins return to GameService.Spawner's pool; any other coin is deactivated
        // and destroyed.
        if (isCreateBySpawner)
        {
            GameService.Spawner.ReleaseCoin(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
            
            Destroy(gameObject);
        }
        
	}
	
	public void StartDroping(Vector3 target)
	{
		isDroping = true;
		isDropped = true;
		
		dropTarget = target;
		if (isDroping)
		{
			Vector3 tempPosition = transform.position;
			// Invalid settings are corrected in place on the component and stay corrected for
			// later drops. The peak is never set below the start height.
			if (dropStartPointHeight <= 0.0f)
			{
				dropStartPointHeight = 3.0f;
			}
			if (dropHightestPointHeight < dropStartPointHeight)
			{
				dropHightestPointHeight = dropStartPointHeight;
			}
			if (dropTime <= 0.0f)
			{
				dropTime = 1.0f;
			}
			// With acceleration 2g and launch speed 2*sqrt((H-h0)*g), the coin starts h0 above its
			// current height, rises to H and returns after T = dropTime. That gives T^4*g^2 +
			// (2*h0 - 4*H)*T^2*g + h0^2 = 0, and the larger root is taken. The defaults T 0.5, h0
			// 3 and H 3.5 give B -2, C 9, D 1.75, g about 26.6, fakeGravity about 53.2 and speed
			// about 7.3; check: 3 + 7.3*0.5 - 26.6*0.25 is about 0.
			float dtdt = dropTime * dropTime;
			float tttt = dtdt * dtdt;
			float B = (2.0f * dropStartPointHeight - 4.0f * dropHightestPointHeight) * dtdt;
			float BB = B * B;
			float C = dropStartPointHeight * dropStartPointHeight;
			float D = BB - 4.0f * tttt * C;
			// With no real root the coin is not launched. It stays put with isDropped set, so its
			// lifetime countdown still runs.
			if (D < 0.0f || tttt <= 0.0f)
			{
				isDroping = false;
				currentLifeTime = 0.0f;
			}
			else
			{
				// we don't want wrong graviting direction
				float SqrtD = Mathf.Sqrt(D);
				float gravity = (SqrtD - B) / (2.0f * tttt);

				fakeGravity = 2.0f * gravity;
				verticleSpeed = 2.0f * Mathf.Sqrt((dropHightestPointHeight - dropStartPointHeight) * gravity);
				// Horizontal speed is constant and covers the x/z distance to the target in
				// exactly dropTime.
				float dropingSpeedX = (dropTarget.x - tempPosition.x) / dropTime;
				float dropingSpeedZ = (dropTarget.z - tempPosition.z) / dropTime;
				tempPosition.y += dropStartPointHeight;
				currentVelocity = new Vector3(dropingSpeedX, verticleSpeed, dropingSpeedZ);
				transform.position = tempPosition;
			}
		}
	}
	
	/// <summary>
	/// reset the coin state so that it can be reused later.
	/// </summary>
	public void ResetState()
	{
		Vector3 tempPosition = transform.position;
		tempPosition.y = landHeight;
		transform.position = tempPosition;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;

		fxGem.FxActive = true;
		coinModel.active = true;

		isDisappear = false;

        beginFlash = false;
        SetMaterialAlpha(255);

		isEated = false;
		isDroping = false;
		isDropped = false;

		// reset collider radius
		gameObject.layer = 19;
		float newMagnetRadius = SharedDataBase.Instance.fangAbilitySettings.AbilityValue(FangAbilityType.CoinMagnet);
		// The pickup box grows by the CoinMagnet ability on every side. An original size of 1 with
		// a magnet value of 0.5 becomes 2 on each axis.
		newColliderSize = oldColliderSize + Vector3.one * newMagnetRadius * 2.0f;
		GetComponent<BoxCollider>().size = newColliderSize;
        
        if (clipDrop != null)
        {
            NGUITools.PlaySound(clipDrop);
        }
    }

	public void SetCoinInitAttribute(CoinInitAttribute other = null)
	{
		// The values are copied, so the caller may reuse its attribute object. Passing null keeps
		// the current values.
		if (other != null)
		{
			initAttribute.CopyFrom(other);
		}
	}

	private void OnDisappear()
	{
        if (!isDisappear)
        {
	        fxGem.FxActive = false;
			disappearTimer = 1.0f;
	        coinModel.active = false;
	        isDisappear = true;
        }
	}

	private void OnEat(GameObject fang)
	{
        // The coin is marked eaten first, so CheckFangEat and OnEatByThief ignore it during the
        // chest's delayed release.
        isEated = true;
        if (GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow && GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.EatCoin)
        {
            GameService.InstanceTutorialFlow.CompleteCurrentStep();            
            GameService.InstanceTutorialFlow.CheckGotoNextStep();
        }
		// show coin fly to right corner
        GameObject ob = Instantiate(fxFlowPreb, transform.position, Quaternion.identity) as GameObject;

        if (transform.parent != null)
        { ob.transform.parent = transform.parent.transform; }

		ob.GetComponent<coinFlow>().startPosition = transform.position;
		ob.GetComponent<coinFlow>().numberOfRealCoins = this.NumberCoin;

        ob.GetComponent<coinFlow>().coinModelType = this.coinType;
        // play eat coin sound
        fang.SendMessage("playEatCoinSound", SendMessageOptions.DontRequireReceiver);

        if (clipEat != null)
        {
            NGUITools.PlaySound(clipEat);
        }
        // Objects whose name contains CoinNew3 play the chest-opening animation and are released
        // 0.5 s later. Only the immediate branch reports the pickup to WiningConditionManager.
        if (name.Contains("CoinNew3"))
        {
            coinAnimationEvent animationEvent = coinModel.GetComponent<coinAnimationEvent>();
            if (animationEvent != null)
            {
                animationEvent.BeginOpenChestAnimation();
            }
            StartCoroutine(DelayDestroy(0.5f));
        }
        else
        {
            DestroySelf();
            if (WiningConditionManager.Instance)
            {
                WiningConditionManager.Instance.OnEatCoin();
            }
        }
    }

    IEnumerator DelayDestroy(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        DestroySelf();
    }

	/// <summary>
	/// Raises the eat by thief event.
	/// </summary>
	/// <returns>return true if Thief successfully eat this coin, else return false</returns>
	/// <param name="thief">Thief.</param>
	public bool OnEatByThief(GameObject thief)
	{
		// if this coin has already been eaten, thief cannot eat it again
		if (isEated)
		{
			return false;
		}
		// coin will disappear cannot be eaten by thief
		if (isDisappear)
		{
			return false;
		}

		// thief affect the coin and the coin cannot be eaten by fang
		isEated = true;

		// thief eat the coin
		thief.SendMessage("AddCoin", SendMessageOptions.DontRequireReceiver);
		// delete the coin gameObject
		DestroySelf();
		return true;
	}

	private void CheckFangEat()
	{
		if (isEated)
		{
			return;
		}
		if (isDisappear)
		{
			return;
		}
        // When the tutorial is enabled and a flow exists, distance is ignored. The coin is eaten
        // only while the current step is EatCoin, and otherwise the test stops here.
        if (GameConfiguration.enableTutorial && GameService.InstanceTutorialFlow)
        {
            if (GameService.InstanceTutorialFlow.CurrentTutorial.type == TutorialFlow.OperateType.EatCoin)
            {
                OnEat(GameService.FangObject);
            }
            return;
        }
		Vector3 tempPosition = transform.position;
		// This box test covers x and z only, and the full collider size is the half-width on each
		// side. A size of 2 at x 10 accepts a fang x from 8 to 12.
		float minX = tempPosition.x - newColliderSize.x;
		float maxX = tempPosition.x + newColliderSize.x;
		float fangX = GameService.FangTransform.position.x;
		if (fangX < minX || fangX > maxX)
		{
			return;
		}
		float minZ = tempPosition.z - newColliderSize.z;
		float maxZ = tempPosition.z + newColliderSize.z;
		float fangZ = GameService.FangTransform.position.z;
		if (fangZ < minZ || fangZ > maxZ)
		{
			return;
		}
		OnEat(GameService.FangObject);
	}

	private void OnTriggerEnter(Collider other)
	{}

	private void OnTriggerStay(Collider other)
	{
        OnTriggerEnter(other);
	}
	
	/// <summary>
	/// Raises the begin idle animation event.
	/// </summary>
	private void OnBeginIdleAnimation()
	{
        // The animation depends on the object's name: CoinNew1 plays the gem animation, CoinNew3
        // the chest idle, and any other name the default. A hidden model, or one without
        // coinAnimationEvent, logs an error instead.
        if (coinModel.active)
        {
            coinAnimationEvent animationEvent = coinModel.GetComponent<coinAnimationEvent>();
            if (animationEvent != null)
            {
                if (name.Contains("CoinNew1"))
                {
                    animationEvent.BeginGemsAnimation();
                }
                else if (name.Contains("CoinNew3"))
                {
                    animationEvent.BeginIdleChestAnimation();
                }
                else
                {
                    animationEvent.BeginIdleAnimation();
                }         
                return;
            }
        }

        Debug.LogError("temp test, OnBeginIdleAnimation");

    }

	/// <summary>
	/// Raises the begin flash event.
	/// </summary>
	private void OnBeginFlash()
	{
		beginFlash = true;
	}
	/// <summary>
	/// Sets the is create by spawner.
	/// </summary>
	public void SetIsCreateBySpawner()
	{
		isCreateBySpawner = true;
	}

	public CoinInitAttribute GetInitAttribute()
	{
		return initAttribute;
	}
	
	private void SetMaterialAlpha(byte alpha)
	{
        // Alpha only toggles visibility: above 128 shows the coin, 128 or below hides it. The
        // model's own renderer is used when it has one, otherwise coinRenderer.
        if (alpha > 128)
        {
            if (null == coinModel.renderer)
            {
                coinRenderer.enabled = true;
            }
            else
            {
                coinModel.renderer.enabled = true;
            }           
        }
        else
        {
            if (null == coinModel.renderer)
            {
                coinRenderer.enabled = false;
            }
            else
            {
                coinModel.renderer.enabled = false;
            }
        }
    }

	public bool CanEat()
	{
		return !isEated && !isDisappear;
	}

    public enum DropOccasion
    {
        ON_KILL,
        ON_KILL_BONUS,
        ON_FEED,
        ON_FEED_BONUS,

        /// <summary>
        /// invalid value.
        /// </summary>
        COUNT
    }
    public static void DropVitae(int num, Vector3 pos, DropOccasion occasion, bool alwaysDrop = false, bool ignoreTutorial = false)
    {
        if (GameConfiguration.isTutorialMode && !ignoreTutorial)
        {
            return;
        }

        // An int Random.Range gives 0 to 99. The drop fails when the roll exceeds the occasion's
        // probability, so a probability of 30 lets rolls 0 to 30 through, 31 out of 100. COUNT
        // never drops unless alwaysDrop is set.
        int rand = UnityEngine.Random.Range(0, 100);
        if (!alwaysDrop)
        {
            if (occasion == DropOccasion.COUNT || rand > SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetDoubleCoinProbablity(occasion))
            {
                return;
            }
        }

        if (num <= 0 || null == vitaePrefab)
        {
            return;
        }

        Vector3 dropTargetPostion = pos;
        // The size tier is chosen by amount. With Coin1Scale 5 and Coin2Scale 10, num 12 uses tier
        // 2, num 7 tier 1 and num 5 tier 0. The target equals pos, so a coin placed at pos goes
        // straight up and down.
        if (num > DataDictionary.Instance.Coin2Scale)
        {
            GameObject ob = GameService.Spawner.GetCoin(pos, 2);
            Coin coin = ob.GetComponent<Coin>();
            if (coin != null)
            {
                // The whole amount rides on this single coin and is passed to the fly effect when
                // the coin is eaten.
                coin.NumberCoin = num;
                coin.StartDroping(dropTargetPostion);
            }
        }
        else if (num > DataDictionary.Instance.Coin1Scale)
        {
            GameObject ob = GameService.Spawner.GetCoin(pos, 1);
            Coin coin = ob.GetComponent<Coin>();
            if (coin != null)
            {
                coin.NumberCoin = num;
                coin.StartDroping(dropTargetPostion);
            }
        }
        else
        {
            GameObject ob = GameService.Spawner.GetCoin(pos, 0);
            Coin coin = ob.GetComponent<Coin>();
            if (coin != null)
            {
                coin.NumberCoin = num;
                coin.StartDroping(dropTargetPostion);
            }
        }


    }
}
