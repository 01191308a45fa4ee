/*
 * Deactivates its object on Awake, and its two methods switch the main camera's MotionBlur on or
 * off, doing nothing when the camera has no such component.
 */
using UnityEngine;

namespace Assets.Scripts.AnimEvent
{
    public class SandglassAnimEvent : MonoBehaviour
    {

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void TriggerCameraBlur()
        {
            MotionBlur mb = GameService.MainCamera.GetComponent<MotionBlur>();

            if (mb != null)
            {
                mb.enabled = true;
            }
        }

        public void StopCameraBlur()
        {
            MotionBlur mb = GameService.MainCamera.GetComponent<MotionBlur>();

            if (mb != null)
            {
                mb.enabled = false;
            }
        }
	}
}
