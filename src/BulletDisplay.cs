/*
 * Stops this object's particle system at start when the build disables some effects.
 */
using UnityEngine;

public class BulletDisplay : MonoBehaviour {

    void Start()
    {
        if (BaseBuildDifferenceService.DisableSomeVfx && particleSystem)
        {
            particleSystem.Stop();
        }
    }
}
