/*
 * Loads audio clips from AssetBundles and sprites from a SpriteAtlas, with Firebase Storage as the
 * last source for clips. LoadNetClipResAsyn groups callers by asset name in loadActionDict, and
 * only the first request for a name starts any work. That work tries the persistent cache, then
 * StreamingAssets, then a Storage download. Bundles fetched from StreamingAssets or the network
 * are written into the cache folder on a background thread, so later requests take the local path.
 * loadCount tracks running coroutines. LoadAsyn must run first to set rootPath and obtain the
 * storage reference.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Firebase.Storage;
using System.Threading.Tasks;
using System;
using UnityEngine.U2D;
using System.Diagnostics;
using System.Threading;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class DNBResourceManager : MonoBehaviour
{
    /// <summary>
    /// Stays empty until LoadAsyn sets it to the persistent data folder plus "/_assets"; clipPath
    /// and every cache path are built from it.
    /// </summary>
    string rootPath = string.Empty;
    SpriteAtlas spriteAtlas;
    
    /// <summary>
    /// 进行中的 加载任务数
    /// </summary>
    int loadCount = 0;

    /// <summary>
    /// True while any coroutine that raised loadCount has not yet reached its closing decrement.
    /// </summary>
    public bool isLoading
    {
        get { return loadCount == 0 ? false : true; }
    }
    /// <summary>
    /// 储存声音和图片的资源路径虚拟类
    /// </summary>
    [SerializeField]
    ClipAssets clipAsset;

    string clipPath
    {
        get
        {
            return rootPath + "/_clips";
        }
    }

    /// <summary>
    /// Set by TaskGetStorageReference. TaskLoadNetClipResAsyn dereferences it, so it must be set
    /// before any download starts.
    /// </summary>
    StorageReference storageReference;

    /// <summary>
    /// 协议方法
    /// </summary>
    private class LoadAction
    {
        /// <summary>
        /// The Call methods below raise these events only when a handler is attached, so a request
        /// whose callbacks are all null is still valid.
        /// </summary>
        public event Action finishEvent;
        public event Action<string> failedEvent;
        public event Action<float> progressEvent;

        public void CallFinishEvent()
        {
            if (finishEvent != null)
            {
                finishEvent();
            }
        }

        public void CallFailedEvent(string s)
        {
            if (failedEvent != null)
            {
                failedEvent(s);
            }
        }

        public void CallProgressEvent(float f)
        {
            if (progressEvent != null)
            {
                progressEvent(f);
            }
        }
    }

    /// <summary>
    /// 资源下载事件映射
    /// </summary>
    Dictionary<string, LoadAction> loadActionDict = new Dictionary<string, LoadAction>();

    /// <summary>
    /// 载入clip资源
    /// </summary>
    /// <param name="clipName"></param>
    /// <returns></returns>
    public AudioClip GetClip(string clipName)
    {
        // Clips reach clipAsset only through the AddClip calls in the loaders below, so callers
        // should ask for a clip after the finish callback of LoadNetClipResAsyn has run.
        return clipAsset.GetClip(clipName);
    }

    private void Awake()
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        Debug.Log("载入MySpriteAtlas");
        spriteAtlas = Resources.Load<SpriteAtlas>("MySpriteAtlas");
        Debug.Log("载入New Clip Assets");
        // This replaces any clipAsset set in the Inspector; Resources.Load gives null if no asset
        // with this name exists under Resources.
        clipAsset = Resources.Load<ClipAssets>("New Clip Assets");
        sw.Stop();
        Debug.Log("载入newclipAssets 和spriteatlas 花费" + sw.ElapsedMilliseconds);
    }

    /// <summary>
    /// 在游戏启动的时候创建资源路径
    /// </summary>
    public void LoadAsyn(StageConfig stageConfig)
    {
        // The cache folder is created up front, so the background WriteAllBytes calls into
        // clipPath have a directory to write to.
        rootPath = Application.persistentDataPath + "/_assets";
        Debug.Log("Call LoadAsyn");
        if (!Directory.Exists(clipPath))
        {
            Directory.CreateDirectory(clipPath);
            Debug.Log("创建路径");
        }
        // Getting the Storage root is left to a coroutine because FirebaseSetup.storage may still
        // be null at this point.
        StartCoroutine(TaskGetStorageReference());
    }

    /// <summary>
    /// 载入本地clip
    /// </summary>
    /// <param name="clipFileNameList"></param>
    public void LoadLocalClipAsset(List<string> clipFileNameList)
    {
        Debug.Log("开始载入本地clip文件");
        foreach (string fileName in clipFileNameList)
        {
            // Each name gets its own coroutine, so the loads run side by side. Names with no
            // cached file end at once, with no callback.
            StartCoroutine(TaskLoadLocalClipResAsyn(fileName));
        }
    }

    IEnumerator TaskGetStorageReference()
    {
        // loadCount rises before the first yield, so isLoading is already true when LoadAsyn
        // returns.
        loadCount++;
        yield return null;
        Debug.Log("开始等待firebaseSetup");
        // Polls once per frame until FirebaseSetup.storage is set; while it stays null, this
        // coroutine keeps isLoading true.
        while (FirebaseSetup.storage == null)
        {
            yield return null;
        }
        
        Debug.Log("开始获取FirebaseStorage");
        storageReference = FirebaseSetup.storage.RootReference;
        Debug.Log("得到StorageReference");
        loadCount--;
    }

    /// <summary>
    /// 携程 载入并且保存 预置资源 如声音文件
    /// </summary>
    /// <param name="fileNameList"></param>
    /// <returns></returns>
    IEnumerator TaskLoadSteamingAssetsClip(List<string> fileNameList)
    {
        loadCount++;
        yield return null;
        for (int i = 0; i < fileNameList.Count; i++)
        {
            string fileName = fileNameList[i];
            string path = Application.streamingAssetsPath + "/clips/" + fileName;
            Debug.Log("[ResourceManager]开始载入从预置中 :" + path);
            WWW request = new WWW(path);
            yield return request;
            if (string.IsNullOrEmpty(request.error))
            {
                AssetBundle ab = request.assetBundle;
                // Only the first AudioClip in the bundle is kept, stored under the file name, so
                // each bundle must contain at least one clip.
                AudioClip asset = ab.LoadAllAssets<AudioClip>()[0];
                clipAsset.AddClip(fileName, asset);
                Debug.Log("[ResourceManager] 载入本地资源成功从预置中:" + path);
                // The bytes and the save path are read into locals here on the main thread. The
                // worker thread then does only the file write, so disk I/O doesn't stall the
                // frame.
                var myBytes = request.bytes;
                var savePath = clipPath + "/" + fileName;
                Thread writeThread = new Thread(
                    () =>
                    {
                        File.WriteAllBytes(savePath, myBytes);
                        Debug.Log("[ResourceManager] 写入资源完毕:" + savePath);
                    });
                writeThread.Start();

                // Relies on the entry that LoadNetClipResAsyn created. Waiting callers are told
                // once, and the entry is removed so a later request for the name starts a fresh
                // load.
                loadActionDict[fileName].CallFinishEvent();
                loadActionDict.Remove(fileName);
            }
            else
            {
                Debug.Log("[ResourceManager]预置载入失败:" + path + "==>" + request.error);
                // On failure the LoadAction stays in the dictionary, and the network coroutine
                // takes over notifying it.
                StartCoroutine(TaskLoadNetClipResAsyn(fileName));
            }
        }

        Debug.Log("[ResourceManager] 从预置中载入资源完毕");

        loadCount--;
    }

    /// <summary>
    /// Loads cached bundles one after another in a single coroutine and skips names with no cached
    /// file. Unlike the single-name overload, it raises no LoadAction events.
    /// </summary>
    IEnumerator TaskLoadLocalClipResAsyn(List<string> fileList)
    {
        loadCount++;
        yield return null;
        for (int i = 0; i < fileList.Count; i++)
        {
            string path = clipPath + "/" + fileList[i];
            if (File.Exists(path))
            {
                Debug.Log("[ResourceManager]开始载入 :" + path);

                AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
                yield return request;
                AssetBundle ab = request.assetBundle;
                if (ab != null)
                {
                    AudioClip asset = ab.LoadAllAssets<AudioClip>()[0];
                    clipAsset.AddClip(fileList[i], asset);
                    Debug.Log("[ResourceManager] 载入本地资源成功:" + path);
                }
                else
                {
                    Debug.Log("[ResourceManager] 载入本地资源失败请检查:" + path);
                }
            }
        }

        Debug.Log("载入本地clip完毕");
        loadCount--;
    }

    IEnumerator TaskLoadLocalClipResAsyn(string fileName)
    {
        loadCount++;
        string path = clipPath + "/" + fileName;
        if (File.Exists(path))
        {
            Debug.Log("[ResourceManager]开始载入 :" + path);

            AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
            yield return request;
            AssetBundle ab = request.assetBundle;
            if (ab != null)
            {
                AudioClip asset = ab.LoadAllAssets<AudioClip>()[0];
                clipAsset.AddClip(fileName, asset);
                Debug.Log("[ResourceManager] 载入本地资源成功:" + path);

                // LoadLocalClipAsset loads cached files that no request is waiting on, so there may be
                // no entry.
                LoadAction loadAction;
                if (loadActionDict.TryGetValue(fileName, out loadAction))
                {
                    loadAction.CallFinishEvent();
                    loadActionDict.Remove(fileName);
                }
            }
            else
            {
                // A failed local bundle is reported with a fixed message; this path does not fall
                // back to StreamingAssets or the network.
                Debug.Log("[ResourceManager] 载入本地资源失败请检查:" + path);
                LoadAction loadAction;
                if (loadActionDict.TryGetValue(fileName, out loadAction))
                {
                    loadAction.CallFailedEvent("load failed");
                    loadActionDict.Remove(fileName);
                }
            }
        }
        loadCount--;
    }

    /// <summary>
    /// A request for a name already in progress only adds its callbacks. For example, two calls for
    /// one asset in the same frame share one LoadAction and one load, and both finish actions run
    /// when it completes. Null callbacks are skipped.
    /// </summary>
    public void LoadNetClipResAsyn(string assetName, Action<float> progressAction, Action finishAction, Action<string> failedAction)
    {
        bool needLoad = false;
        LoadAction loadAction = null;
        if (!loadActionDict.TryGetValue(assetName, out loadAction))
        {
            loadAction = new LoadAction();

            loadActionDict.Add(assetName, loadAction);

            needLoad = true;
        }

        if (failedAction != null)
        {
            loadAction.failedEvent += failedAction;
        }
        if (finishAction != null)
        {
            loadAction.finishEvent += finishAction;
        }
        if (progressAction != null)
        {
            loadAction.progressEvent += progressAction;
        }

        if (needLoad)
        {
            // A cached copy in clipPath is used first. Otherwise StreamingAssets is tried, and
            // that loader falls back to the network download.
            if (File.Exists(clipPath + "/" + assetName))
            {
                StartCoroutine(TaskLoadLocalClipResAsyn(assetName));
            }
            else
            {
                // The StreamingAssets loader takes a list, so the single name is wrapped in one.
                List<string> assetNameList = new List<string>();
                assetNameList.Add(assetName);
                StartCoroutine(TaskLoadSteamingAssetsClip(assetNameList));
            }
        }
    }

    /// <summary>
    /// 携程 下载 服务器clip et资源 并且 保存资源
    /// </summary>
    /// <param name="assetName"></param>
    /// <returns></returns>
    IEnumerator TaskLoadNetClipResAsyn(string assetName)
    {
        loadCount++;

        // The entry must exist. This coroutine starts only from TaskLoadSteamingAssetsClip, after
        // LoadNetClipResAsyn has created the entry.
        LoadAction loadAction = loadActionDict[assetName];
        StorageReference localRef = storageReference.Child("Resources/clips/" + assetName);
        Debug.Log("[Resource]获取url:" + localRef.Path);
        Task<Uri> getUrlTask = localRef.GetDownloadUrlAsync();
        // The Firebase Task is polled each frame through WaitUntil, so the code after it keeps
        // running on Unity's main thread.
        WaitUntil waitUrl = new WaitUntil(() => getUrlTask.IsCompleted);
        yield return waitUrl;

        if (!getUrlTask.IsCanceled && !getUrlTask.IsFaulted)
        {

            WWW www = new WWW(getUrlTask.Result.ToString());

            // One WaitForSeconds is reused, so progress is reported about every 0.05 s while the
            // download runs, rather than every frame.
            WaitForSeconds waitWWW = new WaitForSeconds(0.05f);

            while (!www.isDone)
            {
                yield return waitWWW;
                loadAction.CallProgressEvent(www.progress);
            }

            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log("[ResourceManager]下载成功:" + assetName);
                AssetBundle ab = www.assetBundle;
                AssetBundleRequest loadAsyn = ab.LoadAllAssetsAsync<AudioClip>();
                yield return loadAsyn;
                // The `as` cast stores null if the first loaded asset is not an AudioClip.
                clipAsset.AddClip(assetName, loadAsyn.asset as AudioClip);

                // Callers are notified before the cache write starts, so a finish handler can't
                // assume the file is on disk yet.
                loadAction.CallFinishEvent();

                var savePath = clipPath + "/" + assetName;
                var myBytes = www.bytes;

                Thread writeThread = new Thread(
                    () =>
                    {
                        Debug.Log("开始写入");
                        System.IO.File.WriteAllBytes(savePath, myBytes);
                        Debug.Log("写入完毕");
                    });
                writeThread.Start();

            }
            else
            {
                Debug.Log("[ResourceManager] 下载失败:" + assetName);
                loadAction.CallFailedEvent(www.error);
            }
        }
        else
        {
            Debug.Log("[ResourceManager] 获取url失败:" + assetName);
            loadAction.CallFailedEvent("404 not found");
        }


        // The entry is removed on success and on both failure paths, so a later call for the same
        // name starts a new attempt with a new LoadAction.
        loadCount--;
        loadActionDict.Remove(assetName);
    }

    public Sprite GetSprite(string key)
    {
        // A missing key logs an error, and the caller gets null rather than an exception.
        Sprite sp = spriteAtlas.GetSprite(key);


        if (sp == null)
        {
            Debug.LogError("没从图集找到 " + key);
        }

        return sp;
    }
}
