/*
 * Shows a paged gallery of billboard images at startup, or closes itself at once when the device
 * is offline or no image URL is configured. Awake gathers the URLs from the shared
 * special-parameter data. Show sets up the message box and the paging buttons, and
 * LoadBillboardImage downloads one image at a time and paints it onto AdUI. The forward and
 * backward handlers move _currentAdIndex and keep the old index in _preAdIndex, so a failed
 * download can step back. Closing stops all downloads and sets FE_PlayMovie.CanLoadNextScene,
 * which pending download callbacks check before touching the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Plugins.GlobalUtility.Online;
using Assets.Plugins.GlobalUtility.Online.OnlineResult;
using Assets.Scripts;
using static Assets.Scripts._SharedData.SpecialParamData;
using UnityEngine;

public class BootupBillboardScript : MonoBehaviour
{
    public UITexture AdUI;
    public GameObject BackwardButton;
    /// <summary>
    /// Index of the image now shown; stays -1 until Awake finds at least one URL.
    /// </summary>
    private int _currentAdIndex = -1;
    public GameObject ForewardButton;
    private readonly List<string> _imageUrlList = new List<string>();
    /// <summary>
    /// Index to fall back to when a download fails; it is set to the old index just before each
    /// step.
    /// </summary>
    private int _preAdIndex = -1;
    private MessageBox _messageBox;
    public GameObject MessageBoxObject;
    public GameObject WaitingPanel;
    public string NextLevelName = "FE_Mainmenu";
    /// <summary>
    /// Static, so other scripts can read after Awake whether the billboard was shown; it is false
    /// when offline or when no URL was found.
    /// </summary>
    public static bool EnableBillBoard;

    private void Awake()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            OnCloseButton();
            EnableBillBoard = false;
            return;
        }
        WaitingPanel.SetActive(false);
        _imageUrlList.Clear();
        // Only BillBoard01, BillBoard02 and BillBoard03 entries count, and each can give up to
        // three URLs, taken in Param1, Param2, Param3 order.
        IEnumerable<ParamStruct> paramStructs = SharedDataBase.Instance.SpecialParam.Data.Where(
            paramStruct => paramStruct.InnerType == ParamType.BillBoard01 || paramStruct.InnerType == ParamType.BillBoard02 || paramStruct.InnerType == ParamType.BillBoard03);
        foreach (ParamStruct paramStruct in paramStructs)
        {
            // Empty values and the literal "0" mark an unused slot; for example Param1 "a", Param2
            // "0", Param3 "b" adds "a" then "b".
            if (!string.IsNullOrEmpty(paramStruct.Param1) && paramStruct.Param1 != "0")
            {
                _imageUrlList.Add(paramStruct.Param1);
            }
            if (!string.IsNullOrEmpty(paramStruct.Param2) && paramStruct.Param2 != "0")
            {
                _imageUrlList.Add(paramStruct.Param2);
            }
            if (!string.IsNullOrEmpty(paramStruct.Param3) && paramStruct.Param3 != "0")
            {
                _imageUrlList.Add(paramStruct.Param3);
            }
        }


        // With no URLs the billboard closes at once, which also lets the next scene load.
        if (_imageUrlList.Count != 0)
        {
            _currentAdIndex = 0;
            _preAdIndex = 0;
            Show();
            EnableBillBoard = true;
        }
        else
        {
            OnCloseButton();
            EnableBillBoard = false;
        }

    }

    private void Show()
    {
        // The message box is created once here and reused for the timeout message in
        // LoadBillboardImage.
        _messageBox = MessageBox.Instantiate(MessageBoxObject, transform.parent, 1f, new Vector3(0, 0, -1000f));

        EnableBackwardButton(true);
        EnableForewardButton(true);
        // Button states for the first image: with a single URL both buttons end up disabled, since
        // index 0 is also the last index.
        if (_currentAdIndex == 0)
        {
            EnableBackwardButton(false);
        }
        if (_currentAdIndex == _imageUrlList.Count - 1)
        {
            EnableForewardButton(false);
        }
        LoadBillboardImage(_currentAdIndex);
    }

    private void LoadBillboardImage(int index)
    {
        WaitingPanel.SetActive(true);
        OnlineHelper.Instance.DownloadObject(_imageUrlList[index], result =>
        {

            // The callback can arrive after the billboard was closed; CanLoadNextScene is true
            // then, so it returns before touching the UI.
            if (FE_PlayMovie.CanLoadNextScene)
            {
                return;
            }
            WaitingPanel.SetActive(false);
            switch (result)
            {
                case Result.Success:
                    // Buttons are refreshed only here, on success; after a failed step they are
                    // left as they were, which still matches the index restored below.
                    EnableBackwardButton(true);
                    EnableForewardButton(true);
                    if (index == 0)
                    {
                        EnableBackwardButton(false);
                    }
                    if (index == _imageUrlList.Count - 1)
                    {
                        EnableForewardButton(false);
                    }
                    var tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                    // The image arrives as a Base64 string in
                    // DataDictionary.Instance.TempNetString; LoadImage replaces the 1x1
                    // placeholder with the decoded image size.
                    tex.LoadImage(Convert.FromBase64String(DataDictionary.Instance.TempNetString));
                    AdUI.mainTexture = tex;
                    break;
                default:
                    // Undo the step so the index points back at the last image whose buttons are
                    // shown, then blank the picture with a transparent 1x1 texture.
                    _currentAdIndex = _preAdIndex;
                    var tex1 = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                    tex1.SetPixel(0, 0, Color.clear);
                    tex1.Apply();
                    AdUI.mainTexture = tex1;
                    _messageBox.ShowOnlineTimeOut(false, null);
                    _messageBox.EnableDefaultCollision = true;
                    break;

            }
        });
    }

    /// <summary>
    /// Toggles the collider and tint of the button's child named "core": white and clickable, or
    /// gray and ignoring clicks.
    /// </summary>
    private void EnableForewardButton(bool enable)
    {
        if (!enable)
        {
            var target = ForewardButton.transform.FindChild("core");
            var collider = target.gameObject.GetComponent<BoxCollider>();
            collider.enabled = false;
            var sprite = target.GetComponent<UISprite>();
            sprite.color = Color.gray;
        }
        else
        {
            var target = ForewardButton.transform.FindChild("core");
            var collider = target.gameObject.GetComponent<BoxCollider>();
            collider.enabled = true;
            var sprite = target.GetComponent<UISprite>();
            sprite.color = Color.white;
        }
    }

    /// <summary>
    /// Same toggle as EnableForewardButton, applied to the backward button.
    /// </summary>
    private void EnableBackwardButton(bool enable)
    {
        if (!enable)
        {
            var target = BackwardButton.transform.FindChild("core");
            var collider = target.gameObject.GetComponent<BoxCollider>();
            collider.enabled = false;
            var sprite = target.GetComponent<UISprite>();
            sprite.color = Color.gray;
        }
        else
        {
            var target = BackwardButton.transform.FindChild("core");
            var collider = target.gameObject.GetComponent<BoxCollider>();
            collider.enabled = true;
            var sprite = target.GetComponent<UISprite>();
            sprite.color = Color.white;
        }
    }

    private void OnForewardClicked()
    {
        // Stops at the last index; _preAdIndex keeps the old index for the rollback on failure.
        if (_currentAdIndex != _imageUrlList.Count - 1)
        {
            _preAdIndex = _currentAdIndex;
            _currentAdIndex += 1;
            LoadBillboardImage(_currentAdIndex);
        }
    }

    private void OnBackwardClicked()
    {
        // Stops at index 0; _preAdIndex keeps the old index for the rollback on failure.
        if (_currentAdIndex != 0)
        {
            _preAdIndex = _currentAdIndex;
            _currentAdIndex -= 1;
            LoadBillboardImage(_currentAdIndex);
        }
    }

    private void OnCloseButton()
    {
        // Downloads are stopped before CanLoadNextScene is set, and any late callback still sees
        // the flag and returns.
        OnlineHelper.Instance.StopAll();
        gameObject.SetActive(false);
        FE_PlayMovie.CanLoadNextScene = true;
    }
}
