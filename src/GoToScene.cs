/*
 * On click, unless the input is delayed, asks the sibling "Sprite (black)" FadeInOut to fade out
 * and load toSceneName.
 */
using UnityEngine;

public class GoToScene : MonoBehaviour
{
    public string toSceneName = string.Empty;

    void OnClick()
    {
        if (GameConfiguration.CheckDelayInput())
        {
            return;
        }

        transform.parent.FindChild("Sprite (black)").GetComponent<FadeInOut>().FadeOut(toSceneName);
    }
}
