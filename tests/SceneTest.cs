using System;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the start's scene from an empty save, its first frames run.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Load();
    }

    protected static void Load()
    {
        Time.timeScale = 1;
        Scene.Build();
        Host.Run(0.1f);
    }

    protected static void Reload()
    {
        Host.Unload();
        Load();
    }

    public void Dispose()
    {
        Host.Unload();
    }

    protected static T Ability<T>() where T : Ability
    {
        return Player.Instance.GetAbility<T>();
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Plays lines as the start reads them; none may answer with an error.
    /// </summary>
    protected static void Play(params string[] lines)
    {
        foreach (var line in lines)
        {
            Assert.Null(Program.Do(line));
        }
    }
}
