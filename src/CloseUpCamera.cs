/*
 * Shows a close-up camera around the fang object during invincibility and turns it off when the
 * spline path ends. Entering Invincible holds back any pending ComboSystem effect, enables the
 * camera and a fake light, and hands a rig placed on the fang to the HermiteSplineController. The
 * controller's end callback returns to None, which gives the effect back if the fang is still
 * alive.
 */
using UnityEngine;

public class CloseUpCamera : MonoBehaviour 
{
	public enum CameraState
	{
		None,
		Invincible,    
        CameraState_Count,
	}

	public GameObject invincibleCamera;
	public float angleOffset = -20.0f;
		
	public GameObject fangObj;

	public GameObject fakeLight;
	
	private CameraState currentState = CameraState.None;

    private Camera closeUpCamera;

	private HermiteSplineController controller;

    private bool bComboEffect = false;

	// Use this for initialization
	void Start () 
	{
        bComboEffect = false;

        closeUpCamera = GetComponent<Camera>();
        closeUpCamera.enabled = false;
		
		fakeLight.active = false;

		controller = transform.GetComponent<HermiteSplineController>();
		// closeUpCamera and fakeLight must already be set, because the None branch disables both.
		// bComboEffect was just cleared, so no combo effect is handed back here.
		ChangeToState(CameraState.None);
	}

    public void ReplayReset()
    {
        Start();
    }
	
	// Update is called once per frame
	void Update () 
	{
		// The spline interpolation is advanced by hand each frame, so the rig only moves while
		// this component updates.
		controller.mSplineInterp.SelfUpdate();
	}
	
	public void ChangeToState(CameraState state)
	{
        if (state == CameraState.None)
		{
            if (GameService.FangScript && !GameService.FangScript.IsDead(true) && bComboEffect)
            {
                ComboSystem.Instance.bExcuteEffect = bComboEffect;

                bool bEffect = false;
                if (ComboSystemTutorial.Instance)
                {
                    bEffect = ComboSystemTutorial.Instance.CheckAndTriggetTutorial_TeachFeedEffect();
                }
            }
            closeUpCamera.enabled = false;
			fakeLight.active = false;
		
			IG_HUDPage.Instance.hudPanelScript.ShowInvincibleFrame(false);
		}
		else if (state == CameraState.Invincible)
		{
            // A pending combo effect is moved into bComboEffect and cleared on ComboSystem, so it
            // does not fire during the close-up.
            if (ComboSystem.Instance != null && ComboSystem.Instance.bExcuteEffect)
            {
                bComboEffect = ComboSystem.Instance.bExcuteEffect;

                ComboSystem.Instance.bExcuteEffect = false;
            }
            else
            {
                bComboEffect = false;
            }

            closeUpCamera.enabled = true;
			fakeLight.active = true;
			
			invincibleCamera.transform.position = fangObj.transform.position;
			// Only yaw is taken from the fang. With a fang yaw of 90 and the default angleOffset
			// of -20, the rig faces 70 degrees and stays level.
			invincibleCamera.transform.eulerAngles = new Vector3(0.0f , fangObj.transform.eulerAngles.y + angleOffset , 0.0f);
			
			controller.SetSplineRoot(invincibleCamera, true, EndInvincibleCallBack);
			
			IG_HUDPage.Instance.hudPanelScript.ShowInvincibleFrame(true);
		}
	}

	void EndInvincibleCallBack()
	{
		ChangeToState(CameraState.None);
	}
}
