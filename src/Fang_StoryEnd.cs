using UnityEngine;

public class Fang_StoryEnd : MonoBehaviour
{
    public FadeInOut fadeObj;
    public FE_GUI.PAGES pageToReturn;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// NGUI click handler; returns to the configured page through the fade object.
    /// </summary>
    void OnClickBack()
    {
        FE_GUI.ChangePage(fadeObj, pageToReturn);
    }
}
