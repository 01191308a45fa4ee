/*
 * Option page handlers: Back fades to pageToReturn through FE_GUI.ChangePage, and Clear calls
 * SaveAndLoad.DoClear.
 */
using UnityEngine;

public class Fang_Option : MonoBehaviour
{
    public FadeInOut fadeObj;
    public FE_GUI.PAGES pageToReturn;
    public GameObject clearButton;

    void OnClickBack()
    {
        FE_GUI.ChangePage(fadeObj, pageToReturn);
    }

    public void OnClickClear()
    {
        SaveAndLoad.DoClear();
    }
}
