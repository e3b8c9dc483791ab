using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part on a console: makes the scenes of the build, runs frames of 1/60 s and takes
/// typed commands, one a line. The log goes to standard error.
/// </summary>
public static class Program
{
    private const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        Start(args);
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Execute(line, Console.Out);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("cannot do \"" + line + "\": " + e.Message);
            }
        }

        if (Engine.HasQuit) return;
        Application.Quit();
        Engine.Frame(FrameTime);
    }

    /// <summary>Starts as a player does: at build index 0, or at the UI samples, and runs the first frame.</summary>
    public static void Start(params string[] args)
    {
        Application.platform = args.Contains("webgl") ? RuntimePlatform.WebGLPlayer : RuntimePlatform.LinuxPlayer;
        Scenes.Register();
        Engine.Start(args.Contains("samples") ? Scenes.SamplesIndex : 0);
        Engine.Frame(FrameTime);
    }

    public static void Execute(string line, TextWriter output)
    {
        var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "wait":
                var keys = words.Skip(2).ToArray();
                foreach (var key in keys.Where(k => k != "Fire" && !Enum.TryParse<KeyCode>(k, out _)))
                    throw new ArgumentException("no key " + key);
                var frames = Math.Max(1, (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime));
                for (var i = 0; i < frames && !Engine.HasQuit; i++) Engine.Frame(FrameTime, keys);
                break;
            case "click":
                if (!Engine.Click(words[1])) throw new ArgumentException("no active " + words[1]);
                Engine.Frame(FrameTime);
                break;
            case "type":
                Active("NameField").GetComponent<Text>().text = string.Join(" ", words.Skip(1));
                Engine.Frame(FrameTime);
                break;
            case "slide":
                Active(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                Engine.Frame(FrameTime);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show(output);
                break;
            default:
                throw new ArgumentException("commands: wait S [KEY ...], click NAME, type TEXT, slide NAME VALUE, mouse X Y, show");
        }
    }

    private static GameObject Active(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active " + name);

    // The screen: the scene's build index, then each active object and what it shows.
    private static void Show(TextWriter output)
    {
        output.WriteLine("scene " + Engine.SceneIndex);
        foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var line = o.name + " " + o.transform.position;
            var text = o.GetComponent<Text>();
            var image = o.GetComponent<Image>();
            var button = o.GetComponent<Button>();
            var renderer = o.GetComponent<Renderer>();
            var light = o.GetComponent<Light>();
            var animator = o.GetComponent<Animator>();
            var rotation = o.transform.localRotation.eulerAngles;
            if (text != null) line += " \"" + text.text + "\"";
            if (image != null) line += " sprite " + (image.sprite == null ? "none" : image.sprite.name);
            if (button != null && !button.interactable) line += " (disabled)";
            if (renderer != null) line += " color " + renderer.material.color;
            if (light != null) line += " color " + light.color;
            if (rotation.x != 0f || rotation.y != 0f || rotation.z != 0f) line += " rotation " + rotation;
            if (animator != null && animator.lastTrigger != null) line += " trigger " + animator.lastTrigger;
            output.WriteLine(line);
        }
    }
}
