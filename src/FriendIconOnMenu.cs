/*
 * Shows up to five head icons on the map menu for one night: slot 0 holds the signed-in player's
 * own picture and the other slots hold friends whose Level mail entry matches that night. Init
 * stores the fallback texture and night index at Start. Update waits for a login and for CheckMail
 * to go idle, then fills the slots once from FaceBookResult's mail list and base64 icon cache, and
 * it hides every slot while logged out.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat;

public class FriendIconOnMenu : MonoBehaviour
{
    [Serializable]
    public class HeaderElement
    {
        public GameObject Target;
        public UITexture Icon;
    }
    /// <summary>
    /// Number of slots Update walks; HeadIcons must hold at least this many entries or indexing
    /// slot 4 throws.
    /// </summary>
    private const int TotalHeadIconsNumber = 5;
    public List<HeaderElement> HeadIcons;
    public MainMap_SingleScene mapSingleScene;
    private Texture2D _defaultTexture;
    private bool _isUserIconLoaded;
    private bool _friendIconCliked;
    /// <summary>
    /// Stays -1 until Init copies the scene's night, and IsLatestLevel treats a negative value as
    /// never latest.
    /// </summary>
    private int _nightIndex = -1;
    readonly List<URL_ManageGift.DetailedUserInfo> _innerCurrentNightDataList = new List<URL_ManageGift.DetailedUserInfo>();

    private void OnClickFriendsIcon()
    {
        // Ignores clicks while the flag is set; OnAnimPlayEnd clears it when the unwind clip ends.
        if(_friendIconCliked==true)
        {
            return;
        }
        gameObject.animation.Play("unwind");
    }

    ///<summary>
    /// while clicked on UI animation is happening
    /// </summary>
    private void OnAnimPlayEnd()
    {
        _friendIconCliked = false;
    }

	// Use this for initialization
	void Start ()
	{
        Init();
	}

    /// <summary>
    /// disable all facebook icon and disable them(this method is by default)
    /// </summary>
    private void DisableFacebookIcon()
    {
        foreach (var headericon in HeadIcons)
        {
            headericon.Icon.mainTexture = _defaultTexture;
            headericon.Target.SetActive(false);
        }
    }

    private void Init()
    {
        // Slot 0's starting texture becomes the fallback for every slot, so the scene must assign
        // one there; it is kept before DisableFacebookIcon puts the fallback in every slot.
        _defaultTexture = (Texture2D)HeadIcons[0].Icon.mainTexture ;
        DisableFacebookIcon();
        // Once makes the unwind clip play a single time per click instead of looping.
        gameObject.animation["unwind"].wrapMode = WrapMode.Once;
        _nightIndex = mapSingleScene.nightIndexGlobal;
        HeadIcons[0].Target.SetActive(false);
        
    }

    private bool IsLatestLevel()
    {
        // Progress is clamped to the last night index, so with MaxNightCount 20 a progress of 25
        // becomes 19, and a menu for night 19 then counts as latest.
        int globalLevelProgress = (int)DataDictionary.Instance.GlobleLevelProgress;
        if (globalLevelProgress >= SharedDataBase.Instance.levelData.MaxNightCount)
        {
            globalLevelProgress = SharedDataBase.Instance.levelData.MaxNightCount - 1;
        }
        if (globalLevelProgress == _nightIndex && _nightIndex >=0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void PullDataFromCheckMail()
    {
        _innerCurrentNightDataList.Clear();
        // Only Level-type mail entries are kept; their DetailValue is matched against the night
        // index below.
        List<URL_ManageGift.DetailedUserInfo> levelList = (from detailedUserInfo in FaceBookResult.MailInfoList where detailedUserInfo.UserType == URL_ManageGift.DetailedUserInfo.InfoType.Level select detailedUserInfo).ToList();
        foreach (URL_ManageGift.DetailedUserInfo detailedUserInfo1 in levelList)
        {
            if(detailedUserInfo1.DetailValue==_nightIndex)
            {
                if(_innerCurrentNightDataList.Count==5)
                {
                    break;
                }
                _innerCurrentNightDataList.Add(detailedUserInfo1);
            }
        }
    }

	// Update is called once per frame
	void Update ()
	{
        // Survival levels never show icons and leave the slots as Init set them.
        if (mapSingleScene.levelType == LevelSetting.LevelType.Survival)
            return;
        if (!FacebooklLogin.Instance.IsLogin)
        {
            // Runs every frame while logged out; _isUserIconLoaded is not reset here, so icons
            // that were already loaded stay hidden after a later login.
            DisableFacebookIcon();
            return;
        }
	    if(_isUserIconLoaded){ return; }
	    // Waits for CheckMail to report idle so the mail list and icon cache are filled; the flag
	    // is set first, so this block runs only once.
	    if (CheckMail.Instance.IsIdling)
        {
            _isUserIconLoaded = true;
            PullDataFromCheckMail();
            for (int i = 0; i < TotalHeadIconsNumber; i++)
            {
                Texture2D newTexture2D;
                if (i == 0)
                {
                    // Slot 0 is the player's own icon, shown only on the latest reached night.
                    if (IsLatestLevel())
                    {
                        string base64IconString = string.Empty;
                        if (FaceBookResult.SocialIconList.TryGetValue(PlayerPrefsObscured.GetString("SocialUserID", string.Empty), out base64IconString)
                            && !string.IsNullOrEmpty(base64IconString))
                        {
                            // 128x128 is only a starting size, since LoadImage resizes the texture
                            // to the decoded image.
                            newTexture2D = new Texture2D(128, 128);
                            newTexture2D.LoadImage(Convert.FromBase64String(base64IconString));
                            // An image under 50 pixels on either side, such as 32x64, is swapped
                            // for the default texture, and its cache entry is emptied so later
                            // lookups find an empty string and use the default.
                            if (newTexture2D.height < 50 || newTexture2D.width < 50)
                            {
                                FaceBookResult.SocialIconList[PlayerPrefsObscured.GetString("SocialUserID", string.Empty)] = string.Empty;
                                newTexture2D = _defaultTexture;
                            }
                        }
                        else
                        {
                            newTexture2D = _defaultTexture;
                        }
                        HeadIcons[0].Icon.mainTexture = newTexture2D;
                        HeadIcons[0].Target.SetActive(true);
                    }
                    else
                    {
                        HeadIcons[0].Target.SetActive(false);
                    }
                    continue;
                }
                // Slot i shows friend entry i-1, so with five slots entries 0 to 3 are used; slots
                // past the list's count are hidden.
                if (i <= _innerCurrentNightDataList.Count)
                {
                    string base64IconString = string.Empty;
                    if (FaceBookResult.SocialIconList.TryGetValue(_innerCurrentNightDataList[i-1].FacebookID, out base64IconString)
                        && !string.IsNullOrEmpty(base64IconString))
                    {
                        newTexture2D = new Texture2D(128, 128);
                        newTexture2D.LoadImage(Convert.FromBase64String(base64IconString));
                        if (newTexture2D.height < 50 || newTexture2D.width < 50)
                        {
                            FaceBookResult.SocialIconList[_innerCurrentNightDataList[i - 1].FacebookID] = string.Empty;
                            newTexture2D = _defaultTexture;
                        }
                    }
                    else
                    {
                        newTexture2D = _defaultTexture;
                    }
                    HeadIcons[i].Icon.mainTexture = newTexture2D;
                    HeadIcons[i].Target.SetActive(true);
                }
                else
                {
                    HeadIcons[i].Target.SetActive(false);
                }
            }
        }
    }

    
}
