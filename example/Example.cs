// The example host: builds the scene that Unity would load, runs its frames, turns typed commands into the
// mouse, the keys and the UI buttons, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each command runs at least one frame, then clears the held inputs, so a click or key lasts only
/// for the frames of its own command.
/// </summary>
public static class Example
{
    // Every field is set while the root is inactive; activating it runs Awake and OnEnable, the first frame Start.
    public static GameManager Load()
    {
        // Child parents with worldPositionStays false, so each new object starts at the same world
        // place as its parent until its position is set.
        var root = new GameObject("Scene");
        root.SetActive(false);
        var gameView = Child("GameView", root);
        var prefabs = Child("Prefabs", root);
        // Prefabs stays inactive after the root wakes, so its templates never get Awake, Update or
        // colliders in physics; Instantiate copies only the template itself, whose own activeSelf
        // is true, so the clones do wake.
        prefabs.SetActive(false);

        var borders = Child("Borders", gameView);
        // With a 100 by 100 box centred here, the borders span 0 to 100 on x and on z.
        borders.transform.position = new Vector3(50, 0, 50);
        var playerBorders = borders.AddComponent<PlayerBorders>();
        // No BoxCollider is added here by name, so this relies on AddComponent<PlayerBorders>
        // adding the types its RequireComponent attributes name; otherwise GetComponent returns
        // null.
        borders.GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);

        // The ground lies just under the walkers' boxes, so that they do not touch it.
        var grid = Child("Map", borders).AddComponent<Grid9>();
        // Worked numbers: the ground box, 1 high at y -1, spans y -1.5 to -0.5, and a size-1 box
        // at y 0 spans -0.5 to 0.5; Overlaps uses a strict less-than, so the shared face at -0.5
        // is no overlap.
        grid.transform.position = new Vector3(0, -1, 0);
        grid.obj = Child("Ground", grid.gameObject);
        grid.obj.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        grid.size = new Vector2(100, 100);
        grid.Clones = new List<GameObject>();
        // Remake runs at once, although the root is still inactive, so obj, size and Clones must
        // be set before this line.
        grid.SendMessage("Remake");

        var player = Child("Player", borders);
        player.transform.position = new Vector3(50, 0, 50);
        var movement = player.AddComponent<Movement>();
        player.AddComponent<Rigidbody>();
        Child("Body", player).AddComponent<BoxCollider>();
        playerBorders.player = player;
        // The target is a sibling under Borders, not a child of Player, so moving the player does
        // not carry it along.
        movement.target = Child("Target", borders).transform;
        movement.target.position = player.transform.position;

        var spawner = Child("Enemies", borders).AddComponent<EnemySpawner>();
        spawner.character = player;
        // One transform is both the parent of spawned enemies and the Movement's enemy set; Show
        // lists the enemies from its children.
        spawner.enemyParent = movement.enemies = spawner.transform;
        spawner.enemies = new List<GameObject>();
        spawner.enemyPrefab = Child("Enemy", prefabs);
        spawner.enemyPrefab.AddComponent<Enemy>();
        spawner.enemyPrefab.AddComponent<NavFollow>();
        // The returned Breed is dropped; it stays a child of the enemy template, so each clone
        // gets its own copy.
        MakeBreed(spawner.enemyPrefab);

        var rig = Child("CameraRig", gameView).AddComponent<RotCam>();
        rig.Target = player.transform;
        rig.transform.position = player.transform.position;
        var camera = Child("Camera", rig.gameObject).AddComponent<CameraFollowTarget>();
        camera.gameObject.tag = "MainCamera";
        // Euler(90, 0, 0) turns the local forward (0, 0, 1) into (0, -1, 0), so the camera looks
        // straight down from 270 above the rig; a point under it maps to pixel 400 300, the screen
        // centre.
        camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
        camera.target = player.transform;
        camera.offset = camera.transform.localPosition = new Vector3(0, 270, 0);

        var backpack = Child("Backpack", root).AddComponent<Backpack>();
        backpack.breedlist = Child("BreedList", backpack.gameObject);
        backpack.player = player;
        backpack.petPrefab = MakeBreed(prefabs).gameObject;
        backpack.petPrefab.AddComponent<Pet>().target = player.transform;
        var viewer = Child("BreedViewer", prefabs).AddComponent<BreedViewer>();
        // A new Image starts with fillAmount 1 until the viewer sets it.
        Image Bar(string name) => Child(name, viewer.gameObject).AddComponent<Image>();
        viewer.i1 = Bar("HP");
        viewer.i2 = Bar("DMG");
        viewer.i3 = Bar("SPD");
        viewer.i4 = Bar("ADMG");
        viewer.i5 = Bar("ASPD");
        viewer.button = viewer.gameObject.AddComponent<Button>();
        backpack.breedviewerprefab = viewer.gameObject;
        backpack.breeds = new List<Breed>();
        backpack.items = new List<Item>();

        var fight = Child("Fight", root).AddComponent<Fight>();
        // Fight is made inactive before its fields are set, so it gets no Awake when the root
        // activates.
        fight.gameObject.SetActive(false);
        fight.MonsuTarget = Child("MonsuTarget", fight.gameObject).transform;
        fight.PlayerTarget = Child("PlayerTarget", fight.gameObject).transform;
        fight.healths = Child("Healths", fight.gameObject).AddComponent<TextMeshProUGUI>();

        // After the backpack, so that the backpack loads the pets before GameManager.Awake hides it.
        var gm = fight.gm = Child("GameController", root).AddComponent<GameManager>();
        gm.gameObject.tag = "GameController";
        gm.gameView = gameView;
        gm.backpack = backpack.gameObject;
        gm.fightGame = fight.gameObject;
        gm.mainMenu = Child("MainMenu", root);
        gm.Credits = Child("Credits", root);
        gm.shop = Child("Shop", root);

        root.SetActive(true);
        // One frame, so every active behaviour has run Start before the caller gets the
        // GameManager.
        Engine.Frame();
        return gm;
    }

    static GameObject Child(string name, GameObject parent)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    static Breed MakeBreed(GameObject parent)
    {
        var breed = Child("Breed", parent).AddComponent<Breed>();
        breed.elements = new List<GameObject>();
        for (int i = 0; i < 3; i++) breed.elements.Add(Child("Variant" + i, breed.gameObject));
        return breed;
    }

    /// <summary>
    /// Viewers come in BreedList child order, which Show numbers from 1 and pick indexes from 1; a
    /// child without a BreedViewer gives null.
    /// </summary>
    public static BreedViewer[] Viewers(GameManager gm) =>
        gm.backpack.GetComponent<Backpack>().breedlist.transform.Cast<Transform>().Select(t => t.GetComponent<BreedViewer>()).ToArray();

    public static string[] OpenPanels(GameManager gm) =>
        new[] { gm.mainMenu, gm.gameView, gm.backpack, gm.fightGame, gm.Credits, gm.shop }.Where(p => p.activeSelf).Select(p => p.name).ToArray();

    public static void Main()
    {
        // Set so that float.Parse reads commands with a dot and the output uses dots, whatever the
        // machine's culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool quit = false;
        // Application.Quit only raises this event, so the loop ends after the current command and
        // its Show.
        Application.quitting += () => quit = true;
        var gm = Load();
        Show(gm);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(gm, line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                Show(gm);
            }
            catch (Exception e) when (e is not TargetInvocationException)
            {
                Console.WriteLine("unknown command: " + line);
            }
        }
    }

    static void Run(GameManager gm, string[] w)
    {
        int frames = 1;
        switch (w[0])
        {
            case "click":
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                Input.buttons.Add("Fire1");
                break;
            case "key":
                Input.keys.Add(Enum.Parse<KeyCode>(w[1]));
                // The key is held for the given number of frames, such as key E 10.
                frames = int.Parse(w[2]);
                break;
            case "pick":
                Viewers(gm)[int.Parse(w[1]) - 1].Pressed();
                break;
            case "hit":
                gm.fightGame.GetComponent<Fight>().DmgButton();
                break;
            case "wait":
                // Seconds become 0.02 s frames with the fraction cut off: wait 0.05 gives 2.5, so
                // 2 frames.
                frames = (int)(float.Parse(w[1]) / 0.02f);
                break;
            default:
                // The GameManager handlers that a UI button calls take no argument.
                var handler = typeof(GameManager).GetMethod(w[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (handler.GetParameters().Length > 0) throw new ArgumentException();
                handler.Invoke(gm, null);
                break;
        }
        for (int i = 0; i < Math.Max(1, frames); i++) Engine.Frame();
        Input.buttons.Clear();
        Input.keys.Clear();
    }

    // The stand-in for a renderer: what the open panels show.
    static void Show(GameManager gm)
    {
        Console.WriteLine("open: " + string.Join(", ", OpenPanels(gm)));
        var player = gm.backpack.GetComponent<Backpack>().player.transform;
        var movement = player.GetComponent<Movement>();
        if (gm.gameView.activeSelf)
        {
            var camera = Camera.main;
            Console.WriteLine($"player {player.position}, target {movement.target.position}, camera {camera.transform.position}");
            Console.WriteLine("enemies (distance @ pixel): " + string.Join("; ", movement.enemies.Cast<Transform>().Select(e =>
            {
                Vector3 p = camera.WorldToScreenPoint(e.position);
                // Distance is shown to one decimal and the pixel rounded, so a click on those
                // numbers aims at that enemy.
                return $"{Mathf.Sqrt((e.position - player.position).sqrMagnitude):F1} @ {Mathf.RoundToInt(p.x)} {Mathf.RoundToInt(p.y)}";
            })));
        }
        if (gm.backpack.activeSelf)
        {
            var viewers = Viewers(gm);
            for (int i = 0; i < viewers.Length; i++)
                Console.WriteLine($"pet {i + 1}: " + string.Join(" ", new[] { viewers[i].i1, viewers[i].i2, viewers[i].i3, viewers[i].i4, viewers[i].i5 }.Select(b => b.fillAmount.ToString("F2"))));
        }
        if (gm.fightGame.activeSelf)
            Console.WriteLine($"{gm.fightGame.GetComponent<Fight>().healths.text}, PlayerWon {gm.PlayerWon}");
    }
}
