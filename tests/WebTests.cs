/*
 * Covers the web setting, ads, the offer-wall button, background music, the digit display, save
 * reset and WWWClient requests. The setting test runs the built program against its own server
 * answer, since the setting is asked for only once a process. The rest call the singleton managers
 * directly and read the console output that GameTest captures.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WebTests : GameTest
{
    [Theory]
    [InlineData("1", true)]
    [InlineData("0", false)]
    [InlineData(null, true)]
    public void TheWebSettingSwitchesTheAdsAndTheGameFeatButton(string answer, bool on)
    {
        // With no answer, the proxy points at port 1 rather than the test server, and features
        // stay on, as they do with "1".
        string proxy = answer == null ? "http://127.0.0.1:1" : "http://127.0.0.1:" + new WebServer { Answer = answer }.Port;
        string output = RunProgram("frames 180\nshow\n", proxy);
        Assert.Equal(on, output.Contains("ads: InterstitialAd YOUR_ADMOB_INTERSTITIAL_UNIT_ID loaded"));
        Assert.Equal(on, output.Contains("GameFeatUnityPlugin.activateGF(com.unity3d.player.UnityPlayer.currentActivity, False, False, True)"));
        Assert.Equal(on, output.Contains(" TitleGameFeatButton "));
    }

    [Fact]
    public void TheInterstitialShowsWhenLoadedAndLoadsAgainAfterClosingOrAFailedLoad()
    {
        Do("frames 30");
        AdmobMgr admob = SingletonMonoBehaviour<AdmobMgr>.Instance;
        // Clearing the captured output makes the match cover only this show and the reload that
        // follows.
        Output.GetStringBuilder().Clear();
        Assert.True(admob.ShowInterstitial());
        // The order must be shown, closed, the close handler, then a fresh load, which is why a
        // second show succeeds at once.
        Assert.Matches("shown\n(.|\n)*closed\n(.|\n)*HandleInterstitialClosed(.|\n)*YOUR_ADMOB_INTERSTITIAL_UNIT_ID loaded", Output.ToString());
        Assert.True(admob.ShowInterstitial());

        // A load that fails (no fill, no network) is asked for again as the next scene starts.
        admob.HandleInterstitialFailedToLoad(null, new GoogleMobileAds.Api.AdFailedToLoadEventArgs { Message = "no fill" });
        Output.GetStringBuilder().Clear();
        // After a failed load is reported, rebooting the game asks for a new load within one
        // frame.
        SingletonMonoBehaviour<GameMgr>.Instance.RebootGame();
        Do("frames 1");
        Assert.Contains("YOUR_ADMOB_INTERSTITIAL_UNIT_ID loaded", Output.ToString());
    }

    [Fact]
    public void TheGameFeatButtonOpensTheOfferWallAndResumingActivatesItAgain()
    {
        Do("frames 30", "click TitleGameFeatButton", "click AnotherGameButton");
        Assert.Contains("android: jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController.show(com.unity3d.player.UnityPlayer.currentActivity)", Output.ToString());
        Assert.Contains("open url: http://studio.example/SmartPhone.php", Output.ToString());
        Output.GetStringBuilder().Clear();
        // Pausing alone does not activate the offer wall; resuming does.
        Do("pause on");
        Assert.DoesNotContain("activateGF", Output.ToString());
        Do("pause off");
        Assert.Contains("activateGF", Output.ToString());
    }

    [Fact]
    public void BgmSetDoesNotRestartItsClip()
    {
        BGMMgr bgm = SingletonMonoBehaviour<BGMMgr>.Instance;
        // Setting the clip already loaded does nothing, so after Stop it stays stopped; a
        // different type swaps the clip and plays it.
        bgm.Set(BGMMgr.BGMType.Title);
        Assert.Equal("Title", bgm.audio.clip.name);
        bgm.audio.Stop();
        bgm.Set(BGMMgr.BGMType.Title);
        Assert.False(bgm.audio.isPlaying);
        bgm.Set(BGMMgr.BGMType.GameClear);
        Assert.True(bgm.audio.isPlaying);
        Assert.Equal("GameClear", bgm.audio.clip.name);
    }

    [Fact]
    public void NumericToImageShowsDigitsClampedToItsLength()
    {
        var digits = new GameObject("Digits").AddComponent<NumericToImage>();
        UISprite[] sprites = Enumerable.Range(0, 3).Select(i => new GameObject("Digit" + i).AddComponent<UISprite>()).ToArray();
        // Three digit sprites are injected into the private field.
        typeof(NumericToImage).GetField("digitSprites", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(digits, sprites);
        // 42 fills two sprites with 2 and 4 and hides the third.
        digits.SetNumber(42);
        Assert.Equal(new[] { "FCB_sprite_2", "FCB_sprite_4" }, sprites.Take(2).Select(s => s.spriteName));
        Assert.False(sprites[2].gameObject.activeSelf);
        // 12345 has more digits than the three sprites hold, so all three show 9.
        digits.SetNumber(12345);
        Assert.Equal(new[] { "FCB_sprite_9", "FCB_sprite_9", "FCB_sprite_9" }, sprites.Select(s => s.spriteName));
        Assert.True(sprites[2].gameObject.activeSelf);
    }

    [Fact]
    public void ResetSaveForgetsClearedStages()
    {
        SaveMgr save = SingletonMonoBehaviour<SaveMgr>.Instance;
        save.SaveStageClear(2);
        Assert.True(save.LoadStageClear(2));
        save.ResetSave();
        Assert.False(save.LoadStageClear(2));
    }

    [Fact]
    public void NorvitraReportsSuccessFailureOrTimeOutOnly()
    {
        // Every callback appends, so a request reported twice would leave joined text and fail the
        // match; frames run until no slot is empty, up to 600.
        string[] results = { "", "", "" };
        MonoBehaviour host = SingletonMonoBehaviour<GameMgr>.Instance;
        string url = "http://127.0.0.1:" + Web.Port;
        // /echo sends the posted form back, so success shows the encoded field stage=2.
        var post = new WWWClient(url + "/echo", host);
        post.AddField("stage", "2");
        post.Request(www => results[0] += "ok:" + www.text, error => results[0] += "failed", () => results[0] += "timeout");
        new WWWClient(url + "/missing", host).Request(www => results[1] += "ok", error => results[1] += "failed:" + error, () => results[1] += "timeout");
        // A one-second timeout against the five-second /hang delay must report only the timeout.
        new WWWClient(url + "/hang", host) { TimeOut = 1 }.Request(www => results[2] += "ok", error => results[2] += "failed", () => results[2] += "timeout");
        for (int i = 0; i < 600 && System.Array.IndexOf(results, "") >= 0; i++) Do("frames 1");
        Assert.Equal(new[] { "ok:stage=2", "failed:404 Not Found", "timeout" }, results);
    }
}
