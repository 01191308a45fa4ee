/*
 * Drives a chain of child copies that replay this object's pose from earlier physics steps. Start
 * stores one pose per copy and fades the copies' alpha from faint to strong. FixedUpdate shifts a
 * pose history of the same length on each step. EnableAnim shows or hides the meshes and snaps
 * them to the stored poses.
 */
using UnityEngine;
using System.Collections.Generic;

public class FangTrailAnim : MonoBehaviour{

    private Animation[] fangTrails;

    private List<Vector3> trailPositions;
    private List<Quaternion> trailRotations;

    private int frameCount = 0;
    private static readonly string ANIM_DASH = "dash";

    private bool enableRenderer = true;

    // Use this for initialization
    void Start () {
        fangTrails = GetComponentsInChildren<Animation>();
        trailPositions = new List<Vector3>();
        trailRotations = new List<Quaternion>();
    
        for (int i = 0; i < fangTrails.Length; i++) {

            trailPositions.Add(transform.position);
            trailRotations.Add(transform.rotation);

            MeshRenderer mr = fangTrails[i].gameObject.GetComponent<MeshRenderer>();
            // Alpha is (i + 0.5) / count, so four copies get 0.125, 0.375, 0.625 and 0.875, and
            // older copies are fainter.
            mr.material.color = new Color(mr.material.color.r, mr.material.color.g, mr.material.color.b, (i+ 0.5f) / fangTrails.Length);
        }
        // enableRenderer starts true, so this call really does hide the meshes.
        EnableAnim(false);
    }

    public void EnableAnim(bool enabled) {

        if(BaseBuildDifferenceService.DisableSomeVfx)
        {
            enabled = false;
        }

        if(enabled != enableRenderer) {

            enableRenderer = enabled;
            for (int i = 0; i < fangTrails.Length; i++) {
                MeshRenderer mr = fangTrails[i].gameObject.GetComponent<MeshRenderer>();
                mr.enabled = enabled;

                if(enabled) {
                    fangTrails[i].gameObject.transform.position = trailPositions[i];
                    fangTrails[i].gameObject.transform.rotation = trailRotations[i];
                }
            }
        }
    }

    void FixedUpdate() {

        if(enableRenderer) {
            for(int i = 0; i < fangTrails.Length; i++) {
                fangTrails[i].gameObject.transform.position = trailPositions[i];
                fangTrails[i].gameObject.transform.rotation = trailRotations[i];
            }
        }

        frameCount++;

        // The history holds one pose per copy, and copy i lands count minus i steps behind.
        // Recording goes on while hidden, so turning the copies back on shows recent poses.
        trailPositions.RemoveAt(0);
        trailRotations.RemoveAt(0);
        trailPositions.Add(transform.position);
        trailRotations.Add(transform.rotation);
    }

}
