// The start: does the editor's part (builds the scenes in code, as the editor would have saved
// them, with blank sprites and named silent clips) and the player's (one input line a frame).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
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
        SceneManager.scenes["Game"] = Game;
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

    static void Game()
    {
        var room = new GameObject("Room").AddComponent<RoomCreation>();
        (room.wall, room.door, room.exit, room.ceilling) = (new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>());
        // One set of prefabs per colour that the levels name.
        for (int color = 0; color < 3; color++) {
            var wall = new GameObject("Wall");
            var box = Child(wall, "Box");
            (box.tag, box.layer) = ("Wall", LayerMask.NameToLayer("SolidObject"));
            Box(box, new Vector3(0, 1, 1), new Vector3(0.2f, 2, 2), false);
            Look(Child(wall, "Front", -0.1f), "wall" + color);
            Look(Child(wall, "Back", 0.1f), "wall" + color);
            room.wall.Add(Engine.Prefab(wall));

            var door = new GameObject("Door") { tag = "Examinable" };
            Box(door, new Vector3(0, 1, 1), new Vector3(3, 2, 2), true);
            var lockedDoor = door.AddComponent<DoorController>();
            lockedDoor.door = Child(door, "Panel");
            lockedDoor.door.layer = LayerMask.NameToLayer("SolidObject");
            Box(lockedDoor.door, new Vector3(0, 1, 1), new Vector3(0.2f, 2, 2), false);
            Look(lockedDoor.door, "door" + color);
            room.door.Add(Engine.Prefab(door));

            var exit = new GameObject("Exit") { tag = "Examinable" };
            Box(exit, new Vector3(0, 1, 0), new Vector3(2, 2, 2), true);
            exit.AddComponent<ExitController>();
            Look(exit, "exit" + color);
            room.exit.Add(Engine.Prefab(exit));

            var ceiling = new GameObject("Ceiling");
            Look(ceiling, "ceiling" + color);
            room.ceilling.Add(Engine.Prefab(ceiling));
        }
        var floor = new GameObject("Floor");
        Look(Child(floor, "Tiles"), "floor");
        room.floor = Engine.Prefab(floor);
        var torch = new GameObject("Torch");
        Look(torch, "torch");
        room.torch = Engine.Prefab(torch);
        var item = new GameObject("Item") { tag = "Item" };
        Looks(item.AddComponent<Item>(), "potion", 0.5f);
        room.baseItem = Engine.Prefab(item);
        room.itemSprites = new List<Sprite> { new Sprite { name = "key" }, new Sprite { name = "gem" } };

        var bullet = Enemy<BulletEnemy>("Bullet", 0, 1, 0, 0, 1, 0.2f);
        var mage = Enemy<ShootingEnemy>("Mage", 10, 20, 0, 49, 4, 0.5f);
        (mage.bullet, mage.cooldown, mage.bulletDamage, mage.bulletSpeed) = (bullet.gameObject, 2, 5, 0.25f);
        var specter = Enemy<PathEnemy>("Specter", 15, 1, 1.5f, 36, 2, 0.5f);
        specter.inmortal = true;
        var walker = Enemy<FollowingEnemy>("DeadWalker", 20, 30, 0.8f, 16, 3, 0.5f);
        Serialized(walker, typeof(FollowingEnemy), "way", 1);
        // In the order of EnemyController.serialize.
        room.baseEnemies = new List<EnemyController> { Enemy<PathEnemy>("Fire", 10, 20, 1, 25, 0, 0.5f), bullet, specter, walker, mage }
            .ConvertAll(enemy => Engine.Prefab(enemy.gameObject));
        room.EnemySounds = new List<string> { "fire", "bullet", "specter", "deadwalker", "mage" }.ConvertAll(Clip);

        var player = new GameObject("Player");
        player.transform.position = new Vector3(5, 0, 2);
        var controller = player.AddComponent<PlayerController>();
        (controller.strenght, controller.health, controller.items) = (10, 50, new List<int>());
        (controller.rotationSpeed, controller.walkingSpeed) = (new Vector3(0, 90, 0), 2);
        controller.animator = player.AddComponent<Animator>();
        foreach (string clip in new[] { "footSteps", "bump", "slash", "collect", "finish", "damage", "heal", "death" }) {
            typeof(PlayerController).GetField(clip).SetValue(controller, Clip(clip));
        }
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>().radius = 0.4f;

        var canvas = new GameObject("Canvas").transform;
        Text("Status", "Health: 50\nItems: ", canvas);
        Text("Hint", "", canvas, hidden: true);
        Text("Damage", "Ouch!", canvas, hidden: true);
        Text("Game Over", "Game Over", canvas, hidden: true);
        var pause = new GameObject("Pause").AddComponent<PauseController>();
        pause.transform.parent = canvas;
        (pause.bip, pause.ok) = (Clip("bip"), Clip("ok"));
        pause.resumeMessage = Text("Resume", "Resume", pause.transform);
        Text("Main Menu", "Main Menu", pause.transform);
        pause.selectPlay = Text("Select Resume", ">", pause.transform).gameObject;
        pause.selectExit = Text("Select Main Menu", ">", pause.transform).gameObject;
    }

    static T Enemy<T>(string description, int value, float health, float speed, float sightDistance, int soundId, float radius) where T : EnemyController, new()
    {
        var body = new GameObject(description) { tag = "Enemy", layer = LayerMask.NameToLayer("Enemy") };
        var enemy = body.AddComponent<T>();
        (enemy.description, enemy.value, enemy.speed, enemy.sightDistance, enemy.soundId) = (description, value, speed, sightDistance, soundId);
        Serialized(enemy, typeof(EnemyController), "health", health);
        enemy.animator = body.AddComponent<Animator>();
        Looks(enemy, description.ToLower(), radius);
        return enemy;
    }

    // An item or enemy: a trigger circle, a sprite child and a label.
    static void Looks(Item item, string sprite, float radius)
    {
        var collider = item.gameObject.AddComponent<CapsuleCollider>();
        (collider.isTrigger, collider.radius) = (true, radius);
        item.sprite = Child(item.gameObject, "Sprite");
        Look(item.sprite, sprite);
        Child(item.gameObject, "Label").AddComponent<TextMeshPro>();
    }

    // Sets a private field as the editor's serialization does.
    static void Serialized(object target, Type type, string field, object value) =>
        type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static GameObject Child(GameObject parent, string name, float x = 0)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, 1, 0);
        return child;
    }

    static void Box(GameObject body, Vector3 center, Vector3 size, bool isTrigger)
    {
        var box = body.AddComponent<BoxCollider>();
        (box.center, box.size, box.isTrigger) = (center, size, isTrigger);
    }

    static void Look(GameObject body, string sprite) => body.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };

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
