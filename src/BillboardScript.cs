/*
 * Shows a paged billboard of advertisement images whose URLs come from the BillBoard01–03 special
 * parameters. Awake gathers, in table order, every Param1–Param3 value that is neither empty nor
 * "0", and Show opens the panel at the current page; the forward and backward handlers step the
 * index and download the new image. Each download shows a waiting panel, then either decodes a
 * Base64 image from DataDictionary.Instance.TempNetString into the texture or, on failure,
 * restores the previous index and shows a black texture and a time-out message.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Plugins.GlobalUtility.Online;
using Assets.Scripts._SharedData;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BillboardScript : MonoBehaviour
{
    public UITexture AdUI;

    public GameObject BackwardButton;
    public GameObject ForewardButton;
    public GameObject CoreUI;
    public GameObject MessageBoxObject;

    public GameObject WaitingPanel;

    private MessageBox _messageBox;

    private readonly List<String> _imageUrlList = new List<string>();

    /// <summary>
    /// -1 means no URLs were found, and Show then does nothing; otherwise Awake sets it to 0.
    /// </summary>
    private int _currentAdIndex = -1;

    /// <summary>
    /// The page shown before the last step, restored when a download fails.
    /// </summary>
    private int _preAdIndex = -1;

    void Awake()
    {
        OnCloseButton();
        CoreUI.SetActive(false);

        _imageUrlList.Clear();
        foreach (var paramStruct in SharedDataBase.Instance.SpecialParam.Data.Where(paramStruct => paramStruct.InnerType == SpecialParamData.ParamType.BillBoard01 ||
                                                                                      paramStruct.InnerType == SpecialParamData.ParamType.BillBoard02 ||
                                                                                      paramStruct.InnerType == SpecialParamData.ParamType.BillBoard03))
        {
            if (!String.IsNullOrEmpty(paramStruct.Param1) && paramStruct.Param1 != "0")
            {
                _imageUrlList.Add(paramStruct.Param1);
            }

            if (!String.IsNullOrEmpty(paramStruct.Param2) && paramStruct.Param2 != "0")
            {
                _imageUrlList.Add(paramStruct.Param2);
            }

            if (!String.IsNullOrEmpty(paramStruct.Param3) && paramStruct.Param3 != "0")
            {
                _imageUrlList.Add(paramStruct.Param3);
            }
        }

        if (_imageUrlList.Count > 0)
        {
            _currentAdIndex = 0;
            _preAdIndex = 0;
        }
    }

    public void Show()
    {
        if(_currentAdIndex == -1)
        {
            return;
        }

        // This message box is the one used later to report a failed download.
        _messageBox = MessageBox.Instantiate(MessageBoxObject, transform.parent, 1.0f, new Vector3(0, 0, -2500));

        CoreUI.transform.parent.gameObject.SetActive(true);
        CoreUI.SetActive(true);
        EnableBackwardButton(true);
        EnableForewardButton(true);
        // With a single URL, index 0 is both first and last, so both buttons end up disabled.
        if(_currentAdIndex == 0)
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
        // The callback carries only a result code; the success branch reads the image itself from
        // the shared TempNetString.
        OnlineHelper.Instance.DownloadObject(_imageUrlList[index],
            result => {
                WaitingPanel.SetActive(false);
                if (result == OnlineResult.Result.Success)
                {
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
                    // LoadImage resizes this 1×1 placeholder to the decoded image's size.
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(System.Convert.FromBase64String(DataDictionary.Instance.TempNetString));
                    AdUI.mainTexture = texture;
                }
                else
                {
                    // Example: on page 1, pressing forward sets previous to 1 and current to 2; if
                    // page 2 fails, current goes back to 1 so the next step counts from there,
                    // while the black texture stays on screen.
                    _currentAdIndex = _preAdIndex;
                    Texture2D texture = new Texture2D(1, 1);
                    texture.SetPixel(0, 0, Color.black);
                    texture.Apply();
                    AdUI.mainTexture = texture;
                    _messageBox.ShowOnlineTimeOut(false, null);
                    _messageBox.EnableDefaultCollision = true;
                }
            });
    }

    private void EnableForewardButton(bool enable)
    {
        if (!enable)
        {
            // Both button toggles act on the child named "core": a disabled button loses its
            // BoxCollider, so it takes no clicks, and is tinted gray; enabling restores the
            // collider and white.
            var coreTransform = ForewardButton.transform.FindChild("core");
            coreTransform.gameObject.GetComponent<BoxCollider>().enabled = false;
            coreTransform.GetComponent<UISprite>().color = Color.gray;
            return;
        }
        var coreTransform2 = ForewardButton.transform.FindChild("core");
        coreTransform2.gameObject.GetComponent<BoxCollider>().enabled = true;
        coreTransform2.GetComponent<UISprite>().color = Color.white;
    }

    private void EnableBackwardButton(bool enable)
    {
        if (!enable)
        {
            var coreTransform = BackwardButton.transform.FindChild("core");
            coreTransform.gameObject.GetComponent<BoxCollider>().enabled = false;
            coreTransform.GetComponent<UISprite>().color = Color.gray;
            return;
        }
        var coreTransform2 = BackwardButton.transform.FindChild("core");
        coreTransform2.gameObject.GetComponent<BoxCollider>().enabled = true;
        coreTransform2.GetComponent<UISprite>().color = Color.white;
    }

    private void OnForewardClicked()
    {
        // On the last page this does nothing, so the index never passes the end of the list;
        // OnBackwardClicked keeps the same guard at 0.
        if(_currentAdIndex != _imageUrlList.Count - 1)
        {
            _preAdIndex = _currentAdIndex;
            _currentAdIndex++;
            LoadBillboardImage(_currentAdIndex);
        }
    }

    private void OnBackwardClicked()
    {
        if (_currentAdIndex != 0)
        {
            _preAdIndex = _currentAdIndex;
            _currentAdIndex--;
            LoadBillboardImage(_currentAdIndex);
        }
    }

    void OnCloseButton()
    {
        // Awake calls this too, so the panel starts hidden.
        CoreUI.SetActive(false);
        WaitingPanel.SetActive(false);
    }
}
