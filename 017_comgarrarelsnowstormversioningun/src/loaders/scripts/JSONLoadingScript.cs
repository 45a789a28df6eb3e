/*
 * Loads JSON text from bundled resources or over the web, and returns it through a callback.
 * LocalLoad and WebLoad only queue work under a lock, and Update runs that work on a later frame.
 * A web load uses a WwwCache copy of the file at that version if one exists, and retries failed
 * attempts after RetryDelay. Text that was downloaded rather than read from the cache is written
 * to the cache. The callback gets null when the asset is missing or every attempt fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.snowstorm.versioning.unity.loaders;
using allalor.common.log;
using allalor.common.resources;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.garrarel.snowstorm.versioning.unity.loaders.scripts {
  /// <summary>
  /// Load Json files
  /// </summary>
  public class JSONLoadingScript : MonoBehaviour {
    protected Queue<Action> updateLoopQueue = new Queue<Action>();

    private readonly object updateLoopQueueLock = new object();

    public ushort RetryCount { get; internal set; }

    public float RetryDelay { get; internal set; }

    /// <summary>
    /// Enqueuing is locked so other threads can queue work while Update drains the queue.
    /// </summary>
    protected void QueueToUpdateLoop(Action action) {
      if (action == null) throw new ArgumentNullException("action");
      lock (updateLoopQueueLock) {
        updateLoopQueue.Enqueue(action);
      }
    }

    /// <summary>
    /// respond to update loop events
    /// </summary>
    void Update() {
      while (true) {
        Action queAction;
        lock (updateLoopQueueLock) {
          // The action runs outside the lock. Actions queued while it runs are picked up by the
          // same loop in this frame.
          if (updateLoopQueue.Count == 0) break;
          queAction = updateLoopQueue.Dequeue();
        }
        queAction();
      }
    }

    void OnDestroy() {
      lock (updateLoopQueueLock) {
        // Pending actions are dropped so none run after the component is destroyed.
        updateLoopQueue.Clear();
        updateLoopQueue = null;
      }
    }


    public void LocalLoad(string path, Action<string> completionCallback) {
      QueueToUpdateLoop(() => LocalLoad_Impl(path, completionCallback));
    }

    protected virtual void LocalLoad_Impl(string path, Action<string> completionCallback) {
      TextAsset asset = IglooResourceLoadingWrapper.Load<TextAsset>(path);

      if (asset != null) {
        completionCallback(asset.text);
      } else {
        completionCallback(null);
      }
    }

    public void WebLoad(string path, int version, Action<string> completionCallback) {
      QueueToUpdateLoop(() => StartCoroutine(WebLoad_Coroutine(path, version, completionCallback)));
    }

    protected virtual IEnumerator WebLoad_Coroutine(string path, int version, Action<string> completionCallback) {
      // Extract file name
      string fileName = path.Substring(path.LastIndexOf("/", StringComparison.InvariantCulture));

      // RetryCount counts extra attempts, so a RetryCount of 2 gives three tries.
      int numTries = 1 + (int)RetryCount;
      for (int i = 1; i <= numTries; ++i) {
        // check if file is cached locally
        bool isCached = WwwCache.HasFileCached(fileName, version);
        string queryUrl = path;
        // The cache is checked again on each attempt, and a cached copy is loaded through a file
        // URL.
        if (isCached) queryUrl = WwwCache.GetCachedUrl(fileName, version);
        
        Log.Debug("Loading template '{0}' (attempt {1} of {2}).", queryUrl, i, numTries);

        // Please note : Escaping Url is required since we have empty spaces inside our Url
        WWW www = new WWW(Uri.EscapeUriString(queryUrl));
        yield return www;

        string errorString = www.error;
        if (string.IsNullOrEmpty(errorString)) {
          completionCallback(www.text);
          // Cache file
          if(!isCached) WwwCache.WriteCache(fileName, version, www.bytes);
          // Free resources and exits (break out of for loop)
          www.Dispose();
          break;
        }
        Log.Error("Error while loading json at {0} : {1} (attempt {2} of {3}).", queryUrl, errorString, i, numTries);
        // Retry after delay, if not last try
        if (i < numTries) {
          yield return new WaitForSeconds(RetryDelay);
        } else {
          // Only after the final failed attempt does the caller get null.
          completionCallback(null);
        }
        // Free resources (we're to going to construct other)
        www.Dispose();
      }
    }
  }
}
