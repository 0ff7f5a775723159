/*
 * Drives stages 5, 6 and 7 through scripted play: full runs to each clear, plus tests of the
 * keypads, rocks and locks. The stage 5 tests share one const script that reaches the chain's
 * keypad, then append their own key presses. Each test reads its result from PlayerPrefs, the
 * manager cast to its stage type, the scene name, or the text Play has written to output. Every
 * test ends with NoErrors.
 */
using System;
using UnityEngine;
using Xunit;

public class Stage567Tests
{
    /// <summary>
    /// Unlike the stage 2–4 helper, this one passes no saved callback, so every run starts from
    /// whatever the Play constructor sets up.
    /// </summary>
    static Play Run(string scene, string commands) => new Play(scene).Script(commands);

    /// <summary>Stage 5 from its intro to the chain's keypad, open.</summary>
    const string stage05_to_keypad = "wait 8;next;wait 0.5;next;wait 0.5;next;wait 0.5;next;wait 0.5;back"
        + ";tap St05_Scoop;wait 0.5;back;back;call BtnManager.BtnMove right;wait 2.5;next;wait 0.5;back"
        + ";item 0;tap Sc05_Hole;wait 2.5;back;tap St05_Wheel;wait 0.5;back;back"
        + ";tap Sc05_Move;wait 2.5;tap St05_Trolley;wait 0.5;back;item 0;tap St05_Up_Trolley;wait 7;tap St05_Key;wait 0.5;back;back"
        + ";tap Sc04_Shack;item 0;tap St05_Lock;wait 1.5;back;tap St05_Input";

    [Fact]
    public void Stage05PlaysFromItsIntroToItsClear()
    {
        // Three strikes on each rock: the gem lies under the one Start picked at random.
        var rocks = "";
        // The index (i + 2) / 3 uses integer division, so i = 1..9 gives 1,1,1,2,2,2,3,3,3. That
        // yields three strikes each on St05_Rock_01, 02 and 03, each followed by a 1.2 s wait.
        // Every rock is broken because the script cannot know which one hides the gem.
        for (int i = 1; i <= 9; i++) rocks += ";tap St05_Rock_0" + (i + 2) / 3 + ";wait 1.2";
        // The keypad takes 2, 0, 1, 2 and then Check. The three backs and "item 0" lead into the
        // rock strikes built above.
        var play = Run("Stage05", stage05_to_keypad
            + ";tap St05_Input_Btn_2;wait 0.1;tap St05_Input_Btn_0;wait 0.1;tap St05_Input_Btn_1;wait 0.1;tap St05_Input_Btn_2;wait 0.1"
            + ";tap St05_Input_Btn_Check;wait 3.5;back;back;back;item 0" + rocks
            + ";tap St05_Stone;wait 0.5;back;back;item 1;tap St05_Trader;wait 4;next;wait 3;next;wait 8;next;wait 0.5;back;wait 4");
        // Only the saved clear mark is checked here, not the clear panel that Cleared checks in
        // the stage 2–4 tests.
        Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage5", string.Empty));
        play.NoErrors();
    }

    [Fact]
    public void Stage05KeypadTakesNoFifthKey()
    {
        // Five keys are typed: 2, 0, 1, 2 and then an extra 1.
        var play = Run("Stage05", stage05_to_keypad + ";tap St05_Input_Btn_2;wait 0.1;tap St05_Input_Btn_0;wait 0.1;tap St05_Input_Btn_1;wait 0.1"
            + ";tap St05_Input_Btn_2;wait 0.1;tap St05_Input_Btn_1;wait 0.1");
        // The extra 1 is dropped, leaving the four digits typed first.
        Assert.Equal("2012", ((Manager05)play.gm).st05_input.input_text);
        play.Script("tap St05_Input_Btn_Check;wait 3.5");
        // After Check, the first inventory slot holds item_pickel_01, so the capped entry still
        // counts as the right code.
        Assert.Equal("item_pickel_01", play.gm.item.box_state[0]);
        play.NoErrors();
    }

    [Fact]
    public void Stage06PlaysFromItsIntroToItsClear()
    {
        // The stage 6 keypad buttons are tapped with no waits between them, unlike stage 5's 0.1 s
        // pauses.
        var play = Run("Stage06", "wait 8;next;wait 0.5;next;wait 3;next;wait 0.5;next;wait 2;next;wait 0.5;next;wait 3;next;wait 0.5;back"
            + ";tap St06_Ring;wait 0.5;back;back;tap St06_Oil;wait 0.5;back;back;item 3;tap St06_Use_Oil;wait 0.5;back;back"
            + ";tap Sc01_Lock;item 3;tap St06_Up_Lock;wait 2.5;back;tap Sc01_Toolbox_Close;tap St06_Dial;wait 0.5;back;back"
            + ";tap Sc03_Lock;item 3;tap St06_Set_Dial;wait 0.5;back;back"
            + ";tap St06_Sabi;wait 0.5;back;back;item 2;item 2;item 3;tap Up_Ring_01;wait 2.5;back;back"
            + ";item 2;tap St06_Set_Ring;wait 7;back"
            + ";tap Sc03_Lock;tap St06_Input_Btn_0;tap St06_Input_Btn_0;tap St06_Input_Btn_1;tap St06_Input_Btn_1;tap St06_Input_Btn_1;tap St06_Input_Btn_2"
            + ";tap St06_Input_Btn_Check;wait 1.5;back;back;item 1;tap Sc06_Move;wait 3;next;wait 6;next;wait 0.5;back;wait 4");
        // As with stage 5, only the PlayerPrefs clear mark is asserted.
        Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage6", string.Empty));
        play.NoErrors();
    }

    [Fact]
    public void Stage07ClearMovesToTheEnding()
    {
        // The rock and the anvil each take three taps 1.2 s apart. The first keypad is fed 0, 0,
        // 0, 1, 2, 2 with no Check tap, and the second is fed 5, 0, 7 followed by Check.
        var play = Run("Stage07", "wait 8;next;wait 0.5;next;wait 0.5;back"
            + ";item 0;tap Sc07_Rock_Top;wait 1.2;tap Sc07_Rock_Top;wait 1.2;tap Sc07_Rock_Top;wait 1.2;back;tap St07_Metal;wait 0.5;back;back"
            + ";tap St07_Rasp;wait 0.5;back;back;tap Sc03_Furnace;tap St07_Furnace_Close;item 2;tap St07_Set_Metal_01;wait 4.5"
            + ";tap Sc03_Up_Anvil;wait 1.2;tap Sc03_Up_Anvil;wait 1.2;tap Sc03_Up_Anvil;wait 7;back;back"
            + ";item 3;item 3;item 2;tap Up_Metal_02;wait 2.5;back;back"
            + ";tap Sc00_Ship;tap St07_Parts_Close;item 2;tap St07_Set_Chip;wait 6.5;next;wait 2.5;next;wait 0.5;back"
            + ";tap St07_Manual;wait 0.5;next;wait 0.5;next;wait 0.5;next;wait 1.5;next;wait 1.5;next;wait 0.5;back;back;back"
            + ";tap St07_Input_01;tap St07_Input_01_Btn_0;tap St07_Input_01_Btn_0;tap St07_Input_01_Btn_0;tap St07_Input_01_Btn_1"
            + ";tap St07_Input_01_Btn_2;tap St07_Input_01_Btn_2;wait 6.5;back"
            + ";tap St07_Input_02;tap St07_Input_02_Btn_5;wait 0.1;tap St07_Input_02_Btn_0;wait 0.1;tap St07_Input_02_Btn_7;wait 0.1"
            + ";tap St07_Input_02_Btn_Check;wait 9;next;wait 0.5;back;wait 3");
        Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage7", string.Empty));
        // Clearing stage 7 also loads the Ending scene, read back through Engine.SceneName after
        // the final 3 s wait.
        Assert.Equal("Ending", Engine.SceneName);
        play.NoErrors();
    }

    [Fact]
    public void Stage07BrokenRockAndHiddenLockTakeNoTap()
    {
        // Tapping St07_Input_01 at this point leaves now_up empty, so the hidden lock does not
        // open.
        var play = Run("Stage07", "wait 8;next;wait 0.5;next;wait 0.5;back;tap St07_Input_01");
        Assert.Equal(string.Empty, play.gm.up_screen.now_up);
        // Three strikes on the rock, back, then a fourth strike on the same rock.
        play.Script("item 0;tap Sc07_Rock_Top;wait 1.2;tap Sc07_Rock_Top;wait 1.2;tap Sc07_Rock_Top;wait 1.2;back;tap Sc07_Rock_Top;wait 1.2");
        // Split yields one more piece than there are matches; for example, three sounds give four
        // pieces. Exactly 3 means the fourth strike on the broken rock played no pickel_ sound.
        Assert.Equal(3, play.output.ToString().Split("[sound] pickel_").Length - 1);
        play.NoErrors();
    }

    [Fact]
    public void Stage07KeypadLightsALampADigitLocksAfterThreeAndResetsOnAWrongCode()
    {
        // Presses 1 three times, then 2.
        var play = Run("Stage07", "wait 8;next;wait 0.5;next;wait 0.5;back;tap St07_Input_02;tap St07_Input_02_Btn_1;wait 0.1"
            + ";tap St07_Input_02_Btn_1;wait 0.1;tap St07_Input_02_Btn_1;wait 0.1;tap St07_Input_02_Btn_2;wait 0.1");
        var m = (Manager07)play.gm;
        // After these presses, every lamp in st07_lamp_02 is lit.
        Assert.All(m.st07_lamp_02, lamp => Assert.True(lamp.activeSelf));
        // The 2 pressed after three digits is not appended, so the text stays "111".
        Assert.Equal("111", m.st07_input_02.input_text);
        // Check is tapped on the three-digit entry, then 1.5 s pass before the reset is checked.
        play.Do("tap St07_Input_02_Btn_Check", "wait 1.5");
        Assert.All(m.st07_lamp_02, lamp => Assert.False(lamp.activeSelf));
        Assert.Equal(string.Empty, m.st07_input_02.input_text);
        // Stage 7's wrong code shows the same shared label text as stage 2's basket lock.
        Assert.Equal("Common_01 4", play.gm.ui.text.text_labels.text);
        // After the reset, the collider on the third button of st07_input_btns_02 is enabled.
        Assert.True(m.st07_input_btns_02[2].GetComponent<Collider>().enabled);
        play.NoErrors();
    }
}
