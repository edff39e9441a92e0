/*
 * Runs Program.Main end to end. Play feeds commands as input lines, captures the console and
 * returns the transcript of status lines and printed messages. Each fact compares that transcript
 * and then inspects the scene left behind through Map.instance. Every Play builds a fresh scene
 * through Player.Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Title is the status printed before any command. Card is the final-screen status after a run
    /// touches the bottle at (0, 10) and then the harbour at (0, 16).
    /// </summary>
    const string Title = "ship (0.0, 0.0) light none | title\n", Card = "ship (0.0, 16.0) light none | final:\nTurn back.\n...\n...";

    static string Play(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(string.Join("\n", commands)));
        Program.Main();
        // TrimEnd drops the last newline, so expectations end at the final status line.
        return output.ToString().TrimEnd();
    }

    [Fact]
    public void StartShowsTheTitleShufflesMonstersAndBobsBottlesFromRandomPoints()
    {
        var orders = new HashSet<string>();
        // Thirty builds give both orders of the two monster positions a chance to appear; the
        // sorted set must hold exactly those two.
        for (int i = 0; i < 30; i++)
        {
            Assert.Equal(Title.Trim(), Play());
            orders.Add(string.Join(" ", Map.instance.m_Obstacles.Select(o => $"{o.transform.position.x},{o.transform.position.y}")));
        }
        Assert.Equal(new[] { "-10,0 0,-10", "0,-10 -10,0" }, orders.Order());
        // Taken from the last run: each bottle's bob time lies between 0 and 1 and all three
        // differ, so the clips start from random points.
        float[] times = Map.instance.m_Bottles.Select(b => b.m_Animation["bottleBob"].time).ToArray();
        Assert.All(times, t => Assert.InRange(t, 0, 1));
        Assert.Equal(3, times.Distinct().Count());
    }

    [Fact]
    public void StartButtonLeavesTheTitleWhichIgnoresClicks()
    {
        // A click and 10 frames on the title leave it up with no light; after start, the same
        // click lights North and plays its sounds.
        Assert.Equal(Title + Title + Title + "ship (0.0, 0.0) light none\nsound switch on\nsound engine\nship (0.0, 0.0) light North",
            Play("click 0 20", "wait 10", "start", "click 0 20"));
    }

    [Fact]
    public void ClickingLighthousesLightsOneAtATime()
    {
        // Clicking the lit East again switches it off, and a click at (5, 5) hits no lighthouse.
        Assert.Equal(Title + "ship (0.0, 0.0) light none\nsound switch on\nsound engine\nship (0.0, 0.0) light North\nsound switch on\nship (0.0, 0.0) light East\n"
            + "sound switch off\nship (0.0, 0.0) light none\nship (0.0, 0.0) light none", Play("start", "click 0 20", "click 20 0", "click 20 0", "click 5 5"));
    }

    [Fact]
    public void LitLighthousePullsTheShipUpToMaxSpeedAndDragStopsIt()
    {
        // After 20 frames toward East the ship is at x 0.9 with pitch 0.71 and its skin turned -90
        // degrees. After 54 frames it reaches speed 10 at pitch 1. Switching the light off lets
        // drag stop the ship and the engine.
        Assert.EndsWith("ship (0.9, 0.0) light East", Play("start", "click 20 0", "wait 20"));
        Assert.Equal(0.71f, Map.instance.m_Ship.m_Engine.pitch, 3);
        Assert.Equal(-90, Map.instance.m_Ship.m_Skin.localEulerAngles.z, 3);
        Play("start", "click 20 0", "wait 54");
        Assert.Equal(10, Map.instance.m_Ship.speed.magnitude, 3);
        Assert.Equal(1, Map.instance.m_Ship.m_Engine.pitch, 3);
        Assert.EndsWith("ship (1.8, 0.0) light none", Play("start", "click 20 0", "wait 20", "click 20 0", "wait 30"));
        Assert.Equal(0, Map.instance.m_Ship.speed.magnitude);
        Assert.False(Map.instance.m_Ship.m_Engine.isPlaying);
    }

    [Fact]
    public void KeyTMovesTheShipToThePointer()
    {
        // Key T puts the ship at the pointer within one frame.
        Assert.EndsWith("ship (15.0, 15.0) light none", Play("start", "key T 15 15"));
    }

    [Fact]
    public void MonsterSinksTheShipBackToTheLastBottle()
    {
        // The bottle at (10, 0) is touched first. After the hit at (-10, 0), the ship reappears
        // there only after 48 to 50 frames and can light North again. The death effect stays where
        // the hit happened.
        Assert.EndsWith("light West\nHIT Monster\nsound roar\nship (-10.0, 0.0) light none\nship (0.0, -10.0) light none\nship (0.0, -10.0) light none\n"
            + "ship (10.0, 0.0) light none\nsound switch on\nsound engine\nship (10.0, 0.0) light North",
            Play("start", "key T 10 0", "close", "click -20 0", "key T -10 0", "key T 0 -10", "wait 48", "wait 2", "click 0 20"));
        Assert.Equal(-10, Map.instance.m_AnimationDeath.transform.position.x, 1);
        Assert.True(Map.instance.m_AnimationDeath.gameObject.activeSelf);
        Assert.True(Map.instance.m_ParticlesDeath.isPlaying);
    }

    [Fact]
    public void BottleShowsItsMessageUntilClosed()
    {
        // While the message panel is open, the click on North lights nothing. Closing hides the
        // panel, and the bottle just read stays inactive.
        Assert.EndsWith("light North\nHIT Bottle\nsound scroll\nship (10.0, 10.0) light none | bottle: Follow the light.\n"
            + "ship (10.0, 10.0) light none | bottle: Follow the light.\nship (10.0, 10.0) light none", Play("start", "click 0 20", "key T 10 10", "click 0 20", "close"));
        Assert.False(Map.instance.m_Bottles[2].gameObject.activeSelf);
    }

    [Fact]
    public void HarbourFixesTheLightsAndShowsTheFinalCard()
    {
        // The click after arriving lights nothing. Both waits are needed for the fix and scroll
        // sounds, the card, and its envelope and card-open sounds. All monsters end inactive.
        Assert.EndsWith("the end reached\nship (0.0, 16.0) light none\nship (0.0, 16.0) light none\nsound fixed\nsound scroll\n" + Card + "\nsound envelope\nsound card open\n" + Card,
            Play("start", "key T 0 10", "close", "key T 0 16", "click 0 20", "wait 100", "wait 60"));
        Assert.All(Map.instance.m_Obstacles, o => Assert.False(o.gameObject.activeSelf));
    }

    [Fact]
    public void RestartWaitsForTheCardThenLoadsTheSceneAnew()
    {
        // The first restart, while the card is still animating, changes nothing. After the card's
        // sounds, a restart reloads the scene: the ship is back at the origin, the title returns
        // and every bottle is active.
        Assert.EndsWith(Card + "\n" + Card + "\nsound envelope\nsound card open\n" + Card + "\nship (0.0, 0.0) light none\n" + Title.Trim(),
            Play("start", "key T 0 10", "close", "key T 0 16", "wait 110", "restart", "wait 100", "restart", "wait 1"));
        Assert.All(Map.instance.m_Bottles, b => Assert.True(b.gameObject.activeSelf));
    }
}
