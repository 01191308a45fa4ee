/*
 * On its first Update, adds or removes the reverb filter on its object according to
 * CreateReverbZone.IsEnableReverbEffect, then disables itself.
 */
using UnityEngine;

public class AutoAddReverbFilter : MonoBehaviour
{
  private bool hasChecked = false;

  void Update()
  {
    if (!hasChecked)
    {
      hasChecked = true;
      if (CreateReverbZone.IsEnableReverbEffect)
      {
        CreateReverbZone.EnableReverbFilter(gameObject);
      }
      else
      {
        CreateReverbZone.DisableReverbFilter(gameObject);
      }
    }
    this.enabled = false;
  }

  /// <summary>
  /// Adds the component only when it is absent, so repeated calls leave a single copy.
  /// </summary>
  public static void AddThisComponent(GameObject obj)
  {
    if (obj.GetComponent<AutoAddReverbFilter>() == null)
    {
      obj.AddComponent<AutoAddReverbFilter>();
    }
  }
}
