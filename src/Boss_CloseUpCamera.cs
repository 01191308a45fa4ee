/*
 * Gives a raging boss a timed close-up. The camera registers itself with GameService in Awake.
 * Active aims it at the boss, pauses all enemies and the other bosses, hides every HP bar, and
 * takes away Fang's input while making Fang invincible. Update counts elapsed time and calls
 * DeActive once rageCameraTime passes. DeActive reverses all of this and restores Fang's input.
 */
using UnityEngine;

public class Boss_CloseUpCamera : MonoBehaviour 
{
	protected enum LookAtPos
	{
		/// <summary>
		/// The look-at point is raised by 0, half, or the whole ColliderHeight of the boss.
		/// </summary>
		BossZero = 0,
		BossMid,			// Mid = 1/2 Height
		BossTop,			// Top = Height
	}
	
	public float displayTime = 3.0f;
	public float distantToBoss = 10.0f;
	public float posY_Offset = 5.0f;			// 鏡頭高度的調整，可以防止出現 boss 下半身的視野
	
	[SerializeField] protected LookAtPos lookAt;	// 盯著BOSS的哪一段看?
	
	public bool excludeMidBoss = false;				// 排除中半型 boss，例如 boss2. (不做任何的Boss表演)
	
	protected bool isActive = false;
	protected Boss_Base target = null;
	protected float timeCounter = 0.0f;
	
	protected Camera cameraObj = null;
	protected Transform cameraTrans = null;
	
	protected PauseObject pauseObject = null;

	void Awake()
	{
		GameService.RegistBossCloseUpCamera(this);
		
		cameraObj = gameObject.GetComponent<Camera>();
		if(cameraObj != null)
		{
			cameraObj.enabled = false;
			cameraTrans = cameraObj.gameObject.transform;
		}
		else
		{
			Debug.LogError("No Camera component found on Boss Close Up Camera object!");
		}
		
		pauseObject = GameObject.Find("GameManager").GetComponent<PauseObject>();
	}
	
	void OnDestroy()
	{
		GameService.UnregistBossCloseUpCamera(this);
	}
	
	void Update()
	{
		if(isActive)
		{
			timeCounter += Time.deltaTime;
			// DeActive runs on the first frame after the counter passes displayTime, so the camera
			// is never updated past that point.
			if(timeCounter > displayTime)
			{
				DeActive();
				return;
			}
			UpdateCameraPos();
		}
	}
	
	
	protected void UpdateCameraPos()
	{
		if(target == null)
		{
			return;
		}
		
		// 攝影機所在位置的決定...
		Vector3 cameraPos = target.NpcTransform.position + target.NpcTransform.forward * distantToBoss;
		// Example: a boss at the origin facing +z, with distance 10 and offset 5, puts the camera
		// at (0, 5, 10) looking back at the boss.
		cameraPos.y += posY_Offset;
		
		// 攝影機所照射點位置的決定...
		Vector3 lookAtPos = target.NpcTransform.position;
		switch(lookAt)
		{
		case LookAtPos.BossTop:
			lookAtPos.y += target.ColliderHeight;
			break;
		case LookAtPos.BossMid:
			lookAtPos.y += target.ColliderHeight *0.5f;
			break;
		default:
			break;
		}
			
		// 里朝前方 和 Camera Up方向的決定 ...
		Vector3 lookAtFront = lookAtPos - cameraPos;
		Vector3 myRight = target.NpcTransform.right * -1.0f;
		// Crossing the view direction with the boss's left axis gives an up vector at right angles
		// to the view, which keeps the camera level for LookRotation.
		Vector3 lookAtUp = Vector3.Cross(lookAtFront, myRight);
		// Camera 面向...
		cameraTrans.position = cameraPos;
		cameraTrans.rotation = Quaternion.LookRotation(lookAtFront, lookAtUp);
		
		// These rays are debug drawing only and do not affect the camera.
		Debug.DrawRay(cameraPos, lookAtFront, Color.red);
		Debug.DrawRay(cameraPos, myRight*5.0f, Color.blue);
		Debug.DrawRay(cameraPos, lookAtUp, Color.green);
	}
	

	public void Active(Boss_Base boss)
	{
		if(cameraTrans == null || boss == null)
		{
			return;
		}
		
		if(!boss.isBigBoss && excludeMidBoss)
		{
			return;
		}
		
		isActive = true;
		target = boss;
		timeCounter = 0.0f;
		
		// Overwrites the inspector value, so after the first close-up displayTime always follows
		// the boss's rageCameraTime.
		displayTime = boss.bossTimeAttribute.rageCameraTime;
		
		//原地不動，也不扶血之外，剩下所有角色被定格...
		cameraObj.enabled = true;
		
		pauseObject.DoObjectPause(PauseObject.AllEnemies, PauseObject.PauseType.Others);
		foreach(Boss_Base b in GameService.Spawner.ActiveBossList)
		{
			b.ShowHpBar(false);
			if(b != target)
			{
				// The target is not paused, so it can go on with its rage animation on camera.
				b.BossPause();
			}
		}
		
		// Pause & Cant Move & Invincible
		GameService.FangScript.InputControl.ChangeInputType(FangInput.InputType.None, true);
		
		// 其實這個 Time 還要在加上 Boss 過場的時間
		GameService.FangScript.ForceInvincible(displayTime+2.0f);
		// Fang's invincibility lasts 2 s longer than the close-up. The frame shown here is hidden
		// again in DeActive.
		IG_HUDPage.Instance.hudPanelScript.ShowInvincibleFrame(true);
	}
	
	
	public void DeActive()
	{
		// A second call, or a call before any Active, does nothing.
		if(!isActive || cameraTrans == null)
			return;
		
		foreach(Boss_Base b in GameService.Spawner.ActiveBossList)
		{
			b.ShowHpBar(true);
			if(b != target)
			{
				// Only the bosses paused in Active are resumed; the target was never paused.
				b.BossActive();
			}
		}
		pauseObject.DoObjectActive(PauseObject.AllEnemies, PauseObject.PauseType.Others);
		
		isActive = false;
		target = null;
		cameraObj.enabled = false;
		
		// 回復 Fang
		GameService.FangScript.InputControl.ResumeInputType();
		IG_HUDPage.Instance.hudPanelScript.ShowInvincibleFrame(false);
	}
}
