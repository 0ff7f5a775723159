/*
 * Plays the Title, Opening and Select scenes as a player would. Each test checks which scene is
 * loaded after a button, or what Select offers from the saved clears.
 */
using UnityEngine;
using Xunit;

/// <summary>Title, Opening and Select, as a player goes through them.</summary>
public class SceneTests
{
    [Fact]
    public void TitleButtonsLoadOpeningAndSelect()
    {
        var play = new Play("Title");
        Assert.Contains("screen: black", play.Look());
        play.Do("wait 2");
        // Title opens on a black screen, which is gone after two seconds.
        Assert.DoesNotContain("screen: black", play.Look());
        play.Do("call BtnManager.BtnScene Start", "wait 2");
        Assert.Equal("Opening", Engine.SceneName);
        // A fresh Play is built because the first one has left Title.
        play = new Play("Title").Do("wait 2", "call BtnManager.BtnScene Select", "wait 2");
        Assert.Equal("Select", Engine.SceneName);
    }

    [Fact]
    public void OpeningPlaysItsTextAndBackLoadsStage01()
    {
        var play = new Play("Opening").Do("wait 8");
        Assert.Equal("Opening 0", play.gm.ui.text.text_labels.text);
        play.Do("tap*2");
        Assert.Equal("Opening 2", play.gm.ui.text.text_labels.text);
        Assert.True(play.gm.ui.tool.action.btn_back.activeSelf);
        play.Do("back", "wait 3");
        Assert.Equal("Stage01", Engine.SceneName);
        play.NoErrors();
    }

    [Fact]
    public void SelectOffersStagesBySavedClears()
    {
        var play = new Play("Select").Do("wait 1");
        Assert.Contains("btn_stages 1, btn_clear \n", play.Look());
        Assert.Contains("[ad] stage select interstitial", play.output.ToString());
        // The callback runs before the scene loads, so two saved clears offer stages 1 to 3, with
        // clear marks on 1 and 2.
        play = new Play("Select", () =>
        {
            PlayerPrefs.SetString("ClearStage1", "Clear");
            PlayerPrefs.SetString("ClearStage2", "Clear");
        }).Do("wait 1");
        Assert.Contains("btn_stages 1 2 3, btn_clear 1 2", play.Look());
        play.Do("call BtnStage BtnStage03", "call BtnStage BtnStage02", "wait 3");
        // Of two stage buttons pressed in a row, the first one decides the scene.
        Assert.Equal("Stage03", Engine.SceneName);
    }

    [Fact]
    public void ASelectInterstitialFollowsItsRate()
    {
        // A saved show rate of 0 keeps the interstitial from printing.
        var play = new Play("Select", () => PlayerPrefs.SetInt("stselect_showrate", 0)).Do("wait 1");
        Assert.DoesNotContain("interstitial", play.output.ToString());
    }
}
