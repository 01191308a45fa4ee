using UnityEngine;

/// <summary>
/// The gameplay camera, on the camera tagged MainCamera. It follows its target (the hero unless set)
/// from offset, scaled by the zoom of the current move, and takes its moves as messages from the
/// hero and the UI (DoCarmeraGameStartMove, DoCameraFeedMove, ...). The game-start move ends by
/// starting play (UI page INGAME); the zoom out to the level's centre (the bonus stage) ends in
/// EndZoomOutToCenterCallBack and gives the hero his input back; the die move ends in the hero's
/// OnDieCameraEnd; a tutorial cut scene ends by completing its tutorial step. It also switches the
/// screen effects that hang on it.
/// </summary>
public class MainCamera : MonoBehaviour
{
	public enum MOVETYPE
	{
		GAMESTART_MOVE,
		NORMAL_MOVE,
		NO_DELAY_MOVE,
		FEED_MOVE,
		FEED_MINION_MOVE,
		KILL_LAST_ENEMY_MOVE,
		DIE_MOVE,
		ZOOM_OUT_TO_CENTER_MOVE,
		CUT_SCENE_MOVE
	}

	[HideInInspector] public MOVETYPE currentMoveType = MOVETYPE.NORMAL_MOVE;
	public GameObject target;
	public Vector3 offset = new Vector3(0f, 18f, -12f);
	public float followSpeed = 5f;
	public float moveTime = 2f;
	public float gameStartZoom = 2f;
	public float closeUpZoom = 0.6f;
	public float zoomOutZoom = 2f;

	public GameObject bloodChannelLocator;
	public FxInstanceLoader postColorFx;
	public GameObject lighteningCamera;
	public GameObject sandglassEffect;
	public Behaviour vignetting;
	public float fallEffectTimeBefore = 0.5f;
	public float garlicEffectTime = 3f;

	private float zoom = 1f;
	private float moveTimer;
	private float garlicEffectTimer;
	private Transform cutSceneTarget;

	public bool EnableSandglassEffect
	{
		get { return sandglassEffect && sandglassEffect.activeSelf; }
		set { if (sandglassEffect) sandglassEffect.SetActive(value); }
	}

	void LateUpdate()
	{
		if (moveTimer > 0f)
		{
			moveTimer -= Time.deltaTime;
			if (moveTimer <= 0f)
			{
				EndMove();
			}
		}
		if (garlicEffectTimer > 0f)
		{
			garlicEffectTimer -= Time.deltaTime;
			if (garlicEffectTimer <= 0f)
			{
				EnableGarlicEffect(false);
			}
		}
		Vector3 wanted = getPointToLookAt() + offset * zoom;
		transform.position = (currentMoveType == MOVETYPE.NO_DELAY_MOVE) ? wanted : Vector3.Lerp(transform.position, wanted, Mathf.Clamp01(followSpeed * Time.deltaTime));
		transform.rotation = Quaternion.LookRotation(-offset);
	}

	/// <summary>
	/// The point the camera frames: the level's centre while zoomed out, the cut scene's object,
	/// else the target or the hero.
	/// </summary>
	public Vector3 getPointToLookAt()
	{
		if (currentMoveType == MOVETYPE.ZOOM_OUT_TO_CENTER_MOVE)
		{
			Rect area = SceneConfigure.Instance.gameAreaRect;
			return new Vector3(area.x + area.width * 0.5f, 0f, area.y + area.height * 0.5f);
		}
		if (currentMoveType == MOVETYPE.CUT_SCENE_MOVE && cutSceneTarget)
		{
			return cutSceneTarget.position;
		}
		Transform followed = target ? target.transform : GameService.FangTransform;
		return followed ? followed.position : transform.position - offset * zoom;
	}

	private void BeginMove(MOVETYPE type, float newZoom, float time)
	{
		currentMoveType = type;
		zoom = newZoom;
		moveTimer = time;
	}

	private void EndMove()
	{
		switch (currentMoveType)
		{
		case MOVETYPE.GAMESTART_MOVE:
			currentMoveType = MOVETYPE.NORMAL_MOVE;
			GameService.CurrentUIManager.ChangeToPage(UIManager.UIPage.INGAME);
			break;
		case MOVETYPE.ZOOM_OUT_TO_CENTER_MOVE:
			EndZoomOutToCenterCallBack();
			GameService.FangScript.InputControl.EnableInput(true);
			break;
		case MOVETYPE.DIE_MOVE:
			GameService.FangScript.OnDieCameraEnd();
			break;
		case MOVETYPE.CUT_SCENE_MOVE:
			DoCameraNormalMove();
			if (GameService.InstanceTutorialFlow)
			{
				GameService.InstanceTutorialFlow.CompleteCurrentStep();
				GameService.InstanceTutorialFlow.CheckGotoNextStep();
			}
			break;
		}
	}

	void DoCarmeraGameStartMove()
	{
		BeginMove(MOVETYPE.GAMESTART_MOVE, 1f, moveTime);
		transform.position = getPointToLookAt() + offset * gameStartZoom;
	}

	void DoCameraNormalMove()
	{
		BeginMove(MOVETYPE.NORMAL_MOVE, 1f, 0f);
	}

	void DoCameraNoDelayMove()
	{
		BeginMove(MOVETYPE.NO_DELAY_MOVE, 1f, 0f);
	}

	void DoCameraFeedMove(int level)
	{
		BeginMove(MOVETYPE.FEED_MOVE, Mathf.Pow(closeUpZoom, level), 0f);
	}

	void DoCameraFeedMinionMove()
	{
		BeginMove(MOVETYPE.FEED_MINION_MOVE, closeUpZoom, 0f);
	}

	void DoCameraKillLastEnemyMove()
	{
		BeginMove(MOVETYPE.KILL_LAST_ENEMY_MOVE, closeUpZoom, 0f);
	}

	void DoCameraDieMove()
	{
		BeginMove(MOVETYPE.DIE_MOVE, closeUpZoom, moveTime);
	}

	void DoCameraZoomOutToCenterMove()
	{
		BeginMove(MOVETYPE.ZOOM_OUT_TO_CENTER_MOVE, zoomOutZoom, moveTime);
	}

	/// <summary>
	/// Puts the camera at once where the zoom out to the centre ends, without its end call.
	/// </summary>
	void SetEndToZoomOutToCenterMove()
	{
		BeginMove(MOVETYPE.ZOOM_OUT_TO_CENTER_MOVE, zoomOutZoom, 0f);
		transform.position = getPointToLookAt() + offset * zoom;
	}

	public void EndZoomOutToCenterCallBack()
	{
		DoCameraNormalMove();
	}

	/// <summary>
	/// Frames the scene object named cutSceneName for moveTime, then completes the tutorial step.
	/// </summary>
	public void DoCameraCutSceneMove(string cutSceneName)
	{
		GameObject cutScene = GameObject.Find(cutSceneName);
		cutSceneTarget = cutScene ? cutScene.transform : null;
		BeginMove(MOVETYPE.CUT_SCENE_MOVE, 1f, moveTime);
	}

	public void EnableLighteningCamera(bool enable)
	{
		if (lighteningCamera)
		{
			lighteningCamera.SetActive(enable);
		}
	}

	/// <summary>
	/// The garlic wobble (GarlicEffect on this camera); switched on it lasts garlicEffectTime.
	/// </summary>
	public void EnableGarlicEffect(bool enable)
	{
		garlicEffectTimer = enable ? garlicEffectTime : 0f;
		GarlicEffect garlic = GetComponent<GarlicEffect>();
		if (garlic)
		{
			garlic.enabled = enable;
		}
	}

	public void EnableVignetting(bool enable)
	{
		if (vignetting)
		{
			vignetting.enabled = enable;
		}
	}
}
