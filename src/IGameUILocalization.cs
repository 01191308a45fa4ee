/*
 * Localizes the UIWidget on the same object. A UILabel gets the text for its key, or for the
 * widget's name, together with a language-specific font and colour. A UISprite either gets the
 * localized text as its sprite name, or has a "_cn" suffix added or removed. Updates run on Start,
 * on an OnLocalize broadcast and whenever polling in Update sees the manager's language differ
 * from the last one applied.
 */
using UnityEngine;
using System.Collections.Generic;



[RequireComponent(typeof(UIWidget))]
public class IGameUILocalization : MonoBehaviour {
    /// <summary>
    /// When empty, the GameObject's name is used as the lookup key instead.
    /// </summary>
    public string key;
    public bool bUseKey = true;
    public bool NeedPreview;
    private string mLanguage;
    private bool mStarted = false;
    public UIFont EngListFont;
    public UIFont ChineseFont;
    public bool bSpecialProcess = false;
    public Color ChineseColor2 = new Color(1, 217 / 255.0f, 0);
    public Color EnglishColor2 = new Color(1, 217 / 255.0f, 0);
    [HideInInspector]
    public List<string> InsertStrings = new List<string>(); 

    void OnLocalize(GameLocalization loc)
    {
        if (mLanguage != loc.currentLanguage)
        {
            Localize();
        }
    }

	void Awake()
    {
	
	}

    void Start()
    {
        // Localizes at Start only when a key is set. Update still runs the first Localize, because
        // mLanguage starts out null.
        if (!string.IsNullOrEmpty(key)) Localize();
    }

    void Update()
    {
        // Polling every frame catches language changes even when no OnLocalize broadcast reaches
        // this object.
        if (GameLocalization.instance != null && mLanguage != GameLocalization.instance.currentLanguage)
        {
            Localize();
        }
    }

    public void Localize()
    {
        var loc = GameLocalization.instance;
        UIWidget w = GetComponent<UIWidget>();
        var label = w as UILabel;
        var sprite = w as UISprite;

        mLanguage = loc.currentLanguage;
        var txtToUpdate = string.IsNullOrEmpty(key) ?
            loc.Get(w.name) : loc.Get(key);

        int num = 0;
        bool bFont = false;

        if(int.TryParse(txtToUpdate, out num))
        {
            bFont = false;
        }
        var strs = txtToUpdate.Split(new char[] { '/', '+' });
        if( strs != null)
        {
            foreach(var str in strs)
            {
                if (int.TryParse(str, out num))
                {
                    bFont = false;
                }
            }
        }
        if(label != null)
        {
            if ("chinese" == mLanguage)
            {
                // Without a font of its own, the label uses the manager's Chinese font and
                // ChineseColor2. This relies on AddToLocalization having set that font. A label
                // with its own Chinese font keeps its current colour.
                if (ChineseFont == null)
                {
                    label.font = GameLocalization.instance.ChineseFont.GetComponent<UIFont>();
                    label.color = ChineseColor2;
                }
                else
                {
                    label.font = ChineseFont;
                }

            }
            else
            {
                if (EngListFont == null)
                {
                    label.font = GameLocalization.instance.EnglishFont.GetComponent<UIFont>();
                }
                else
                {
                    label.font = EngListFont;
                }
                // English labels always take EnglishColor2, whichever font they use.
                label.color = EnglishColor2;
            }

            if (bSpecialProcess)
            {
                label.SetSpecText(txtToUpdate);
            }
            else
            {
                // Only the first entry of InsertStrings is used, appended after a single space.
                if(InsertStrings.Count == 0)
                    label.SetText(txtToUpdate);
                else
                    label.SetSpecText(txtToUpdate+" "+InsertStrings[0]);
            }
        }

        else if (sprite != null)
        {
            // With bUseKey off, the current sprite name is adapted instead of looked up.
            if (!bUseKey)
            {
                if ("chinese" == mLanguage)
                {
                    // For example "btn" becomes "btn_cn". The name only changes if the atlas has
                    // that sprite.
                    var ts = sprite.spriteName + "_cn";
                    if (sprite.atlas != null && (sprite.atlas.GetSprite(ts) != null))
                    {
                        sprite.spriteName = ts;
                    }

                }
                else if ("english" == mLanguage)
                {
                    var ts = sprite.spriteName;
                    // Cuts at the last "_cn", so "btn_cn" becomes "btn". A name without the suffix
                    // is checked as it is.
                    int pos = ts.LastIndexOf("_cn");
                    if (pos >= 0)
                    {
                        ts = ts.Substring(0, pos);
                    }
                    if (sprite.atlas != null && (sprite.atlas.GetSprite(ts) != null))
                    {
                        sprite.spriteName = ts;
                    }
                }
            }
            else
            {
                // With bUseKey on, the localized text is used as the sprite name, but only if the
                // atlas contains it.
                if (sprite.atlas != null && (sprite.atlas.GetSprite(txtToUpdate) != null))
                {
                    sprite.spriteName = txtToUpdate;


                }
            }
        }

    }
}
