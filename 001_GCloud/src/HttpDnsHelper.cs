/*
 * Chooses one HttpDnsBase implementation per platform at construction and forwards DNS lookups to
 * it through a lazily created shared instance. Lookups can block, run as a coroutine that waits
 * for a background result, or take a callback that Loom hands back to the main thread.
 */
using System;
using System.Collections;
using UnityEngine;

public class HttpDnsHelper {
  private static HttpDnsHelper _instance;
  private HttpDnsBase _httpDns;

  public HttpDnsHelper() {
    // Editor runs, and builds where Global.IsTencentPlatform is false, get HttpDnsNotEnable
    // whatever the target platform is.
    if (Application.isEditor || !Global.IsTencentPlatform)
    {
      this._httpDns = new HttpDnsNotEnable();
      return;
    }

    if (Application.platform == RuntimePlatform.Android) {
      this._httpDns = new HttpDnsAndroid();
    } else {
      if (Application.platform == RuntimePlatform.IPhonePlayer) {
        this._httpDns = new HttpDnsiOS();
      } else {
        this._httpDns = new HttpDnsNotEnable();
      }
    }
  }

  public static HttpDnsHelper Instance {
    get {
      if (_instance == null) {
        _instance = new HttpDnsHelper();
      }

      return _instance;
    }
  }

  public void Init() {
    this._httpDns.Init();
  }

  public string GetHostIpByHttpDNS(string hostname) {
    return this._httpDns.GetHostIpByHttpDNS(hostname);
  }

  public IEnumerator GetHostIpByHttpDNSAsync(string hostname, Action<string> onFinish) {
    string ip = string.Empty;
    bool isFinish = false;

    Loom.RunAsyncOnBackground(() =>
    {
      ip = _httpDns.GetHostIpByHttpDNS(hostname);
      isFinish = true;
    });

    // Checked once per frame, so the coroutine resumes only after the background lambda has set ip
    // and then isFinish.
    yield return new WaitUntil(() => isFinish);

    if (onFinish != null)
    {
      onFinish(ip);
    }
  }

  public void GetHostIpByHttpDNS(string hostname, Action<string> onFinish)
  {
    Loom.RunAsyncOnBackground(() =>
    {
      string ip = Instance.GetHostIpByHttpDNS(hostname);
      // Moves the callback back to the main thread, so onFinish runs there rather than on the
      // background worker.
      Loom.RunOnMainThread(() =>
      {
        if (onFinish != null)
        {
          onFinish(ip);
        }
      });
    });
  }
}
