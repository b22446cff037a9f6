/*
 * Drives the game through Program's text loop. Each test opens the program, feeds input lines to
 * Program.Line and reads back what was written to the console, then inspects scene objects through
 * Unity's find calls. Run clears earlier output first, so the string it returns covers only its
 * own lines. Level goes straight into the Game scene at a chosen level and runs one empty line, so
 * the level exists before a test moves the player or enemies by hand. Static state such as
 * LogicConnector.levelNumber and Time.timeScale is set or checked directly.
 */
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
    /// <summary>
    /// Receives all console output for the test's lifetime.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own writer, a reset
    /// quitRequested flag and a fresh Program.Open.
    /// </summary>
    public GameTests()
    {
        // The level files are copied beside the tests; RoomCreation reads them from here.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        // Redirected before Program.Open, so the program writes into output from its first line.
        Console.SetOut(output);
        Application.quitRequested = false;
        Program.Open();
    }

    string Run(params string[] lines)
    {
        // Clearing the builder, rather than swapping writers, keeps the same Console target in
        // place.
        output.GetStringBuilder().Clear();
        foreach (string line in lines) Program.Line(line);
        return output.ToString();
    }

    // Loads the Game scene at that level, then one frame: the level stands.
    PlayerController Level(int number)
    {
        // The number is set before loading, and the empty line then runs the frame that builds the
        // level.
        LogicConnector.levelNumber = number;
        SceneManager.LoadScene("Game");
        Run("");
        return UnityEngine.Object.FindObjectOfType<PlayerController>();
    }

    /// <summary>
    /// First throws when no enemy of type T has that description, which fails the test at this
    /// point.
    /// </summary>
    static T Find<T>(string description) where T : EnemyController => UnityEngine.Object.FindObjectsOfType<T>().First(e => e.description == description);

    static int Count<T>(Func<T, bool> which) where T : class => UnityEngine.Object.FindObjectsOfType<T>().Count(which);
    /// <summary>
    /// Matches on the sprite asset name; level one, for example, has 8 renderers named "wall0".
    /// </summary>
    static int Sprites(string name) => Count<SpriteRenderer>(r => r.sprite.name == name);
    static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

    /// <summary>
    /// Exact vector equality, so a panel at any other scale counts as hidden.
    /// </summary>
    static bool Shown(string path) => GameObject.Find(path).transform.localScale == Vector3.one;

    [Fact]
    public void MenuMovesTheSelectionAndWrapsRound()
    {
        // The tests show the order Play, Exit, Credits. UpArrow from Play wraps to Credits, and
        // two DownArrows from Credits wrap through Play to Exit. The "> " prefix marks the
        // selected entry.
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
        // X both closes the credits and plays the ok sound.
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
        // Zeroed first, so the final check proves that starting a level sets time back to 1.
        Time.timeScale = 0;
        Run("Z", "");
        Assert.Equal(6, Count<BoxCollider>(b => b.tag == "Wall"));
        Assert.Equal(8, Sprites("wall0"));
        Assert.Equal(18, Sprites("torch"));
        Assert.Equal(2, Sprites("floor") + Sprites("ceiling0"));
        // Only objects tagged Item count, and the sequence comparison is ordered.
        Assert.Equal(new[] { "Iron Key", "Potion" }, UnityEngine.Object.FindObjectsOfType<Item>().Where(i => i.tag == "Item").Select(i => i.description));
        Assert.Equal(1, Count<PathEnemy>(e => e.description == "Fire"));
        Assert.Equal(1, Count<DoorController>(d => d.keyNumber == 1));
        Assert.Equal(1, Count<ExitController>(e => true));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void WalkAlongTheFacingTurnAndBumpIntoAWall()
    {
        var player = Level(1);
        string steps = Run("Vertical=1 10");
        Assert.Equal(3, player.transform.position.z, 2);
        // Splitting gives one more piece than there are matches, so two footstep sounds yield
        // three pieces.
        Assert.Equal(2, steps.Split("sound: footSteps").Length - 1);
        Run("Horizontal=-1 20");
        Assert.Equal(270, player.transform.eulerAngles.y, 1);
        string bump = Run("Vertical=1 60");
        Assert.Equal(0.5f, player.transform.position.x, 2);
        // Single with a predicate requires exactly one bump line, so hitting the wall is reported
        // once and not on each blocked frame.
        Assert.Single(bump.Split("\n"), line => line == "sound: bump");
    }

    [Fact]
    public void PickUpStoresKeysAndDrinksPotions()
    {
        var player = Level(1);
        Assert.Contains("sound: collect", Run("Vertical=1 25", ""));
        Assert.Equal(new[] { 1 }, player.items);
        Assert.Contains("Iron Key", Text("Canvas/Status"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Item>(), i => i.tag == "Item");
        // Teleported onto the potion; one frame is enough to drink it and raise health to 60.
        player.transform.position = new Vector3(2, 0, 6);
        Assert.Contains("sound: heal", Run(""));
        Assert.Equal(60, player.health);
    }

    [Fact]
    public void DoorsNeedTheirKey()
    {
        var player = Level(1);
        player.transform.position = new Vector3(5, 0, 9);
        Run("");
        // The hint appears before any key press. Z without the key prints "Nothing happened"; with
        // key 1 added, Z uses and removes it and the door panel disappears, letting the player
        // walk past z 10.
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
        Level(1).transform.position = new Vector3(5, 0, 18);
        Run("", "Z", "");
        Assert.Equal(2, LogicConnector.levelNumber);
        // Colour 1 belongs to the second level; the save test reads colour 0 for level one.
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<RoomCreation>().color);
        // The counter is set to 3 by hand, and going through the exit from there returns to the
        // Main Menu.
        LogicConnector.levelNumber = 3;
        PlayerController.playerPosition.position = new Vector3(5, 0, 22);
        Run("", "Z");
        Assert.Equal("Main Menu", SceneManager.activeScene);
    }

    [Fact]
    public void PauseStopsTimeTogglesResumesAndLeaves()
    {
        Level(1);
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
        Level(1);
        Run("save");
        Level saved;
        // The save command writes this file in the directory set in the constructor.
        using (var file = File.OpenRead("newxmlsave.xml")) saved = (Level)new XmlSerializer(typeof(Level)).Deserialize(file);
        Assert.Equal(0, saved.color);
        // Assert.Single returns the lone door, so its key is checked in the same line.
        Assert.Equal(1, Assert.Single(saved.doors).key);
        Assert.Equal(0, Assert.Single(saved.enemies).controller);
        Assert.Equal(new[] { "Iron Key", "Potion" }, saved.items.Select(i => i.description));
        Assert.Equal(18, saved.exit.z);
    }

    [Fact]
    public void AttackHitsTheEnemyAheadAfterTheSwingButNotImmortalOnes()
    {
        Level(1);
        var fire = Find<PathEnemy>("Fire");
        // Placed just ahead of the player, whose forward walk at the start raises z.
        fire.transform.position = new Vector3(5, 0, 3.2f);
        Assert.Contains("sound: slash", Run("X"));
        // A second X during the swing is refused. Fire stays at 3.2 until one more frame pushes it
        // to 4.2 and its label drops to 10/20.
        Assert.Contains("Wait, I'm busy", Run("X", "6"));
        Assert.Equal(3.2f, fire.transform.position.z, 2);
        Run("");
        Assert.Equal(4.2f, fire.transform.position.z, 2);
        Assert.Equal("Fire\n10/20", Text("Fire/Label"));
        Run("8");
        fire.transform.position = new Vector3(5, 0, 3.2f);
        // A second hit removes Fire entirely.
        Run("X", "8");
        Assert.Null(GameObject.Find("Fire"));

        Level(2);
        Find<PathEnemy>("Specter").transform.position = new Vector3(5, 0, 3.2f);
        // The Specter on level two takes no hit.
        Assert.DoesNotContain("HIT", Run("X", "8"));
    }

    [Fact]
    public void ContactCostsTheEnemysValueEveryTwoSecondsUntilGameOverAndRetry()
    {
        var player = Level(2);
        Find<FollowingEnemy>("DeadWalker").transform.position = new Vector3(5, 0, 2.5f);
        string hit = Run("");
        Assert.Contains("Took 20 damage from DeadWalker", hit);
        Assert.Contains("sound: damage", hit);
        Assert.True(Shown("Canvas/Damage"));
        Run("38");
        Assert.Equal(30, player.health);
        Assert.Contains("sound: death", Run("45"));
        Assert.Equal(0, player.health);
        Assert.True(Shown("Canvas/Game Over"));
        // After death, the pause menu's Resume entry reads Retry. Z reloads the same level, with
        // colour 1, and restores health to 50.
        Assert.Equal("Retry", Text("Canvas/Pause/Resume"));
        Run("Z", "");
        Assert.Equal(50, UnityEngine.Object.FindObjectOfType<PlayerController>().health);
        Assert.Equal(1, UnityEngine.Object.FindObjectOfType<RoomCreation>().color);
    }

    [Fact]
    public void FireTurnsBackAtAWallAndTheDeadWalkerFollows()
    {
        var player = Level(1);
        player.transform.position = new Vector3(5, 0, 12);
        var fire = Find<PathEnemy>("Fire");
        Run("20");
        // After 20, Fire stands near x 9; after 40 more it has turned and moved below 8.5.
        Assert.Equal(9, fire.transform.position.x, 1);
        Run("40");
        Assert.True(fire.transform.position.x < 8.5f);

        player = Level(2);
        player.transform.position = new Vector3(7, 0, 18);
        var walker = Find<FollowingEnemy>("DeadWalker");
        Run("20");
        // The expected distance is sqrt(8) minus 0.8, about 2.03, and both sides are rounded to
        // one decimal place.
        Assert.Equal(Math.Sqrt(8) - 0.8, Math.Sqrt((walker.transform.position - player.transform.position).sqrMagnitude), 1);
    }

    [Fact]
    public void TheMageShootsAtThePlayerEveryCooldownAndBulletsEndAtWalls()
    {
        var player = Level(3);
        player.transform.position = new Vector3(8, 0, 12);
        Assert.Contains("sound: mage", Run("", ""));
        var bullet = Assert.Single(UnityEngine.Object.FindObjectsOfType<BulletEnemy>());
        bullet.transform.position = new Vector3(8, 0, 13);
        // The bullet sits one unit ahead. The swing does not hit it, since no HIT is printed, but
        // touching it costs 5 health.
        string shot = Run("X", "8");
        Assert.Contains("Took 5 damage from Bullet", shot);
        Assert.DoesNotContain("HIT", shot);
        Run("40");
        // Unity's == treats a destroyed object as null. The single bullet found afterwards is
        // therefore a newer shot.
        Assert.True(bullet == null);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BulletEnemy>());
    }

    [Fact]
    public void WithinSightEnemiesFaceThePlayerShowTheirLabelAndSoundOnce()
    {
        var player = Level(1);
        Assert.False(Shown("Fire/Label"));
        player.transform.position = new Vector3(5, 0, 12);
        player.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        // Facing 90 degrees toward Fire triggers its sound once, shows its label and turns its
        // sprite to yaw 90. Moving back to z 2 hides the label again.
        Assert.Contains("sound: fire", Run(""));
        Assert.DoesNotContain("sound: fire", Run("5"));
        Assert.True(Shown("Fire/Label"));
        Assert.Equal(90, Find<PathEnemy>("Fire").sprite.transform.eulerAngles.y, 1);
        player.transform.position = new Vector3(5, 0, 2);
        Run("");
        Assert.False(Shown("Fire/Label"));
    }
}
