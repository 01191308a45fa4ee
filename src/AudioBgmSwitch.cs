/*
 * Each frame, mutes or unmutes every AudioSource on this object to follow
 * GameConfiguration.enableAudioBgm, writing mute only when it differs.
 */
using UnityEngine;

public class AudioBgmSwitch : MonoBehaviour {

  private AudioSource[] sources;

  void Start () {
    sources = GetComponents<AudioSource>();
  }

  private bool needMute;

  void Update () {
    if (sources != null)
    {
      foreach (AudioSource source in sources)
      {
        needMute = GameConfiguration.enableAudioBgm ? false : true;
        if (source != null && source.mute != needMute)
          source.mute = needMute;
      }
    }
  }
}
