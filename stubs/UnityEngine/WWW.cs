// Stand-in for the Unity engine (UnityEngine): WWW doing real HTTP GETs with System.Net.Http, Caching (a folder of downloaded bundles) and AssetBundle (its contents cannot be read here).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;
        byte[] result = new byte[0];
        string failure;

        // A GET of the url (the answer is also kept in cacheFile when one is named).
        public WWW(string url) : this(url, null) { }
        WWW(string url, string cacheFile)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    if (cacheFile != null && File.Exists(cacheFile)) { result = File.ReadAllBytes(cacheFile); return; }
                    using (var response = await client.GetAsync(url, cancel.Token))
                    {
                        result = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    if (cacheFile != null && failure == null) { Directory.CreateDirectory(Caching.Folder); File.WriteAllBytes(cacheFile, result); }
                }
                catch (Exception e) { failure = e.GetBaseException().Message; }
            });
        }
        // The request runs on while a frame lasts: an answer that comes within a frame's time is there at the next look.
        public bool isDone => task.Wait((int)(Engine.DeltaTime * 1000f));
        public float progress => isDone ? 1f : 0f;
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        // Reading the answer before it came waits for it.
        public byte[] bytes { get { task.Wait(); return result; } }
        public string error { get { task.Wait(); return failure; } }
        public AssetBundle assetBundle => isDone && failure == null ? new AssetBundle() : null;
        public void Dispose() => cancel.Cancel();

        // Downloads once and keeps the file in the cache folder by url and version.
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, Caching.enabled ? Caching.PathOf(url, version) : null);
    }

    public static class Caching
    {
        internal static string Folder => Path.Combine(Application.persistentDataPath, "Cache");
        internal static string PathOf(string url, int version)
        {
            using (var sha = System.Security.Cryptography.SHA1.Create())
                return Path.Combine(Folder, string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(url)).Select(b => b.ToString("x2"))) + "_" + version);
        }
        public static bool enabled { get; set; } = true;
        public static bool ready => true;
        public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
        public static long spaceOccupied => Directory.Exists(Folder) ? new DirectoryInfo(Folder).GetFiles().Sum(f => f.Length) : 0L;
        public static bool IsVersionCached(string url, int version) => File.Exists(PathOf(url, version));
        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }

    // A bundle's contents are in the engine's own format, which cannot be read here: it holds no assets.
    public class AssetBundle : Object
    {
        public Object mainAsset => null;
        public Object Load(string name, Type type) => null;
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }
}
