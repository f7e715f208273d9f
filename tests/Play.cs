using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as README says, from empty saved progress, and runs the start's commands.</summary>
static class Play
{
    public static StringWriter Out;
    public static PlayerBehaviour Detective { get { return GameManager.Instance.Detective; } }
    public static PlayerBehaviour Girl { get { return GameManager.Instance.Girl; } }

    public static void Start(params string[] commands)
    {
        PlayerPrefs.DeleteAll();
        Out = new StringWriter();
        Console.SetOut(Out);
        Game.Start();
        Host.Frame();
        Do(commands);
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Game.Run(command);
    }

    /// <summary>From the main menu into level 1 (scene 2), with the hero picked.</summary>
    public static void Level(string hero = "DetectiveButton")
    {
        Start("click Play", "click Level1", "click " + hero);
    }

    public static GameObject Find(string name)
    {
        return GameObject.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name);
    }

    public static T Find<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }
}
