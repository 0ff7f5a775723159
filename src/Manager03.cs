/*
 * Runs one stage of a tap-driven puzzle. It plays an intro cutscene, has the player collect two
 * mecha parts that then break, repairs them with glue, and hands the repaired mecha to the girl to
 * clear the stage. Control comes in through the overridden hooks: Gimmic for taps on scene
 * objects, TapBtnAction keyed on the current text_gimmic string, BackBtnAction when text is
 * closed, and LocationEvent when the screen changes. The inherited intro_flg and clear_flg, plus
 * the local use_mecha and get_cnt, decide which branch fires, so each story step runs once and in
 * order. Timed sequences are coroutines that call EventMode(true) at the start, EventMode(false)
 * at the end, and finish by showing the next text.
 */
using UnityEngine;

using System;

using System.Collections;
using System.Collections.Generic;

public class Manager03 : GameManager
{
    /// <summary>
    /// Fade components taken from the tool bar's top and bottom objects in Awake. They are faded in
    /// by Start and faded out by ClearEvent.
    /// </summary>
    UI_Fade top_fade;
    UI_Fade bottom_fade;

    public Sc00_CharaSet sc00_chara;
    public GameObject sc00_up_chara;
    public GameObject[] chara_00;

    public GameObject[] st03_up_parts_01;
    public GameObject[] st03_up_parts_02;
    public GameObject st03_arrow;

    public GameObject[] st03_parts;

    public GameObject st03_glue;

    /// <summary>
    /// Counts mecha parts picked up, in either order. The second pickup switches the text to
    /// Item_03.
    /// </summary>
    int get_cnt;
    /// <summary>
    /// Repair progress. It starts at 0, becomes 1 when BrokenMecha starts, 2 on returning to screen
    /// 0, and 3 when that screen's Event_01 text is closed.
    /// </summary>
    int use_mecha;
    public GameObject[] st03_mecha_01;
    public GameObject[] st03_mecha_02;

    public GameObject st03_input_obj;
    public St07_Input_02 st03_input;
    public GameObject[] st03_input_btns;

    protected override void Awake()
    {
        base.Awake();

        top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
        bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();

        top_fade.Init(0.0f);
        bottom_fade.Init(0.0f);
    }

    protected override IEnumerator Start()
    {
        // Waits for the base setup to finish before the music and fades start.
        yield return StartCoroutine(base.Start());

        AudioController.PlayMusic("stage");
        AudioController.Play("bgs_forest");

        yield return StartCoroutine(ui.top_fade.FadeOut(2.0f, 1.0f));

        ui.tool.top.obj.SetActive(true);
        ui.tool.bottom.obj.SetActive(true);

        // Both bars fade with the same arguments and run in parallel, so only the bottom fade is
        // awaited.
        StartCoroutine(top_fade.FadeIn(1.0f, 0.0f));
        yield return StartCoroutine(bottom_fade.FadeIn(1.0f, 0.0f));

        AdsBanner(true);
        ScreenActive(true);

        UpscreenShow("Sc00_Chara");
        TextShow("Intro_01");
    }

    protected override void StageUpdate()
    {
        base.StageUpdate();
    }

    protected override void Gimmic(Transform obj3d = null, Transform obj2d = null)
    {
        base.Gimmic(obj3d, obj2d);

        string object_name = string.Empty;
        string sub_name = string.Empty;

        // Chooses the action by the tapped object's name. "Move" and "Open" do nothing here.
        if (obj3d != null)
        {
            object_name = obj3d.name;

            switch (object_name)
            {
                case "Move":
                    break;
                case "Open":
                    break;
                case "St03_Chara":
                    UpscreenShow("TextUp");
                    TextShow("Stage");
                    break;
                case "Sc00_Up_Chara":
                    UseMecha();
                    break;
                case "St03_Mecha_01":
                    GetMecha01();
                    break;
                case "St03_Mecha_02":
                    GetMecha02();
                    break;
                case "St03_Glue":
                    GetGlue();
                    break;
                // The same two names also appear in TapBtnAction, so the repair can start either
                // from a tap or from a text step.
                case "Up_Mecha_02":
                    UseGlue();
                    break;
                case "Up_Glue_01":
                    UseMecha03();
                    break;
                default:
                    break;
            }
        }

        if (obj2d != null)
        {
            sub_name = obj2d.name;
        }
    }

    public override void TapBtnAction()
    {
        base.TapBtnAction();

        // Text keys containing "ff_" carry a four-character face code starting at index 3. For
        // example, "ff_2N21" gives Substring(3, 4) = "2N21", which is applied to the girl before
        // the switch below runs.
        if (ui.text.text_gimmic.Contains("ff_"))
        {
            string emo = ui.text.text_gimmic.Substring(3, 4);

            FaceChange(SelectCharacter.Girl, emo);
        }

        switch (ui.text.text_gimmic)
        {
            case "intro_00":
                FaceChange(SelectCharacter.Girl, "5N10");
                sc00_chara.emo.SetActive(true);
                break;
            case "intro_01":
                StartCoroutine(IntroEvent01());
                break;
            case "intro_02":
                FaceChange(SelectCharacter.Girl);
                UpscreenChange("Sc00_Chara");
                break;
            case "intro_03":
                StartCoroutine(IntroEvent02());
                break;
            case "get_hint":
                GetHint();
                break;
            case "set_parts_01":
                StartCoroutine(SetParts01());
                break;
            case "set_parts_02":
                StartCoroutine(SetParts02());
                break;
            case "broken":
                StartCoroutine(BrokenMecha());
                break;
            case "Up_Mecha_02":
                UseGlue();
                break;
            case "Up_Glue_01":
                UseMecha03();
                break;
            case "event_01":
                StartCoroutine(LocationFade(0, 0.6f));
                break;
            case "event_02":
                FaceChange(SelectCharacter.Girl, "0N10");
                sc00_chara.emo.SetActive(true);
                break;
            case "event_03":
                FaceChange(SelectCharacter.Girl, "2N21");
                sc00_chara.emo.SetActive(false);
                break;
            case "clear_01":
                FaceChange(SelectCharacter.Girl, "0N22");
                sc00_chara.mecha.SetActive(true);
                sc00_chara.emo.SetActive(false);
                break;
            case "St03_Input":
                TextClose();
                break;
            default:
                break;
        }
    }

    public override void BackBtnAction()
    {
        base.BackBtnAction();

        // The first text close marks the intro as seen and shows the arrow that leads to screen 3.
        // Because of the else-if, the clear check is skipped on that call. clear_flg goes from 1
        // to 2 only once, so StageClear starts a single time.
        if (intro_flg == 0)
        {
            intro_flg = 1;
            st03_arrow.SetActive(true);
        }
        else if (clear_flg == 1)
        {
            clear_flg = 2;
            StartCoroutine(StageClear());
        }

        // Closing the Event_01 text moves use_mecha from 2 to 3. It hides chara_00[4], makes
        // chara_00[5] tappable, and rewinds the tweens that IntroEvent01 played forward.
        if (use_mecha == 2)
        {
            use_mecha = 3;
            chara_00[4].SetActive(false);
            chara_00[5].GetComponent<Collider>().enabled = true;
            chara_00[1].GetComponent<TweenAlpha>().ResetToBeginning();
            chara_00[3].GetComponent<TweenAlpha>().ResetToBeginning();
        }

        // Because the block above may have just set 3, the same call reaches this branch. From
        // then on the girl keeps the "2N21" face and can be tapped to hand over the mecha.
        if (use_mecha == 3)
        {
            FaceChange(SelectCharacter.Girl, "2N21");
            sc00_up_chara.GetComponent<Collider>().enabled = true;
        }
        else
        {
            FaceChange(SelectCharacter.Girl);
        }

        // Every text close hides all arm poses, including the one IntroEvent02 leaves showing.
        for (int i = 0; i < sc00_chara.arm.Count; i++)
        {
            sc00_chara.arm[i].SetActive(false);
        }
    }

    public override void LocationEvent(int screen_num)
    {
        base.LocationEvent(screen_num);

        switch (screen_num)
        {
            case 0:
                // Only fires after BrokenMecha has set use_mecha to 1, so Event_01 plays once on
                // the first return to screen 0.
                if (use_mecha == 1)
                {
                    use_mecha = 2;
                    UpscreenShow("Sc00_Chara");
                    TextShow("Event_01");
                }
                break;
            case 3:
                // Fires once, after the intro arrow has been shown, and replaces the arrow with
                // the Intro_02 text.
                if (intro_flg == 1)
                {
                    intro_flg = 2;
                    st03_arrow.SetActive(false);
                    UpscreenShow("TextUp");
                    TextShow("Intro_02");
                }
                break;
            default:
                break;
        }
    }
    public void GetMecha01()
    {
        // If part 02 was picked first, this pickup makes the count 2 and shows Item_03 instead of
        // Item_01.
        get_cnt++;
        st03_mecha_01[0].SetActive(false);
        st03_mecha_01[1].SetActive(false);
        ItemGet("item_mecha_01", true);

        UpscreenClose();
        UpscreenShow("item_mecha_01", "item");

        if (get_cnt == 2)
        {
            TextShow("Item_03");
        }
        else
        {
            TextShow("Item_01");
        }
    }
    public void GetMecha02()
    {
        get_cnt++;
        st03_mecha_02[0].SetActive(false);
        st03_mecha_02[1].SetActive(false);
        ItemGet("item_mecha_02", true);

        UpscreenClose();
        UpscreenShow("item_mecha_02", "item");

        if (get_cnt == 2)
        {
            TextShow("Item_03");
        }
        else
        {
            TextShow("Item_02");
        }
    }
    public void GetHint()
    {
        // Stops the tap sound so that only the item pickup is heard.
        AudioController.Stop("btn_tap");
        ItemGet("item_hint_01", true);
        UpscreenChange("item_hint_01", "item");
    }
    public void GetGlue()
    {
        st03_glue.SetActive(false);
        ItemGet("item_glue_01", true);

        UpscreenClose();
        UpscreenShow("item_glue_01", "item");

        TextShow("Item");
    }
    /// <summary>
    /// Called at the end of RepairMecha. It consumes the broken mecha and the glue, then grants the
    /// repaired item and shows text page 2.
    /// </summary>
    public void GetMecha04()
    {
        ItemUse("item_mecha_03");
        ItemUse("item_glue_01");
        ItemGet("item_mecha_04", true);

        UpscreenClose();
        UpscreenShow("item_mecha_04", "item");

        TextShow("Item", 2);
    }
    public void UseMecha()
    {
        // The hand-over only works once the repaired mecha is held. Otherwise page 2 of the Stage
        // text is shown.
        if (item.item_state.Contains("item_mecha_04"))
        {
            ItemUse("item_mecha_04");
            StartCoroutine(ClearEvent());
        }
        else
        {
            TextShow("Stage", 2);
        }
    }
    public void UseGlue()
    {
        // Each repair entry checks only the item named here, not the other one.
        if (item.item_state.Contains("item_glue_01"))
        {
            StartCoroutine(RepairMecha());
        }
    }

    public void UseMecha03()
    {
        if (item.item_state.Contains("item_mecha_03"))
        {
            StartCoroutine(RepairMecha());
        }
    }

    /// <summary>
    /// Each keypad entry point just starts the matching coroutine, so the timing lives in the
    /// coroutines.
    /// </summary>
    public void InputAction01(int num)
    {
        StartCoroutine(InputEvent(num));
    }

    public void InputClear01()
    {
        StartCoroutine(OpenLockDrawer());
    }

    public void InputFaild01()
    {
        StartCoroutine(FaildEvent());
    }

    public void InputCheck01()
    {
        StartCoroutine(CheckEvent());
    }

    IEnumerator InputEvent(int num)
    {
        AudioController.Play("input_01");

        // Disables every button's collider for 0.1 s while the pressed button's sprite is hidden,
        // so taps cannot overlap. num must be a valid index into st03_input_btns.
        for (int i = 0; i < st03_input_btns.Length; i++)
        {
            st03_input_btns[i].GetComponent<Collider>().enabled = false;
        }

        st03_input_btns[num].GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(0.1f);

        st03_input_btns[num].GetComponent<SpriteRenderer>().enabled = true;

        for (int i = 0; i < st03_input_btns.Length; i++)
        {
            st03_input_btns[i].GetComponent<Collider>().enabled = true;
        }

        st03_input.TenkeyInput(num);
    }

    IEnumerator CheckEvent()
    {
        AudioController.Play("input_01");
        // Button index 3 serves as the check key. It blinks the same way, then asks the input to
        // verify the entry.
        st03_input_btns[3].GetComponent<Collider>().enabled = false;
        st03_input_btns[3].GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(0.1f);

        st03_input_btns[3].GetComponent<SpriteRenderer>().enabled = true;
        st03_input_btns[3].GetComponent<Collider>().enabled = true;

        st03_input.TenkeyCheck();
    }

    IEnumerator FaildEvent()
    {
        // Holds for 1 s, then clears the entered digits and shows page 4 of Common_01.
        EventMode(true);

        yield return new WaitForSeconds(1.0f);

        EventMode(false);
        st03_input.TenkeyReset();
        TextShow("Common_01", 4);
    }
    /// <summary>
    /// Only the girl is handled. With no face code given, the default "0N0N" is used.
    /// </summary>
    public void FaceChange(SelectCharacter chara, string face_num = "0N0N")
    {
        switch (chara)
        {
            case SelectCharacter.Girl:
                sc00_chara.FaceChange(face_num);
                break;
            default:
                break;
        }
    }

    IEnumerator IntroEvent01()
    {
        // Plays arm pose 5 and then pose 4. It then cross-fades chara_00[1] and [2] in, fades [2]
        // back out while [3] fades in, and ends on page 10 of Intro_01.
        EventMode(true);

        FaceChange(SelectCharacter.Girl, "5N01");
        sc00_chara.emo.SetActive(false);
        sc00_chara.arm[5].SetActive(true);

        yield return new WaitForSeconds(1.5f);

        sc00_chara.arm[4].SetActive(true);
        sc00_chara.arm[5].SetActive(false);

        yield return new WaitForSeconds(2.0f);

        UpscreenClose();

        sc00_chara.arm[4].SetActive(false);
        EventMode(true);

        yield return new WaitForSeconds(0.5f);

        AudioController.Play("gasa_01");
        chara_00[1].GetComponent<TweenAlpha>().PlayForward();
        chara_00[2].GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(2.0f);

        AudioController.Play("gasa_01");
        chara_00[2].GetComponent<TweenAlpha>().PlayReverse();
        chara_00[3].GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(2.0f);

        EventMode(false);
        UpscreenShow("TextUp");
        TextShow("Intro_01", 10);
    }

    IEnumerator IntroEvent02()
    {
        EventMode(true);
        // Arm pose 2 is left showing after this; BackBtnAction hides it when the text is closed.
        sc00_chara.arm[1].SetActive(true);

        FaceChange(SelectCharacter.Girl, "1N0N");
        AudioController.Play("pen_01");

        yield return new WaitForSeconds(2.0f);

        FaceChange(SelectCharacter.Girl);
        sc00_chara.arm[1].SetActive(false);
        sc00_chara.arm[2].SetActive(true);

        yield return new WaitForSeconds(1.0f);

        EventMode(false);
        TextShow("Intro_01", 20);
    }

    IEnumerator SetParts01()
    {
        EventMode(true);

        yield return new WaitForSeconds(1.0f);

        AudioController.Play("set_01");
        // Swaps part 0 for part 1 after a 1 s pause.
        st03_parts[0].SetActive(false);
        st03_parts[1].SetActive(true);

        yield return new WaitForSeconds(1.0f);

        EventMode(false);
        TextShow("Item_01", 10);
    }

    IEnumerator SetParts02()
    {
        UpscreenClose();
        EventMode(true);

        yield return new WaitForSeconds(0.5f);

        AudioController.Play("set_01");

        yield return new WaitForSeconds(1.5f);

        EventMode(false);
        UpscreenShow("item_mecha_03");
        TextShow("Item_03", 10);
    }

    IEnumerator BrokenMecha()
    {
        // Set before the first wait so that LocationEvent can react as soon as the player moves.
        use_mecha = 1;
        EventMode(true);

        yield return new WaitForSeconds(0.5f);

        AudioController.Play("break_01");
        st03_parts[2].SetActive(false);
        st03_parts[3].SetActive(false);
        st03_parts[4].SetActive(true);
        st03_parts[5].SetActive(true);

        yield return new WaitForSeconds(1.5f);

        EventMode(false);

        // Both collected parts are replaced by the broken combined item.
        ItemUse("item_mecha_01");
        ItemUse("item_mecha_02");
        ItemGet("item_mecha_03", false);

        TextShow("Item_03", 20);
    }
    IEnumerator OpenLockDrawer()
    {
        EventMode(true);

        AudioController.Play("unlock_01");

        yield return new WaitForSeconds(1.0f);

        EventMode(false);

        UpscreenClose();
        UpscreenShow("Sc03_Desk");
        TextShow("Common_01", 2);

        // Hides the keypad and enables the collider on the opened drawer's second object, so it
        // can be tapped next.
        st03_input_obj.SetActive(false);
        up_screen.sc03_drawer_open[1].GetComponent<Collider>().enabled = true;
    }

    IEnumerator RepairMecha()
    {
        EventMode(true);

        // Plays the repair sound twice over about 3 s before granting the repaired item.
        yield return new WaitForSeconds(1.0f);

        AudioController.Play("repair_01");

        yield return new WaitForSeconds(0.5f);

        AudioController.Play("repair_01");

        yield return new WaitForSeconds(1.5f);

        EventMode(false);

        GetMecha04();
    }

    IEnumerator ClearEvent()
    {
        // Setting 1 means the BackBtnAction that follows the Clear text starts StageClear. Turning
        // off the collider stops a second hand-over.
        clear_flg = 1;
        sc00_up_chara.GetComponent<Collider>().enabled = false;

        btn.top_limiter = true;
        btn.bottom_limiter = true;

        ScreenActive(false);
        StartCoroutine(top_fade.FadeOut(1.5f, 1.0f));
        yield return StartCoroutine(bottom_fade.FadeOut(1.5f, 1.0f));
        // The bottom bar fades back in almost at once and is released again, while the top bar
        // stays faded out and limited.
        yield return StartCoroutine(bottom_fade.FadeIn(0.01f, 0.0f));

        btn.bottom_limiter = false;

        FaceChange(SelectCharacter.Girl, "5N10");
        sc00_chara.emo.SetActive(true);
        TextShow("Clear");
    }
}
