using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (the Main view on a fresh data folder) and runs its frames.
/// </summary>
public static class GameHarness
{
    public const float FrameTime = 1 / 30f;

    /// <summary>A new process would start with no singletons: the statics that held the last game go.</summary>
    public static void Reset(string dataPath = null)
    {
        Engine.Reset();
        foreach (var assembly in new[] { typeof(UIController).Assembly, typeof(Engine).Assembly })
        {
            foreach (var type in assembly.GetTypes().SelectMany(Bases).Distinct())
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.IsLiteral ? null : field.GetValue(null);
                    if (value is System.Collections.IDictionary cache && assembly == typeof(Engine).Assembly)
                        cache.Clear();
                    else if (value != null && !field.IsInitOnly && !value.GetType().IsValueType && (value.GetType().Assembly == assembly || value.GetType().Assembly == typeof(UIController).Assembly))
                        field.SetValue(null, null);
                }
            }
        }
        typeof(UIButton).GetField("_isProcessing", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        typeof(PlayerPrefs).GetField("_file", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
    }

    static System.Collections.Generic.IEnumerable<Type> Bases(Type type)
    {
        for (var t = type; t != null && !t.ContainsGenericParameters; t = t.BaseType)
            yield return t;
    }

    /// <summary>Starts Main on a fresh data folder (or the given one) and runs a second of frames.</summary>
    public static GameObject Start(string dataPath = null)
    {
        Reset(dataPath);
        var main = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Main"));
        Run(1);
        return main;
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += FrameTime)
            Engine.Frame(FrameTime);
    }

    /// <summary>Runs frames at the pace of the clock, so replies from other threads arrive in game time as they would, until the condition holds.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds = 5)
    {
        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
                return false;
            Thread.Sleep(2);
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
        }
        return true;
    }

    public static GameObject Find(string name)
    {
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name);
        return found == null ? null : found.gameObject;
    }

    /// <summary>Clicks the active object of that name and runs a second of frames.</summary>
    public static void Click(string name)
    {
        Assert.True(Engine.Click(Find(name)), "click " + name);
        Run(1);
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    /// <summary>The texts of every active object, so a test can look for a message on screen.</summary>
    public static string Screen()
    {
        return string.Join("\n", UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text));
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
