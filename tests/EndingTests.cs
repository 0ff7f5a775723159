/*
 * Drives the Ending and Result scenes through their text and buttons and checks what they save in
 * PlayerPrefs. Steps expands each number into that many taps, each followed by 0.3 s. Play.Do then
 * adds 0.5 s after every command, so the given waits and tap counts set how far a route gets.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndingTests
{
    /// <summary>The commands: a number is that many taps on the text, each given time to scroll.</summary>
    static string[] Steps(params object[] steps) =>
        steps.SelectMany(s => s is int n ? Enumerable.Repeat(new[] { "call BtnManager.BtnTap", "wait 0.3" }, n).SelectMany(t => t) : new[] { (string)s }).ToArray();

    [Fact]
    public void EndingStoryReachesTheChoiceOfEndings()
    {
        // For example, 2 becomes "call BtnManager.BtnTap", "wait 0.3" twice, and under Do each tap
        // takes 0.3 + 0.5 + 0.5 = 1.3 s.
        var play = new Play("Ending").Do(Steps("wait 8", 8, "wait 6", 8, "wait 8", 8, "wait 3", 8, "wait 3", 8, "wait 8", 2, "wait 3"));
        var gm = (EndingManager)play.gm;
        Assert.Equal("Ending_02", gm.ui.text.now_event.event_name);
        Assert.True(gm.select_endiing.activeSelf && gm.btn_endiing.activeSelf);
        play.NoErrors();
    }

    [Fact]
    public void EndingThreeRunsItsRouteToItsResult()
    {
        var play = new Play("Ending").Do(Steps("wait 8", "call BtnEnding_03", "wait 1", 2, "wait 7", 8, "wait 18", 8, "wait 6", 2));
        var gm = (EndingManager)play.gm;
        Assert.Equal("EndingRoute_03", gm.ui.text.now_event.event_name);
        Assert.False(gm.result_obj.activeSelf);
        // Back on the route's last line starts the result. After ten seconds the label names
        // ending 3 and both "ending" and "CheckEnding" are saved.
        play.Do("call BtnManager.BtnBack", "wait 10");
        Assert.StartsWith("Ending３", gm.ending_label.text);
        Assert.True(gm.result_obj.activeSelf && gm.result_thanks.activeSelf && gm.result_review.activeSelf && gm.result_sns.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("ending"));
        Assert.Equal("true", PlayerPrefs.GetString("CheckEnding", string.Empty));
        play.NoErrors();
    }

    [Fact]
    public void ResultShowsItsPanelsAndCloses()
    {
        var play = new Play("Result").Do("wait 7");
        var gm = (ResultManager)play.gm;
        Assert.True(gm.result_obj.activeSelf && gm.result_thanks.activeSelf && gm.result_review.activeSelf && gm.result_sns.activeSelf);
        play.Do("call ReviewClose", "call ResultClose");
        Assert.False(gm.result_obj.activeSelf || gm.result_thanks.activeSelf || gm.result_review.activeSelf || gm.result_sns.activeSelf);
        play.NoErrors();
    }

    [Fact]
    public void ReviewOpensTheReviewAddressOutsideTheInterstitial()
    {
        var play = new Play("Result").Do("wait 1");
        // IsExclusion is cleared first so the test sees PreReview set it. PreReview also prints
        // the review address and saves ReviewFin as 1.
        AdInterstitial.IsExclusion = false;
        play.Do("call Review.PreReview");
        Assert.Contains("[url] https://review.example/app", play.output.ToString());
        Assert.True(AdInterstitial.IsExclusion);
        Assert.Equal(1, PlayerPrefs.GetInt("ReviewFin"));
        play.NoErrors();
    }
}
