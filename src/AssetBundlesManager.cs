/*
 * Runs one background download queue for asset bundles as a Unity component. Awake registers the
 * first instance, decides whether downloading is allowed, clears the cache when the bundle version
 * rises and records network reachability. Every 100th frame, once past the boot UI and outside
 * FE_Loading, Update rebuilds remainBundleList if level progress or reachability changed. It then
 * starts the next download when the current AssetBundlesLoader has finished. GetDownloadProgress
 * turns the remaining count and the current loader's progress into a percentage.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundlesManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances return early from Awake, Start and
    /// Update.
    /// </summary>
    public static AssetBundlesManager instance;

    /// <summary>
    /// Restored from PlayerPrefs in Awake and switched on once the Distance_Multiplyer common value
    /// is "1" or GlobleLevelProgress exceeds 1.
    /// </summary>
    public static bool EnableDownload = false;
    public static AssetBundlesLoader levelBundleLoader;
    public static bool BetaDisable = false;

    public static bool DownloadBundles = true;

    AssetBundlesLoader currentLoader = null;
    public AssetBundlesLoader CurrentLoader { get { return currentLoader; } }

    [HideInInspector]
    public List<AssetBundlesDataBase.BundlesDataPair> remainBundleList = new List<AssetBundlesDataBase.BundlesDataPair>();

    bool hasInitAtLaunch = false;

    /// <summary>
    /// Starts at -10 so levelProgressChanged stays true until CalculateRemainBundleList records a
    /// real progress.
    /// </summary>
    int lastCheckLevelProgress = -10;
    bool internetReachabilityChanged = false;
    [HideInInspector]
    public NetworkReachability curInternetReachability = NetworkReachability.NotReachable;

    bool levelProgressChanged
    {
        get
        {
            return lastCheckLevelProgress != (int)DataDictionary.Instance.GlobleLevelProgress;
        }
    }

    public static bool HasPassBootUpUI = false;

    void Awake()
    {
        if ((instance != null) && (instance.GetInstanceID() != GetInstanceID()))
        {
            return;
        }

        instance = this;
        Caching.maximumAvailableDiskSpace = AssetBundlesUtility.maximumCachingSpace;
        EnableDownload = PlayerPrefs.GetInt("AssetBundleEnableDownload", 0) == 1;

        if (DataDictionary.Instance.CommomDataList[ DataDictionary.CommomData.Distance_Multiplyer ] == "1" || DataDictionary.Instance.GlobleLevelProgress > 1)
        {
            EnableDownload = true;
        }

        bool isLowRes = BaseBuildDifferenceService.IsLowResQuality;

        CheckBundlesVersion();

        UpdateCheckInternetReachability();
    }

    void Start()
    {
        if ((instance != null) && (instance.GetInstanceID() != GetInstanceID()))
        {
            return;
        }
    }

    void Update()
    {
        //如果bootui
        if (!HasPassBootUpUI)
        {
            return;
        }

        if (BetaDisable)
        {
            //不加载bundle
            return;
        }

        if ((instance != null) && (instance.GetInstanceID() != GetInstanceID()))
        {
            return;
        }

        // The rest runs only every 100th frame, which limits how often the cache and list checks
        // happen.
        if (Time.frameCount % 100 != 0)
        {
            return;
        }


        //检查系统開關
        if (!EnableDownload)
        {
            if (DataDictionary.Instance.CommomDataList[ DataDictionary.CommomData.Distance_Multiplyer ] == "1" || DataDictionary.Instance.GlobleLevelProgress > 1)
            {
                EnableDownload = true;
            }
        }



        if (!HasSystemEnable())
        {
            return;
        }


        if (string.Compare(Application.loadedLevelName, "FE_Loading") == 0)
        {
            //Loading界面唔算
            return;
        }

        UpdateCheckInternetReachability();

        //检查total list
        if (!hasInitAtLaunch || levelProgressChanged || internetReachabilityChanged)
        {
            // Flags are cleared before the rebuild so each change causes one rebuild.
            hasInitAtLaunch = true;
            internetReachabilityChanged = false;
            CalculateRemainBundleList();
        }


        //检查下载进度
        UpdateDownloadTask();
    }

    /// <summary>
    /// Records a reachability change for Update to act on; the call from Awake seeds
    /// curInternetReachability.
    /// </summary>
    void UpdateCheckInternetReachability()
    {
        if (curInternetReachability != Application.internetReachability)
        {
            curInternetReachability = Application.internetReachability;
            internetReachabilityChanged = true;
        }
    }

    bool HasSystemEnable()
    {
        return EnableDownload && Caching.enabled && Caching.ready;
    }

    /// <summary>
    /// Starts a new loader only when none is running, unlinking the finished one first. With no
    /// network nothing starts and currentLoader is kept, so FindNextBundleToDownload can still drop
    /// its entry later.
    /// </summary>
    void UpdateDownloadTask()
    {
        bool hasDownloadTask = false;

        if (currentLoader != null)
        {
            if (currentLoader.finishLoaded == false)
            {
                hasDownloadTask = true;
            }
        }
        if (!hasDownloadTask)
        {
            if (currentLoader != null)
            {
                currentLoader.DislinkObj(false);
            }


            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                AssetBundlesDataBase.BundlesDataPair bundleInfoToDownload = AssetBundlesUtility.FindNextBundleToDownload(ref remainBundleList, currentLoader);

                currentLoader = null;
                if (bundleInfoToDownload != null)
                {
                    currentLoader = new AssetBundlesLoader();
                    // Background loads only fill the cache; the extracted asset is released by
                    // DislinkObj on the next round.
                    currentLoader.onlyDownload = true;
                    StartCoroutine(currentLoader.LoadBundle<GameObject>(bundleInfoToDownload));
                }
            }
        }
    }


    /// <summary>
    /// Each bundle counts 100 points. With total 5, remain 2 and the loader at 0.4: round(100 * (40
    /// + 300) / 500) = 68. remain includes the bundle in progress, and total 0 gives remain 0, so
    /// the division never sees zero.
    /// </summary>
    public int GetDownloadProgress()
    {
        int curLoadingProgress = 0;
        int curProgress = 0;
        if (currentLoader != null)
        {
            curLoadingProgress = Mathf.RoundToInt(currentLoader.GetDownloadProgress() * 100);
        }
        List<AssetBundlesDataBase.BundlesDataPair> tempList = new List<AssetBundlesDataBase.BundlesDataPair>();
        int total = 0;
        int remain = AssetBundlesUtility.GetAllRemainBundleToDownload(ref tempList, currentLoader, out total);
        if (remain == 0)
        {
            return 100;
        }

        // (<已完成> + <該項>)/總數 * 100  取整
        curProgress = Mathf.RoundToInt(100f * (curLoadingProgress + (((total - remain) * 100))) / (total * 100f));
        curProgress = Mathf.Clamp(curProgress, 0, 99);//唔到100% 以防過利時關咗
        return curProgress;
    }



    /// <summary>
    /// Rebuilds remainBundleList from scratch and records the progress it was built for, which
    /// clears levelProgressChanged; returns the remaining count.
    /// </summary>
    public int CalculateRemainBundleList()
    {
        lastCheckLevelProgress = (int)DataDictionary.Instance.GlobleLevelProgress;
        remainBundleList.Clear();
        int total = 0;
        return AssetBundlesUtility.GetAllRemainBundleToDownload(ref remainBundleList, currentLoader, out total);
    }



    /// <summary>
    /// GetLatestVersion(null) returns the default version, so the cache is cleared only when that
    /// default exceeds the stored value. A missing key compares against lastReleaseVersion. The
    /// current value is saved on every launch.
    /// </summary>
    void CheckBundlesVersion()
    {
        string saveVersionKeyName = "keyForBundlesVersion";
        int lastRecordVersion = AssetBundlesUtility.lastReleaseVersion;
        if (PlayerPrefs.HasKey(saveVersionKeyName))
        {
            lastRecordVersion = PlayerPrefs.GetInt(saveVersionKeyName);
        }

        int curVersion = AssetBundlesUtility.GetLatestVersion(null);

        if (curVersion > lastRecordVersion)
        {
            Caching.CleanCache();
        }

        PlayerPrefs.SetInt(saveVersionKeyName, curVersion);
    }
}
