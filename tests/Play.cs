using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through its commands, with the player's files in a folder of the test's own and
/// its log captured.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    protected readonly string Data = Directory.CreateTempSubdirectory().FullName;

    protected Play()
    {
        Console.SetError(Log);
        Application.persistentDataPath = Data;
    }

    public void Dispose() => Directory.Delete(Data, true);

    protected static Player Ship => GameObject.FindWithTag("Player")?.GetComponent<Player>();

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Execute(line, TextWriter.Null);
    }

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    protected static void StartGame()
    {
        Program.Start();
        Run("click Play", "wait 0");
    }

    // Shoots the asteroid, which starts the waves, and parks the ship at the left edge, where neither the
    // enemies (x -8..8) nor the power-ups reach it.
    protected static void Waves()
    {
        Run("wait 0 G", "wait 0.3");
        Ship.transform.position = new Vector3(-9.5f, 0f);
    }

    protected static GameObject[] Enemies() => Engine.Objects.Where(o => o.GetComponent<Enemy>() != null).ToArray();

    protected static GameObject LiveEnemy()
    {
        for (var frame = 0; frame < 240; frame++)
        {
            var enemy = Enemies().FirstOrDefault(o => o.GetComponent<BoxCollider2D>() != null);
            if (enemy != null) return enemy;
            Run("wait 0");
        }

        throw new InvalidOperationException("no enemy came");
    }

    protected static void Ram()
    {
        LiveEnemy().transform.position = Ship.transform.position;
        Run("wait 0");
    }

    // Shoots an enemy from the right edge, where the wreck's last lasers cannot reach the parked ship.
    protected static GameObject ShootEnemy()
    {
        var enemy = LiveEnemy();
        var parked = Ship.transform.position;
        Ship.transform.position = new Vector3(9.5f, 0f);
        enemy.transform.position = new Vector3(9.5f, 2.5f);
        Run("wait 0 G", "wait 0.3");
        Ship.transform.position = parked;
        return enemy;
    }

    protected static void Pick(string powerUp)
    {
        GameObject.FindWithTag(powerUp).transform.position = Ship.transform.position;
        Run("wait 0");
    }

    protected string SaveFile() => Directory.GetFiles(Data, "*save.dat", SearchOption.AllDirectories).Single();

    protected string Stat(string name) => JsonDocument.Parse(File.ReadAllText(SaveFile())).RootElement.GetProperty(name).GetRawText();
}
