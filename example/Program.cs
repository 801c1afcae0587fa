// The host's part, which Unity plays for the game: builds the objects of the MainMenu and Level scenes, reads
// typed lines in place of the pads, runs the frames on the Unity stand-in and prints what the screen would show.
using System;
using System.Globalization;
using System.IO;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;

public static class Program
{
    static readonly string[] buttons = { "LightAttack", "HeavyAttack", "Interaction", "Dodge", "OpenMenu", "CycleRight", "CycleLeft" };
    static bool quit;

    public static void Main()
    {
        Start();
        Run(Console.In);
    }

    /// <summary>
    /// Registers the scenes in build order and loads index 0, as Unity does.
    /// </summary>
    public static void Start()
    {
        quit = false;
        Host.Start(("MainMenu", BuildMainMenu), ("Level", BuildLevel));
    }

    /// <summary>
    /// Takes the typed lines until the input ends or Quit is pressed.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            if (!Apply(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine($"can't read \"{line}\": try <player> move|aim <x> <y>, <player> <button>, <player> refill or wait <seconds>");
            }
        }
    }

    static bool Apply(string[] words)
    {
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            Host.Run(seconds);
            PrintScreen();
            return true;
        }
        if (words.Length < 2 || !int.TryParse(words[0], out int id))
        {
            return false;
        }
        Player player = ReInput.players.GetPlayer(id);
        if (words.Length == 4 && (words[1] == "move" || words[1] == "aim")
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            string stick = words[1] == "move" ? "Move" : "Aim";
            player.SetAxis(stick + "Horizontal", x);
            player.SetAxis(stick + "Vertical", y);
            return true;
        }
        if (words.Length == 2 && words[1] == "refill")
        {
            // As the gold orb does when this player interacts with it.
            CharController character = Array.Find(UnityEngine.Object.FindObjectsOfType<CharController>(), c => c.GetPlayer == player);
            character?.RefillCandle();
            return character != null;
        }
        if (words.Length == 2 && Array.IndexOf(buttons, words[1]) >= 0)
        {
            player.Press(words[1]);
            return true;
        }
        return false;
    }

    static void BuildMainMenu()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        AddButton(canvas, "Play", () => SceneManager.LoadScene("Level"));
        AddButton(canvas, "Quit", () => quit = true);
        new GameObject("Menu Input").AddComponent<MenuInput>().playerID = 0;
    }

    static void AddButton(GameObject canvas, string label, UnityAction onClick)
    {
        GameObject button = new GameObject(label);
        button.transform.parent = canvas.transform;
        button.AddComponent<Button>().onClick.AddListener(onClick);
        GameObject text = new GameObject("Label");
        text.transform.parent = button.transform;
        text.AddComponent<TextMeshProUGUI>().text = label;
    }

    static void BuildLevel()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        GameObject sound = new GameObject("Sound");
        sound.AddComponent<SoundManager>();
        sound.AddComponent<AudioSource>();
        AddPlayer<PlayerOne>("Player One", new Vector3(-2f, 0f), camera);
        AddPlayer<PlayerTwo>("Player Two", new Vector3(2f, 0f), camera);

        GameObject third = new GameObject("Player Three");
        third.transform.localPosition = new Vector3(0f, -2f);
        third.AddComponent<Rigidbody2D>();
        third.AddComponent<Animator>();
        third.AddComponent<SpriteRenderer>();
        CharControllerPlayerTwo controller = third.AddComponent<CharControllerPlayerTwo>();
        controller.playerID = 2;
        controller.sceneCamera = camera;

        GameObject rock = new GameObject("Rock");
        rock.transform.localPosition = new Vector3(0f, 2f);
        rock.layer = LayerMask.NameToLayer("NonTraversable");
        rock.AddComponent<SpriteRenderer>().sortingLayerName = "Rocks";
        rock.AddComponent<CircleCollider2D>().radius = 0.3f;
    }

    static void AddPlayer<T>(string name, Vector3 position, Camera camera) where T : CharController, new()
    {
        GameObject body = new GameObject(name);
        body.tag = "Player";
        body.transform.localPosition = position;
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<Animator>();
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<CircleCollider2D>().radius = 0.2f;
        T player = body.AddComponent<T>();
        player.sceneCamera = camera;
        player.deathAudio = AudioClip.Create("death", 88200, 1, 44100, false);

        GameObject light = new GameObject("Light");
        light.transform.parent = body.transform;
        light.AddComponent<Light2D>();
        CircleCollider2D lightCollider = light.AddComponent<CircleCollider2D>();
        lightCollider.radius = 1f;
        lightCollider.isTrigger = true;
    }

    static void PrintScreen()
    {
        Console.WriteLine($"== {SceneManager.GetActiveScene().name}, {Time.time:0.00} s");
        foreach (CharController c in UnityEngine.Object.FindObjectsOfType<CharController>())
        {
            PrintCharacter(c, c.faceDirection, c.spr, $", light {c.playerLight.pointLightOuterRadius:0.000}/{c.playerLight.pointLightInnerRadius:0.000}, safe {c.safetyFlag}");
        }
        foreach (CharControllerPlayerTwo c in UnityEngine.Object.FindObjectsOfType<CharControllerPlayerTwo>())
        {
            PrintCharacter(c, c.faceDirection, c.spr, "");
        }
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            TextMeshProUGUI label = button.GetComponentInChildren<TextMeshProUGUI>();
            string underlined = (label.fontStyle & FontStyles.Underline) != 0 ? ", underlined" : "";
            Console.WriteLine($"[{label.text}] interactable {button.interactable}, {(label.color.Equals(Color.red) ? "red" : "white")}{underlined}");
        }
    }

    static void PrintCharacter(MonoBehaviour c, object facing, SpriteRenderer spr, string light)
    {
        Console.WriteLine($"{c.gameObject.name}: at {(Vector2)c.transform.position}, velocity {c.GetComponent<Rigidbody2D>().velocity}, facing {facing}"
            + $", flipX {spr.flipX}, sorting {spr.sortingLayerName} {spr.sortingOrder}{light}");
    }
}
