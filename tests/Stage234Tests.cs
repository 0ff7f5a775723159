using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 2, 3 and 4 from their intro to their clear, and the rules they rest on.</summary>
public class Stage234Tests
{
    /// <summary>Plays a script of the example's commands split by ';', where T pages the text, B
    /// presses back, I n presses item slot n, L and R move a room, K taps a key and waits out its blink.</summary>
    static Play Run(string scene, string script, Action saved = null) => Go(new Play(scene, saved), script);

    static Play Go(Play play, string script)
    {
        foreach (var c in script.Split(';').Select(c => c.Trim()))
            play.Do(c switch
            {
                "T" => new[] { "call BtnManager.BtnTap", "wait 0.5" },
                "B" => new[] { "call BtnManager.BtnBack" },
                "L" or "R" => new[] { "call BtnManager.BtnMove " + (c == "L" ? "left" : "right"), "wait 2" },
                _ when c.StartsWith("I ") => new[] { "call BtnManager.BtnItem " + c.Substring(2) },
                _ when c.StartsWith("K ") => new[] { "tap " + c.Substring(2), "wait 0.1" },
                _ => new[] { c },
            });
        return play;
    }

    static void Cleared(Play play, int stage)
    {
        Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage" + stage, string.Empty));
        Assert.True(play.gm.ui.clear.obj.activeSelf);
        play.NoErrors();
    }

    [Fact]
    public void Stage02PlaysToItsClear() => Cleared(Run("Stage02",
        "wait 8; T; wait 2; T; wait 4.5; T; B; B;" +
        "tap St02_Knife; wait 0.5; B; tap St02_KnifeCase; wait 0.5; B; B;" +
        "tap St02_Basket; wait 0.5; B; tap St02_Input; K St02_Key_2; K St02_Key_0; K St02_Key_1; K St02_Key_2; K St02_Key_Check; wait 1.5; B; B;" +
        "tap St02_Wood; wait 0.5; B; I 0; tap Up_Wood_01; wait 1.5; B; B; L; I 1; tap St02_Set_Handle_01; wait 3.5; B; B;" +
        "tap Sc01_ShelfDoor_CloseRight; tap St02_Penchi_Hammer; wait 0.5; B; B; I 2; tap St02_Wire; wait 2.5; B;" +
        "tap Sc01_Box_Close; tap St02_Nail; wait 0.5; B; B; tap St02_MagicHand; wait 0.5; B; I 1; tap Up_Arm_01; wait 2.5; B; B;" +
        "I 1; tap St02_Fruits_01; wait 2.5; B; tap St02_Fruits_02; wait 0.5; B; B; L; I 1; tap Sc02_Up_Fall; wait 0.5; B; B;" +
        "tap St02_Basket_Close; tap St02_BLT; wait 0.5; B; B; R; R; tap Sc00_Chara; I 0; tap Sc00_Up_Chara; wait 7; T; B; wait 4"), 2);

    [Fact]
    public void Stage03PlaysToItsClear() => Cleared(Run("Stage03",
        "wait 8; T; T; wait 8; T; T; wait 3.5; T; B; B; R; T; B;" +
        "tap St03_Mecha_01; wait 0.5; T; wait 2.5; B; B; tap St03_Mecha_02; wait 0.5; T; wait 2.5; T; wait 2.5; B; B;" +
        "L; T; T; wait 2; T; B; B; tap St03_Glue; wait 0.5; B; I 1; tap Up_Glue_01; wait 3.5; B; B;" +
        "R; tap Sc03_Desk; tap St03_Input; K St03_Key_1; K St03_Key_0; K St03_Key_2; K St03_Key_1; K St03_Key_Check; wait 1.5; B; B;" +
        "L; tap Sc00_Chara; I 1; tap Sc00_Up_Chara; wait 2; T; B; wait 4"), 3);

    [Fact]
    public void Stage04PlaysToItsClear() => Cleared(Run("Stage04",
        "wait 8; T; T; wait 3.5; T; T; B; B; L; L; L; wait 2.5; B; B;" +
        "tap St04_Get_Items; wait 0.5; B; B; I 1; tap Sc03_Up_Microscope; wait 0.5; B;" +
        "I 1; tap St04_Chip; wait 0.5; B; B; I 1; tap Sc03_Up_Microscope; wait 0.5; B; B;" +
        "tap St04_Cleaner_Close; tap St04_Cleaner; wait 0.5; T; T; wait 3; T; B; tap Sc03_Up_Chara; wait 0.5; T; T; B; B;" +
        "I 1; tap St04_Chip; wait 0.5; B; I 0; I 0; tap Up_Controller_01;" +
        "tap St04_Dial_0; tap St04_Dial_0; tap St04_Dial_1; tap St04_Dial_2; tap St04_Dial_2; tap St04_Dial_2; wait 6.6;" +
        "T; wait 3; T; wait 7.5; B; wait 4"), 4);

    [Fact]
    public void BasketLockResetsOnAWrongCodeAndSaysSo()
    {
        var play = Run("Stage02", "wait 8; tap St02_Basket; wait 0.5; B; tap St02_Input; K St02_Key_1; K St02_Key_1; K St02_Key_Check; wait 1.5");
        var gm = (Manager02)play.gm;
        Assert.Equal(string.Empty, gm.st02_input.input_text);
        Assert.Equal("Common_01 4", gm.ui.text.text_labels.text);
        Assert.True(gm.st02_input_obj.activeSelf);
        Go(play, "B; K St02_Key_2; K St02_Key_0; K St02_Key_1; K St02_Key_2; K St02_Key_Check; wait 1.5");
        Assert.False(gm.st02_input_obj.activeSelf);
        Assert.True(gm.st02_basket_open[1].GetComponent<Collider>().enabled);
        play.NoErrors();
    }

    [Fact]
    public void KnifeAndMagicHandComeBackOnAFreshStart()
    {
        var play = Run("Stage02", "wait 8", () => { PlayerPrefs.SetString("item_knife", "get"); PlayerPrefs.SetString("item_arm", "get"); });
        var gm = (Manager02)play.gm;
        Assert.Equal(new[] { "item_knife_01", "item_arm_01" }, gm.item.box_state[..2]);
        Assert.False(gm.st02_knife[0].activeSelf || gm.st02_magichand[0].activeSelf);
        play.NoErrors();
    }
}
