/*
 * Pairs a sound type with clips and picks one of them at random; at least one clip is required.
 */
using UnityEngine;

[System.Serializable]
public class FangSoundItem {

    public FangSoundType soundType;
    public AudioClip[] soundClips;

    public FangSoundItem() {
    }

    public AudioClip GetARandomClip() {
        return soundClips[Random.Range(0, soundClips.Length)];
    }

}
