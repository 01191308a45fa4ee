using UnityEngine;

public class Fang_LeaderBoard : MonoBehaviour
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
    /// NGUI click handler; goes back to the page set in the Inspector.
    /// </summary>
    void OnClickBack()
    {
        FE_GUI.ChangePage(fadeObj, pageToReturn);
    }
}
