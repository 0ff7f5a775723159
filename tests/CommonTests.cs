/*
 * Checks the play shared by every stage, through Stage01: intro paging, close-ups, the item box,
 * fades and button limiters. Each test builds a fresh Play, mostly through Started, sends it
 * command strings and reads fields on play.gm directly. Play.Do gives every command half a second,
 * and each "tap*N" page gets 0.3 s more, so the asserted text depends on those waits. Calls
 * through play.host.Do or play.gm skip the waits, which lets a test catch a state in the middle of
 * a scroll.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The common play every stage rests on, through Stage01 as the example builds it.</summary>
public class CommonTests
{
    /// <summary>
    /// Eight seconds lets the opening fade end, since AFadeReachesItsAlpha sees it at 0 within
    /// five, so every caller starts on "Intro_01 0".
    /// </summary>
    static Play Started() => new Play("Stage01").Do("wait 8");

    [Fact]
    public void Stage01StartsWithItsIntroText()
    {
        var play = Started();
        Assert.Equal("TextUp", play.gm.up_screen.now_up);
        Assert.Equal("Intro_01 0", play.gm.ui.text.text_labels.text);
        play.NoErrors();
    }

    [Fact]
    public void TextPagesToItsEndEntryThenBackCloses()
    {
        var play = Started();
        Assert.True(play.gm.ui.tool.action.btn_tap.activeSelf);
        play.Do("tap*1");
        Assert.Equal("Intro_01 1", play.gm.ui.text.text_labels.text);
        Assert.True(play.gm.ui.tool.action.btn_back.activeSelf);
        // "wait 4" lets the next line scroll in before the last tap, and "back" then closes the
        // text, leaving no close-up and the text frame hidden.
        play.Do("wait 4", "tap*1", "back");
        Assert.Equal(string.Empty, play.gm.up_screen.now_up);
        Assert.False(play.gm.ui.tool.bottom.text_frame.activeSelf);
    }

    [Fact]
    public void ATapWhileALineScrollsShowsItWhole()
    {
        var play = Started().Do("tap*1", "wait 4", "tap*1");
        // No wait follows this tap, so the next line has only begun: three characters show and
        // text_completed is false. The second tap then completes that line instead of paging.
        play.host.Do("call BtnManager.BtnTap");
        Assert.False(play.gm.ui.text.text_completed);
        Assert.Equal("Int", play.gm.ui.text.text_labels.text);
        play.host.Do("call BtnManager.BtnTap");
        Assert.Equal("Intro_02 2", play.gm.ui.text.text_labels.text);
        Assert.True(play.gm.ui.tool.action.btn_back.activeSelf);
    }

    [Fact]
    public void ABracketThatIsNeverClosedScrollsAsText()
    {
        var play = Started();
        // The edited parameter has an opening bracket with no closing one.
        play.gm.stage_text.Find(e => e.event_name == "Intro_01").parameters[1].text = "Intro_01 [1";
        // The tap runs on a task limited to 20 s, so a scroll that never ends fails the test
        // instead of hanging it, and the line must show as written.
        Assert.True(Task.Run(() => play.Do("tap*1")).Wait(TimeSpan.FromSeconds(20)));
        Assert.Equal("Intro_01 [1", play.gm.ui.text.text_labels.text);
    }

    [Fact]
    public void ALineShowsItsSpeakerInItsPlaceWithItsFace()
    {
        var play = Started();
        Assert.DoesNotContain("chara:", play.Look());
        play.Do("tap*1", "wait 4");
        // The speaker appears only once paging starts, with its name, side and face sprite.
        Assert.Contains("chara: Girl left face girl_face_01\n", play.Look());
    }

    [Fact]
    public void AGimmickTagActsAsItsLineStarts()
    {
        var play = Started();
        Assert.Equal(0, play.gm.intro_flg);
        // One tap with no wait already raises intro_flg from 0 to 1 as the next line begins.
        play.host.Do("call BtnManager.BtnTap");
        Assert.Equal(1, play.gm.intro_flg);
        Assert.Contains("Intro_01 1", play.gm.ui.text.text_labels.text);
    }

    [Fact]
    public void ItemsFillSlotsSelectZoomAndEmpty()
    {
        var play = Started().Do("tap St01_Sharpener", "tap St01_Pen");
        // Slots fill in order of pickup: the sharpener in slot 0, the pen in slot 1.
        Assert.Equal(new[] { "item_sharpener_01", "item_pen_01" }, play.gm.item.box_state[..2]);
        play.Do("call BtnManager.BtnItem 1");
        Assert.Equal("item_pen_01", play.gm.item.item_state);
        // Pressing the selected slot again opens the item's close-up, named after the item and
        // showing its description.
        play.Do("call BtnManager.BtnItem 1");
        Assert.Equal("item_pen_01", play.gm.up_screen.now_up);
        Assert.Equal("A blunt pencil (placeholder)", play.gm.ui.text.text_labels.text);
        play.gm.ItemUse("item_sharpener_01");
        // Using the sharpener empties its slot and the pen moves forward, leaving "" behind.
        Assert.Equal(new[] { "item_pen_01", "" }, play.gm.item.box_state[..2]);
    }

    [Fact]
    public void ItemButtonsAreOffWhileAConversationRuns()
    {
        // Tapping St01_Block starts a conversation, so item buttons are off and BtnItem leaves
        // item_state empty.
        var play = Started().Do("tap St01_Pen", "back", "back", "tap St01_Block");
        Assert.False(play.gm.item.btn_active);
        play.Do("call BtnManager.BtnItem 0");
        Assert.Equal(string.Empty, play.gm.item.item_state);
    }

    [Fact]
    public void CloseUpsOpenByNameGoBackAndClose()
    {
        var play = Started().Do("tap*1", "wait 4", "tap*2", "back", "tap Sc01_Cabinet");
        Assert.Equal("Sc01_Cabinet", play.gm.up_screen.now_up);
        play.Do("tap Sc01_Lock");
        // A close-up opened from inside another keeps the outer one in prev_up, and back returns
        // to it.
        Assert.Equal("Sc01_Cabinet", play.gm.up_screen.prev_up);
        play.Do("back");
        Assert.Equal("Sc01_Cabinet", play.gm.up_screen.now_up);
        play.gm.UpscreenChange("Sc01_ShelfLock");
        Assert.Equal("Sc01_ShelfLock", play.gm.up_screen.now_up);
        // Calling UpscreenChange directly clears prev_up, so the next back closes to the room and
        // the move buttons return.
        Assert.Equal(string.Empty, play.gm.up_screen.prev_up);
        play.Do("back");
        Assert.Equal(string.Empty, play.gm.up_screen.now_up);
        Assert.True(play.gm.ui.tool.move.obj.activeSelf);
    }

    [Fact]
    public void OpenClosePairsSwitchAndLockedOnesShowTheirText()
    {
        var play = Started().Do("tap Sc01_Box_Close");
        Assert.Equal("Common_02 2", play.gm.ui.text.text_labels.text);
        play.Do("back", "tap Sc01_ShelfDoor_CloseLeft");
        // A shelf door's closed and open objects swap on each tap.
        Assert.True(play.gm.up_screen.sc01_left_open[0].activeSelf);
        play.Do("tap Sc01_ShelfDoor_OpenLeft");
        Assert.False(play.gm.up_screen.sc01_left_open[0].activeSelf);
    }

    [Fact]
    public void AFadeReachesItsAlpha()
    {
        // With no initial wait the top fade starts fully opaque.
        var play = new Play("Stage01");
        var fade = play.gm.ui.top_fade.GetComponent<TweenAlpha>();
        Assert.Equal(1f, fade.value);
        play.Do("wait 5");
        Assert.Equal(0f, fade.value);
    }

    [Fact]
    public void ALimiterBlocksItsButtons()
    {
        var play = Started();
        play.gm.btn.bottom_limiter = true;
        play.Do("tap*1");
        // While bottom_limiter is set the tap does not page. Setting top_limiter then keeps the
        // menu and hint closed.
        Assert.Equal("Intro_01 0", play.gm.ui.text.text_labels.text);
        play.gm.btn.top_limiter = true;
        play.Do("call BtnManager.BtnMenu", "call BtnManager.BtnHint");
        Assert.False(play.gm.ui.menu.obj.activeSelf);
        Assert.False(play.gm.ui.hint.obj.activeSelf);
    }
}
