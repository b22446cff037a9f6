using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The jobs, run as the start runs them: scenes built by example/, one input line a frame.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // The level files are copied beside the tests; RoomCreation reads them from here.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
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

    // Z on Play, then one frame: the level stands.
    PlayerController Play()
    {
        Run("Z", "");
        return UnityEngine.Object.FindObjectOfType<PlayerController>();
    }

    static int Count<T>(Func<T, bool> which) where T : class => UnityEngine.Object.FindObjectsOfType<T>().Count(which);
    static int Sprites(string name) => Count<SpriteRenderer>(r => r.sprite.name == name);
    static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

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

    [Fact]
    public void PlayLoadsLevelOne()
    {
        Run("Z");
        Assert.Equal(1, LogicConnector.levelNumber);
        Assert.Equal("Game", SceneManager.activeScene);
    }

    [Fact]
    public void LevelBuildsTheRoomInItsColourAndRunsTime()
    {
        Time.timeScale = 0;
        Play();
        Assert.Equal(6, Count<BoxCollider>(b => b.tag == "Wall"));
        Assert.Equal(8, Sprites("wall0"));
        Assert.Equal(18, Sprites("torch"));
        Assert.Equal(2, Sprites("floor") + Sprites("ceiling0"));
        Assert.Equal(new[] { "Iron Key", "Potion" }, UnityEngine.Object.FindObjectsOfType<Item>().Where(i => i.tag == "Item").Select(i => i.description));
        Assert.Equal(1, Count<PathEnemy>(e => e.description == "Fire"));
        Assert.Equal(1, Count<DoorController>(d => d.keyNumber == 1));
        Assert.Equal(1, Count<ExitController>(e => true));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void WalkAlongTheFacingTurnAndBumpIntoAWall()
    {
        var player = Play();
        string steps = Run("Vertical=1 10");
        Assert.Equal(3, player.transform.position.z, 2);
        Assert.Equal(2, steps.Split("sound: footSteps").Length - 1);
        Run("Horizontal=-1 20");
        Assert.Equal(270, player.transform.eulerAngles.y, 1);
        string bump = Run("Vertical=1 60");
        Assert.Equal(0.5f, player.transform.position.x, 2);
        Assert.Single(bump.Split("\n"), line => line == "sound: bump");
    }

    [Fact]
    public void PickUpStoresKeysAndDrinksPotions()
    {
        var player = Play();
        Assert.Contains("sound: collect", Run("Vertical=1 25", ""));
        Assert.Equal(new[] { 1 }, player.items);
        Assert.Contains("Iron Key", Text("Canvas/Status"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Item>(), i => i.tag == "Item");
        player.transform.position = new Vector3(2, 0, 6);
        Assert.Contains("sound: heal", Run(""));
        Assert.Equal(60, player.health);
    }

    [Fact]
    public void DoorsNeedTheirKey()
    {
        var player = Play();
        player.transform.position = new Vector3(5, 0, 9);
        Run("");
        Assert.Contains("You need a Iron Key", Text("Canvas/Hint"));
        Assert.Contains("Nothing happened", Run("Z"));
        player.items.Add(1);
        Assert.Contains("Used 1", Run("Z", ""));
        Assert.Empty(player.items);
        Assert.Null(GameObject.Find("Door/Panel"));
        Run("Vertical=1 20");
        Assert.True(player.transform.position.z > 10);
    }

    [Fact]
    public void ExitLeadsToTheNextLevelAndAfterTheLastToTheMenu()
    {
        Play().transform.position = new Vector3(5, 0, 18);
        Run("", "Z", "");
        Assert.Equal(2, LogicConnector.levelNumber);
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<RoomCreation>().color);
        LogicConnector.levelNumber = 3;
        PlayerController.playerPosition.position = new Vector3(5, 0, 22);
        Run("", "Z");
        Assert.Equal("Main Menu", SceneManager.activeScene);
    }

    [Fact]
    public void PauseStopsTimeTogglesResumesAndLeaves()
    {
        Play();
        Run("P", "UpArrow", "");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("Canvas/Pause/Select Main Menu"));
        Run("DownArrow", "Z");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("Canvas/Pause"));
        Run("P", "P");
        Assert.Equal(1, Time.timeScale);
        Run("P", "UpArrow", "Z", "");
        Assert.Equal("Main Menu", SceneManager.activeScene);
    }

    [Fact]
    public void SaveWritesTheLevelAsItStands()
    {
        Play();
        Run("save");
        Level saved;
        using (var file = File.OpenRead("newxmlsave.xml")) saved = (Level)new XmlSerializer(typeof(Level)).Deserialize(file);
        Assert.Equal(0, saved.color);
        Assert.Equal(1, Assert.Single(saved.doors).key);
        Assert.Equal(0, Assert.Single(saved.enemies).controller);
        Assert.Equal(new[] { "Iron Key", "Potion" }, saved.items.Select(i => i.description));
        Assert.Equal(18, saved.exit.z);
    }
}
