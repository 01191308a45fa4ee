/*
 * Shows one of two child objects depending on the current language: objectChinese for Chinese and
 * objectEnglish for English, hiding the other. It switches when the object is enabled and when an
 * OnLocalize broadcast carries a different language. CurObject gives the visible one and falls
 * back to objectEnglish; OtherObject gives the counterpart. Awake disables the whole object when
 * either reference is missing.
 */
using System;
using UnityEngine;

public class IGameObjectLocalization : MonoBehaviour {

    #region inspect father obj two
    public Result_WidgetList objectChinese;
    public Result_WidgetList objectEnglish;

    private Result_WidgetList _curObject;

    public Result_WidgetList CurObject
    {
        get
        {
            return _curObject == null ? objectEnglish : _curObject;
        }
    }

    public Result_WidgetList OtherObject
    {
        get
        {
            return _curObject == objectChinese ? objectEnglish : objectChinese;
        }
    }

    #endregion
   
    
    [NonSerialized]
	private string mLanguage = String.Empty;

	void OnLocalize (GameLocalization loc)
    { 
        // Re-localizes only when the broadcast language differs from the one last applied.
        if (mLanguage != loc.currentLanguage)
            Localize();
	}

	void Awake()
    {
        _curObject = objectEnglish;
        if (objectEnglish == null || objectChinese == null)
        {
            gameObject.SetActive(false);
        }

    }

	void OnEnable()
    {
        Localize();
	}


    public void Localize()
    {
        var loc = GameLocalization.instance;
       
        mLanguage = loc.currentLanguage;

        if ("chinese" == mLanguage)
        {
            objectChinese.gameObject.SetActive(true);
            // When both fields point at the same object it is left active rather than switched off
            // straight after being shown.
            if (objectEnglish != objectChinese)
            {
                objectEnglish.gameObject.SetActive(false);
            }

            _curObject = objectChinese;
        }
        else if ("english" == mLanguage)
        {
            objectEnglish.gameObject.SetActive(true);
            if (objectEnglish != objectChinese)
            {
                objectChinese.gameObject.SetActive(false);
            }

            _curObject = objectEnglish; 
        }

      
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

}
