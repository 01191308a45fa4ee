/*
 * Builds bundle URLs and version numbers and answers cache and disk-space questions for the loader
 * and manager. Each URL is the server address plus fixed source, system, version and resolution
 * folders and the file name with the unity3d extension. GetLatestVersion gives the version paired
 * with that URL in Unity's cache. GetAllRemainBundleToDownload and FindNextBundleToDownload build
 * and use the download queue from the shared bundle database and current level progress.
 * CheckHaveAllBundlesForLevel and FindSceneBundle gate scene loads on what is already cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class AssetBundlesUtility
{
    // The bundles are served beside the game's server (its setting GAME_SERVER_URL).
    static string serverAddress { get { return Assets.Plugins.GlobalUtility.Online.OnlineHelper.Instance.DefaultServer + "content/"; } }
    static readonly string sourceFolder;
    static readonly string systemFolder;
    static readonly string versionFolder;

    public static readonly string extensionName;

    /// <summary>
    /// Scene indices below this value, 0 and 1, count as not bundled in
    /// CheckHaveAllBundlesForLevel.
    /// </summary>
    public static readonly int sceneCountInBuildExcludeTutorial;

    /// <summary>
    /// Version for every bundle unless a type offset applies, and the result of
    /// GetLatestVersion(null).
    /// </summary>
    static readonly int hackDefaultVersion = 12;

    public static readonly int lastReleaseVersion = 12;

    static readonly int hackWifiUpdateAllVersionOffset = 1000000;

    static readonly bool enableWifiUpdateAll = false;


    /// <summary>
    /// Extra version added per bundle type; types not listed get 0.
    /// </summary>
    static readonly Dictionary<AssetBundlesDataBase.BundlesType, int> hackSpecialOffsetVersion;

    public static readonly long maximumCachingSpace;
    public static readonly long hackEachBundleSize;


    static AssetBundlesUtility()
    {
        sourceFolder = "source/";
        systemFolder = "android/";
        versionFolder = "10006/";

        extensionName = "unity3d";
        sceneCountInBuildExcludeTutorial = 2;


        Dictionary<AssetBundlesDataBase.BundlesType, int>
            tempHackSpecialOffsetVersion = new Dictionary<AssetBundlesDataBase.BundlesType, int>();
        tempHackSpecialOffsetVersion.Add(AssetBundlesDataBase.BundlesType.Scene34, 3);
        tempHackSpecialOffsetVersion.Add(AssetBundlesDataBase.BundlesType.Survival1, 3);
        tempHackSpecialOffsetVersion.Add(AssetBundlesDataBase.BundlesType.Survival2, 3);

        hackSpecialOffsetVersion = tempHackSpecialOffsetVersion;
        // 800 MB caps Unity's cache through AssetBundlesManager.Awake; 20 MB is the free space
        // HasEnoughFreeSpace requires before a download.
        maximumCachingSpace = 800L * 1024 * 1024;
        hackEachBundleSize = 20 * 1024 * 1024;
    }

    /// <summary>
    /// The resolution folder follows BaseBuildDifferenceService.IsLowResQuality, so low and high
    /// resolution builds fetch and cache under different URLs.
    /// </summary>
    static string MakeBasicUrl()
    {
        bool isLowRes = BaseBuildDifferenceService.IsLowResQuality;
        string resPolicyFolder = isLowRes ? "LowRes/" : "HighRes/";
        return serverAddress + sourceFolder + systemFolder + versionFolder + resPolicyFolder;
    }

    /// <summary>
    /// Returns an empty string for a null bundle.
    /// </summary>
    public static string MakeBundleUrl(AssetBundlesDataBase.BundlesDataPair bundleData)
    {
        if (bundleData == null)
        {
            return string.Empty;
        }
        return MakeBasicUrl() + GetFileNameWithExtension(bundleData.fileName);
    }

    public static string GetFileNameWithExtension(string bundleName)
    {
        return bundleName + "." + extensionName;
    }



    /// <summary>
    /// Scene34, Survival1 and Survival2 get 12 + 3 = 15, every other type gets 12, and null gives
    /// 12 without building a URL.
    /// </summary>
    public static int GetLatestVersion(AssetBundlesDataBase.BundlesDataPair bundleData)
    {
        if (bundleData == null)
        {
            return hackDefaultVersion;
        }

        string url = MakeBundleUrl(bundleData);
        int hackOffsetVersion = 0;

        foreach (KeyValuePair<AssetBundlesDataBase.BundlesType, int> kvp in hackSpecialOffsetVersion)
        {
            if (kvp.Key == bundleData.type)
            {
                hackOffsetVersion = kvp.Value;
                break;
            }
        }


        int hackOffsetVersionWifiAll = hackDefaultVersion + hackWifiUpdateAllVersionOffset;
        int recommdedOffsetVersion = hackDefaultVersion + hackOffsetVersion;


        // This branch runs only when enableWifiUpdateAll is true; it then returns 12 + 1000000 =
        // 1000012 when that version is cached or the device is on a local area network.
        if (enableWifiUpdateAll)
        {
            if (Caching.IsVersionCached(url, hackOffsetVersionWifiAll))
            {
                return hackOffsetVersionWifiAll;
            }
            else
            {
                if (AssetBundlesManager.instance.curInternetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    //无线已提前下载所有BUNDLE
                    //System_ 大概100M左右

                    return hackOffsetVersionWifiAll;
                }

                return recommdedOffsetVersion;
            }
        }

        return recommdedOffsetVersion;
    }

    /// <summary>
    /// In the editor everything counts as cached. Elsewhere an unready cache gives false, unless
    /// makeSureCacheHasSetup is false, in which case Caching.IsVersionCached answers directly.
    /// </summary>
    public static bool CheckIsBundlesCached(AssetBundlesDataBase.BundlesDataPair bundleData, bool makeSureCacheHasSetup = true)
    {
        string url = MakeBundleUrl(bundleData);
        int version = GetLatestVersion(bundleData);

        if (Application.isEditor)
        {
            //编辑器不用检查
            return true;
        }

        if (makeSureCacheHasSetup)
        {
            if (!(Caching.enabled && Caching.ready))
            {
                return false;
            }
        }

        return Caching.IsVersionCached(url, version);
    }



    /// <summary>
    /// Removes the current loader's entry once its bundle is cached, then returns the list head, or
    /// null when the list is empty. The removal matters because GetAllRemainBundleToDownload keeps
    /// that bundle even when cached; without it, the same bundle would be picked again.
    /// </summary>
    public static AssetBundlesDataBase.BundlesDataPair FindNextBundleToDownload(
        ref List<AssetBundlesDataBase.BundlesDataPair> rList, AssetBundlesLoader currentDownload)
    {
        for (int i = 0; i < rList.Count; ++i)
        {
            //如果在列表中查到当前在下载的物件,，代表已经加载好
            if (currentDownload != null
                && currentDownload.bundleInfo != null
                && currentDownload.bundleInfo.type == rList[i].type)
            {
                if (CheckIsBundlesCached(currentDownload.bundleInfo))
                {
                    rList.RemoveAt(i);
                    break;
                }
            }
        }

        if (rList.Count > 0)
        {
            return rList[0];
        }

        return null;
    }



    /// <summary>
    /// Refills rList with unlocked bundles that are not cached, plus the current loader's bundle
    /// whatever its cache state. oTotalFromBegin counts every unlocked bundle, and negative
    /// progress counts as 0.
    /// </summary>
    public static int GetAllRemainBundleToDownload(ref List<AssetBundlesDataBase.BundlesDataPair> rList,
        AssetBundlesLoader includeCurrentDownload, out int oTotalFromBegin)
    {
        rList.Clear();
        oTotalFromBegin = 0;

        AssetBundlesDataBase bundleDataBase = SharedDataBase.Instance.assetBundlesDataBase;
        int curProgress = (int)DataDictionary.Instance.GlobleLevelProgress;

        curProgress = Mathf.Max(0, curProgress);

        for (int i = 0; i < bundleDataBase.bundlesDataList.Count; i++)
        {
            if (bundleDataBase.bundlesDataList[i] == null)
            {
                continue;
            }
            bool isNeededToCheckWhetherDownloadedNow = false;
            // On a local area network bundles unlock earlier: with beginLoadAtLevelProgress 5,
            // preDownloadLevelOffset 2 and preDownloadLevelOffsetWifi 4, a bundle is included from
            // progress 3 instead of 5.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                isNeededToCheckWhetherDownloadedNow =
                    curProgress >= bundleDataBase.bundlesDataList[i].beginLoadAtLevelProgress
                                                + SharedDataBase.Instance.assetBundlesDataBase.preDownloadLevelOffset
                                                - SharedDataBase.Instance.assetBundlesDataBase.preDownloadLevelOffsetWifi;
            }
            else
            {
                isNeededToCheckWhetherDownloadedNow
                    = curProgress >= bundleDataBase.bundlesDataList[i].beginLoadAtLevelProgress;
            }

            if (bundleDataBase.bundlesDataList[i] != null && isNeededToCheckWhetherDownloadedNow)
            {
                oTotalFromBegin += 1;
                if (!CheckIsBundlesCached(bundleDataBase.bundlesDataList[i]) ||
                    (includeCurrentDownload != null
                     && includeCurrentDownload.bundleInfo != null
                     && includeCurrentDownload.bundleInfo.type == bundleDataBase.bundlesDataList[i].type))
                {
                    rList.Add(bundleDataBase.bundlesDataList[i]);
                }
            }
        }

        return rList.Count;
    }

    /// <summary>
    /// Scene and SurvivalScene bundles are needed only from their firstUsedAtSceneIndex onward;
    /// other subtypes always are.
    /// </summary>
    static bool IsBundleNeededToDownloadNow(AssetBundlesDataBase.BundlesDataPair bundleInfo, int loadSceneIndex)
    {
        if (bundleInfo.subType == AssetBundlesDataBase.BundlesSubType.Scene ||
            bundleInfo.subType == AssetBundlesDataBase.BundlesSubType.SurvivalScene)
        {
            return bundleInfo.firstUsedAtSceneIndex <= loadSceneIndex;
        }
        return true;
    }

    /// <summary>
    /// Returns false as soon as one bundle unlocked by progress and needed for sceneIndex is
    /// missing from the cache; unlike the download queue, it ignores the Wi-Fi early offset.
    /// </summary>
    public static bool CheckHaveAllBundlesForLevel(int sceneIndex)
    {
        if (AssetBundlesManager.BetaDisable)
        {
            return true;
        }

        if (Application.isEditor)
        {
            return true;
        }

        if (sceneIndex <= sceneCountInBuildExcludeTutorial - 1)
        {
            //唔係bundle, 係好似 tutorial 或 fe_mainmap
            return true;
        }

        AssetBundlesDataBase bundleDataBase = SharedDataBase.Instance.assetBundlesDataBase;
        int curProgress = (int)DataDictionary.Instance.GlobleLevelProgress;

        for (int i = 0; i < bundleDataBase.bundlesDataList.Count; i++)
        {
            if (bundleDataBase.bundlesDataList[i] != null && curProgress >= bundleDataBase.bundlesDataList[i].beginLoadAtLevelProgress
                && IsBundleNeededToDownloadNow(bundleDataBase.bundlesDataList[i], sceneIndex))
            {
                if (!CheckIsBundlesCached(bundleDataBase.bundlesDataList[i]))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Matches fileName with a case-sensitive string.Compare and returns only a cached bundle, so
    /// null means either unknown or not yet cached.
    /// </summary>
    public static AssetBundlesDataBase.BundlesDataPair FindSceneBundle(string sceneName)
    {
        AssetBundlesDataBase bundleDataBase = SharedDataBase.Instance.assetBundlesDataBase;

        for (int i = 0; i < bundleDataBase.bundlesDataList.Count; i++)
        {
            if (bundleDataBase.bundlesDataList[i] != null
                && string.Compare(bundleDataBase.bundlesDataList[i].fileName, sceneName) == 0
                && CheckIsBundlesCached(bundleDataBase.bundlesDataList[i]))
            {
                return bundleDataBase.bundlesDataList[i];
            }
        }

        return null;
    }


    /// <summary>
    /// Requires strictly more free space than hackEachBundleSize, 20 MB.
    /// </summary>
    public static bool HasEnoughFreeSpace()
    {
        long spaceOccupied = Caching.spaceOccupied;
        long freeSpaace = GetFreeDiskSpace();

        return freeSpaace > hackEachBundleSize;
    }

    /// <summary>
    /// The platform query replaces the editor value when it succeeds. If it throws, the result is
    /// long.MaxValue in the editor and 0 elsewhere, which makes HasEnoughFreeSpace false.
    /// </summary>
    public static long GetFreeDiskSpace()
    {
        long freeSpace = 0L;

        if (Application.isEditor)
        {
            freeSpace = long.MaxValue;
        }

        try
        {
            freeSpace = (long)CheckDriveSpace.getAvailableSpaceInBytes(Application.persistentDataPath);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }

        Debug.Log("GetFreeDiskSpace " + freeSpace);

        return freeSpace;
    }



    /// <summary>
    /// Orders bundle names with culture-sensitive string.CompareTo; a null bundleA throws.
    /// </summary>
    public static int CompareToSortBundle(string bundleA, string bundleB)
    {
        return bundleA.CompareTo(bundleB);
    }




    public static void OnResQualityTypeChanged()
    {
    }
}
