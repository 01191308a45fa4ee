/*
 * Each method restarts its particle system from scratch (Clear removes live particles, Stop halts
 * emission, Play starts again), so repeated calls replay the effect; an unassigned system is
 * skipped.
 */
using UnityEngine;

public class boomVfxAnimEvent : MonoBehaviour {

	public ParticleSystem particle1;
	public ParticleSystem particle2;

    private void EventPlayParticle1()
    {
        if (particle1 != null)
        {
            particle1.Clear();
            particle1.Stop();
            particle1.Play();
        }
    }

    private void EventPlayParticle2()
    {
        if (particle2 != null)
        {
            particle2.Clear();
            particle2.Stop();
            particle2.Play();
        }

    }

}
