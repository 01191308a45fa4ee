/*
 * Fills one mailbox row from a DetailedUserInfo and keeps the row's checkbox in step with that
 * entry's ActionStatus. MailBoxScript calls Inject to bind or hide the row, and the checkbox
 * writes its state back through OnChecked. Update polls the status twice a second; once the entry
 * is Approved, the row hides itself and calls the parent's Reload.
 */
using System;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

using PlayerPrefs = CodeStage.AntiCheat.PlayerPrefsObscured;

public class MailItem : MonoBehaviour
{
    #region Variables
    public UICheckbox CheckedBox;

    public UILabel Description;

    public UITexture Icon;

    public UILabel Name;

    /// <summary>
    /// Holds the texture assigned to Icon in the scene, kept in Awake as the fallback for entries
    /// without a usable picture.
    /// </summary>
    private Texture2D _defaultTex;
    private float _innerCheckTime;

    private MailBoxScript _parent;
    #endregion
    #region Properties
    public URL_ManageGift.DetailedUserInfo InnerInfo { get; set; }
    #endregion

    #region Private Functions
    /// <summary>
    /// 注入資料
    /// </summary>
    /// <param name="userInfo"></param>
    /// <param name="parent"></param>
    /// <returns>True表示還有剩餘資料需要處理,反之亦然</returns>
    public bool Inject ( URL_ManageGift.DetailedUserInfo userInfo, MailBoxScript parent = null )
    {
        // A null entry hides the row. An Approved entry returns false but leaves the row as it
        // was, including its previous InnerInfo.
        if ( userInfo == null )
        {
            gameObject.SetActive ( false );

            return false;
        }
        else if ( userInfo.ActionStatus == URL_ManageGift.DetailedUserInfo.ActionType.Approved )
        {
            return false;
        }

        // The parent is kept from the first call that passes one, so later calls may leave it out.
        if ( parent != null )
        {
            _parent = parent;
        }

        InnerInfo = userInfo;
        Name.text = userInfo.Name;

        string tempUrl;

        // The icon list holds base64 image data keyed by the entry's ID; invalid base64 throws
        // FormatException. LoadImage resizes the 128x128 texture to the image. Images under 50
        // pixels on either side, for example 32x64, fall back to the default texture.
        if ( FaceBookResult.SocialIconList.TryGetValue ( userInfo.FacebookID, out tempUrl ) && !string.IsNullOrEmpty ( tempUrl ) )
        {
            var tempTex = new Texture2D ( 128, 128 );
            tempTex.LoadImage ( Convert.FromBase64String ( tempUrl ) );

            if ( tempTex.width >= 50 && tempTex.height >= 50 )
            {
                Icon.mainTexture = tempTex;
            }
            else
            {
                Icon.mainTexture = _defaultTex;
            }
        }
        else
        {
            Icon.mainTexture = _defaultTex;
        }

        // An unrecognised type keeps the description the row showed before.
        switch ( userInfo.UserType )
        {
        case URL_ManageGift.DetailedUserInfo.InfoType.RequestLife:
            {
                Description.text = GameLocalization.instance.Get ( "LOC_UI_ASK_FOR_LIFE" );
            }

            break;

        case URL_ManageGift.DetailedUserInfo.InfoType.SendLife:
            {
                Description.text = GameLocalization.instance.Get ( "LOC_UI_SEND_LIFE" );
            }

            break;

        case URL_ManageGift.DetailedUserInfo.InfoType.UnlockLevel:
            {
                Description.text = GameLocalization.instance.Get ( "LOC_UI_ASK_FOR_UNLOCK_LEVEL" );
            }

            break;
        }

        gameObject.SetActive ( true );

        return true;
    }
    #endregion

    #region Callback Functions
    private void Awake ()
    {
        _defaultTex = ( Texture2D )Icon.mainTexture;
    }

    private void Update ()
    {
        _innerCheckTime += Time.deltaTime;

        // 間歇地取代 if 判斷式避免每個 frame 皆在做判斷
        if ( _innerCheckTime > 0.5f )
        {
            _innerCheckTime = 0.0f;

            // An inactive row gets no Update calls. Reload runs after the row hides itself, so the
            // parent drops this Approved entry from its shown indexes.
            if ( InnerInfo.ActionStatus == URL_ManageGift.DetailedUserInfo.ActionType.UnChecked )
            {
                CheckedBox.Set ( false );
            }
            else if ( InnerInfo.ActionStatus == URL_ManageGift.DetailedUserInfo.ActionType.Checked )
            {
                CheckedBox.Set ( true );
            }
            else if ( InnerInfo.ActionStatus == URL_ManageGift.DetailedUserInfo.ActionType.Approved )
            {
                Debug.Log ( "__________Approved[" + InnerInfo.FacebookID + "@" + InnerInfo.UserType + "]" );

                gameObject.SetActive ( false );

                _parent.Reload ();
            }
        }
    }

    private void OnChecked ()
    {
        // Called by the checkbox. It writes the box state onto the shared entry, which OnAccept
        // and OnCheckAll in MailBoxScript also read and write.
        InnerInfo.ActionStatus = CheckedBox.isChecked ? URL_ManageGift.DetailedUserInfo.ActionType.Checked : URL_ManageGift.DetailedUserInfo.ActionType.UnChecked;
    }
    #endregion
}
