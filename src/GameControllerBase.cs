/*
 * Persistent singleton controller that turns Unity's start, destroy and pause messages into
 * overridable hooks. It loads scenes with a callback deferred by one frame. From Start onward it
 * checks internet reachability by fetching a fixed URL, and it hands CheckInternet back to
 * Runner.Delay after each result so the check repeats on CheckInternetInterval.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


public abstract class GameControllerBase<T> : MonoPersistent<T>
    where T : MonoBehaviour
{
    private const float CheckInternetInterval = 60;
    private const string CheckInternetUrl = "https://www.google.com";
    /// <summary>
    /// Stays false until the first check finishes.
    /// </summary>
    public bool InternetConnected { get; private set; }

    protected abstract void OnStart();

    protected virtual void OnEnd()
    {
    }

    protected virtual void OnPause()
    {
    }

    protected virtual void OnResume()
    {
    }

    private void Start()
    {
        OnStart();
        CheckInternet();
    }

    private void OnDestroy()
    {
        OnEnd();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnPause();
        }
        else
        {
            OnResume();
        }
    }

    public void LoadScene(string sceneName, Action onSuccess = null)
    {
        SceneManager.LoadScene(sceneName);
        // SceneManager.LoadScene finishes in the next frame, so onSuccess waits one frame in order
        // to run against the new scene.
        StartCoroutine(WaitOneFrame(onSuccess));
    }

    private IEnumerator WaitOneFrame(Action onSuccess)
    {
        yield return null;
        if (onSuccess != null)
        {
            onSuccess();
        }
    }

    public void CheckInternet()
    {
        StartCoroutine(CheckInternetCo());
    }

    IEnumerator CheckInternetCo()
    {
        WWW www = new WWW(CheckInternetUrl);
        yield return www;
        // Any WWW error, including a failed DNS lookup or TLS handshake, counts as disconnected.
        if (string.IsNullOrEmpty(www.error))
        {
            InternetConnected = true;
        }
        else
        {
            InternetConnected = false;
        }
        Runner.Delay(CheckInternetInterval, true, CheckInternet);
    }
}
