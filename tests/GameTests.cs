/*
 * Drives the game through the scene that Example.BuildScene builds, with the stub engine standing
 * in for Unity. The constructor registers and loads scene 0, then runs one frame so the scene
 * exists and Awake and Start have run. The helpers type commands as Example.Type does and move
 * game time in fixed frames. The assertions read the log lines, the channel textures and the
 * counters. Reloading the scene clears the previous test's objects and coroutines, but Time.time
 * keeps growing from test to test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the example's scene, types lines as the example does and moves game time
/// in frames of 0.1 s, then reads what the player sees.</summary>
public class GameTests
{
    /// <summary>
    /// Run turns seconds into a count of these frames, so Run(4.8f) advances 48 frames, or 4.8 s of
    /// game time.
    /// </summary>
    private const float Frame = 0.1f;
    private const string Win = "Congratulations. Our agenda succeeded. When you come back, we have more work to you (use replay)";

    public GameTests()
    {
        SceneManager.Register(0, Example.BuildScene);
        SceneManager.LoadScene(0);
        // LoadScene only marks the scene as pending. The objects are built, and Awake and Start
        // are called, at the end of this frame.
        Application.RunFrame(Frame);
    }

    /// <summary>
    /// Looked up fresh on each use, because a reload builds a new controller; tests compare these
    /// references to spot the reload.
    /// </summary>
    private static GameController Controller => GameObject.Find("GameController").GetComponent<GameController>();
    private static TVController[] Tvs => Controller.tvSet.GetComponentsInChildren<TVController>();
    /// <summary>
    /// Blank entries are dropped, so empty lines in the log never count toward lengths or indexes.
    /// </summary>
    private static string[] Lines => Controller.displayText.text.Split('\n', StringSplitOptions.RemoveEmptyEntries);

    private static void Run(float seconds)
    {
        // Rounding guards against float division landing just under a whole number, such as
        // 47.99999 for 4.8 / 0.1, which would cost a frame.
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Application.RunFrame(Frame);
    }

    private static void Type(string line)
    {
        Example.Type(line);
        // Example.Type only queues Return. This frame makes the key down, and the field's Update
        // fires onEndEdit, so the command is handled before Type returns.
        Application.RunFrame(Frame);
    }

    /// <summary>The loss message stays 3 s, then the scene is loaded again with the help text.</summary>
    private static void StartsOverAfter3Seconds(GameController first)
    {
        // The two runs bracket the 3 s mark: after 27 frames the scene is unchanged, and after 31
        // it has been reloaded.
        Run(2.7f);
        Assert.Same(first, Controller);
        Run(0.4f);
        Assert.NotSame(first, Controller);
        Assert.Equal(Constants.help, Lines);
    }

    [Fact]
    public void StartShowsHelpAndThreeChannels()
    {
        Assert.Equal(Constants.help, Lines);
        Assert.Equal(3, Tvs.Length);
        foreach (TVController tv in Tvs)
        {
            Assert.InRange(int.Parse(tv.TvId), 100, 499);
            Assert.Equal(tv.TvId, tv.tvNumber.text);
            Assert.Equal("normal", tv.tvScreen.texture.name);
        }
    }

    [Fact]
    public void HelpAgainKeepsLast16Entries()
    {
        Type("help");
        // The 16 lines hold the tail of the log: three earlier lines, the echo, then the help text
        // again, which is therefore 12 lines long.
        Assert.Equal(16, Lines.Length);
        Assert.Equal("> help", Lines[3]);
        Assert.Equal(Constants.help, Lines.Skip(4));
    }

    [Fact]
    public void InterceptStabilizesThenCountsDownAndIsLost()
    {
        TVController tv = Tvs[0];
        string id = tv.TvId;
        Type("intercept " + id);
        Assert.Equal("Stabilizing connection " + id, Lines.Last());
        Assert.Equal("static", tv.tvScreen.texture.name);
        // 4.8 s then 0.4 s bracket the point 5 s after the intercept at which the connection is
        // stabilized.
        Run(4.8f);
        Assert.DoesNotContain("Connection " + id + " stabilized", Lines);
        Run(0.4f);
        Assert.Equal("Connection " + id + " stabilized", Lines.Last());
        // A further 10 s in, the counter is still empty just before "Losing connection" appears.
        Run(9.6f);
        Assert.Equal("", tv.tvCounter.text);
        Run(0.4f);
        Assert.Equal("Losing connection to " + id, Lines.Last());
        List<string> counts = new List<string>();
        // Sampling every frame for 4.5 s must show the counter step from 5 down to 1, in that
        // order.
        for (int i = 0; i < 45; i++)
        {
            counts.Add(tv.tvCounter.text);
            Run(Frame);
        }
        Assert.Equal(new[] { "5", "4", "3", "2", "1" }, counts.Distinct());
        Assert.Equal("static", tv.tvScreen.texture.name);
        Run(0.5f);
        Assert.Equal("Connection lost to " + id, Lines.Last());
        Assert.Equal("normal", tv.tvScreen.texture.name);
    }

    [Fact]
    public void MessageNeedsAStabilizedChannelAndStays()
    {
        TVController tv = Tvs[1];
        string id = tv.TvId;
        Type("message " + id);
        Assert.Equal("channel not intercepted", Lines.Last());
        Type("intercept " + id);
        Type("message " + id);
        Assert.Equal("connection not stabilized to " + id, Lines.Last());
        Run(5f);
        Type("message " + id);
        Assert.Equal("message shown in " + id, Lines.Last());
        Run(20f);
        Assert.Equal("message", tv.tvScreen.texture.name);
        Assert.Equal("message shown in " + id, Lines.Last());
    }

    [Fact]
    public void TraceMustBeBlockedEachTimeOrTheGameStartsOver()
    {
        string id = Tvs[0].TvId;
        string warning = "<color=red>BEING TRACKED IN CHANNEL " + id + "! 10 SECONDS REMAINING</color>";
        Type("block " + id);
        Assert.Equal("error: channel " + id + " is not being tracked", Lines.Last());
        Type("intercept " + id);
        // The tracking warning must first appear between 29.8 s and 30.2 s after the intercept.
        Run(29.8f);
        Assert.DoesNotContain(warning, Lines);
        Run(0.4f);
        Assert.Equal(warning, Lines.Last());
        Type("block " + id);
        Assert.Equal("executed tracking blocking in " + id, Lines.Last());
        GameController first = Controller;
        // One block does not end tracking: the warning returns within 40 s, and 10 s later the
        // game is lost.
        Run(40f);
        Assert.Equal(warning, Lines.Last());
        Run(10f);
        Assert.Equal("<color=red>WE FOUND YOU; GOODBYE :D</color>", Lines.Last());
        StartsOverAfter3Seconds(first);
    }

    [Fact]
    public void ShutdownLosesWithoutMessageEverywhereAndWinsWithIt()
    {
        string id = Tvs[0].TvId;
        Type("intercept " + id);
        Run(5.2f);
        Type("message " + id);
        Type("shutdown");
        Assert.Equal("<color=red>Message not shown in all channels; SHUTTING DOWN SELF</color>", Lines.Last());
        GameController first = Controller;
        StartsOverAfter3Seconds(first);

        // A win needs every channel intercepted and messaged before shutdown. The win message must
        // then stay for 45 s without a reload.
        foreach (TVController tv in Tvs) Type("intercept " + tv.TvId);
        Run(5.2f);
        foreach (TVController tv in Tvs) Type("message " + tv.TvId);
        Type("shutdown");
        Assert.Equal(Win, Lines.Last());
        Run(45f);
        Assert.Equal(Win, Lines.Last());
    }

    [Fact]
    public void ReplayLoadsTheSceneAgainAndQuitEndsTheHost()
    {
        GameController first = Controller;
        Type("replay");
        Assert.NotSame(first, Controller);
        Assert.Equal(Constants.help, Lines);
        Type("quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void InputRules()
    {
        Type("foo");
        Assert.Equal(new[] { "> foo", "<color=red>unknown command</color>" }, Lines.TakeLast(2));
        string id = Tvs[2].TvId;
        Type("INTERCEPT " + id);
        Assert.Equal(new[] { "> intercept " + id, "Stabilizing connection " + id }, Lines.TakeLast(2));
        Type("intercept");
        Assert.Equal("<color=red>channel not found</color>", Lines.Last());
        Type("message 5");
        Assert.Equal(new[] { "> message 5", "<color=red>channel not found</color>" }, Lines.TakeLast(2));

        Run(Frame);
        string log = Controller.displayText.text;
        // By now Return is no longer down. Calling onEndEdit directly, with no Enter in the field,
        // must leave the log unchanged.
        Controller.GetComponent<TextInput>().inputField.onEndEdit.Invoke("help");
        Assert.Equal(log, Controller.displayText.text);
    }
}
