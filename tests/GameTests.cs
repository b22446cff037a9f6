using System;
using System.IO;
using UnityEngine;
using Xunit;

// The jobs, run as the start runs them: scenes built by example/, one input line a frame.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Application.quitRequested = false;
        Program.Open();
    }

    string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) Program.Line(line);
        return output.ToString();
    }

    static bool Shown(string path) => GameObject.Find(path).transform.localScale == Vector3.one;

    [Fact]
    public void MenuMovesTheSelectionAndWrapsRound()
    {
        Assert.Contains("sound: bip", Run("UpArrow", ""));
        Assert.NotNull(GameObject.Find("> Credits"));
        Assert.Null(GameObject.Find("> Play"));
        Run("DownArrow", "DownArrow", "");
        Assert.NotNull(GameObject.Find("> Exit"));
        Assert.Null(GameObject.Find("> Credits"));
    }

    [Fact]
    public void CreditsShowOnZAndHideOnTheNextKey()
    {
        Run("UpArrow", "Z", "");
        Assert.True(Shown("Credits"));
        Assert.Contains("sound: ok", Run("X"));
        Assert.False(Shown("Credits"));
    }

    [Fact]
    public void ExitQuits()
    {
        Run("DownArrow", "Z");
        Assert.True(Application.quitRequested);
    }
}
