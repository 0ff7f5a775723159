/*
 * Runs one stage of a tap-driven puzzle scene by turning taps, text tags, Back presses and screen
 * changes into progress flags and timed coroutine events. Gimmic matches the tapped object's name
 * and calls Get* methods, which hide the scene object, add the item with ItemGet and show its view
 * and text; Use* methods check and consume inventory with ItemUse. The intro moves intro_flg from
 * 0 to 4 through BackBtnAction, TapBtnAction, LocationEvent and IntroEvent04. The ending needs
 * get_pen at 2 and get_book at 1: screen 0 then plays a noise event, tapping the close-up
 * character runs ClearEvent, and a Back press starts StageClear.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Manager01 : GameManager {

    /// <summary>
    /// Both tool-bar fades are taken from the ui tool bars in Awake and set to 0 there, so the
    /// FadeIn calls in Start begin from a known value.
    /// </summary>
    UI_Fade top_fade;
    UI_Fade bottom_fade;

    [Header("[Event]")]
    public GameObject st01_block;
    [Header("[Red Riding]")]
    public Sc00_CharaSet sc00_chara;
    public GameObject[] chara_00;  //0-1-chara_Sm  1-boy1-black1  2-boy1-black2
    public GameObject sc00_up_chara;
    public GameObject st01_chara;
    [Header("[Gear]")]
    public GameObject st01_set_gear;
    [Header("[Decoration]")]
    public GameObject st01_lever;
    public GameObject[] st01_sketchbook_obj;
    public GameObject[] st01_page;
    public GameObject st01_noise;
    /// <summary>
    /// Stays 0 until the bookshelf is first tapped and is then 1, so the Stage 14 text appears only
    /// once.
    /// </summary>
    private int check_shelf;
    /// <summary>
    /// 0 means no pen, 1 the plain pen from GetPen, and 2 the sharpened pen from GetPen2; together
    /// with get_book it unlocks the ending.
    /// </summary>
    private int get_pen;
    /// <summary>
    /// Set to 1 only by GetSketchbook, which runs after the third sketchbook page is turned to.
    /// </summary>
    private int get_book;
    [Header("[Item]")]
    public GameObject[] st01_gear;
    public GameObject st01_sharpener;
    public GameObject[] st01_knife;
    public GameObject st01_pen;
    public GameObject[] st01_sketchbook;
    public GameObject st01_basket;
    public GameObject[] st01_magichand;
    [Header("[Input]")]
    public St07_Input_01 st01_input;
    public GameObject[] st01_btn_input;
    public GameObject st01_input_obj;
    /// <summary>
    /// Holds the pending CheckInvoke so that a new button press can stop it and start a fresh 0.5
    /// second wait.
    /// </summary>
    private IEnumerator invoke_check;

    //init
    protected override void Awake() {
        base.Awake();
        //common.
        top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
        bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();
        top_fade.Init(0);
        bottom_fade.Init(0);
    }

    //start
    protected override IEnumerator Start() {
        yield return StartCoroutine(base.Start());
        AudioController.PlayMusic("stage");
        // Both bars start after the top fade finishes; the top bar's FadeIn is not awaited, but
        // both take 1 second, so awaiting the bottom one is enough for them to end together.
        yield return StartCoroutine(ui.top_fade.FadeOut(2, 1));
        ui.tool.top.obj.SetActive(true);
        ui.tool.bottom.obj.SetActive(true);
        StartCoroutine(top_fade.FadeIn(1, 0));
        yield return StartCoroutine(bottom_fade.FadeIn(1, 0));
        AdsBanner(true);
        ScreenActive(true);
        UpscreenShow("TextUp","upscreen");
        TextShow("Intro_01",-1);
    }

    //update.
    protected override void StageUpdate() {
        base.StageUpdate();
    }

    //gimmic
    protected override void Gimmic(Transform obj3d=null,Transform obj2d=null) {
        base.Gimmic(obj3d, obj2d);

        // Both names stay empty when the matching transform is null.
        string name3d = string.Empty;
        string name2d = string.Empty;
        //3d.
        if (obj3d != null) {
            name3d = obj3d.name;
            switch (name3d) {
                    //page.
                case "St01_Sketchbook_01":
                    TextClose();
                    StartCoroutine(St01_SketchBookPage(1));
                    break;
                case "St01_Sketchbook_02":
                    TextClose();
                    StartCoroutine(St01_SketchBookPage(2));
                    break;
                case "St01_Sketchbook_03":
                    TextClose();
                    StartCoroutine(St01_SketchBookPage(0));
                    break;
                    //red riding.
                case "St01_Chara":
                    // The same intro event can also start from the "intro_event1" text tag in
                    // TapBtnAction.
                    StartCoroutine(IntroEvent03());
                    break;
                case "Sc00_Up_Chara":
                    // The close-up character only receives taps after a Back press moves intro_flg
                    // from 3 to 4.
                    UseItems();
                    break;
                    //gear.
                case "St01_Gear":
                    GetGear();
                    break;
                case "St01_Sharpener":
                    GetSharpener();
                    break;
                case "St01_Knife":
                    GetKnife();
                    break;
                case "St01_KnifeCase":
                    GetKnife2();
                    break;
                    //machine.
                case "St01_Set_Gear":
                    UseGear();
                    break;
                case "St01_Lever":
                    UseMachine();
                    break;
                    //sharp.
                case "St01_Pen":
                    GetPen();
                    break;
                case "Up_Sharpener_01":
                    UsePen();
                    break;
                case "Up_Pen_01":
                    UseSharpener();
                    break;
                    //other.
                case "St01_SketchBook":
                    TextShow("Common_02", 6);
                    break;
                case "St01_Block":
                    UpscreenShow("TextUp","upscreen");
                    TextShow("Intro_02", 4);
                    break;
                case "St01_Basket":
                    UpscreenShow("item_basket_01", "upscreen");
                    TextShow("Stage", 18);
                    break;
                case "Sc01_BookShelf":
                    if(check_shelf == 0) {
                        check_shelf = 1;
                        TextShow("Stage", 14);
                    }
                    break;
                case "St01_Input":
                    TextClose();
                    break;
                case "St01_MagicHand":
                    GetMagicHand();
                    break;
                case "Up_Arm_01":
                    TextShow("Stage", 20);
                    break;
            }
        }
        //2d.
        if (obj2d != null) {
            name2d = obj2d.name;
            switch (name2d) {

            }
        }
    }
    //btn action.
    public override void TapBtnAction() {
        base.TapBtnAction();

        string text = ui.text.text_gimmic;

        //face change.
        if (text.Contains("ff_")) {
            // The tag is expected to begin with "ff_" followed by a four-character face code. For
            // example, "ff_3N02" gives "3N02". Any tag shorter than seven characters would make
            // Substring throw.
            string face = text.Substring(3, 4);
            FaceChange(SelectCharacter.Girl, face);
        }

        switch (text) {
            case "intro_event0":
                // This does the same as a Back press while intro_flg is 0.
                intro_flg = 1;
                StartCoroutine(IntroEvent01());
                break;
            case "intro_event1":
                StartCoroutine(IntroEvent03());
                break;
            case "intro_event":
                StartCoroutine(IntroEvent04());
                break;
            //after clear.
            case "clear_01":
                // These two tags step the character's arm: clear_01 shows arm[0], and clear_02
                // hides arm[0] and shows arm[1].
                FaceChange(SelectCharacter.Girl, "3N02");
                sc00_chara.arm[0].SetActive(true);
                break;
            case "clear_02":
                FaceChange(SelectCharacter.Girl, "1N0N");
                sc00_chara.arm[0].SetActive(false);
                sc00_chara.arm[1].SetActive(true);
                break;
        }
    }
    //back action.
    public override void BackBtnAction() {
        base.BackBtnAction();

        // Only the first matching branch runs on each press. The face reset below runs whenever
        // intro_flg is 4, including the press that has just set it.
        if (intro_flg == 0) {
            intro_flg = 1;
            StartCoroutine(IntroEvent01());
        }
        else if (intro_flg == 3) {
            intro_flg = 4;
            sc00_up_chara.GetComponent<Collider>().enabled = true;
        }
        else if(clear_flg == 2) {
            // clear_flg is 2 only after ClearEvent, so this Back press is what finally starts
            // StageClear.
            clear_flg = 3;
            StartCoroutine(StageClear());
        }

        if (intro_flg == 4) {
            FaceChange(SelectCharacter.Girl, "0N0N");
        }
    }
    /// <summary>
    /// 画面位置の変更でのイベント
    /// </summary>
    public override void LocationEvent(int screen_num) {
        base.LocationEvent(screen_num);
        switch (screen_num) {
            case 0:
                // intro_flg is 1 only after the first intro event, so the block is removed and
                // IntroEvent02 plays the first time screen 0 is reached afterward.
                if (intro_flg == 1) {
                    intro_flg = 2;
                    st01_block.SetActive(false);
                    StartCoroutine(IntroEvent02());
                }

                // The clear_flg check keeps the noise event from playing more than once.
                if (get_pen == 2 && get_book == 1 && clear_flg==0) {
                    clear_flg = 1;
                    StartCoroutine(ScreenNoise());
                }
                break;
        }
    }

    //[Event]
    //sketch book.
    private IEnumerator St01_SketchBookPage(int num) {
        // The overlay is pages[0] for page 1 and pages[1] otherwise. For page 0 the 0.25 second
        // wait comes before the sketch is swapped; for pages 1 and 2 it comes after. For num 2:
        // pages[1] is shown, every sketch is hidden, sketch 2 is shown, then 0.25 s, both overlays
        // hidden, another 0.25 s, EventMode off, and the sketchbook is granted. The arrays need at
        // least three sketches and two overlays.
        GameObject[] sketchbooks = st01_sketchbook_obj;
        GameObject[] pages = st01_page;
        AudioController.Play("paper_01");
        EventMode(true);

        if (num == 1) {
            pages[0].SetActive(true);
        }
        else {
            pages[1].SetActive(true);
        }

        if (num == 0) {
            yield return new WaitForSeconds(0.25f);
        }

        for (int i = 0; i < sketchbooks.Length; i++) {
            sketchbooks[i].SetActive(false);
        }
        sketchbooks[num].SetActive(true);

        if (num != 0) {
            yield return new WaitForSeconds(0.25f);
        }

        pages[0].SetActive(false);
        pages[1].SetActive(false);
        yield return new WaitForSeconds(0.25f);

        EventMode(false);

        if (num == 2) {
            // The sketchbook is granted after EventMode is turned off, so its item view opens with
            // input restored.
            GetSketchbook();
        }
    }
    //screen noise.
    private IEnumerator ScreenNoise() {
        // Timeline: 1 second pause, a 0.2 second noise flash, 0.9 seconds more, then the Stage 12
        // text, about 2.1 seconds in all.
        EventMode(true);
        yield return new WaitForSeconds(1);

        AudioController.Play("noise_01");
        st01_noise.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        st01_noise.SetActive(false);
        yield return new WaitForSeconds(0.9f);

        EventMode(false);

        UpscreenShow("TextUp", "upscreen");
        TextShow("Stage", 12);
    }
    //clear.
    private IEnumerator ClearEvent() {
        // clear_flg becomes 2 first, so the next Back press goes to StageClear. The collider is
        // turned off so UseItems cannot start the clear again.
        clear_flg = 2;
        sc00_up_chara.GetComponent<Collider>().enabled = false;

        btn.top_limiter = true;
        btn.bottom_limiter = true;

        ScreenActive(false);
        StartCoroutine(top_fade.FadeOut(1.5f, 1));
        yield return StartCoroutine(bottom_fade.FadeOut(1.5f, 1));
        // The bottom bar comes back almost at once (0.01 s) and its limiter is released, while the
        // top bar stays faded and its limiter stays on.
        yield return StartCoroutine(bottom_fade.FadeIn(0.01f, 0));

        btn.bottom_limiter = false;

        TextShow("Clear", 0);

        sc00_up_chara.GetComponent<Collider>().enabled = false;
    }

    //[get]
    //gear.
    public void GetGear() {
        // Each scene item is shown by two objects that are both hidden. Item text indices go up by
        // 2 per item: 0 here, then 2, 4, 6, 8, 10, 12 and 14.
        st01_gear[0].SetActive(false);
        st01_gear[1].SetActive(false);
        ItemGet("item_gear_01", true);
        UpscreenClose();
        UpscreenShow("item_gear_01", "item");
        TextShow("Item", 0);
    }
    //sharp,getsharpener
    public void GetSharpener() {
        st01_sharpener.SetActive(false);
        ItemGet("item_sharpener_01", true);
        UpscreenClose();
        UpscreenShow("item_sharpener_01", "item");
        TextShow("Item", 2);
    }
    //knife.
    public void GetKnife() {
        // The knife items also write PlayerPrefs keys, so their state is saved beyond this scene.
        PlayerPrefs.SetString("item_knife","get");
        st01_knife[0].SetActive(false);
        st01_knife[1].SetActive(false);
        ItemGet("item_knife_01", true);
        UpscreenClose();
        UpscreenShow("item_knife_01", "item");
        TextShow("Item", 4);
    }
    //knife case.
    public void GetKnife2() {
        // The case replaces the knife: the saved key moves from item_knife to item_knife2, and
        // item_knife_01 is swapped for item_knife_02 in the inventory.
        PlayerPrefs.SetString("item_knife","");
        PlayerPrefs.SetString("item_knife2","get");
        ItemUse("item_knife_01");
        ItemGet("item_knife_02", true);
        UpscreenClose();
        UpscreenShow("item_knife_02", "item");
        TextShow("Item", 6);
    }
    //pen
    public void GetPen() {
        get_pen = 1;
        st01_pen.SetActive(false);
        ItemGet("item_pen_01", true);
        UpscreenClose();
        UpscreenShow("item_pen_01", "item");
        TextShow("Item", 8);
    }
    //sharp pen
    public void GetPen2() {
        // Reached only from SharpPen, after both the sharpener and the plain pen have been used.
        get_pen = 2;
        st01_pen.SetActive(false);
        ItemGet("item_pen_02", true);
        UpscreenClose();
        UpscreenShow("item_pen_02", "item");
        TextShow("Item", 10);
    }
    //sketchbook 
    public void GetSketchbook() {
        get_book = 1;
        st01_sketchbook[0].SetActive(false);
        st01_sketchbook[1].SetActive(false);
        ItemGet("item_sketchbook_01", true);
        UpscreenClose();
        UpscreenShow("item_sketchbook_01", "item");
        TextShow("Item", 12);
    }
    //magic hand.
    public void GetMagicHand() {
        PlayerPrefs.SetString("item_arm", "get");
        st01_magichand[0].SetActive(false);
        st01_magichand[1].SetActive(false);
        ItemGet("item_arm_01", true);
        UpscreenClose();
        UpscreenShow("item_arm_01", "item");
        TextShow("Item", 14);
    }

    //[Use]
    //red riding.
    public void UseItems() {
        // The checks run in order. The sharpened pen and the book, with either one still held, are
        // both used up and the clear starts. The plain pen and the book only give the Stage 16
        // hint. Anything else gives the default face and Stage 0. For example, get_pen 1 and
        // get_book 0 gives the default reply.
        if(get_pen == 2 && get_book == 1) {
            if(item.item_state.Contains("item_pen_02") || item.item_state.Contains("item_sketchbook_01")) {
                ItemUse("item_pen_02");
                ItemUse("item_sketchbook_01");
                StartCoroutine(ClearEvent());
                return;
            }
        }
        if(get_pen == 1 && get_book == 1) {
            if(item.item_state.Contains("item_pen_01") || item.item_state.Contains("item_sketchbook_01")) {
                TextShow("Stage", 16);
                return;
            }
        }
        FaceChange(SelectCharacter.Girl, "0N00");
        TextShow("Stage",0);

    }

    //[use]
    //gear.
    public void UseGear() {
        // Placing the gear turns st01_set_gear off, which is the test UseMachine uses to decide
        // whether the lever can work.
        if (item.item_state.Contains("item_gear_01")) {
            ItemUse("item_gear_01");
            AudioController.Play("set_01");

            st01_set_gear.SetActive(false);
            screen.sc01_gear.SetActive(true);
            up_screen.sc01_gear[0].SetActive(true);

            TextShow("Stage", 6);
        }
        else {
            TextShow("Stage", 4);
        }
    }
    //sharp.
    public void UseSharpener() {
        // UseSharpener is reached by tapping the pen close-up and UsePen by tapping the sharpener
        // close-up; each checks only for the other item, then uses both.
        if (item.item_state.Contains("item_sharpener_01")) {
            ItemUse("item_sharpener_01");
            ItemUse("item_pen_01");
            StartCoroutine(SharpPen());
        }
    }
    //sharp.
    public void UsePen() {
        if (item.item_state.Contains("item_pen_01")) {
            ItemUse("item_sharpener_01");
            ItemUse("item_pen_01");
            StartCoroutine(SharpPen());
        }
    }

    //[input]
    //input action.
    public void InputAction01(int num) {
        StartCoroutine(InputEvent(num));
    }
    //input clear.
    public void InputClear01() {
        // This and InputFaild01 both release the limiters that InputEvent set. On success, all
        // input buttons are also disabled and the drawer opens.
        btn.top_limiter = false;
        btn.bottom_limiter = false;
        for (int i = 0; i < st01_btn_input.Length; i++) {
            st01_btn_input[i].GetComponent<Collider>().enabled = false;
        }
        StartCoroutine(OpenLockDrawer());
    }
    //input faild.
    public void InputFaild01() {
        btn.top_limiter = false;
        btn.bottom_limiter = false;
    }
    //input buttona action.
    private IEnumerator InputEvent(int num) {
        // All button colliders are off during the 0.1 second press flash, so a second press cannot
        // overlap. The check is restarted on each press and runs 0.5 s after the last one. A press
        // at 0 s would check at about 0.6 s, but a second press at 0.3 s stops that and moves the
        // check to about 0.9 s.
        AudioController.Play("input_01");
        st01_btn_input[num].GetComponent<SpriteRenderer>().enabled = false;
        //disable
        for (int i = 0; i < st01_btn_input.Length; i++) {
            st01_btn_input[i].GetComponent<Collider>().enabled = false;
        }

        yield return new WaitForSeconds(0.1f);

        st01_btn_input[num].GetComponent<SpriteRenderer>().enabled = true;
        //enable
        for (int i = 0; i < st01_btn_input.Length; i++) {
            st01_btn_input[i].GetComponent<Collider>().enabled = true;
        }

        if (invoke_check != null) {
            StopCoroutine(invoke_check);
        }
        invoke_check = CheckInvoke();
        btn.top_limiter = true;
        btn.bottom_limiter = true;

        st01_input.ToggleInput(num);
        StartCoroutine(invoke_check);
    }
    //checkinvoke.
    private IEnumerator CheckInvoke() {
        // Waiting lets a quick run of presses be checked only once.
        yield return new WaitForSeconds(0.5f);
        st01_input.ToggleCheck();
    }

    //face change.
    public void FaceChange(SelectCharacter chara,string face_num = "0N0N") {
        // Only SelectCharacter.Girl is handled; any other value changes nothing.
        switch (chara) {
            case SelectCharacter.Girl:
                sc00_chara.FaceChange(face_num);
                break;
        }
    }

    //screen
    public void UseMachine() {
        // st01_set_gear is off only after UseGear has placed the gear; until then the lever gives
        // the Stage 8 text.
        if (!st01_set_gear.activeSelf) {
            TextClose();
            StartCoroutine(MoveGear());
        }
        else {
            TextShow("Stage", 8);
        }
    }

    //events.
    //intro1.
    private IEnumerator IntroEvent01() {
        // Timeline: 1 second, a crash sound and the screen position tween, then 2 seconds before
        // input returns and the Intro_02 text shows.
        EventMode(true);
        yield return new WaitForSeconds(1);

        AudioController.Play("crash_01");
        screen.GetComponent<TweenPosition>().PlayForward();

        yield return new WaitForSeconds(2);

        EventMode(false);

        UpscreenShow("TextUp","upscreen");
        TextShow("Intro_02", -1);
    }
    private IEnumerator IntroEvent02() {
        EventMode(true);
        yield return new WaitForSeconds(1);

        EventMode(false);

        UpscreenShow("TextUp","upscreen");
        TextShow("Intro_02", 10);
    }
    //intro start.
    private IEnumerator IntroEvent03() {
        EventMode(true);
        AudioController.Play("gasa_01");
        // The two overlay figures fade during the 2 second wait. The colliders are then swapped so
        // chara_00[0] becomes tappable and St01_Chara does not, which stops the event from being
        // tapped again.
        chara_00[1].GetComponent<TweenAlpha>().PlayForward();
        chara_00[2].GetComponent<TweenAlpha>().PlayForward();
        yield return new WaitForSeconds(2);

        EventMode(false);
        UpscreenShow("Sc00_Chara", "upscreen");
        TextShow("Intro_03", 0);
        chara_00[0].GetComponent<Collider>().enabled = true;
        st01_chara.GetComponent<Collider>().enabled = false;
    }
    private IEnumerator IntroEvent04() {
        // intro_flg is set before the waits, so a Back press during the 3 second event already
        // takes the intro_flg 3 branch.
        intro_flg = 3;
        EventMode(true);
        yield return new WaitForSeconds(1);
        //face
        sc00_chara.emo.SetActive(true);
        FaceChange(SelectCharacter.Girl, "1N0N");
        yield return new WaitForSeconds(2);
        EventMode(false);
        sc00_chara.emo.SetActive(false);
        FaceChange(SelectCharacter.Girl,"0N0N");
        //text
        TextShow("Intro_03",10);
    }
    //moveing gear.
    private IEnumerator MoveGear() {
        EventMode(true);
        //disable
        st01_lever.SetActive(false);
        up_screen.sc01_lever[0].SetActive(true);
        up_screen.sc01_lever[1].SetActive(false);
        //move
        AudioController.Play("lever_01");
        yield return new WaitForSeconds(1);

        AudioController.Play("gear_01");
        // Every gear in the close-up starts its rotation tween at the same time, and the text
        // waits 3 seconds for them.
        for (int i = 0; i < up_screen.sc01_gear.Length; i++) {
            up_screen.sc01_gear[i].GetComponent<TweenRotation>().PlayForward();
        }

        yield return new WaitForSeconds(3);

        EventMode(false);

        TextShow("Stage", 10);
    }
    //open lockdrawer.
    private IEnumerator OpenLockDrawer() {
        EventMode(true);
        AudioController.Play("unlock_01");
        yield return new WaitForSeconds(1);

        EventMode(false);

        UpscreenClose();
        UpscreenShow("Sc01_Cabinet", "upscreen");

        TextShow("Common_01", 2);

        // With the input panel hidden, turning on the collider of drawer_open[1] makes the opened
        // drawer tappable.
        st01_input_obj.SetActive(false);
        up_screen.sc01_drawer_open[1].GetComponent<Collider>().enabled = true;
    }
    //sharp pen.
    private IEnumerator SharpPen() {
        // After 2 seconds of locked input, GetPen2 sets get_pen to 2, which both LocationEvent and
        // UseItems check.
        EventMode(true);
        AudioController.Play("sharpener_01");
        yield return new WaitForSeconds(2);

        EventMode(false);

        GetPen2();
    }
}
