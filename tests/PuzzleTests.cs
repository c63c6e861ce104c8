/*
 * Builds each door puzzle by hand. Puzzle<T> makes a door Animator and a panel and sets the
 * script's private puzzleUI and doorAnimator; Ui<T> and Btn add widgets under that panel; and a
 * helper for each puzzle wires the rest before calling ShowPuzzle. Tests then click buttons
 * directly, step frames, and read the door's OpenDoor flag, the panel's state and the shown texts.
 * door and panel are instance fields, and xUnit makes a new instance for each test, so they belong
 * to that test alone.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>The door puzzles, built as a scene holds them and played by clicking their buttons.</summary>
public class PuzzleTests : EngineTest
{
    Animator door;
    GameObject panel;

    [Fact]
    public void LightsOutPressTogglesItsNeighboursAndAllGreenOpensTheDoor()
    {
        var lo = Puzzle<LightsOut>();
        var b = Enumerable.Range(0, 9).Select(i => Btn(() => lo.ToggleLight(i))).ToArray();
        lo.lights = b.Select(x => x.image).ToArray();
        // Reads the grid as nine digits in index order, three per row, with 1 for a green light.
        string Lit() => string.Concat(lo.lights.Select(l => l.color == Color.green ? 1 : 0));
        lo.ShowPuzzle();
        // ShowPuzzle leaves every light off, so one press shows its own pattern: 5 lights 2, 4, 5
        // and 8, itself and its up, left and down neighbours; 7 then lights 4, 6, 7 and 8.
        Click(b[5]);
        Assert.Equal("001011001", Lit());
        lo.ShowPuzzle();
        Click(b[7]);
        Assert.Equal("000010111", Lit());
        lo.ShowPuzzle();
        // From all off, 4 gives {1,3,4,5,7}, 0 gives {0,4,5,7}, 2 gives {0,1,2,4,7} and 6 gives
        // {0,1,2,3,4,6}; 5, 7 and 8 are still dark, so the door stays shut until 8 lights all
        // nine.
        Click(b[4], b[0], b[2], b[6]);
        Assert.False(door.GetBool("OpenDoor"));
        Click(b[8]);
        Assert.True(door.GetBool("OpenDoor"));
        Assert.False(panel.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void MathBalanceOpensTheDoorASecondAfterTheSumHitsTheTarget()
    {
        var mb = Balance(out var add);
        // Both buttons, 10 and 11, are clicked to make 21, the sum the test treats as the target;
        // the door must open about a second later.
        Click(add);
        Assert.Equal("21", mb.sumText.text);
        Run(0.9f);
        Assert.False(door.GetBool("OpenDoor"));
        Run(0.2f);
        Assert.True(door.GetBool("OpenDoor"));
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void MathBalanceStartsOverOnAnOvershoot()
    {
        var mb = Balance(out var add);
        // 11 + 11 gives 22, past the target, and 22 is still shown; the next 10 then starts from
        // zero and shows 10.
        Click(add[1], add[1]);
        Assert.Equal("22", mb.sumText.text);
        Click(add[0]);
        Assert.Equal("10", mb.sumText.text);
    }

    [Fact]
    public void MemoryPuzzleShowsLongerFasterRoundsAndTheLastOpensTheDoor()
    {
        var mp = Memory(out var b);
        float before = 1;
        for (int round = 1; round <= 3; round++)
        {
            // Round n must play 2 + n buttons, each lit for less time than in the round before;
            // the sequence is read back by Watch and clicked in order.
            Assert.EndsWith($"{round}/3", mp.roundText.text);
            var seq = Watch(b, out float lit);
            Assert.Equal(2 + round, seq.Count);
            Assert.True(lit < before);
            before = lit;
            foreach (int i in seq) Click(b[i]);
        }
        Assert.False(door.GetBool("OpenDoor"));
        // The last correct click leaves the door shut; it must open within the next 1.1 s.
        Run(1.1f);
        Assert.True(door.GetBool("OpenDoor"));
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void MemoryPuzzleStartsAgainFromRoundOneOnAWrongClick()
    {
        var mp = Memory(out var b);
        foreach (int i in Watch(b, out _)) Click(b[i]);
        // The first button of round two plus one, modulo 4, is always a different button, so this
        // click is wrong.
        Click(b[(Watch(b, out _)[0] + 1) % 4]);
        Assert.EndsWith("1/3", mp.roundText.text);
        Assert.Equal(3, Watch(b, out _).Count);
    }

    [Fact]
    public void MemoryPuzzleOpenedAgainDuringPlaybackPlaysOnlyTheNewSequence()
    {
        var mp = Memory(out var b);
        Run(1f);
        // One second into round one's playback the puzzle is reopened; Watch must then see three
        // buttons, the new round one alone, with nothing left from the first playback.
        mp.ShowPuzzle();
        var seq = Watch(b, out _);
        Assert.Equal(3, seq.Count);
        foreach (int i in seq) Click(b[i]);
        Assert.EndsWith("2/3", mp.roundText.text);
    }

    [Fact]
    public void SpeedClickOpensTheDoorWhenTheButtonsAreClickedOneToN()
    {
        var grid = SpeedClick();
        for (int n = 1; n <= 5; n++) Click(Numbered(grid, n));
        Assert.True(door.GetBool("OpenDoor"));
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void SpeedClickStartsOverOnAWrongClickAndOnTimeout()
    {
        var grid = SpeedClick();
        // 1 then 3 skips 2, a wrong click, and after a frame all five must be shown again; a lone
        // 1 followed by 3.1 s, past the 3 s limit, must also bring back all five.
        Click(Numbered(grid, 1), Numbered(grid, 3));
        Host.Step();
        Assert.Equal(5, Shown(grid).Count());
        Click(Numbered(grid, 1));
        Run(3.1f);
        Assert.Equal(5, Shown(grid).Count());
    }

    [Fact]
    public void SpeedMathOpensTheDoorAfterNeededCorrectSums()
    {
        var sm = Sums(out var player, out var ok);
        Assert.False(player.canMove);
        for (int i = 0; i < 3; i++)
        {
            Assert.EndsWith($"({i}/3)", sm.exampleText.text);
            // Answer adds the first and third space-separated words of the example text.
            sm.inputField.text = $"{Answer(sm)}";
            Click(ok);
        }
        Assert.True(door.GetBool("OpenDoor"));
        Assert.False(panel.activeSelf);
        Assert.True(player.canMove);
    }

    [Fact]
    public void SpeedMathCountsNoWrongOrNonNumericAnswerAndTimesOutWithoutTheDoor()
    {
        var sm = Sums(out var player, out var ok);
        sm.inputField.text = $"{Answer(sm) + 1}";
        Click(ok);
        sm.inputField.text = "x";
        Click(ok);
        Assert.EndsWith("(0/3)", sm.exampleText.text);
        // Neither the wrong answer nor the non-numeric one may count; once the 5 s limit runs out
        // the panel must close and the player move again, with the door still shut.
        Run(5.1f);
        Assert.False(panel.activeSelf);
        Assert.True(player.canMove);
        Assert.False(door.GetBool("OpenDoor"));
    }

    /// <summary>The sum that the shown example asks for.</summary>
    static int Answer(SpeedMath sm)
    {
        var p = sm.exampleText.text.Split(' ');
        return int.Parse(p[0]) + int.Parse(p[2]);
    }

    static void Click(params Button[] buttons)
    {
        // Invokes onClick whatever the button's active state, unlike the base Click, which only
        // finds active buttons by name.
        foreach (var b in buttons) b.onClick.Invoke();
    }

    T Puzzle<T>() where T : MonoBehaviour
    {
        // Each call replaces the test's door and panel, so a test builds one puzzle.
        door = Level.Make("Door").AddComponent<Animator>();
        panel = Level.Make("Panel");
        var t = Level.Make("Puzzle").AddComponent<T>();
        Inspector.Set(t, "puzzleUI", panel);
        Inspector.Set(t, "doorAnimator", door);
        return t;
    }

    T Ui<T>() where T : Component => Level.Make(typeof(T).Name, panel.transform).AddComponent<T>();

    Button Btn(UnityAction click, Transform parent = null)
    {
        var b = Level.MakeButton("Button", parent ?? panel.transform, click);
        // The Image makes Button.image non-null, since the stub looks it up with GetComponent;
        // LightsOut and Watch read colours from it.
        b.gameObject.AddComponent<Image>();
        return b;
    }

    MathBalance Balance(out Button[] add)
    {
        var mb = Puzzle<MathBalance>();
        mb.sumText = Ui<TextMeshProUGUI>();
        add = new[] { 10, 11 }.Select(v => Btn(() => mb.AddNumber(v))).ToArray();
        mb.ShowPuzzle();
        return mb;
    }

    MemoryPuzzle Memory(out List<Button> b)
    {
        var mp = Puzzle<MemoryPuzzle>();
        mp.roundText = Ui<TextMeshProUGUI>();
        b = mp.buttons = Enumerable.Range(0, 4).Select(i => Btn(() => mp.OnPlayerClick(i))).ToList();
        mp.ShowPuzzle();
        return mp;
    }

    /// <summary>Steps 4 s: the buttons turned yellow, in order, and the seconds each stayed so.</summary>
    static List<int> Watch(List<Button> b, out float lit)
    {
        var seq = new List<int>();
        int last = -1, frames = 0;
        // 240 frames is 4 s at 60 frames a second. An index is added when the yellow button
        // changes, so the same button lit twice in a row counts twice only if a frame with no
        // yellow button lies between.
        for (int f = 0; f < 240; f++)
        {
            Host.Step();
            int y = b.FindIndex(x => x.image.color == Color.yellow);
            if (y >= 0 && y != last) seq.Add(y);
            frames += y >= 0 ? 1 : 0;
            last = y;
        }
        // Yellow frames divided by 60 and by the step count give the average seconds a step stayed
        // lit; for example, 90 frames over 3 steps is 0.5 s.
        lit = frames / 60f / seq.Count;
        return seq;
    }

    Transform SpeedClick()
    {
        var sc = Puzzle<SpeedClickPuzzle>();
        (sc.totalButtons, sc.timeLimit) = (5, 3);
        sc.container = Level.Make("Grid", panel.transform).transform;
        // The prefab and its Number text sit under Prefabs, outside the container, so Shown never
        // counts them; the prefab's own click does nothing.
        sc.buttonPrefab = Btn(() => { }, Level.Make("Prefabs").transform).gameObject;
        Level.Make("Number", sc.buttonPrefab.transform).AddComponent<TextMeshProUGUI>();
        sc.ShowPuzzle();
        return sc.container;
    }

    static IEnumerable<Button> Shown(Transform grid) => grid.GetComponentsInChildren<Button>().Where(x => x.gameObject.activeSelf);

    static Button Numbered(Transform grid, int n) => Shown(grid).First(x => x.GetComponentInChildren<TextMeshProUGUI>().text == $"{n}");

    SpeedMath Sums(out SC_FPSController player, out Button ok)
    {
        player = Level.Load().player;
        var sm = Puzzle<SpeedMath>();
        (sm.sC_FPSController, sm.neededCorrect, sm.timeLimit) = (player, 3, 5);
        sm.exampleText = Ui<TextMeshProUGUI>();
        sm.inputField = Ui<TMP_InputField>();
        ok = Btn(sm.CheckAnswer);
        sm.ShowPuzzle();
        return sm;
    }
}
