using UnityEngine;

public class Fang_myLair : MonoBehaviour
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
    /// NGUI click handler; returns to the configured page.
    /// </summary>
    void OnClickBack()
    {
        FE_GUI.ChangePage(fadeObj, pageToReturn);
    }

    /// <summary>
    /// Goes to the store page whatever pageToReturn is set to.
    /// </summary>
    void OnClickFangStore()
    {
        FE_GUI.ChangePage(fadeObj, FE_GUI.PAGES.StorePage);
    }
}
