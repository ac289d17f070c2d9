using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A delayed call run as a coroutine on RunController.
/// </summary>
public class Runner
{
    public static Runner Delay(float delay, bool ignoreTimeScale, Action action)
    {
        Runner runner = new Runner();
        RunController.Instance.StartCoroutine(runner.DelayCo(delay, ignoreTimeScale, action));
        return runner;
    }

    /// <summary>
    /// Counts frame times, unscaled when ignoreTimeScale is set, until delay is reached.
    /// </summary>
    IEnumerator DelayCo(float delay, bool ignoreTimeScale, Action action)
    {
        float time = 0;
        while (time < delay)
        {
            yield return null;
            time += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        action.Execute();
    }
}
