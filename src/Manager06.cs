/*
 * Runs one Unity puzzle stage. Taps on 3D scene objects reach Gimmic by object name, and dialog
 * buttons reach TapBtnAction by the current ui.text.text_gimmic key. Both call the item helpers
 * and timed coroutines, which check and change the inventory in item.item_state. Progress is kept
 * in intro_flg (1 after move_cave, 2 after reaching screen 6), set_gun (1 once the ring is fitted)
 * and clear_flg (1 once the charged gun is used). The item chain goes oil to converted oil to the
 * toolbox lock, dial to keypad to box, and rust remover plus ring to the cleaned ring, then the
 * fitted ring, the charge and the clear sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Manager06 : GameManager
{
    /// <summary>
    /// Fade components on the two tool bars. These are separate from ui.top_fade, which Start uses
    /// for the whole-screen fade.
    /// </summary>
    private UI_Fade top_fade;
    private UI_Fade bottom_fade;

    //st06 stage dataset
    public Sc00_CharaSet sc00_chara;
    public GameObject sc03_up_chara;
    public GameObject sc00_chara_obj;
    public GameObject st06_set_ring;
    public GameObject sc01_lock;
    public GameObject st06_set_dial;
    public TweenAlpha[] st06_rusty;
    public GameObject st06_ring_line;
    public GameObject st06_charge;
    public GameObject st06_break;
    public GameObject st06_use_oil;
    public ParticleSystem st06_kira;

    //private
    private int set_gun = 0;

    //object
    public GameObject st06_ring;
    public GameObject st06_oil;
    public GameObject st06_dial;
    public GameObject st06_sabi;
    public GameObject[] st06_parts_open;
    public GameObject[] st06_gun_open;
    public GameObject st06_input_obj;
    public St07_Input_01 st06_input;
    public GameObject[] st06_input_btns;

    //build in function//
    protected override void Awake()
    {
        base.Awake();
        // Both bar fades are fetched and initialised with 0.0f here, before Start activates the
        // bars and fades them in.
        top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
        bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();
        top_fade.Init(0.0f);
        bottom_fade.Init(0.0f);
    }
    protected override IEnumerator Start()
    {
        //initialize base class data//
        yield return StartCoroutine(base.Start());
        //initialize additional item//
        ItemGet("item_pickel_01", false);
        AudioController.PlayMusic("stage");
        // The screen fade is awaited before the bars are activated. The top bar fade is not
        // awaited while the bottom one is, so both run together before ScreenActive enables input.
        yield return StartCoroutine(ui.top_fade.FadeOut(2.0f, 1.0f));
        ui.tool.top.obj.SetActive(true);
        ui.tool.bottom.obj.SetActive(true);
        StartCoroutine(top_fade.FadeIn());
        yield return StartCoroutine(bottom_fade.FadeIn());
        AdsBanner(true);
        ScreenActive(true);
        UpscreenShow("Sc00_Chara", "upscreen");
        TextShow("Intro_01");
    }
    protected override void StageUpdate()
    {
        base.StageUpdate();
    }
    protected override void Gimmic(Transform obj3d = null, Transform obj2d = null)
    {
        base.Gimmic(obj3d, obj2d);
        // These stay empty when no object of that kind was tapped.
        string name3d = string.Empty;
        string name2d = string.Empty;
        if (obj3d != null)
        {
            name3d = obj3d.name;
            switch (name3d)
            {
                // A tap on St06_Parts_Open passes false, which hides element 0 and shows element
                // 1. The _Close name passes true and closes the dialog first. The gun pair below
                // works the same way.
                case "St06_Parts_Open":
                    St06_Parts_Open(false);
                    break;
                case "St06_Parts_Close":
                    TextClose();
                    St06_Parts_Open(true);
                    break;
                case "St06_Gun_Open":
                    St06_Gun_Open(false);
                    break;
                case "St06_Gun_Close":
                    TextClose();
                    St06_Gun_Open(true);
                    break;
                // "Open" is matched on purpose, so it does nothing beyond base.Gimmic.
                case "Open":
                    break;
                case "St06_Ring":
                    GetRing();
                    break;
                case "St06_Oil":
                    GetOil();
                    break;
                case "St06_Use_Oil":
                    UseOil();
                    break;
                case "St06_Up_Lock":
                    UseOil02();
                    break;
                case "St06_Dial":
                    GetDial();
                    break;
                case "St06_Set_Dial":
                    UseDial();
                    break;
                case "St06_Sabi":
                    GetSabi();
                    break;
                case "Up_Ring_01":
                    UseSabi();
                    break;
                case "St06_Set_Ring":
                    UseRing();
                    break;
                case "Sc06_Move":
                    UseGun();
                    break;

                //facechange
                case "Sc00_Chara":
                    if (set_gun == 1)
                    {
                        FaceChange(SelectCharacter.Girl, "0N02");
                        TextShow("Stage", 28);
                    }
                    else if (intro_flg == 1)
                    {
                        FaceChange(SelectCharacter.Girl, "0N00");
                        TextShow("Stage", 22);
                    }
                    else
                    {
                        FaceChange(SelectCharacter.Girl, "0N00");
                        TextShow("Stage", 26);
                    }
                    break;

                default:
                    break;
            }
        }

        // 2D taps reach only the default case, so only base.Gimmic handles them.
        if (obj2d != null)
        {
            name2d = obj2d.name;
            switch (name2d)
            {
                default:
                    break;
            }
        }
    }
    public override void TapBtnAction()
    {
        base.TapBtnAction();
        //change face
        if (ui.text.text_gimmic.Contains("ff_") == true)
        {
            // For a key like "ff_0N02", Substring(3, 4) yields "0N02". Contains matches anywhere,
            // but the face code is always read from index 3. A key shorter than 7 characters makes
            // Substring throw ArgumentOutOfRangeException.
            string face_num = ui.text.text_gimmic.Substring(3, 4);
            FaceChange(SelectCharacter.Girl, face_num);
        }
        //event btn//
        switch (ui.text.text_gimmic)
        {
            case "intro_01":
                StartCoroutine(IntroEvent());
                break;
            case "up_parts":
                UpscreenChange("item_parts_02", "upscreen");
                break;
            case "intro_02":
                StartCoroutine(IntroEvent2());
                break;
            case "get_gun":
                GetGun();
                break;
            case "clear_01":
                StartCoroutine(ClearEvent02());
                break;

            //Sceen Move//
            case "move_cave":
                // Setting intro_flg to 1 and enabling these colliders makes the cave objects
                // tappable only after this step. LocationFade to screen 6 then leads to
                // LocationEvent(6).
                intro_flg = 1;
                sc03_up_chara.GetComponent<Collider>().enabled = true;
                st06_gun_open[0].GetComponent<Collider>().enabled = true;
                st06_gun_open[1].GetComponent<Collider>().enabled = true;
                st06_ring.GetComponent<Collider>().enabled = true;
                UpscreenClose();
                StartCoroutine(LocationFade(6, 0.8f));
                break;

            default:
                break;
        }
    }
    public override void BackBtnAction()
    {
        base.BackBtnAction();
        //clear//
        if (intro_flg != 0 && clear_flg == 1)
        {
            StartCoroutine(StageClear());
        }
        // Every Back press resets the girl to the default face.
        FaceChange(SelectCharacter.Girl, "0N0N");
        // Any open panel is closed silently, with sound false, so Back does not play the open
        // sounds.
        if (st06_parts_open[0].activeSelf == true)
        {
            St06_Parts_Open(false, false);
        }
        if (st06_gun_open[0].activeSelf == true)
        {
            St06_Gun_Open(false, false);
        }
    }
    public override void LocationEvent(int screen_num)
    {
        base.LocationEvent(screen_num);
        //6
        if (screen_num == 6)
        {
            // Moving intro_flg from 1 to 2 makes this arrival event run once, on the first visit
            // after move_cave.
            if (intro_flg == 1)
            {
                intro_flg = 2;
                UpscreenShow("TextUp", "upscreen");
                TextShow("Event_01");
                sc03_up_chara.GetComponent<SpriteController>().ChangeNum(1);
            }
        }
    }
    /*------------------tap event---------------*/
    public void GetGun()
    {
        ItemGet("item_gun_01");
        // The gun panel is opened without sound when the gun is taken.
        St06_Gun_Open(true, false);
        UpscreenChange("item_gun_01", "upscreen");
    }
    public void GetRing()
    {
        st06_ring.SetActive(false);
        // Taking the ring reveals the empty ring slot. SetUpGun later enables its sprite and
        // disables its collider.
        st06_set_ring.SetActive(true);
        ItemGet("item_ring_01");
        UpscreenClose();
        UpscreenShow("item_ring_01", "item");
        TextShow("Item");
    }
    public void GetOil()
    {
        st06_oil.SetActive(false);
        ItemGet("item_oil_01");
        UpscreenClose();
        UpscreenShow("item_oil_01", "item");
        // Item message indexes step by 2 per item: 0 ring, 2 oil, 4 converted oil, 6 dial, 8 rust
        // remover, 10 cleaned ring.
        TextShow("Item", 2);
    }
    public void GetOil02()
    {
        // Hiding st06_use_oil keeps the conversion from being repeated.
        st06_use_oil.SetActive(false);
        ItemGet("item_oil_02");
        UpscreenClose();
        UpscreenShow("item_oil_02", "item");
        TextShow("Item", 4);
    }
    public void GetDial()
    {
        st06_dial.SetActive(false);
        ItemGet("item_dial_01");
        UpscreenClose();
        UpscreenShow("item_dial_01", "item");
        TextShow("Item", 6);
    }
    public void GetSabi()
    {
        st06_sabi.SetActive(false);
        ItemGet("item_sabi_01");
        UpscreenClose();
        UpscreenShow("item_sabi_01", "item");
        TextShow("Item", 8);
    }
    public void GetRing02()
    {
        // Both item_sabi_01 and item_ring_01 are consumed to make item_ring_02. Only CleanSabi
        // calls this, after it checks for item_sabi_01.
        ItemUse("item_sabi_01");
        ItemUse("item_ring_01");
        ItemGet("item_ring_02");
        UpscreenClose();
        UpscreenShow("item_ring_02", "item");
        TextShow("Item", 10);
    }
    public void UseOil()
    {
        // Oil is converted only while item_oil_01 is held. Without it, a common message is shown
        // and nothing changes.
        if (item.item_state.Contains("item_oil_01") == true)
        {
            ItemUse("item_oil_01");
            GetOil02();
        }
        else
        {
            TextShow("Common_02", 26);
        }
    }
    public void UseOil02()
    {
        // Holding the unconverted oil is checked first and gives hint 14. Only item_oil_02 opens
        // the lock. Holding neither falls to ToolLock.
        if (item.item_state.Contains("item_oil_01") == true)
        {
            TextShow("Stage", 14);
        }
        else if (item.item_state.Contains("item_oil_02") == true)
        {
            ItemUse("item_oil_02");
            StartCoroutine(OpenLockBox());
        }
        else
        {
            StartCoroutine(ToolLock());
        }
    }
    public void UseDial()
    {
        // Fitting the dial enables keypad buttons 0 and 3 by their colliders and shows buttons 1
        // and 2. It also hides the dial slot so it can't be used twice.
        if (item.item_state.Contains("item_dial_01") == true)
        {
            AudioController.Play("set_01");
            ItemUse("item_dial_01");
            TextShow("Stage", 4);
            st06_input_btns[0].GetComponent<Collider>().enabled = true;
            st06_input_btns[1].SetActive(true);
            st06_input_btns[2].SetActive(true);
            st06_input_btns[3].GetComponent<Collider>().enabled = true;
            st06_set_dial.SetActive(false);
            up_screen.sc03_button[0].SetActive(true);
            up_screen.sc03_button[1].SetActive(true);
        }
        else
        {
            TextShow("Common_02", 22);
        }
    }
    public void UseSabi()
    {
        if (item.item_state.Contains("item_sabi_01") == true)
        {
            StartCoroutine(CleanSabi());
        }
        else
        {
            TextShow("Stage", 6);
        }
    }
    public void UseRing()
    {
        // item_ring_02 is checked before item_ring_01. Holding only the rusty ring gives hint 8,
        // and holding no ring gives hint 10.
        if (item.item_state.Contains("item_ring_02") == true)
        {
            ItemUse("item_ring_02");
            StartCoroutine(SetUpGun());
        }
        else if (item.item_state.Contains("item_ring_01") == true)
        {
            TextShow("Stage", 8);
        }
        else
        {
            TextShow("Stage", 10);
        }
    }
    public void UseGun()
    {
        // The clear sequence needs both the gun and an active st06_charge, which only SetUpGun
        // activates. Holding the gun alone gives hint 12.
        if (item.item_state.Contains("item_gun_01") == true && st06_charge.activeSelf == true)
        {
            StartCoroutine(ClearEvent01());
        }
        else if (item.item_state.Contains("item_gun_01") == true)
        {
            TextShow("Stage", 12);
        }
        else
        {
            UpscreenShow("TextUp", "upscreen");
            TextShow("Stage", 0);
        }
    }
    //input event//
    public void InputClear01()
    {
        // These input handlers are public and only start coroutines, so code outside this class
        // can trigger the timed keypad responses.
        StartCoroutine(OpenLockBox02());
    }
    public void InputFaild01()
    {
        StartCoroutine(FaildEvent());
    }
    public void InputCheck01()
    {
        StartCoroutine(CheckEvent());
    }
    /*-------------------------------------------*/
    private IEnumerator CheckEvent()
    {
        AudioController.Play("input_01");
        // Button 3 is hidden and unclickable for 0.1 s. This acts as a blink and blocks repeat
        // taps before ToggleCheck runs.
        st06_input_btns[3].GetComponent<Collider>().enabled = false;
        st06_input_btns[3].GetComponent<SpriteRenderer>().enabled = false;
        yield return new WaitForSeconds(0.1f);
        st06_input_btns[3].GetComponent<SpriteRenderer>().enabled = true;
        st06_input_btns[3].GetComponent<Collider>().enabled = true;
        st06_input.ToggleCheck();
    }
    private IEnumerator FaildEvent()
    {
        // Input is locked for one second before the keypad is reset and the failure message is
        // shown.
        EventMode(true);
        yield return new WaitForSeconds(1.0f);
        EventMode(false);
        st06_input.TenkeyReset();
        TextShow("Common_01", 4);
    }
    /*--- event animation / mode change ---*/
    public void FaceChange(SelectCharacter chara, string face_num = "0N0N")
    {
        // Only SelectCharacter.Girl has a face to change, so other values are ignored. Omitting
        // face_num uses "0N0N".
        if (chara == SelectCharacter.Girl)
        {
            sc00_chara.FaceChange(face_num);
        }
    }
    public void St06_Parts_Open(bool open, bool sound = true)
    {
        if (sound == true) { AudioController.Play("open_04"); }
        // The two elements are always set opposite, so exactly one of the pair is active.
        st06_parts_open[0].SetActive(open);
        st06_parts_open[1].SetActive(!open);
    }
    public void St06_Gun_Open(bool open, bool sound = true)
    {
        if (sound == true) { AudioController.Play("open_03"); }
        st06_gun_open[0].SetActive(open);
        st06_gun_open[1].SetActive(!open);
    }

    //event func//
    IEnumerator IntroEvent()
    {
        UpscreenClose();
        FaceChange(SelectCharacter.Girl);
        // The location fade to screen 1 is awaited before the next intro text is shown.
        yield return StartCoroutine(LocationFade(1, 0.6f));
        UpscreenShow("Sc00_Chara", "upscreen");
        TextShow("Intro_02");
    }
    IEnumerator IntroEvent2()
    {
        EventMode(true);
        yield return new WaitForSeconds(0.5f);
        St06_Parts_Open(true);
        yield return new WaitForSeconds(1.0f);
        UpscreenChange("St06_Chip", "upscreen");
        EventMode(false);
        TextShow("Intro_02", 10);
    }
    IEnumerator OpenLockBox()
    {
        // Two repair sounds play 0.2 s apart before the unlock sound and image. After one more
        // second, the lock object is removed and the open toolbox's collider is enabled.
        EventMode(true);
        AudioController.Play("repair_01");
        yield return new WaitForSeconds(0.2f);
        AudioController.Play("repair_01");
        yield return new WaitForSeconds(0.8f);
        AudioController.Play("unlock_01");
        up_screen.sc01_box_unlock.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        UpscreenClose();
        EventMode(true);
        sc01_lock.SetActive(false);
        up_screen.sc01_toolbox_open[1].GetComponent<Collider>().enabled = true;
        EventMode(false);
        UpscreenShow("Sc01_Toolbox", "upscreen");
        TextShow("Stage", 2);
    }
    IEnumerator OpenLockBox02()
    {
        // A correct code plays the unlock sound under event mode. The keypad object is hidden and
        // the open box's collider is enabled so it can be tapped.
        EventMode(true);
        AudioController.Play("unlock_01");
        yield return new WaitForSeconds(1.0f);
        EventMode(false);
        UpscreenClose();
        UpscreenShow("Sc03_Box", "upscreen");
        TextShow("Common_01", 2);
        st06_input_obj.SetActive(false);
        up_screen.sc03_box_open[1].GetComponent<Collider>().enabled = true;
    }
    IEnumerator CleanSabi()
    {
        EventMode(true);
        AudioController.Play("clean_01");
        // The rusty collider is disabled at once so a second tap can't restart the cleaning while
        // both tweens run. After 2 s the cleaned ring is granted.
        st06_rusty[0].GetComponent<Collider>().enabled = false;
        st06_rusty[0].PlayForward();
        st06_rusty[1].PlayForward();
        yield return new WaitForSeconds(2.0f);
        EventMode(false);
        GetRing02();
    }
    IEnumerator SetUpGun()
    {
        // set_gun is set before any wait, so the girl's dialogue changes as soon as the setup
        // starts.
        set_gun = 1;
        EventMode(true);
        st06_set_ring.GetComponent<SpriteRenderer>().enabled = true;
        // The slot's collider is disabled so the ring can't be fitted again.
        st06_set_ring.GetComponent<Collider>().enabled = false;
        AudioController.Play("set_01");
        yield return new WaitForSeconds(1.0f);
        AudioController.Play("conect_01");
        st06_ring_line.GetComponent<TweenAlpha>().PlayForward();
        yield return new WaitForSeconds(2.0f);
        // The gun panel closes with sound before the charge is shown.
        St06_Gun_Open(false);
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("charge_01");
        // st06_charge being active is what lets UseGun start the clear sequence.
        st06_charge.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        EventMode(false);
        TextShow("Event_02");
    }
    IEnumerator ClearEvent01()
    {
        // clear_flg is set first, so a later Back press can run StageClear. Both button limiters
        // are set during the fade, and only the bottom one is released at the end.
        clear_flg = 1;
        TextClose();
        btn.top_limiter = true;
        btn.bottom_limiter = true;
        ScreenActive(false);
        StartCoroutine(top_fade.FadeOut(1.5f, 1.0f));
        // Both bar fades run together, and the coroutine waits for the bottom one.
        yield return StartCoroutine(bottom_fade.FadeOut(1.5f, 1.0f));
        EventMode(true);
        UpscreenClose();
        UpscreenShow("item_stone_01", "upscreen");
        EventMode(false);
        // Only the bottom bar fades back in, and the top bar stays faded out.
        yield return StartCoroutine(bottom_fade.FadeIn(0.01f));
        btn.bottom_limiter = false;
        TextShow("Clear");
    }
    IEnumerator ClearEvent02()
    {
        // Started by the clear_01 key. Beam and break sounds play, then the break overlay fades in
        // and the sparkle particles play. Then the screen moves, the overlay fades back out and
        // the big stone fades in before the final clear text.
        EventMode(true);
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("beam_01");
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("break_03");
        st06_break.GetComponent<TweenAlpha>().PlayForward();
        yield return new WaitForSeconds(2.0f);
        st06_kira.Play();
        yield return new WaitForSeconds(0.5f);
        screen.GetComponent<TweenPosition>().PlayForward();
        st06_break.GetComponent<TweenAlpha>().PlayReverse();
        screen.sc06_bigstone.GetComponent<TweenAlpha>().PlayForward();
        yield return new WaitForSeconds(2.0f);
        EventMode(false);
        UpscreenShow("TextUp", "upscreen");
        TextShow("Clear", 10);
    }
}
