using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WWW = UnityEngine.WWW;

public class AssetBundlesLoader
{
    /// <summary>
    /// Asset produced by the last LoadBundle call; it is null until extraction succeeds and stays
    /// null whenever loading fails.
    /// </summary>
    public UnityEngine.Object Obj;
    /// <summary>
    /// Set true once the coroutine stops waiting on this bundle, including after failures and after
    /// a 60-second stall, so it does not imply success.
    /// </summary>
    public bool finishLoaded = false;
    /// <summary>
    /// True once the download ended without error, even if the bundle or its asset later turns out
    /// null.
    /// </summary>
    bool successLoaded = false;

    /// <summary>
    /// Set by the caller before LoadBundle; it gives low thread priority and forces the polling
    /// path even for cached bundles.
    /// </summary>
    public bool onlyDownload = false;
    public bool loadScene = false;

    ThreadPriority priority = ThreadPriority.Normal;
    /// <summary>
    /// Last WWW progress value (0 to 1) that moved by at least 0.005; also the baseline for stall
    /// detection.
    /// </summary>
    float downloadProgress = 0;

    AssetBundle assetBundle = null;
    public AssetBundlesDataBase.BundlesDataPair bundleInfo;

    /// <summary>
    /// Real time of the last noticeable progress change; more than 60 seconds since then counts as
    /// a stall.
    /// </summary>
    float lastCheckTimeCounter;


    public IEnumerator LoadBundle<T>(AssetBundlesDataBase.BundlesDataPair bundleToLoad) where T : UnityEngine.Object
    {
        // State is reset before anything yields, so a caller polling finishLoaded never sees
        // values left from an earlier call.
        Obj = null;
        finishLoaded = false;
        successLoaded = false;
        bundleInfo = bundleToLoad;

        string url = AssetBundlesUtility.MakeBundleUrl(bundleInfo);
        // The url/version pair matches the one CheckIsBundlesCached uses, so cache checks and
        // downloads agree on which entry they mean.
        int version = AssetBundlesUtility.GetLatestVersion(bundleInfo);

        string assetName = string.Empty;
        string assetPath = bundleInfo.pathInProjectForEditor;

        if (AssetBundlesManager.BetaDisable)
        {
            //beta版本不检查和下载
            yield break;
        }

        //编辑器资源加载
        if (Application.isEditor)
        {
            // In the editor the asset is read straight from its project path, and the call reports
            // finished and successful even when the path is empty or nothing is found.
            if (!string.IsNullOrEmpty(assetPath))
            {
                Obj = Resources.LoadAssetAtPath(assetPath, typeof(T));
            }
            finishLoaded = true;
            successLoaded = true;
            if (Obj == null)
            {
                Debug.LogError("Asset not found at path: " + assetPath);
            }
            yield break;
        }

        
        //检查磁盘空间
        bool isCached = Caching.IsVersionCached(url, version);
        Debug.LogError("isCached: " + isCached + ": " + url);
        // An uncached bundle needs download permission and free space; if either is missing, the
        // call ends with finishLoaded set and no asset.
        if (!isCached)
        {
            if (!AssetBundlesManager.EnableDownload)
            {
                finishLoaded = true;
                yield break;
            }
            if (!AssetBundlesUtility.HasEnoughFreeSpace())
            {
                // The no-space message appears only when IG_HUDPage.Instance is null and
                // FE_MainMap.instance exists.
                if (IG_HUDPage.Instance == null && FE_MainMap.instance != null)
                {
                    FE_MainMap.instance.ShowMessageBox(EUIMessageType.NotEnoughSpace, "LOC_UI_DOWNLOADING_TITLE", "LOC_UI_DOWNLOADING_NOSPEACE_TEXT", "LOC_UI_DOWNLOADHINT_BUTTON", string.Empty);
                }
                finishLoaded = true;
                yield break;
            }
        }

        bool wwwConnectSuccess = true;


        if (!Caching.enabled)
        {
            Debug.LogError("Download fail: Caching not enabled");
            wwwConnectSuccess = false;
            downloadProgress = 0f;
            lastCheckTimeCounter = Time.realtimeSinceStartup;

            finishLoaded = true;
            yield break;
        }

        // Waits frame by frame until the cache system is ready, since LoadFromCacheOrDownload
        // works through it.
        while (!Caching.ready)
        {
            yield return null;
        }



        Debug.LogError("LoadFromCacheOrDownload begin: " + url);

        // The using block disposes the WWW when the coroutine ends, whether by a yield break or by
        // running to the end.
        using (WWW download = WWW.LoadFromCacheOrDownload(url, version))
        {
            downloadProgress = 0f;
            lastCheckTimeCounter = Time.realtimeSinceStartup;

            // Scene loads get high priority, background downloads low, everything else normal.
            if (loadScene)
            {
                priority = ThreadPriority.High;
            }
            else if (onlyDownload)
            {
                priority = ThreadPriority.Low;
            }
            else
            {
                priority = ThreadPriority.Normal;
            }
            if (download != null)
            {
                download.threadPriority = priority;

                // A cached bundle needed now is awaited directly; background downloads and
                // uncached bundles are polled each frame so progress and stalls can be tracked.
                if (onlyDownload == false && isCached == true)
                {
                    //如果资源已经在缓存中，可以直接使用
                    Debug.LogError("yield type: 1: " + url);
                    yield return download;
                }
                else
                {
                    Debug.LogError("yield type: 2: " + url);

                    //下载
                    for (; download.error == null && !download.isDone; )
                    {
                        // A change below 0.005 counts as no progress; for example, 0.302 against a
                        // recorded 0.300 leaves the stall timer running.
                        if (Mathf.Abs(download.progress - downloadProgress) < 0.005f)
                        {
                            //检查下载超时
                            if (Time.realtimeSinceStartup - lastCheckTimeCounter > 60f)
                            {
                                Debug.LogError("download timeout, current progress = " + download.progress + " " + downloadProgress + " " + Time.realtimeSinceStartup + " " + lastCheckTimeCounter);
                                bool dontStopThisDownload = true;
                                // With dontStopThisDownload true, a stall marks the loader
                                // finished but keeps polling, so a caller waiting on finishLoaded
                                // moves on while the WWW continues.
                                if (dontStopThisDownload)
                                {
                                    finishLoaded = true;
                                }
                                else
                                {
                                    wwwConnectSuccess = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A larger change resets the stall timer and records the new progress.
                            lastCheckTimeCounter = Time.realtimeSinceStartup;
                            downloadProgress = download.progress;
                        }
                        yield return null;
                    }
                }
            }

            // Set before the result checks so every remaining exit leaves the loader finished.
            finishLoaded = true;

            if (download == null || (download != null && (download.error != null || !wwwConnectSuccess)))
            {
                Debug.LogError("curTime " + Time.realtimeSinceStartup);
                Debug.LogError("download == null " + (download == null));
                Debug.LogError("wwwConnectSuccess " + wwwConnectSuccess);
                Debug.LogError("LoadFromCacheOrDownload fail: " + url);
                if (download != null)
                {
                    Debug.LogError("download : " + download);
                    Debug.LogError("download error: " + download.error);
                    Debug.LogError("download progress: " + download.progress);
                    Debug.LogError("download isDOne: " + download.isDone);
                }
                Debug.LogError("download yield break");
                yield break;
            }

            Debug.Log("LoadFromCacheOrDownload success: " + url);
            successLoaded = true;

            Debug.Log("uncompression: " + url);

            try
            {
                // A null bundle here ends the call with successLoaded true but Obj null.
                assetBundle = download.assetBundle;
                if (assetBundle == null)
                {
                    yield break;
                }
                Debug.Log("begin to load asset bundle asset " + assetName);
                // assetName is never filled in this method, so the bundle's mainAsset becomes Obj.
                if (assetName == string.Empty || assetName == null)
                {
                    Obj = assetBundle.mainAsset;
                }
                else
                {
                    Obj = assetBundle.Load(assetName, typeof(T));
                }
                // Unload(false) frees the bundle data but keeps Obj usable; scene bundles stay
                // loaded so the scene can be loaded from them.
                if (!loadScene)
                {
                    assetBundle.Unload(false);
                    assetBundle = null;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
                yield break;
            }
        }
    }

    /// <summary>
    /// Drops Obj and unloads a bundle still held, which only loadScene loads leave behind;
    /// unloadAll true also destroys objects loaded from it. AssetBundlesManager calls this with
    /// false before starting the next download.
    /// </summary>
    public void DislinkObj(bool unloadAll = false)
    {
        if (Obj != null)
        {
            Obj = null;
        }

        if (assetBundle)
        {
            assetBundle.Unload(unloadAll);
            assetBundle = null;
        }
    }

    /// <summary>
    /// Unloads a held scene bundle while keeping its loaded objects, but leaves the assetBundle
    /// field set.
    /// </summary>
    public void UnloadSceneBundle()
    {
        if (Obj != null)
        {
            Obj = null;
        }

        if (assetBundle)
        {
            assetBundle.Unload(false);
        }
    }

    /// <summary>
    /// Returns the 0 to 1 value recorded by the polling loop; it stays 0 when a cached bundle is
    /// awaited directly.
    /// </summary>
    public float GetDownloadProgress()
    {
        return downloadProgress;
    }
}
