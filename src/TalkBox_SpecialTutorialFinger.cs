/*
 * Shows or hides a finger object, and while it is shown, hides it each frame once the main talk
 * box is active with a tutorial index other than None, so both never stay visible together.
 */
using UnityEngine;

public class TalkBox_SpecialTutorialFinger : MonoBehaviour
{
    public GameObject objShow;
    bool bObjShow = false;
    void Start()
    {

    }
    void Update()
    {
        if (bObjShow)
        {
            if(objShow != null && objShow.activeInHierarchy)
            {
                if(MainMap_TalkBox.Instance && MainMap_TalkBox.Instance.gameObject.activeInHierarchy
                    && MainMap_TalkBox.Instance.GetTutorialIndex != TutorialInfoType.None)
                {
                    ShowUi(false);
                }
            }
        }
    }

    public void ShowUi(bool bShow)
    {
        if (objShow != null)
            objShow.SetActive(bShow);
        bObjShow = bShow;
    }
}
