/*
 * Drives stages 2, 3 and 4 through scripted play, checking both full runs and single puzzle rules.
 * Each test builds a Play for a scene through Run, feeds it a semicolon-separated script, then
 * reads state from the stage manager, the shared UI and PlayerPrefs. A Play can take more Script
 * calls after the first, so a test can assert partway through and carry on from the same state.
 * The three full-run tests end in Cleared, which checks the saved clear mark and the clear panel
 * and then calls NoErrors.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Stages 2, 3 and 4 from their intro to their clear, and the rules they rest on.</summary>
public class Stage234Tests
{
    /// <summary>
    /// Builds a Play for the scene, handing it the optional saved callback, and runs the script. It
    /// returns the Play so callers can assert on it or continue with further Script calls.
    /// </summary>
    static Play Run(string scene, string script, Action saved = null) => new Play(scene, saved).Script(script);

    /// <summary>
    /// Shared ending for the full-run tests: the stage must have written its clear mark, shown the
    /// clear panel, and passed NoErrors.
    /// </summary>
    static void Cleared(Play play, int stage)
    {
        // The key is built from the stage number, so stage 2 reads "ClearStage2". A missing key
        // reads as empty and fails the check.
        Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage" + stage, string.Empty));
        Assert.True(play.gm.ui.clear.obj.activeSelf);
        play.NoErrors();
    }

    /// <summary>
    /// The script is joined from several pieces with +, one stretch of play each. The keypad
    /// stretch taps 2, 0, 1, 2 and then Check, waiting 0.1 s between taps. Changing any wait can
    /// leave a later tap landing before the scene is ready.
    /// </summary>
    [Fact]
    public void Stage02PlaysToItsClear() => Cleared(Run("Stage02",
        "wait 8; next; wait 0.5; wait 2; next; wait 0.5; wait 4.5; next; wait 0.5; back; back; " +
        "tap St02_Knife; wait 0.5; back; tap St02_KnifeCase; wait 0.5; back; back; " +
        "tap St02_Basket; wait 0.5; back; tap St02_Input; tap St02_Key_2; wait 0.1; tap St02_Key_0; wait 0.1; tap St02_Key_1; wait 0.1; tap St02_Key_2; wait 0.1; tap St02_Key_Check; wait 0.1; wait 1.5; back; back; " +
        "tap St02_Wood; wait 0.5; back; item 0; tap Up_Wood_01; wait 1.5; back; back; call BtnManager.BtnMove left; wait 2; item 1; tap St02_Set_Handle_01; wait 3.5; back; back; " +
        "tap Sc01_ShelfDoor_CloseRight; tap St02_Penchi_Hammer; wait 0.5; back; back; item 2; tap St02_Wire; wait 2.5; back; " +
        "tap Sc01_Box_Close; tap St02_Nail; wait 0.5; back; back; tap St02_MagicHand; wait 0.5; back; item 1; tap Up_Arm_01; wait 2.5; back; back; " +
        "item 1; tap St02_Fruits_01; wait 2.5; back; tap St02_Fruits_02; wait 0.5; back; back; call BtnManager.BtnMove left; wait 2; item 1; tap Sc02_Up_Fall; wait 0.5; back; back; " +
        "tap St02_Basket_Close; tap St02_BLT; wait 0.5; back; back; call BtnManager.BtnMove right; wait 2; call BtnManager.BtnMove right; wait 2; tap Sc00_Chara; item 0; tap Sc00_Up_Chara; wait 7; next; wait 0.5; back; wait 4"), 2);

    /// <summary>
    /// Same pattern for stage 3, whose desk keypad is fed 1, 0, 2, 1 before Check.
    /// </summary>
    [Fact]
    public void Stage03PlaysToItsClear() => Cleared(Run("Stage03",
        "wait 8; next; wait 0.5; next; wait 0.5; wait 8; next; wait 0.5; next; wait 0.5; wait 3.5; next; wait 0.5; back; back; call BtnManager.BtnMove right; wait 2; next; wait 0.5; back; " +
        "tap St03_Mecha_01; wait 0.5; next; wait 0.5; wait 2.5; back; back; tap St03_Mecha_02; wait 0.5; next; wait 0.5; wait 2.5; next; wait 0.5; wait 2.5; back; back; " +
        "call BtnManager.BtnMove left; wait 2; next; wait 0.5; next; wait 0.5; wait 2; next; wait 0.5; back; back; tap St03_Glue; wait 0.5; back; item 1; tap Up_Glue_01; wait 3.5; back; back; " +
        "call BtnManager.BtnMove right; wait 2; tap Sc03_Desk; tap St03_Input; tap St03_Key_1; wait 0.1; tap St03_Key_0; wait 0.1; tap St03_Key_2; wait 0.1; tap St03_Key_1; wait 0.1; tap St03_Key_Check; wait 0.1; wait 1.5; back; back; " +
        "call BtnManager.BtnMove left; wait 2; tap Sc00_Chara; item 1; tap Sc00_Up_Chara; wait 2; next; wait 0.5; back; wait 4"), 3);

    /// <summary>
    /// Stage 4 taps "item 0" twice before using the controller, then taps six dial buttons in a row
    /// with no waits, followed by a 6.6 s wait before the next line.
    /// </summary>
    [Fact]
    public void Stage04PlaysToItsClear() => Cleared(Run("Stage04",
        "wait 8; next; wait 0.5; next; wait 0.5; wait 3.5; next; wait 0.5; next; wait 0.5; back; back; call BtnManager.BtnMove left; wait 2; call BtnManager.BtnMove left; wait 2; call BtnManager.BtnMove left; wait 2; wait 2.5; back; back; " +
        "tap St04_Get_Items; wait 0.5; back; back; item 1; tap Sc03_Up_Microscope; wait 0.5; back; " +
        "item 1; tap St04_Chip; wait 0.5; back; back; item 1; tap Sc03_Up_Microscope; wait 0.5; back; back; " +
        "tap St04_Cleaner_Close; tap St04_Cleaner; wait 0.5; next; wait 0.5; next; wait 0.5; wait 3; next; wait 0.5; back; tap Sc03_Up_Chara; wait 0.5; next; wait 0.5; next; wait 0.5; back; back; " +
        "item 1; tap St04_Chip; wait 0.5; back; item 0; item 0; tap Up_Controller_01; " +
        "tap St04_Dial_0; tap St04_Dial_0; tap St04_Dial_1; tap St04_Dial_2; tap St04_Dial_2; tap St04_Dial_2; wait 6.6; " +
        "next; wait 0.5; wait 3; next; wait 0.5; wait 7.5; back; wait 4"), 4);

    /// <summary>
    /// The first attempt enters only 1, 1. The second enters five keys, 2, 0, 1, 2, 1, before
    /// Check, and the lock still opens.
    /// </summary>
    [Fact]
    public void BasketLockResetsOnAWrongCodeAndSaysSo()
    {
        var play = Run("Stage02", "wait 8; tap St02_Basket; wait 0.5; back; tap St02_Input; tap St02_Key_1; wait 0.1; tap St02_Key_1; wait 0.1; tap St02_Key_Check; wait 0.1; wait 1.5");
        // The cast gives access to stage 2 fields that the base gm type does not expose.
        var gm = (Manager02)play.gm;
        Assert.Equal(string.Empty, gm.st02_input.input_text);
        // A wrong code clears the typed text and sets the shared label to "Common_01 4", while the
        // keypad stays open for another try.
        Assert.Equal("Common_01 4", gm.ui.text.text_labels.text);
        Assert.True(gm.st02_input_obj.activeSelf);
        play.Script("back; tap St02_Key_2; wait 0.1; tap St02_Key_0; wait 0.1; tap St02_Key_1; wait 0.1; tap St02_Key_2; wait 0.1; tap St02_Key_1; wait 0.1; tap St02_Key_Check; wait 0.1; wait 1.5");
        Assert.False(gm.st02_input_obj.activeSelf);
        // The right code closes the keypad and enables the collider on the second open-basket
        // object.
        Assert.True(gm.st02_basket_open[1].GetComponent<Collider>().enabled);
        play.Script("back; back; tap St02_Input");
        // Once the lock is solved, tapping St02_Input again leaves now_up empty, so the keypad no
        // longer opens.
        Assert.Equal(string.Empty, gm.up_screen.now_up);
        play.NoErrors();
    }

    /// <summary>
    /// Tapping the hint right after the 8 s wait must not open it. It opens only after the intro
    /// lines have been stepped through.
    /// </summary>
    [Fact]
    public void TheMemoOpensOnceTheIntroIsOver()
    {
        var play = Run("Stage02", "wait 8; tap St02_Hint");
        Assert.NotEqual("St02_Hint", play.gm.up_screen.now_up);
        play.Script("next; wait 0.5; wait 2; next; wait 0.5; wait 4.5; next; wait 0.5; back; back; tap St02_Hint");
        Assert.Equal("St02_Hint", play.gm.up_screen.now_up);
    }

    /// <summary>
    /// The saved callback sets item_knife and item_arm to "get", as if a previous run had already
    /// picked them up.
    /// </summary>
    [Fact]
    public void KnifeAndMagicHandComeBackOnAFreshStart()
    {
        var play = Run("Stage02", "wait 8", () => { PlayerPrefs.SetString("item_knife", "get"); PlayerPrefs.SetString("item_arm", "get"); });
        var gm = (Manager02)play.gm;
        // The range [..2] takes the first two inventory slots, and Assert.Equal compares the
        // arrays element by element.
        Assert.Equal(new[] { "item_knife_01", "item_arm_01" }, gm.item.box_state[..2]);
        // Both world pickups must be hidden, so neither item can be collected a second time.
        Assert.False(gm.st02_knife[0].activeSelf || gm.st02_magichand[0].activeSelf);
        play.NoErrors();
    }
}
