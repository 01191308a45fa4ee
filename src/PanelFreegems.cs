using UnityEngine;

/// <summary>
/// Free gems panel opened from the upgrade page. Its offers (social share, offer wall) need a
/// signed-in service, so it only shows and closes.
/// </summary>
public class PanelFreegems : MonoBehaviour
{
    private void OnEnable()
    {
        SoundData.Play(SoundData.SoundType.Popup);
    }

    private void OnClickClose()
    {
        SoundData.Play(SoundData.SoundType.Popdown);
        gameObject.SetActive(false);
    }
}
