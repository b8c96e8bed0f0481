using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The jobs of MainLevel. The spawner fills y -3 to 4; the tests set their pieces below that, in player 1's view.
public class Field {
    static string Run(params string[] commands) { return string.Concat(commands.Select(Host.Do)); }

    static MainCharacter P1 { get { return MainCharacter.player1; } }

    static T Spawned<T>(int index) where T : Component { return (T)UnityEngine.Object.FindObjectsOfType(typeof(T))[index]; }

    static T Put<T>(T piece, float x, float y) where T : Component {
        piece.transform.position = new Vector3(x, y, piece.transform.position.z);
        return piece;
    }

    static string Animation(Component c) { return c.GetComponentInChildren<Animator>().ToString(); }

    static void Play() {
        Host.Start();
        Run("press TapToStart TapStart", "press RequirementsGUI StartGamePlay", "wait 0.1");
    }

    // A minion recruited by player 1, and a resource to gather, sent for.
    static Minion GatherFrom(Resource resource) {
        Minion minion = Put(Spawned<Minion>(0), 3, -6);
        Put(resource, 2, -8);
        Run("tap 1 3 -6", "tap 1 0 -5", "press Player1 GatherOrder", "tap 1 5 -9", "tap 1 2 -8");
        return minion;
    }

    class Spy : MonoBehaviour {
        public string seen = "";

        void Update() { seen += GetComponent<Animator>() + ";"; }
    }

    [Fact]
    public void SpawnerPlacesEachPieceAtAWholePointInsideItsBox() {
        Play();
        Component[] pieces = UnityEngine.Object.FindObjectsOfType(typeof(Resource)).Concat(UnityEngine.Object.FindObjectsOfType(typeof(Minion))).Cast<Component>().ToArray();
        Assert.Equal(30, pieces.Length);
        Assert.All(pieces, piece => {
            Vector3 p = piece.transform.position;
            Assert.Equal(Math.Round(p.x), p.x);
            Assert.Equal(Math.Round(p.y), p.y);
            Assert.InRange(p.x, -10, 10);
            Assert.InRange(p.y, -4, 4);
        });
        // A spawner set elsewhere fills its own box.
        GameObject moved = (GameObject)UnityEngine.Object.Instantiate(GameObject.Find("/Spawner"));
        moved.transform.position = new Vector3(20, 0, 0);
        Run("wait 0.02");
        Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(Resource)).Cast<Component>().Except(pieces), piece => Assert.InRange(piece.transform.position.x, 10, 30));
    }

    [Fact]
    public void DragWalksTheCharacterItsWayUntilTheFingerLifts() {
        Play();
        Spy spy = P1.gameObject.AddComponent<Spy>();
        Run("drag 1 3 -8 -100 0 1");
        Assert.Contains("HorizontalWalk", spy.seen);
        Assert.InRange(P1.transform.position.x, -6, -4.5f);
        Assert.Equal(-1, P1.transform.localScale.x);
        float lifted = P1.transform.position.x;
        string screen = Run("wait 1", "look");
        Assert.InRange(P1.transform.position.x - lifted, -0.6f, 0);
        Assert.Contains("Player1 at (" + P1.transform.position.x.ToString("0.00") + ", -5.00, -2.00) Idle", screen);
        Spy other = MainCharacter.player2.gameObject.AddComponent<Spy>();
        Run("drag 2 -3 6 0 100 1");
        Assert.Contains("DownWalk", other.seen);
        Assert.InRange(MainCharacter.player2.transform.position.y, -1, 0.5f);
        // A finger the system cancels is let go: the next drag of that finger starts where it goes down.
        Vector2 down = P1.GetCamera().WorldToScreenPoint(new Vector3(0, -9, 0));
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Canceled }) {
            Engine.touches = new[] { new UnityEngine.Touch { fingerId = 1, phase = phase, position = down } };
            Engine.Frame();
        }
        Engine.touches = new UnityEngine.Touch[0];
        float before = P1.transform.position.x;
        Run("drag 1 -6 -9 100 0 1");
        Assert.True(P1.transform.position.x > before);
    }

    [Fact]
    public void TappingOnesCharacterOpensThenClosesItsMenu() {
        Play();
        Assert.Contains("Player1/GUI alpha 1", Run("tap 1 0 -5", "look"));
        Assert.Contains("Player1/GUI alpha 0", Run("tap 1 0 -5", "look"));
    }

    [Fact]
    public void TappingTheOtherCharacterStunsItThenItBlinksUntouchable() {
        Play();
        Put(MainCharacter.player2, 0, -3);
        Assert.Contains("Player1 at (0.00, -5.00, -2.00) Stunned", Run("tap 2 0 -5", "look"));
        Run("wait 2.9");
        Assert.Equal(MainCharacter.CharacterStates.Stunned, P1.GetState());
        Run("wait 0.2");
        Assert.Equal(MainCharacter.CharacterStates.Idle, P1.GetState());
        Assert.Contains(Enumerable.Range(0, 10).Select(i => Run("wait 0.02", "look")), screen => !screen.Contains("Player1 at"));
        Run("wait 2.5");
        Assert.True(P1.renderer.enabled);
        Run("tap 2 0 -5");
        Assert.Equal(MainCharacter.CharacterStates.Stunned, P1.GetState());
    }

    [Fact]
    public void TappingAMinionRecruitsItToFollow() {
        Play();
        Minion minion = Put(Spawned<Minion>(0), 3, -6);
        Assert.Contains("RGB(0.45, 0.44, 0.93)", Run("tap 1 3 -6", "look"));
        Run("wait 4");
        Assert.Equal(P1.followers, minion.transform.parent);
        Assert.InRange(Vector2.Distance(minion.transform.position, P1.transform.position), 0, 3);
    }

    [Fact]
    public void GatherOrderTakesFromTheResourceAndCarriesIt() {
        Play();
        Resource resource = Spawned<Resource>(0);
        Minion minion = GatherFrom(resource);
        Run("wait 15");
        Assert.Contains("Carry=True", Animation(minion));
        Assert.Equal(9, resource.Collect(10));
        Assert.DoesNotContain("at (2.00, -8.00, 0.00)", Run("look"));
    }

    [Fact]
    public void FollowMeCallsBackOnlyOnesOwnMinions() {
        Play();
        Minion mine = GatherFrom(Spawned<Resource>(0));
        Minion stray = Put(Spawned<Minion>(1), 1, -7);
        Assert.Null(mine.transform.parent);
        Run("tap 1 0 -5", "press Player1 FollowMe");
        Assert.Equal(P1.followers, mine.transform.parent);
        Assert.Null(stray.transform.parent);
    }

    [Fact]
    public void ReturnBringsTheLoadToTheCenter() {
        Play();
        Resource resource = Spawned<Resource>(0);
        Minion minion = GatherFrom(resource);
        string screen = Run("wait 15", "tap 1 0 -5", "press Player1 FollowMe", "press Player1 Return", "wait 10", "look");
        Assert.Contains("Player1Center/UI/Resource" + ((int)resource.Type + 1) + "Text text 1\n", screen);
        Assert.DoesNotContain("Carry=True", Animation(minion));
    }

    [Fact]
    public void DefendingMinionBuriesItselfAndStunsTheOtherPlayer() {
        Play();
        Minion minion = Put(Spawned<Minion>(0), 3, -6);
        Run("tap 1 3 -6", "tap 1 0 -5", "press Player1 DefendOrder", "tap 1 5 -9", "tap 1 4 -8", "wait 6");
        Assert.Contains("Burry=True", Animation(minion));
        Assert.InRange(Vector2.Distance(minion.transform.position, new Vector2(4, -8)), 0, 2);
        Put(MainCharacter.player2, 5, -7);
        Run("wait 0.1");
        Assert.Equal(MainCharacter.CharacterStates.Stunned, MainCharacter.player2.GetState());
        Assert.Equal(LayerMask.NameToLayer("Minion"), minion.transform.GetChild(0).gameObject.layer);
    }

    [Fact]
    public void StealOrderTakesFromTheOtherCenter() {
        Play();
        CollectionCenter theirs = Put(GameObject.Find("/Player2Center").GetComponent<CollectionCenter>(), 4, -8);
        theirs.ReceiveResource(Resource.ResourceType.donut, 2);
        Minion minion = Put(Spawned<Minion>(0), 3, -6);
        string screen = Run("tap 1 3 -6", "tap 1 0 -5", "press Player1 StealOrder", "tap 1 7 -9", "tap 1 4 -8", "wait 14", "look");
        Assert.Contains("Player2Center/UI/Resource2Text text 1\n", screen);
        Assert.Contains("Carry=True", Animation(minion));
    }

    [Fact]
    public void HomeArrowShowsWhileTheCenterIsOutOfView() {
        Play();
        Assert.DoesNotContain("Player1HUD/Home", Run("look"));
        Assert.Contains("Player1HUD/Home at (-497.00, ", Run("drag 1 3 -8 100 0 3", "look"));
        Assert.DoesNotContain("Player1HUD/Home", Run("drag 1 3 -8 -100 0 3", "look"));
    }

    [Fact]
    public void OrdersThatFindNothingBringNothing() {
        Play();
        Resource resource = Put(Spawned<Resource>(0), 2, -8);
        Minion minion = Put(Spawned<Minion>(0), 3, -6);
        Run("tap 1 3 -6", "tap 1 2 -8", "wait 1");
        Assert.Equal(P1.followers, minion.transform.parent);

        Run("tap 1 0 -5", "press Player1 GatherOrder", "tap 1 5 -9", "tap 1 2 -8");
        resource.Collect(10);
        Run("wait 15");
        Assert.DoesNotContain("Carry=True", Animation(minion));

        Put(GameObject.Find("/Player2Center").transform, 6, -8);
        string screen = Run("tap 1 0 -5", "press Player1 FollowMe", "press Player1 StealOrder", "tap 1 7 -9", "tap 1 6 -8", "wait 14", "look");
        Assert.Null(minion.transform.parent);
        Assert.DoesNotContain("Carry=True", Animation(minion));
        Assert.Contains("Player2Center/UI/Resource2Text text 0\n", screen);
    }

    [Fact]
    public void StunnedOrUntouchablePlayersAreLeftAlone() {
        Play();
        Minion minion = Put(Spawned<Minion>(0), 3, -6);
        Put(MainCharacter.player2, 0, -3);
        Run("tap 2 0 -5", "tap 1 3 -6");
        Assert.Null(minion.transform.parent);
        Run("wait 3.1", "tap 2 0 -5");
        Assert.Equal(MainCharacter.CharacterStates.Idle, P1.GetState());
    }
}
