/*
 * Makes a trail holder follow fangObj with smoothing. It switches between its first two child
 * TrailRenderers, which it requires, and starts or stops its particle system to match.
 */
using UnityEngine;

public class FangTrailRenderer : MonoBehaviour {

    public Transform fangObj;
    private TrailRenderer[] trailRenderers;
    public float lerpPSpeed = 0.3f;
    public float lerpRSpeed = 0.1f;

    void Awake () {
        trailRenderers = transform.GetComponentsInChildren<TrailRenderer>();
        trailRenderers[0].enabled = true;
        trailRenderers[1].enabled = false;
        transform.position = fangObj.position;
        transform.rotation = fangObj.rotation;
    }

    void Update () {
        // The per-frame fractions are fixed, so the follow speed depends on frame rate: a 1-unit
        // gap shrinks to 0.7, then to 0.49.
        transform.position = Vector3.Lerp(transform.position, fangObj.position, lerpPSpeed);
        transform.rotation = Quaternion.Lerp(transform.rotation, fangObj.rotation, lerpRSpeed);
    }


    // enable2 的特效是脆皮
    public void EnableTrail(bool enable1, bool enable2) {

        // This branch turns both trails off and leaves the particle system untouched.
        if(BaseBuildDifferenceService.DisableMoreVfx)
        {
            trailRenderers[0].enabled = false;
            trailRenderers[1].enabled = false;
            return;
        }

        trailRenderers[0].enabled = enable1;
        trailRenderers[1].enabled = enable2;
        if(enable1 || enable2)
            particleSystem.Play();
        else
            particleSystem.Stop();

        if (!particleSystem.isPlaying)
        {
            particleSystem.Stop();
        }
    }
}
