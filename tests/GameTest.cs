using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as the example does, from typed lines, with fresh settings for each test; no
// test may leave an exception or an error in what the game printed.
public abstract class GameTest : IDisposable
{
    protected static PlaygroundController Play { get { return PlaygroundController.Instance; } }
    protected static TrolleyController Trolley { get { return TrolleyController.Instance; } }

    protected GameTest()
    {
        Host.prefsFile = Path.Combine(Path.GetTempPath(), "shopping-game-tests.prefs");
        File.Delete(Host.prefsFile);
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Host.lines, line => line.StartsWith("[exception]") || line.StartsWith("[error]"));
    }

    protected static string Do(string line) { return Program.Do(line); }
    protected static int Count(string text) { return Host.lines.Count(line => line.Contains(text)); }
    protected static bool Said(string text) { return Count(text) > 0; }

    // Starts the game, keeping the saved settings, and waits for the menu's intro to end.
    protected static void ToMenu(int seed = 1)
    {
        Program.Start();
        UnityEngine.Random.InitState(seed);
        Host.Run(5);
    }

    // Plays from the menu to the start of the round, the list shown and tapped away.
    protected static void ToRound(PlaygroundController.fullTrolleyAction full = PlaygroundController.fullTrolleyAction.PopOutFirst)
    {
        ToMenu();
        Do("tap playButton");
        Play.TrolleyControl = full;
        Host.Run(3);
        Do("tap");
        Host.Run(1);
    }

    // Taps the first good of that name as soon as one is on screen, then lets it land.
    protected static void TapWhenShown(string name)
    {
        for (int i = 0; i < 900 && Do("tap " + name) != null; i++)
            Host.Frame();
        Host.Run(1.5f);
    }

    // Taps the first listed goods into the trolley, throwing the others away when it is full.
    protected static void TapListed(int count)
    {
        string[] listed = Play.taskGoodsList.Take(count).Select(good => good.name).ToArray();
        for (int i = 0; i < 10 && listed.Except(InTrolley()).Any(); i++)
        {
            if (InTrolley().Length == 6)
                ThrowAway(InTrolley().Except(listed).ToArray());
            TapWhenShown(listed.Except(InTrolley()).First());
        }
    }

    // Opens the trolley panel, taps the goods out of it and closes it.
    protected static void ThrowAway(params string[] names)
    {
        Do("tap trolley");
        Host.Run(1);
        foreach (string name in names)
        {
            Do("tap " + name);
            Host.Run(0.5f);
        }
        Do("tap CloseTrolleyButton");
        Host.Run(1);
    }

    // Plays a round to the paying screen with the listed goods, and no others unless asked, in the trolley.
    protected static void ToPaying(bool extra = false)
    {
        ToRound(PlaygroundController.fullTrolleyAction.PutBack);
        TapListed(5);
        string[] others = InTrolley().Except(Play.taskGoodsList.Select(good => good.name)).ToArray();
        for (int i = 0; i < 4 && !extra && others.Length > 0; i++)
        {
            ThrowAway(others);
            Host.Run(1.5f);
            others = InTrolley().Except(Play.taskGoodsList.Select(good => good.name)).ToArray();
        }
        Do("tap GoToCheckOutbutton");
        for (int i = 0; i < 900 && Play.gameState != PlaygroundController.GameStates.Paying; i++)
            Host.Frame();
        Host.Run(3);
    }

    protected static string[] InTrolley() { return Trolley.goodsInTrolley.Where(good => good != null).Select(good => good.name).ToArray(); }
}
