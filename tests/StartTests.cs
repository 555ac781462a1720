/*
 * Covers the title screen and entering a stage. It checks the saved volume, which stage buttons
 * are locked, and the hidden full-screen button. It then checks what choosing a stage turns on,
 * and that rebooting loads a fresh scene. Saved state is changed through PlayerPrefs, then saved
 * and followed by a host restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TitleOpensWithSavedVolumeAndLockedStages()
    {
        Assert.Equal(GameState.Title, State);
        Assert.True(Find("TitlePanel").activeSelf);
        Assert.False(Find("GamePanel").activeSelf);
        // On a fresh save the volume reads 3.
        Assert.Equal("3", Text("VolumeText"));
        Assert.True(Get<UIButton>("Stage0Button").isEnabled);
        Assert.False(Get<UIButton>("Stage1Button").isEnabled);
        Assert.False(Get<UIButton>("Stage3Button").isEnabled);
        Assert.False(Find("FullScreenButton").activeSelf);

        // StageClear1 opens Stage2 but not Stage1, since no StageClear0 is saved.
        PlayerPrefs.SetInt("StageClear1", 1);
        PlayerPrefs.Save();
        Host.Start();
        Assert.False(Get<UIButton>("Stage1Button").isEnabled);
        Assert.True(Get<UIButton>("Stage2Button").isEnabled);
    }

    [Fact]
    public void VolumeStaysWithinZeroToTenAndIsSaved()
    {
        // From 3, nine clicks stop at 10, giving a listener volume of 1, and each click plays
        // BreakBlock.
        for (int i = 0; i < 9; i++) Do("click VolumeUpButton");
        Assert.Equal("10", Text("VolumeText"));
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal("BreakBlock", Get<AudioSource>("SoundEffectMgr").lastOneShot.name);
        // Two clicks down give 8, which means a volume of 0.8.
        Do("click VolumeDownButton", "click VolumeDownButton");
        Assert.Equal(0.8f, AudioListener.volume, 3);

        PlayerPrefs.Save();
        Host.Start();
        Assert.Equal("8", Text("VolumeText"));
        // Twelve clicks down from 8 stop at 0.
        for (int i = 0; i < 12; i++) Do("click VolumeDownButton");
        Assert.Equal("0", Text("VolumeText"));
    }

    [Fact]
    public void FullScreenButtonStaysHiddenAndItsActionToggles()
    {
        // The host refuses clicks on hidden buttons and logs why, so the handler is called
        // directly to show that it flips the full-screen setting.
        Do("click FullScreenButton");
        Assert.Contains("FullScreenButton is disabled or hidden", Output.ToString());
        bool before = Screen.fullScreen;
        Get<TitlePanel>("TitlePanel").OnPressFullScreenButton();
        Assert.Equal(!before, Screen.fullScreen);
    }

    [Fact]
    public void ChoosingAStageStartsItAndALockedOneDoesNothing()
    {
        // Stage 2 is still locked, so clicking it leaves the game on the title.
        Do("click Stage2Button");
        Assert.Equal(GameState.Title, State);

        PlayerPrefs.SetInt("StageClear1", 1);
        PlayerPrefs.Save();
        Host.Start();
        Do("click Stage2Button");
        Assert.Equal(GameState.InGame, State);
        Assert.False(Find("TitlePanel").activeSelf);
        Assert.True(Find("VirtualPad").activeInHierarchy);
        Assert.True(Find("Stage2").activeSelf);
        Assert.False(Find("Stage0").activeSelf || Find("Stage1").activeSelf || Find("Stage3").activeSelf);
        // Stage 2 counts two breakable objects, fills its section list and detaches the rift from
        // its parent.
        Assert.Equal(2, Field(SingletonMonoBehaviour<BreakableObjectMgr>.Instance, "breakableObjectNum"));
        Assert.NotNull(Field(Get<StageChecker>("Stage2Sections"), "StageAry"));
        Assert.Null(Find("Stage2Rift").transform.parent);
        Assert.True(Get<AudioSource>("BGMMgr").isPlaying);
    }

    [Fact]
    public void RebootLoadsTheSceneAgain()
    {
        GameMgr before = SingletonMonoBehaviour<GameMgr>.Instance;
        // Retire, wait 90 frames, tap, then one frame: the reboot leaves a new GameMgr instance on
        // the title.
        Do("click Stage0Button", "click RetireButton", "frames 90", "click TapArea", "frames 1");
        Assert.Equal(GameState.Title, State);
        Assert.NotSame(before, SingletonMonoBehaviour<GameMgr>.Instance);
        Assert.True(Find("TitlePanel").activeSelf);
        Do("click Stage0Button");
        Assert.Equal(GameState.InGame, State);
    }
}
