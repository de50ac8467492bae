using System.Linq;
using UnityEngine;
using Xunit;

// Each test loads the example host's scene and runs the engine stand-in's frames.
public class GameTests
{
    readonly GameManager gm;
    readonly Backpack backpack;
    readonly Transform player;

    public GameTests()
    {
        // Both resets must come before Load, or the scene would load pets saved by an earlier
        // test.
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        gm = Example.Load();
        backpack = gm.backpack.GetComponent<Backpack>();
        player = backpack.player.transform;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>
    /// Compares squared lengths to skip a square root: the default tolerance of 0.05 becomes a
    /// threshold of 0.0025.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
        Assert.True((expected - actual).sqrMagnitude < tolerance * tolerance, expected + " != " + actual);

    static float Distance(Transform a, Transform b) => Mathf.Sqrt((a.position - b.position).sqrMagnitude);

    /// <summary>
    /// The order is hp, damage, speed, autodamage, autospeed, variant; the backpack test takes the
    /// first five and leaves out variant.
    /// </summary>
    static float[] Stats(Breed b) => new[] { b.hp, b.damage, b.speed, b.autodamage, b.autospeed, b.variant };

    /// <summary>
    /// Damage is always set to 1 and variant is left unchanged.
    /// </summary>
    static void SetStats(Breed b, float hp, float speed, float autodamage, float autospeed)
    {
        b.hp = hp;
        b.damage = 1;
        b.speed = speed;
        b.autodamage = autodamage;
        b.autospeed = autospeed;
    }

    /// <summary>
    /// Looked up again on each access rather than cached.
    /// </summary>
    EnemySpawner Spawner => gm.gameView.GetComponentInChildren<EnemySpawner>();

    // Brings the first enemy within 3 units of the player.
    GameObject Encounter()
    {
        gm.StartGame();
        // One frame lets the spawner fill its enemies list before the first entry is read.
        Engine.Frame();
        var enemy = Spawner.enemies[0];
        enemy.transform.position = player.position + new Vector3(2, 0, 0);
        // The proximity check only runs on this frame, after the enemy has been moved 2 units
        // along x.
        Engine.Frame();
        return enemy;
    }

    /// <summary>
    /// Passes only when exactly one panel is open and it is the named one.
    /// </summary>
    void Shows(string panel) => Assert.Equal(new[] { panel }, Example.OpenPanels(gm));

    [Fact]
    public void MenusSwitchPanels()
    {
        Shows("MainMenu");
        gm.OpenCredits();
        Shows("Credits");
        gm.CloseCredits();
        Shows("MainMenu");
        gm.StartGame();
        Shows("GameView");
        gm.OpenShop();
        Shows("Shop");
        gm.CloseShop();
        Shows("GameView");
        gm.Restart();
        Shows("MainMenu");

        bool quit = false;
        // Exit is observed through the Application.quitting event.
        Application.quitting += () => quit = true;
        gm.Exit();
        Assert.True(quit);
    }

    [Fact]
    public void ClickWalksThePlayerAndTheCameraFollowsAndTurns()
    {
        gm.StartGame();
        var target = player.GetComponent<Movement>().target;
        var ground = new Vector3(60, -0.5f, 45);
        // The ground point is turned into a screen point, so clicking there should put the
        // movement target back on that ground point.
        Input.mousePosition = Camera.main.WorldToScreenPoint(ground);
        Input.buttons.Add("Fire1");
        Engine.Frame();
        // Releasing the button stops later frames from clicking again.
        Input.buttons.Clear();
        Near(ground, target.position);

        Frames(200);
        // The player settles at y 0, not at the clicked y of -0.5.
        Near(new Vector3(60, 0, 45), player.position);
        Near(player.position + new Vector3(0, 270, 0), Camera.main.transform.position);

        Input.keys.Add(KeyCode.Q);
        Frames(18);
        Input.keys.Clear();
        // Holding Q turns the camera's parent so its local x axis maps to (0,0,-1), a quarter turn
        // about the vertical axis.
        Near(new Vector3(0, 0, -1), Camera.main.transform.parent.rotation * new Vector3(1, 0, 0));
    }

    [Fact]
    public void SpawnerRefillsTheRingAndEnemiesWanderOrFollow()
    {
        gm.StartGame();
        Engine.Frame();
        var spawner = Spawner;
        Assert.Equal(spawner.enemyCount, spawner.enemies.Count);
        // The 0.01 slack lets enemies sit just inside distMin.
        Assert.All(spawner.enemies, e => Assert.InRange(Distance(e.transform, player), spawner.distMin - 0.01f, spawner.distMax));

        var far = spawner.enemies[0];
        var gone = spawner.enemies[1];
        far.transform.position = player.position + new Vector3(spawner.distMax + 1, 0, 0);
        Object.Destroy(gone);
        Engine.Frame();
        // The enemy moved past distMax has been destroyed; a destroyed Unity object tests false.
        Assert.True(!far);
        // One frame is enough to replace both the far enemy and the destroyed one.
        Assert.Equal(spawner.enemyCount, spawner.enemies.Count);
        Assert.DoesNotContain(gone, spawner.enemies);

        // Hiding the game view stops the enemies' coroutines; they wander again once it is back.
        gm.Restart();
        gm.StartGame();
        Frames(250);
        var wanderer = spawner.enemies[2].transform;
        var before = wanderer.position;
        Frames(10);
        Assert.NotEqual(before, wanderer.position);

        var follower = spawner.enemies[3].GetComponent<NavFollow>();
        follower.target = new GameObject("Goal").transform;
        follower.target.position = follower.transform.position + new Vector3(10, 0, 0);
        Frames(200);
        // The follower stops stopDist short of the goal rather than on it.
        Assert.InRange(Distance(follower.transform, follower.target), follower.stopDist - 0.1f, follower.stopDist + 0.1f);
    }

    [Fact]
    public void NearOrTouchingEnemyOpensTheBackpack()
    {
        var enemy = Encounter();
        Shows("Backpack");
        Assert.Same(enemy, gm.FightStarter);
        var viewers = Example.Viewers(gm);
        Assert.Equal(backpack.breeds.Count, viewers.Length);
        // Each bar shows a stat divided by 10 and clamped to 0..1: hp 4 fills 0.4, and hp 25 fills
        // the whole bar.
        Assert.Equal(Stats(backpack.breeds[0]).Take(5).Select(s => Mathf.Clamp01(s / 10)),
            new[] { viewers[0].i1, viewers[0].i2, viewers[0].i3, viewers[0].i4, viewers[0].i5 }.Select(i => i.fillAmount));

        // An enemy that is not among the spawner's, touching the player's collider.
        Object.Destroy(enemy);
        gm.CloseBackpack();
        gm.StartGame();
        // Parenting under gameView and placing it 0.5 units from the player, with no spawner
        // entry, tests contact apart from the spawner's list.
        var toucher = Object.Instantiate(Spawner.enemyPrefab, player.position + new Vector3(0.5f, 0, 0), Quaternion.identity, gm.gameView.transform);
        Engine.Frame();
        Shows("Backpack");
        Assert.Same(toucher, gm.FightStarter);
    }

    [Fact]
    public void FightIsWonOrLostAndTheNextStartsAtFullHealth()
    {
        var fight = gm.fightGame.GetComponent<Fight>();
        var pet = backpack.breeds[0];
        // One auto attack, scaled by 20, ends the fight; unscaled it would take seventeen.
        SetStats(pet, 100, 20, 600, 2.9f);
        var enemy = Encounter();
        var foe = enemy.GetComponentInChildren<Breed>();
        // The foe has no auto attack, so only the pet deals damage.
        SetStats(foe, 1, 1, 0, 0);
        // Picking the first viewer chooses the fighting pet and opens the fight.
        Example.Viewers(gm)[0].Pressed();
        Shows("Fight");

        // The attack button's cooldown is 1 / speed = 0.05 s.
        Engine.Frame();
        fight.DmgButton();
        float pressed = fight.PlayerAttackTimer;
        Assert.Equal(Time.time, pressed);
        Engine.Frame();
        fight.DmgButton();
        // A press one frame later falls inside the cooldown and leaves the timer unchanged.
        Assert.Equal(pressed, fight.PlayerAttackTimer);
        Frames(2);
        fight.DmgButton();
        Assert.Equal(Time.time, fight.PlayerAttackTimer);

        Frames(10);
        Assert.True(gm.PlayerWon);
        Assert.True(!enemy);
        Assert.Equal(2, backpack.breeds.Count);
        // The defeated foe joins the backpack as a second breed with identical stats, and the new
        // count is saved.
        Assert.Equal(Stats(foe), Stats(backpack.breeds[1]));
        Assert.Equal(2, PlayerPrefs.GetInt("BreedsCount"));

        gm.EndFight();
        SetStats(pet, 1, 20, 0, 0);
        var second = Encounter();
        foe = second.GetComponentInChildren<Breed>();
        SetStats(foe, 1, 1, 100, 2);
        Example.Viewers(gm)[0].Pressed();
        Engine.Frame();
        // Health is shown as hp times 10000, floored; both hp values are 1, so this reads "PLAYER:
        // 10000 AI: 10000".
        Assert.Equal($"PLAYER: {Mathf.FloorToInt(pet.hp * 10000)} AI: {Mathf.FloorToInt(foe.hp * 10000)}", fight.healths.text);
        Assert.Equal(1, fight.MonsuTarget.childCount);

        // The foe's auto attack takes 2000 once a second, not every step; its button takes at most 200 a second.
        Frames(75);
        // Token 1 is the player's number. 8000 is 10000 minus one 2000 auto hit, and the lower
        // bound leaves room for button hits.
        Assert.InRange(int.Parse(fight.healths.text.Split(' ')[1]), 7600, 8000);
        Frames(400);
        Assert.False(gm.PlayerWon);
        Assert.True(!second);
        // Losing adds no breed, so the count stays at 2.
        Assert.Equal(2, backpack.breeds.Count);
    }

    [Fact]
    public void PetsSavedInOneSceneLoadInTheNext()
    {
        // Nothing saved: a new game has one pet, saved at once.
        var saved = Assert.Single(backpack.breeds);
        // PlayerPrefs is not cleared here, so the second Load reads the pet the first one saved.
        Engine.Clear();
        var loaded = Assert.Single(Example.Load().backpack.GetComponent<Backpack>().breeds);
        Assert.Equal(Stats(saved), Stats(loaded));
    }

    [Fact]
    public void PlayerPastTheBorderShiftsEveryChildOfBorders()
    {
        gm.StartGame();
        var borders = gm.gameView.GetComponentInChildren<PlayerBorders>().transform;
        // The player is past x 100 and below z 0 at the same time.
        player.position = new Vector3(101, 0, -1);
        var before = borders.Cast<Transform>().Select(t => t.position).ToArray();
        Engine.Frame();
        var after = borders.Cast<Transform>().Select(t => t.position).ToArray();
        // Each child moves back 100 on x and forward 100 on z, within a tolerance of 0.1.
        for (int i = 0; i < before.Length; i++) Near(before[i] + new Vector3(-100, 0, 100), after[i], 0.1f);
    }

    [Fact]
    public void Grid9RemakeReplacesItsClones()
    {
        var grid = gm.gameView.GetComponentInChildren<Grid9>();
        var old = grid.Clones.ToArray();
        grid.SendMessage("Remake");
        // Remake destroys every earlier clone.
        Assert.All(old, c => Assert.True(!c));
        Assert.Equal(new[] { new Vector3(100, -1, 100), new Vector3(100, -1, 0), new Vector3(0, -1, 100) }, grid.Clones.Select(c => c.transform.position));
        // Four children remain in all, though Clones lists three.
        Assert.Equal(4, grid.transform.childCount);
    }

    [Fact]
    public void BreedShowsOneVariantCopiesItsStatsAndFollowsThePlayer()
    {
        gm.StartGame();
        var pet = backpack.breeds[0];
        pet.SetVariant(1);
        // Only the element at the chosen index is active.
        Assert.Equal(new[] { false, true, false }, pet.elements.Select(e => e.activeSelf));
        Assert.Equal(Stats(pet), Stats(pet.Copy(player).GetComponent<Breed>()));

        var follower = pet.GetComponent<Pet>();
        pet.transform.position = player.position + new Vector3(10, 0, 0);
        Frames(200);
        // The Pet component brings the breed back to stopDist from the player.
        Assert.InRange(Distance(pet.transform, player), follower.stopDist - 0.1f, follower.stopDist + 0.1f);
    }
}
