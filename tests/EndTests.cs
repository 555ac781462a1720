/*
 * Covers how a run ends: a stage clear, each game-over cause, retiring, sharing the result, the
 * interstitial on a later result, and the score formula. Scores are checked by reading and setting
 * GameMgr's private result fields through reflection. One test runs the built program in a
 * separate process so the interstitial count starts fresh.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndTests : GameTest
{
    [Fact]
    public void TheGoalClearsTheStageShowsTheScoreAndUnlocksTheNext()
    {
        // Driving to x 98 reaches the goal, which moves the game to Result and hides the game
        // panel.
        Do("click Stage0Button", "frames 60", "move PlayerTank 98 1", "frames 30");
        Assert.Equal(GameState.Result, State);
        Assert.False(Find("GamePanel").activeSelf);
        GameMgr game = SingletonMonoBehaviour<GameMgr>.Instance;
        // Recomputes the score from the stored time, percent and distance: (600 - time) × 100 +
        // percent × 200 + distance × 50, each part truncated to int on its own.
        int score = (int)((600 - (float)Field(game, "resultTime")) * 100) + (int)((float)Field(game, "resultPercent") * 200) + (int)((float)Field(game, "resultDistance") * 50);
        Assert.StartsWith("Stage 1 cleared in 01.", Text("ResultText"));
        Assert.EndsWith("Score " + score + "\n", Text("ResultText"));

        Do("frames 90", "click TapArea", "frames 1");
        Assert.True(Get<UIButton>("Stage1Button").isEnabled);
        // The unlock must survive a save and restart, not just live in memory.
        PlayerPrefs.Save();
        Host.Start();
        Assert.True(Get<UIButton>("Stage1Button").isEnabled);
    }

    [Fact]
    public void EachGameOverShowsItsReasonAndDistance()
    {
        // Dropping the tank to y -10 ends the run as a fall at the 50 m reached.
        Do("click Stage0Button", "move PlayerTank 50 -10", "frames 1", "click TapArea");
        Assert.Equal(GameState.Result, State);
        Assert.Contains("50.00 m driven\nFell\n", Text("ResultText"));

        // After the head breaks, the game is still running 290 frames later and shows the result
        // by 310.
        Do("frames 90", "click TapArea", "frames 1", "click Stage0Button", "break Head", "frames 290");
        Assert.Equal(GameState.InGame, State);
        Assert.True(X("PlayerTank") > 5);
        Do("frames 20");
        Assert.Contains("The head broke off", Text("ResultText"));

        Do("frames 90", "click TapArea", "frames 1", "click Stage0Button", "click RetireButton");
        Assert.Contains("Stage 1: 00.00 m driven\nRetired\n", Text("ResultText"));
    }

    [Fact]
    public void TheTweetButtonSharesTheResultWithAScreenshot()
    {
        Do("click Stage0Button", "click RetireButton", "frames 90", "click TweetButton", "frames 6");
        string file = Path.Combine(DataPath, "screenShot.png");
        // The screenshot is checked only by its first four bytes.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        // The shared text runs the result lines together without their line breaks, and ends with
        // the screenshot path.
        Assert.Contains("share: My tank run: Stage 1: 00.00 m drivenRetiredBroken 00.00 % Score 0 #tankgame |  | " + file, Output.ToString());
    }

    [Fact]
    public void TheSecondResultShowsTheInterstitialASecondLater()
    {
        // The output is split on the state lines printed by each show command. Segment 1 follows
        // the first result, segment 2 the second, and segment 3 the tap after it.
        string[] shows = RunProgram("click Stage0Button\nclick RetireButton\nframes 90\nshow\nclick TapArea\nframes 2\nclick Stage0Button\n"
            + "click RetireButton\nframes 30\nshow\nclick TapArea\nframes 40\nshow\n", "http://127.0.0.1:" + Web.Port).Split("state: ");
        Assert.DoesNotContain("InterstitialAd YOUR_ADMOB_INTERSTITIAL_UNIT_ID shown", shows[1]);
        Assert.Contains("InterstitialAd YOUR_ADMOB_INTERSTITIAL_UNIT_ID shown", shows[2]);
        // Forty frames after that tap the game is still on Result.
        Assert.StartsWith("Result", shows[3]);
    }

    [Fact]
    public void TheScoreAddsTimeBreaksAndDistanceAndNeverGoesBelowZeroForTime()
    {
        GameMgr game = SingletonMonoBehaviour<GameMgr>.Instance;
        // Worked scores with 50 percent and 20 m. A clear in 10 s gives 59000 + 10000 + 1000 =
        // 70000. A clear in 700 s gives only 11000, because its time part goes no lower than zero.
        // A game over in 10 s also gives 11000, so time counts only on a clear.
        foreach (var (cause, time, score) in new[] { (GameResultCause.Clear, 10f, 70000), (GameResultCause.Clear, 700f, 11000), (GameResultCause.GameOver, 10f, 11000) })
        {
            typeof(GameMgr).GetProperty("resultCause").SetValue(game, cause);
            typeof(GameMgr).GetField("resultTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(game, time);
            typeof(GameMgr).GetField("resultPercent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(game, 50f);
            typeof(GameMgr).GetField("resultDistance", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(game, 20f);
            Assert.Equal(score, Call(game, "calcScore"));
        }
    }
}
