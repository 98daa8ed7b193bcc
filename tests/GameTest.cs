using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state (singletons, static events, Progress): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a clean engine, a new temp data folder and a new game.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset(DataPath);
    }

    public virtual void Dispose()
    {
        Engine.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }

    /// <summary>A new active object with the component (under parent, if given).</summary>
    protected static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// As Make, but the object starts inactive, so the test sets the fields a scene would before
    /// SetActive(true) runs Awake and OnEnable.
    /// </summary>
    protected static T MakeInactive<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(parent);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
