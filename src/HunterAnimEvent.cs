/*
 * Plays walk sounds on this object's AudioSource and controls a "Bleeding" particle system that it
 * finds under its parent once, in Awake.
 */
using UnityEngine;

public class HunterAnimEvent : MonoBehaviour
{
    public AudioClip[] clipForWalk;
    private ParticleSystem bleeding;
    private void Awake()
    {
        bleeding = transform.parent.FindChild("Bleeding").GetComponent<ParticleSystem>();
    }
    public void PlayHunterWalkSound()
    {
        if (!audio.isPlaying)
        {
            // Random.Range with int arguments excludes the upper bound, so any clip can be picked;
            // clipForWalk must not be empty.
            audio.clip = clipForWalk[Random.Range(0, clipForWalk.Length)];
            audio.Play();
        }
    }
    private void StartBleeding()
    {
        // Stopping first makes Play restart the effect from the beginning.
        if (bleeding.isPlaying)
        { bleeding.Stop(); }
        bleeding.Play();
    }
    private void EndBleeding()
    {
        bleeding.Stop();
    }
}
