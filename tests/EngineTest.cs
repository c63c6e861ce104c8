using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world: no objects, time 0, no keys held, nothing saved, and no
/// checkpoint reached. Objects are built with Level.Make and Level.Box, private fields set with
/// Inspector.Set, as the example does.
/// </summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        GameManager.partOfTheGame = 0;
    }

    /// <summary>Frames of 1/60 s for that many seconds.</summary>
    protected static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Host.Step();
    }

    /// <summary>Holds the keys for one frame, then lets go for one frame.</summary>
    protected static void Press(params KeyCode[] keys)
    {
        Host.Hold(keys);
        Host.Step();
        Host.Hold();
        Host.Step();
    }

    /// <summary>Clicks the active Button on the object of that name, as a player would.</summary>
    protected static void Click(string name) =>
        UnityEngine.Object.FindObjectsOfType<Button>(false).First(b => b.gameObject.name == name).onClick.Invoke();
}
