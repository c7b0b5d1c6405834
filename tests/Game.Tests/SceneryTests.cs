using System;
using System.Linq;
using Core;
using GameData;
using UnityEngine;
using Xunit;

/// Minigun levels won by breaking their LevelItems under held fire, with their extra
/// jokes; breakable scenery and the barn door that lets the thieves out. Scenes are not written:
/// each test puts its props into the level stand-in before the level wakes, as a scene holds them.
public class SceneryTests
{
    static void level(int index, Action<Transform> add)
    {
        UnityEngine.Random.seed = 7;
        Boot.toMainMenu();
        EngineHost.sceneBuilder = name => {
            GameObject t = (GameObject)Resources.Load("scenes/level");
            t.SetActive(false);
            GameObject scene = (GameObject)UnityEngine.Object.Instantiate(t);
            t.SetActive(true);
            scene.name = name;
            add(scene.transform);
            scene.SetActive(true);
        };
        GameManager.S.player.nextLevel = index;
        GameManager.S.windowManager.popAllWindows();
        GameManager.S.switchState(GameManager.State.LoadingGame);
        for (int i = 0; i < 300 && (Level.S == null || Level.S.LevelState != Level.State.play); i++)
            Host.frames(1);
    }

    // In front of the spawn places, so that shots at it hit it.
    static GameObject prop(string path, Transform parent, float x, float y)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 5);
        return go;
    }

    static T child<T>(GameObject go, string name) where T : Component
    {
        return go.transform.FindChild(name).GetComponent<T>();
    }

    static Vector3 screen(Component c)
    {
        return Camera.main.WorldToScreenPoint(c.transform.position);
    }

    // Holds the pointer down on `target` until `until` holds (at most ten seconds), then lets go.
    static void fire(Component target, Func<bool> until)
    {
        EngineHost.setPointer(screen(target), true);
        for (int i = 0; i < 300 && !until(); i++)
            Host.frames(1);
        EngineHost.setPointer(screen(target), false);
        Host.frames(1);
    }

    static bool broken(Component c)
    {
        return !c.GetComponent<Collider>().enabled;
    }

    // The level ends when its last LevelItem falls, not before; each takes its hit points.
    [Fact]
    public void minigunLevelEndsWhenItsBuildingsFall()
    {
        GameObject building = null, sign = null, fence = null;
        level(16, s => {
            building = prop("props/building", s, 300, 500);
            sign = prop("props/sign", s, 512, 430);
            fence = prop("props/fence", s, 700, 500);
        });
        Assert.True(Level.S.minigunMode);
        fire(building.transform, () => broken(building.transform));
        Assert.Equal(70, Level.S.playerHero.CurrentRounds);
        fire(sign.transform, () => broken(sign.transform));
        Assert.Equal(65, Level.S.playerHero.CurrentRounds);
        Assert.Equal(Level.State.play, Level.S.LevelState);

        // Each hit on a plank breaks the next one by name, so the last plank falls last.
        Destructable last = child<Destructable>(fence, "plank3");
        fire(last, () => Level.S.LevelState != Level.State.play);
        Assert.Equal(62, Level.S.playerHero.CurrentRounds);
        Assert.True(broken(last));
        Assert.True(Level.S.IsWin);
        Host.frames(2);
        Assert.Equal(WindowManager.Window.EndGame, GameManager.S.windowManager.TopWindowId);
        Assert.Equal(0.1f, GameManager.S.player.calculateJokePercent(), 3);
    }

    // Location 3: the frame's hits wear down its layers; when the last goes input stops,
    // the parts fall and their landing ends the level.
    [Fact]
    public void frameOfLocation3FallsOnceItsLayersBreak()
    {
        GameObject frame = null;
        level(18, s => {
            frame = prop("props/loc3Frame", s, 512, 500);
            s.FindChild("camera").gameObject.AddComponent<HitAnimation>();
        });
        fire(frame.transform, () => !GameInput.S.Enabled);
        Assert.Equal(90, Level.S.playerHero.CurrentRounds);
        Assert.Equal(Level.State.play, Level.S.LevelState);
        Host.frames(30);
        Assert.True(Level.S.IsWin);
    }

    // Extra jokes of the minigun levels: the tutorial of index 16 holds the level while it spawns its
    // bandits and sweeps its pointer along the path; the runner of location 4 runs its path, shows
    // itself and is gone.
    [Fact]
    public void minigunTutorialAndRunner()
    {
        GameObject tut = null;
        level(16, s => {
            prop("props/building", s, 300, 500);
            prop("props/loc4MgPlayerPlace", s, 512, 650);
            tut = prop("props/mgTutorial", s, 512, 600);
            tut.GetComponent<Loc1MgTutorial>().place = new[] { s.FindChild("place1").GetComponent<SpawnPlace>() };
        });
        Assert.True(TutorialPanel.S.tutorialVisible);
        Assert.True(Level.S.allLevelPaused);
        Host.frames(2);
        Assert.Equal(1, Level.S.activeSpawns);

        Loc1Bird runner = null;
        for (int i = 0; i < 300 && runner == null; i++, Host.frames(1))
            runner = Level.S.ActorRoot.GetComponentInChildren<Loc1Bird>();
        float x = 0;
        for (int i = 0; i < 300 && runner != null; i++, Host.frames(1))
            x = runner.transform.position.x;
        Assert.Equal(400, x);
        Assert.True(runner == null);

        Host.frames(60);
        Assert.False(Level.S.allLevelPaused);
        Assert.Equal(200, tut.transform.FindChild("target").position.x);
        Assert.True(GameManager.S.player.isCompleted(Player.TutorialStage.lv17_killBandits));
    }

    // The barn door holds its thieves in while its boards break one per hit (the barn hint
    // pointing at it); when the last breaks the door crashes open, once and for all: its joke
    // opens and the thief place behind it starts.
    [Fact]
    public void barnDoorLetsTheThievesOut()
    {
        GameObject door = null;
        level(1, s => {
            door = prop("props/ambarDoor", s, 300, 450);
            var thieves = new GameObject("thieves").AddComponent<SpawnThiefPlace>();
            thieves.transform.parent = s;
            thieves.door = door;
            thieves.prefabs = new[] { ((GameObject)Resources.Load("thieves/bagThief")).GetComponent<Actor>() };
        });
        Host.frames(30);
        Assert.True(TutorialPanel.S.tutorialVisible);
        Assert.Null(Level.S.ActorRoot.GetComponentInChildren<BaseThief>());

        Destructable board2 = child<Destructable>(door, "board2");
        Boot.tap(board2);
        Assert.True(broken(child<Destructable>(door, "board1")));
        Assert.False(broken(board2));
        Boot.tap(board2);
        Assert.True(broken(board2));
        Assert.True(GameManager.S.player.isCompleted(Player.TutorialStage.lv2_ambar));
        AmbarDoor ambar = door.GetComponent<AmbarDoor>();
        Assert.False(ambar.IsOpened);
        Host.frames(15);
        Assert.True(ambar.IsOpened);
        Assert.Contains(GameConstants.JokeName.loc1_building3_door, Level.S.openedJokes);
        Assert.NotNull(Level.S.ActorRoot.GetComponentInChildren<BaseThief>());
    }

    // A hit on any piece under a root breaks the root's next piece by name (a pistol only where
    // the pieces allow it); a rifle breaks all with destroyAllShotgun. The root's spawn place leaves
    // the level with the first piece lost.
    [Theory]
    [InlineData((int)Weapon.pistol, false, 3)]
    [InlineData((int)Weapon.pistol, true, 2)]
    [InlineData((int)Weapon.rifle, true, 0)]
    public void rootBreaksItsNextPiece(int w, bool byPistol, int left)
    {
        Weapon weapon = (Weapon)w;
        GameObject fence = null;
        level(2, s => {
            fence = prop("props/fence", s, 300, 700);
            var root = fence.GetComponent<DestructableRoot>();
            root.destroyAllShotgun = true;
            root.destroyPlace = s.FindChild("place1").GetComponent<SpawnPlace>();
        });
        foreach (var d in fence.GetComponentsInChildren<Destructable>())
            d.hitByPistol = byPistol;
        GameManager.S.player.currentWeapon = weapon;
        Destructable plank3 = child<Destructable>(fence, "plank3");
        plank3.onHitTest(plank3.transform.position, weapon, plank3.gameObject);
        Host.frames(1);
        Assert.Equal(left, fence.GetComponent<DestructableRoot>().RemainItems);
        Assert.Equal(left < 3, broken(child<Destructable>(fence, "plank1")));
        Assert.Equal(left == 0, broken(plank3));
        Assert.Equal(left == 3 ? 6 : 5, Level.S.totalSpawns);
    }

    // With fewer places left than the level's bandits at once, a spawn that finds no free place
    // does not spend the budget: every bandit of the level still comes.
    [Fact]
    public void placesTakenByBrokenSceneryKeepTheBudget()
    {
        var fences = new System.Collections.Generic.List<DestructableRoot>();
        level(2, s => {
            foreach (SpawnPlace p in s.GetComponentsInChildren<SpawnPlace>(true).Skip(1))
            {
                fences.Add(prop("props/fence", s, 100 + 150 * fences.Count, 700).GetComponent<DestructableRoot>());
                fences[fences.Count - 1].destroyPlace = p;
            }
        });
        fences.ForEach(f => f.killAll());
        SpawnPlace place = Level.S.GetComponentsInChildren<SpawnPlace>().Single(p => p.SpawnEnabled);
        int appeared = 0;
        Level.S.OnBanditAppear += a => appeared++;
        for (int i = 0; i < 3000 && Level.S.LevelState != Level.State.endGame; i++)
        {
            if (Level.S.playerHero.CurrentRounds == 0)
                Host.run("tap sitdown");
            else if (place.ActorVisible && place.CurrentActor.IsAlive
                && (place.CurrentActor is HalfBandit || place.CurrentActor is FullBandit))
                Boot.tap(place.CurrentActor);
            Host.frames(1);
        }
        Assert.True(Level.S.IsWin);
        Assert.Equal(Level.S.Data.totalBanditCount, appeared);
    }
}
