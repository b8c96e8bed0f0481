using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the game, played through the host's commands as a user types them.
public class Jobs {
    const string P1Search = "RequirementsGUI/P1SearchPhase";

    static string Run(params string[] commands) { return string.Concat(commands.Select(Host.Do)); }

    static Dictionary<Resource.ResourceType, int>[] Drawn { get { return Singleton<PlayersResourceManager>.instance.PlayerResourcesRequirements; } }

    // The requirements a search canvas shows on the screen, in its order.
    static List<KeyValuePair<Resource.ResourceType, int>> Shown(string screen, string canvas) {
        Func<string, string> value = prefix => screen.Split('\n').First(l => l.StartsWith(prefix)).Substring(prefix.Length);
        return Enumerable.Range(1, 3).Select(i => new KeyValuePair<Resource.ResourceType, int>(
            Enum.Parse<Resource.ResourceType>(value(canvas + "/Requirement" + i + " image ")), int.Parse(value(canvas + "/Requirement" + i + " text ")))).ToList();
    }

    static CollectionCenter Center(int player) { return GameObject.Find("/Player" + player + "Center").GetComponent<CollectionCenter>(); }

    // Plays player 1's requirements as shown, one short of the last, into its center.
    static List<KeyValuePair<Resource.ResourceType, int>> DeliverAllButOne() {
        Run("press TapToStart TapStart");
        List<KeyValuePair<Resource.ResourceType, int>> shown = Shown(Run("press RequirementsGUI OpenSearchPhaseP1", "look"), P1Search);
        Run("press RequirementsGUI StartGamePlay", "wait 0.1");
        foreach (KeyValuePair<Resource.ResourceType, int> requirement in shown) {
            Center(1).ReceiveResource(requirement.Key, requirement.Value - (requirement.Key == shown[2].Key ? 1 : 0));
        }
        return shown;
    }

    [Fact]
    public void TitleLoadsInstructions() {
        Host.Start();
        Assert.StartsWith("level Intro", Run("look"));
        Assert.StartsWith("level Instructions", Run("press TapToStart TapStart", "look"));
    }

    [Fact]
    public void RequirementsShowEachPlayersDrawThenStartTheGame() {
        Host.Start();
        Run("press TapToStart TapStart");
        string screen = Run("press RequirementsGUI OpenSearchPhaseP1", "look");
        Assert.DoesNotContain("P1TouchPhase", screen);
        Assert.Contains(P1Search + " alpha 1", screen);
        Assert.Equal(Drawn[0].ToList(), Shown(screen, P1Search));
        Assert.Contains("P2TouchPhase alpha 1", Run("press RequirementsGUI OpenTouchPhaseP2", "look"));
        Assert.Equal(Drawn[1].ToList(), Shown(Run("press RequirementsGUI OpenSearchPhaseP2", "look"), "RequirementsGUI/P2SearchPhase"));
        Assert.StartsWith("level MainLevel", Run("press RequirementsGUI StartGamePlay", "look"));
    }

    [Fact]
    public void EachPlayerMustBringThreeTypesAddingUpToTwenty() {
        for (int game = 0; game < 20; game++) {
            Host.Start();
            Run("press TapToStart TapStart");
            foreach (Dictionary<Resource.ResourceType, int> draw in Drawn) {
                Assert.Equal(3, draw.Count);
                Assert.DoesNotContain(Resource.ResourceType.coconut, draw.Keys);
                Assert.Equal(20, draw.Values.Sum());
                Assert.All(draw.Values.Take(2), amount => Assert.InRange(amount, 5, 9));
            }
        }
    }

    [Fact]
    public void VictoryTakesEveryRequirementShown() {
        Host.Start();
        List<KeyValuePair<Resource.ResourceType, int>> shown = DeliverAllButOne();
        Assert.StartsWith("level MainLevel", Run("wait 0.1", "look"));
        Center(1).ReceiveResource(shown[2].Key, 1);
        string screen = Run("wait 0.1", "look");
        Assert.StartsWith("level GameOver", screen);
        Assert.Contains("GameOverGUI/WinnerText text Player 1 wins!", screen);
    }

    [Fact]
    public void PlayAgainLoadsIntroForAFreshGame() {
        Host.Start();
        List<KeyValuePair<Resource.ResourceType, int>> shown = DeliverAllButOne();
        Center(1).ReceiveResource(shown[2].Key, 1);
        PlayersResourceManager first = Singleton<PlayersResourceManager>.instance;
        Assert.StartsWith("level Intro", Run("wait 0.1", "press GameOverGUI RestartGame", "look"));
        Run("press TapToStart TapStart");
        string screen = Run("press RequirementsGUI OpenSearchPhaseP1", "look");
        Assert.NotSame(first, Singleton<PlayersResourceManager>.instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PlayersResourceManager)));
        Assert.Equal(Drawn[0].ToList(), Shown(screen, P1Search));
        Run("press RequirementsGUI StartGamePlay", "wait 0.1");
        Center(1).ReceiveResource(shown[0].Key, shown[0].Value);
        screen = Run("wait 0.1", "look");
        Assert.StartsWith("level MainLevel", screen);
        Assert.Contains("Player1Center/UI/Resource" + ((int)shown[0].Key + 1) + "Text text " + shown[0].Value + "\n", screen);
    }
}
