/*
 * Plays Stage01 through whole routes: the clear, the drawer dial, room moves, items, hints, the
 * pause menu, the close-up blocker and the buttons after a clear. to_clear_text is the shared path
 * to the last line of the clear text, and AfterTheClearTheJointScreenMovesOn reuses it. AfterIntro
 * gives the room as it stands once the intro is closed. Each wait in these lists covers the change
 * that comes just before it.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Stage01Tests
{
    /// <summary>Stage 1 from its intro to the clear text's last line.</summary>
    public static readonly string[] to_clear_text =
    {
        "wait 8", "tap*1", "wait 4", "tap*2", "back",
        "call BtnManager.BtnMove right", "wait 4", "tap*1", "wait 4", "tap*8", "wait 5", "tap*1", "back", "back", "back",
        "tap Sc01_Desk", "tap St01_Gear", "back", "back",
        "tap Sc01_Machine", "call BtnManager.BtnItem 0", "tap St01_Set_Gear", "back", "tap St01_Lever", "wait 5", "back", "back",
        "tap Sc01_Desk", "tap St01_Sharpener", "back", "back", "tap Sc01_Desk", "tap St01_Pen", "back", "back",
        "call BtnManager.BtnItem 0", "call BtnManager.BtnItem 0", "call BtnManager.BtnItem 1", "tap Up_Sharpener_01", "wait 3", "back", "back",
        "tap Sc01_Sketch", "tap St01_Sketchbook_01", "tap St01_Sketchbook_02", "wait 1", "back", "back",
        "call BtnManager.BtnMove left", "wait 3", "call BtnManager.BtnMove right", "wait 5", "back",
        "tap Sc00_Chara", "call BtnManager.BtnItem 0", "tap Sc00_Up_Chara", "wait 4", "tap*2",
    };

    [Fact]
    public void Stage1ReachesItsClear()
    {
        // One more back closes the clear text. After six seconds the clear panel shows, and
        // ClearStage1, LastStage and the clear post are recorded.
        var play = new Play("Stage01").Do(to_clear_text).Do("back", "wait 6");
        Assert.True(play.gm.ui.clear.obj.activeSelf);
        Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage1"));
        Assert.Equal(1, PlayerPrefs.GetInt("LastStage"));
        Assert.Contains("[post] clearstage=1", play.output.ToString());
        play.NoErrors();
    }

    [Fact]
    public void TheDialOpensTheDrawerOnlyOnItsAnswer()
    {
        var play = new Play("Stage01").Do("wait 8", "tap Sc01_Cabinet", "tap Sc01_Drawer_Close");
        Assert.False(play.gm.up_screen.sc01_drawer_open[0].activeSelf);
        play.Do("tap St01_Dial_0", "tap St01_Dial_0", "wait 1");
        // Two taps that are not the answer leave the drawer shut and the bottom limiter released a
        // second later.
        Assert.False(play.gm.btn.bottom_limiter);
        // Added to the two earlier taps, this series opens the drawer on the next tap after two
        // seconds.
        play.Do("tap St01_Dial_0", "tap St01_Dial_1", "tap St01_Dial_2", "tap St01_Dial_2", "tap St01_Dial_2", "tap St01_Dial_2",
            "tap St01_Dial_3", "tap St01_Dial_3", "wait 2", "tap Sc01_Drawer_Close");
        Assert.True(play.gm.up_screen.sc01_drawer_open[0].activeSelf);
        play.NoErrors();
    }
}

public class Stage01PlayTests
{
    /// <summary>
    /// These are the same steps as the start of to_clear_text, up to its first back.
    /// </summary>
    static Play AfterIntro() => new Play("Stage01").Do("wait 8", "tap*1", "wait 4", "tap*2", "back");

    [Fact]
    public void RoomsMoveWithTheirLabelButtonsAndAmbient()
    {
        var play = AfterIntro();
        Assert.Contains("room 1 Room 1", play.Look());
        Assert.Contains("buttons: move right\n", play.Look());
        // With no wait after the move, the top bar is seen hidden during it.
        play.host.Do("call BtnManager.BtnMove right");
        Assert.False(play.gm.ui.tool.top.obj.activeSelf);
        // The talk that follows the move ends in room 0, with move left and the forest ambient
        // sound.
        play.Do("wait 4", "tap*1", "wait 4", "tap*8", "wait 5", "tap*1", "back", "back", "back");
        Assert.Contains("room 0 Room 0", play.Look());
        Assert.Contains("buttons: move left\n", play.Look());
        Assert.True(AudioController.IsPlaying("bgs_forest"));
        // Sc05_Move leads to the center, with the cave ambient sound.
        play.Do("tap Sc05_Move", "wait 3");
        Assert.Contains("buttons: move center\n", play.Look());
        Assert.True(AudioController.IsPlaying("bgs_cave"));
        play.NoErrors();
    }

    [Fact]
    public void APickedUpMagicHandIsGoneFromTheRoom()
    {
        var play = AfterIntro().Do("tap St01_MagicHand", "back", "back", "tap St01_MagicHand");
        // The second tap finds no magic hand, so only one copy is in the box.
        Assert.Equal(new[] { "item_arm_01", "" }, play.gm.item.box_state[..2]);
    }

    [Fact]
    public void HintTabsStayLockedUntilTheAdUnlocksThem()
    {
        var play = AfterIntro().Do("call BtnManager.BtnHint");
        Assert.Contains("shown: hint tab 0: hint01 for stage 1 (placeholder)", play.Look());
        Assert.Contains("ads: 上段レクタングル", play.Look());
        play.Do("call BtnManager.BtnHintTab 2");
        Assert.Contains("hint tab 2 (locked)", play.Look());
        play.Do("call UI_Hint.HintAdsCansel");
        Assert.Contains("hint tab 0:", play.Look());
        // HintAds unlocks the chosen tab, and closing the hint brings the banners back.
        play.Do("call BtnManager.BtnHintTab 2", "call UI_Hint.HintAds");
        Assert.Contains("hint tab 2: answer for stage 1 (placeholder)", play.Look());
        play.Do("call BtnManager.BtnHintTab 1");
        Assert.Contains("hint tab 1: hint02 for stage 1 (placeholder)", play.Look());
        play.Do("call BtnManager.BtnHintClose");
        Assert.Contains("ads: 上段バナー, 下段バナー", play.Look());
        // After Init and a reload, OnMovieEvent, read by reflection, holds a single handler, so
        // loading again does not stack handlers.
        play.gm.ui.hint.Init();
        play.host.Load("Stage01");
        play.Do("wait 8");
        var movie_event = (Delegate)typeof(AdInterstitial).GetField("OnMovieEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        Assert.Single(movie_event.GetInvocationList());
    }

    [Fact]
    public void PauseMenuSwapsBannerAndRectangle()
    {
        var play = AfterIntro().Do("call BtnManager.BtnMenu");
        Assert.Contains("shown: menu\nads: レクタングル\n", play.Look());
        // The menu shows the rectangle ad, and closing it brings back both banners. Pause and
        // resume print sound lines, with an interstitial after the resume.
        play.Do("call BtnManager.BtnMenuClose", "pause", "resume");
        Assert.Contains("ads: 上段バナー, 下段バナー\n", play.Look());
        Assert.Contains("[sound] pause all", play.output.ToString());
        Assert.Contains("[sound] resume all\n[ad] interstitial", play.output.ToString());
        play = new Play("Title").Do("wait 2", "pause", "resume");
        // In Title the sound line follows the resume command directly.
        Assert.Contains("> resume\n[sound] resume all", play.output.ToString());
    }

    [Fact]
    public void TheRoomStaysBlockedUnderACloseUpAfterAPageTurns()
    {
        var play = AfterIntro().Do("tap Sc01_Sketch", "tap St01_Sketchbook_01", "wait 1");
        Assert.Equal("Sc01_Sketch", play.gm.up_screen.now_up);
        // After a page turn the blocker is still active under the close-up, and back clears it.
        Assert.True(play.gm.screen.blocker.activeSelf);
        play.Do("back");
        Assert.False(play.gm.screen.blocker.activeSelf);
    }

    [Theory]
    [InlineData("Next", "Stage02")]
    [InlineData("Retry", "Stage01")]
    [InlineData("Select", "Select")]
    [InlineData("Title", "Title")]
    public void AfterTheClearTheJointScreenMovesOn(string button, string scene)
    {
        var play = new Play("Stage01").Do(Stage01Tests.to_clear_text).Do("back", "wait 6", "call BtnManager.BtnClear", "wait 3");
        // The clear button opens the joint screen, and each of its buttons loads its scene.
        Assert.True(play.gm.ui.joint.obj.activeSelf);
        play.Do("call BtnManager.BtnScene " + button, "wait 2");
        Assert.Equal(scene, Engine.SceneName);
    }
}
