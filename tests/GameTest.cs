using System;
using System.IO;
using System.Reflection;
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

    /// <summary>
    /// A behaviour as its scene holds it: an inactive object whose unset object references are
    /// filled, each with a new child named after its field (game behaviours among them wired in
    /// turn, to the given depth). SetActive(true) then runs Awake and OnEnable.
    /// </summary>
    protected static T Scene<T>(string name = null, Transform parent = null, int depth = 2) where T : Component
    {
        T c = MakeInactive<T>(name, parent);
        Wire(c, depth);
        return c;
    }

    protected static void Wire(Component c, int depth = 2)
    {
        for (Type t = c.GetType(); t.Assembly == typeof(MenuView).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                if (!serialized || (f.GetValue(c) as UnityEngine.Object) != null)
                    continue;
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, Make<Transform>(f.Name, c.transform).gameObject);
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                {
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(c.transform);
                    Component added = go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType);
                    f.SetValue(c, added);
                    if (depth > 1 && f.FieldType.Assembly == typeof(MenuView).Assembly)
                        Wire(added, depth - 1);
                }
            }
    }
}
