// The start: does the editor's part (builds the scenes in code, as the editor would have saved
// them, with blank sprites and named silent clips) and the player's (one input line a frame).
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Open();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Line(line);
    }

    public static void Open()
    {
        SceneManager.scenes["Main Menu"] = MainMenu;
        SceneManager.LoadScene("Main Menu");
    }

    /// <summary>
    /// Key names go down in the line's first frame, axes such as Vertical=1 are held for the
    /// line, a number N makes the line last N frames; screen and save act at once.
    /// </summary>
    public static void Line(string line)
    {
        int frames = -1;
        bool command = false;
        var keys = new HashSet<KeyCode>();
        Input.axes.Clear();
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            if (word == "screen") {
                Engine.Screen();
                command = true;
            } else if (word == "save") {
                UnityEngine.Object.FindObjectOfType<RoomCreation>().save();
                command = true;
            } else if (int.TryParse(word, out int count)) {
                frames = count;
            } else if (word.Split('=') is [string axis, string value]) {
                Input.axes[axis] = float.Parse(value, CultureInfo.InvariantCulture);
            } else {
                keys.Add(Enum.Parse<KeyCode>(word, true));
            }
        }
        if (frames < 0) frames = command && keys.Count == 0 && Input.axes.Count == 0 ? 0 : 1;
        for (int i = 0; i < frames && !Application.quitRequested; i++) {
            Input.keysDown = i == 0 ? keys : new HashSet<KeyCode>();
            Engine.Frame();
        }
    }

    static void MainMenu()
    {
        var menu = new GameObject("Main Menu").AddComponent<MainMenuController>();
        menu.bip = Clip("bip");
        menu.ok = Clip("ok");
        menu.selectPlay = Text("> Play", "> Play").gameObject;
        menu.selectExit = Text("> Exit", "> Exit").gameObject;
        menu.selectCredits = Text("> Credits", "> Credits").gameObject;
        menu.loadingText = Text("Loading", "Loading...", hidden: true).gameObject;
        menu.creditDetails = Text("Credits", "Scripts, levels and sounds by the game's team", hidden: true).gameObject;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name, length = 0.5f };

    static TextMeshProUGUI Text(string name, string text, Transform parent = null, bool hidden = false)
    {
        var label = new GameObject(name).AddComponent<TextMeshProUGUI>();
        label.transform.parent = parent;
        label.transform.localScale = hidden ? Vector3.zero : Vector3.one;
        label.SetText(text);
        return label;
    }
}
