/*
 * Runs the game's ending scene as a chain of timed coroutines driven by the tapped text-gimmick
 * key. Start fades the scene in and shows the first ending text. After that, each dialogue tap
 * reaches TapBtnAction, which starts the coroutine for the current key. Those coroutines fade
 * between locations, move the ship tween and show the next text block. The player's ending choice
 * goes to PlayerPrefs "ending", and BackBtnAction later reads it back to play the matching result
 * screen once. Most coroutines wrap their waits in EventMode(true) and EventMode(false), and the
 * shared ship tween sc09_ship[0] is reconfigured in place by each route.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class EndingManager : GameManager
{
    /// <summary>
    /// Fade components taken from the tool bars in Awake; both start at 0 there, and Start reuses
    /// bottom_fade to fade the scene in.
    /// </summary>
    private UI_Fade top_fade;
    private UI_Fade bottom_fade;

    public Sc00_CharaSet sc00_chara;
    public SpriteController sc00_up_chara;
    public TweenAlpha sc00_chara_flash;
    public GameObject sc00_black;
    /// <summary>
    /// Only indices 0, 1 and 2 are used below, so the array needs at least three entries; indices 0
    /// and 1 are read for a TweenAlpha component.
    /// </summary>
    public GameObject[] sc09_star;
    public GameObject sc09_cleaner;
    /// <summary>
    /// Only element 0 is used. Several coroutines overwrite its from/to positions and rewind it, so
    /// its state depends on which route ran last.
    /// </summary>
    public TweenPosition[] sc09_ship;
    public SpriteController sc09_emo;
    public GameObject sc09_base;

    public GameObject last_ship;
    public GameObject last_ship2;
    public GameObject last_ship3;
    public GameObject last_ship4;
    /// <summary>
    /// ResultShow03 enables indices 0 to 2 here and 0 to 3 of sc09_lastkira, so these arrays must
    /// hold at least three and four objects.
    /// </summary>
    public GameObject[] sc09_laststars;
    public GameObject[] sc09_lastkira;
    public GameObject last_sketch;
    public GameObject select_endiing;
    public GameObject btn_endiing;

    public GameObject result_obj;
    public GameObject result_thanks;
    public GameObject btn_frame;
    public GameObject result_review;
    public GameObject result_sns;
    public GameObject ending_frame;
    public UILabel ending_label;

    protected override void Awake()
    {
        base.Awake();
        // Needs base.Awake to run first, because it sets up the ui object read here.
        top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
        bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();

        top_fade.Init(0.0f);
        bottom_fade.Init(0.0f);
    }

    /// <summary>
    /// The yields run in a fixed order: set up the screens, wait 1 s, fade the top layer out over 2
    /// s, hide both tool bars, wait 1 s, then fade the bottom layer in before the first text shows.
    /// </summary>
    protected override IEnumerator Start()
    {
        // Stores the ending flag as the string "true" when the scene starts, before any ending is
        // chosen; each BtnEnding method writes it again.
        PlayerPrefs.SetString("ending_flg", "true");
        item.InitItem();

        screen.InitScreen();
        up_screen.InitUpscreen();

        screen.blocker.SetActive(true);
        // Concatenating with an empty string turns start_location into the string form that
        // LocationMove takes.
        LocationMove("" + start_location);
        yield return new WaitForSeconds(1.0f);

        yield return StartCoroutine(ui.top_fade.FadeOut(2.0f, 1.0f));

        // The tool bars are hidden only after the top fade has finished, so they stay on screen
        // while it plays.
        ui.tool.top.obj.SetActive(false);
        ui.tool.bottom.obj.SetActive(false);

        yield return new WaitForSeconds(1.0f);
        bottom_fade.gameObject.SetActive(true);
        ads_limiter = true;
        yield return StartCoroutine(bottom_fade.FadeIn(0.01f, 0.0f));

        // Starts the scripted text only after the fade-in has finished; the music starts at the
        // same moment.
        Ending();
        AudioController.Play("ending");
    }

    protected override void StageUpdate()
    {
        base.StageUpdate();
    }

    protected override void Gimmic(Transform obj3d = null, Transform obj2d = null)
    {
        base.Gimmic(obj3d, obj2d);
        
        string name3d = string.Empty;
        string name2d = string.Empty;

        if (obj3d != null)
        {
            name3d = obj3d.name;
        }

        if (obj2d != null)
        {
            name2d = obj2d.name;
        }

        
    }

    /// <summary>
    /// Runs after the base handler on each tap and dispatches on the current gimmick key; one tap
    /// can both change the face and start a sequence.
    /// </summary>
    public override void TapBtnAction()
    {
        base.TapBtnAction();

        // Any key that contains "ff_" sets a face code. For example, "ff_5130" gives Substring(3,
        // 4) = "5130". The key needs at least seven characters, and the code is read from
        // positions 3 to 6 wherever "ff_" appears.
        if(ui.text.text_gimmic.Contains("ff_"))
        {
            string faceNum = ui.text.text_gimmic.Substring(3, 4);
            FaceChange(SelectCharacter.Girl, faceNum);
        }
        
        // Keys that match no case, including the "ff_" face keys, fall through to default and do
        // nothing more.
        switch (ui.text.text_gimmic)
        {
            case "ending_01":
                StartCoroutine(Ending_01());
                break;
            case "ending_02":
                StartCoroutine(Ending_02());
                break;
            case "ending_03":
                StartCoroutine(Ending_03());
                break;
            case "ending_04":
                StartCoroutine(Ending_04());
                break;
            case "ending_05":
                StartCoroutine(Ending_05());
                break;
            // Rewinds and hides the shared ship so that the cleaner object shows in its place.
            case "show_cleaner":
                sc09_ship[0].ResetToBeginning();
                sc09_ship[0].gameObject.SetActive(false);
                sc09_cleaner.SetActive(true);
                break;
            case "hide_cleaner":
                sc09_cleaner.SetActive(false);
                break;
            case "emo_01":
                sc09_emo.ChangeNum(0);
                break;
            case "emo_02":
                sc09_emo.ChangeNum(1);
                break;
            // Sets a fixed face code and hides the emotion sprite before it reopens the character
            // upscreen.
            case "up_ship":
                FaceChange(SelectCharacter.Girl, "5130");
                sc09_emo.gameObject.SetActive(false);
                UpscreenChange("Sc00_Chara", "upscreen");
                break;
            case "stop_bgs":
                AudioController.Stop("bgs_space");
                break;
            case "ending_bgm":
                AudioController.Play("title");
                FaceChange(SelectCharacter.Girl, "6130");
                break;
            case "ending_bgm2":
                AudioController.Play("title");
                UpscreenChange("Sc00_Chara", "upscreen");
                FaceChange(SelectCharacter.Girl, "0N02");
                break;
            case "select_ending":
                StartCoroutine(SelectEnding());
                break;
            case "route_0101":
                StartCoroutine(EndingRoute0101());
                break;
            case "route_0102":
                StartCoroutine(EndingRoute0102());
                break;
            case "route_0103":
                StartCoroutine(EndingRoute0103());
                break;
            case "route_0201":
                StartCoroutine(EndingRoute0201());
                break;
            case "route_0202":
                StartCoroutine(EndingRoute0202());
                break;
            case "route_0203":
                StartCoroutine(EndingRoute0203());
                break;
            case "route_0204":
                StartCoroutine(EndingRoute0204());
                break;
            case "route_0301":
                StartCoroutine(EndingRoute0301());
                break;
            case "route_0302":
                StartCoroutine(EndingRoute0302());
                break;
            case "route_0303":
                StartCoroutine(EndingRoute0303());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays a result sequence at most once per scene. intro_flg is set to 1 before the check, so a
    /// stored ending of 0 or any value other than 1 to 3 also closes the gate, with no result
    /// shown.
    /// </summary>
    public override void BackBtnAction()
    {
        base.BackBtnAction();
        FaceChange(SelectCharacter.Girl, "0N0N");
        if(intro_flg == 0) 
        {
            intro_flg = 1;
            // The "ending" value read here is the one written by BtnEnding_01, BtnEnding_02 or
            // BtnEnding_03.
            if(PlayerPrefs.GetInt("ending", 0) == 1)
            {
                StartCoroutine(ResultShow01());
            }
            else if(PlayerPrefs.GetInt("ending", 0) == 2)
            {
                StartCoroutine(ResultShow02());
            }
            else if(PlayerPrefs.GetInt("ending", 0) == 3)
            {
                StartCoroutine(ResultShow03());
            }
            
        }
    }

    public override void LocationEvent(int screen_num)
    {
        base.LocationEvent(screen_num);

        switch (screen_num)
        {
            case 50:
                break;
            case 7:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// First text block, called from Start once the fade-in is done.
    /// </summary>
    private void Ending() 
    {
        UpscreenShow("Sc00_Chara", "upscreen");
        TextShow("Ending_01", 0);
    }

    /// <summary>
    /// Only SelectCharacter.Girl is handled; other characters are ignored. The default code "0N0N"
    /// is also the one BackBtnAction and Ending_05 use to reset the face.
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

    public void ResultClose()
    {
        result_obj.SetActive(false);
    }

    /// <summary>
    /// Hides all three result panels together, whichever result sequence showed them.
    /// </summary>
    public void ReviewClose()
    {
        AudioController.Play("btn_title");
        result_review.SetActive(false);
        result_thanks.SetActive(false);
        result_sns.SetActive(false);
    }

    public void FuckAudioController()
    {
        AudioController.Stop("title", 1.0f);
    }

    /// <summary>
    /// Each of the three choice buttons stores its number in "ending", clears the event mode and
    /// black screen left by SelectEnding, and shows "Ending_03". They differ only in that number,
    /// the face code, the second TextShow argument (0, 10 or 20) and the label text.
    /// </summary>
    public void BtnEnding_01()
    {
        AudioController.Play("btn_title");
        PlayerPrefs.SetInt("ending", 1);
        PlayerPrefs.SetString("ending_flg", "true");
        EventMode(false);
        select_endiing.SetActive(false);
        sc00_black.SetActive(false);
        FaceChange(SelectCharacter.Girl, "5110");
        UpscreenShow("Sc00_Chara", "soundoff");
        TextShow("Ending_03", 0);
        ending_label.text = "Ending１「伝説の修理屋」";
        
    }

    public void BtnEnding_02()
    {
        AudioController.Play("btn_title");
        PlayerPrefs.SetInt("ending", 2);
        PlayerPrefs.SetString("ending_flg", "true");
        EventMode(false);
        select_endiing.SetActive(false);
        sc00_black.SetActive(false);
        FaceChange(SelectCharacter.Girl, "312N");
        UpscreenShow("Sc00_Chara", "soundoff");
        TextShow("Ending_03", 10);
        ending_label.text = "Ending２「星の修理屋」";
    }

    public void BtnEnding_03()
    {
        AudioController.Play("btn_title");
        PlayerPrefs.SetInt("ending", 3);
        PlayerPrefs.SetString("ending_flg", "true");
        EventMode(false);
        select_endiing.SetActive(false);
        sc00_black.SetActive(false);
        FaceChange(SelectCharacter.Girl, "3102");
        UpscreenShow("Sc00_Chara", "soundoff");
        TextShow("Ending_03", 20);
        ending_label.text = "Ending３「彼女は修理屋」";
    }

    /// <summary>
    /// Turns on EventMode and the choice panel, then shows the buttons after 2 s. EventMode is
    /// turned off again only by one of the BtnEnding methods.
    /// </summary>
    private IEnumerator SelectEnding()
    {
        EventMode(true);
        sc00_black.SetActive(true);
        select_endiing.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        btn_endiing.SetActive(true);
    }
    /// <summary>
    /// Fades to location 9 and brings star 1 in. There is no EventMode here, so it covers only the
    /// fade and the waits.
    /// </summary>
    private IEnumerator Ending_01()
    {
        UpscreenClose();
        yield return StartCoroutine(LocationFade(9, 0.8f, false));
        yield return new WaitForSeconds(1.0f);

        sc09_star[1].GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(2.0f);

        UpscreenShow("TextUp", "upscreen");
        TextShow("Ending_01", 10);
    }

    /// <summary>
    /// Swaps the stars by playing star 0 forward and star 1 in reverse, then flies the ship in. The
    /// text waits until the 5 s flight has ended.
    /// </summary>
    private IEnumerator Ending_02()
    {
        EventMode(true);
        sc09_star[0].GetComponent<TweenAlpha>().PlayForward();
        sc09_star[1].GetComponent<TweenAlpha>().PlayReverse();
        yield return new WaitForSeconds(2.0f);

        AudioController.Play("ship_03");
        sc09_ship[0].gameObject.SetActive(true);
        sc09_ship[0].PlayForward();

        yield return new WaitForSeconds(5.0f);

        EventMode(false);
        UpscreenShow("TextUp", "upscreen");
        TextShow("Ending_01", 20);
    }

    /// <summary>
    /// Sets the face before the fade back to location 0, so the character already shows the new
    /// face when the upscreen opens.
    /// </summary>
    private IEnumerator Ending_03()
    {
        UpscreenClose();
        FaceChange(SelectCharacter.Girl, "0N02");
        yield return StartCoroutine(LocationFade(0, 0.8f, false));

        UpscreenShow("Sc00_Chara", "upscreen");
        TextShow("Ending_02", 0);
    }

    private IEnumerator Ending_04()
    {
        UpscreenClose();
        EventMode(true);
        yield return new WaitForSeconds(1.5f);

        EventMode(false);
        FaceChange(SelectCharacter.Girl, "0N22");
        UpscreenShow("Sc00_Chara", "upscreen");
        TextShow("Ending_02", 10);
    }

    /// <summary>
    /// Timeline: face set at 0 s, flash at 1 s, upscreen sprite switched to frame 1 at 3 s, text at
    /// 6 s. The flash tween starts 2 s before the sprite change.
    /// </summary>
    private IEnumerator Ending_05()
    {
        EventMode(true);
        FaceChange(SelectCharacter.Girl, "2N0N");
        yield return new WaitForSeconds(1.0f);
        AudioController.Play("change_01");
        sc00_chara_flash.PlayForward();
        yield return new WaitForSeconds(2.0f);
        sc00_up_chara.ChangeNum(1);

        yield return new WaitForSeconds(3.0f);

        EventMode(false);
        FaceChange(SelectCharacter.Girl, "0N0N");
        UpscreenShow("Sc00_Chara", "upscreen");
        TextShow("Ending_02", 20);
    }

    /// <summary>
    /// The first route fades the ending music over 2 s while fading to location 9, flies the ship
    /// in and shows the base, then holds EventMode for 3 s after the character appears.
    /// </summary>
    private IEnumerator EndingRoute0101()
    {
        UpscreenClose();
        AudioController.Stop("ending", 2.0f);
        yield return StartCoroutine(LocationFade(9, 2.0f, true));

        sc09_ship[0].gameObject.SetActive(true);
        sc09_ship[0].PlayForward();
        sc09_base.SetActive(true);
        AudioController.Play("ship_03");

        yield return new WaitForSeconds(5.0f);

        FaceChange(SelectCharacter.Girl, "0N21");
        UpscreenShow("Sc00_Chara", "upscreen");

        EventMode(true);

        yield return new WaitForSeconds(3.0f);

        EventMode(false);
        TextShow("EndingRoute_01", 0);
    }

    private IEnumerator EndingRoute0102()
    {
        UpscreenClose();
        EventMode(true);

        yield return new WaitForSeconds(1.0f);

        EventMode(false);
        sc09_emo.gameObject.SetActive(true);
        UpscreenShow("TextUp", "upscreen");
        TextShow("EndingRoute_01", 11);
    }

    /// <summary>
    /// Sets the tween to start at x = 0 and end at x = -6, then rewinds it, so the ship leaves from
    /// where the previous flight stopped. Without ResetToBeginning the tween would keep its old
    /// progress.
    /// </summary>
    private IEnumerator EndingRoute0103()
    {
        UpscreenClose();
        sc09_ship[0].from = new Vector3(0.0f, 0.0f, -0.05f);
        sc09_ship[0].to = new Vector3(-6.0f, 0.0f, -0.05f);
        sc09_ship[0].ResetToBeginning();

        EventMode(true);

        yield return new WaitForSeconds(1.0f);
        AudioController.Play("ship_03");
        sc09_ship[0].PlayForward();

        yield return new WaitForSeconds(4.0f);

        EventMode(false);
        UpscreenShow("TextUp", "upscreen");
        TextShow("EndingRoute_01", 20);
    }

    private IEnumerator EndingRoute0201()
    {
        UpscreenClose();
        AudioController.Stop("ending", 2.0f);
        yield return StartCoroutine(LocationFade(1, 2.0f, true));
        AudioController.Play("opening_02");

        UpscreenShow("TextUp", "upscreen");
        TextShow("EndingRoute_02", 0);
    }

    private IEnumerator EndingRoute0202()
    {
        EventMode(true);

        yield return new WaitForSeconds(1.0f);

        AudioController.Play("crash_01");
        screen.GetComponent<TweenPosition>().PlayForward();

        yield return new WaitForSeconds(2.0f);
        AudioController.Stop("opening_02");

        EventMode(false);
        UpscreenShow("TextUp", "upscreen");
        TextShow("EndingRoute_02", 8);
    }

    private IEnumerator EndingRoute0203()
    {
        UpscreenClose();
        yield return StartCoroutine(LocationFade(0, 0.6f, true));

        UpscreenShow("TextUp", "upscreen");
        TextShow("EndingRoute_02", 10);
    }

    /// <summary>
    /// Sets a full pass from x = 6 to x = -6 before the fade, so the rewound ship is ready when
    /// location 9 appears.
    /// </summary>
    private IEnumerator EndingRoute0204()
    {
        sc09_ship[0].from = new Vector3(6.0f, 0.0f, -0.05f);
        sc09_ship[0].to = new Vector3(-6.0f, 0.0f, -0.05f);
        sc09_ship[0].ResetToBeginning();
        UpscreenClose();
        yield return StartCoroutine(LocationFade(9, 2.0f, true));

        EventMode(true);

        AudioController.Play("ship_03");
        sc09_ship[0].gameObject.SetActive(true);
        sc09_ship[0].PlayForward();

        yield return new WaitForSeconds(4.0f);

        sc09_star[1].GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(2.0f);

        EventMode(false);
        UpscreenShow("TextUp", "upscreen");
        TextShow("EndingRoute_02", 20);
    }

    private IEnumerator EndingRoute0301()
    {
        UpscreenClose();
        AudioController.Stop("ending", 2.0f);
        yield return StartCoroutine(LocationFade(1, 2.0f, true));
        AudioController.Play("ending_02");

        UpscreenShow("TextUp", "upscreen");
        TextShow("EndingRoute_03", 0);
    }

    /// <summary>
    /// The ship is set to stop at x = 0, the middle position, and star 2 is turned on before the
    /// fade so that it is already in place.
    /// </summary>
    private IEnumerator EndingRoute0302()
    {
        sc09_ship[0].from = new Vector3(6.0f, 0.0f, -0.05f);
        sc09_ship[0].to = new Vector3(0.0f, 0.0f, -0.05f);
        sc09_ship[0].ResetToBeginning();
        UpscreenClose();
        sc09_star[2].SetActive(true);
        yield return StartCoroutine(LocationFade(9, 2.0f, true));

        EventMode(true);

        // Halves the SE category volume only while ship_04 plays, then sets it back to 1.0 after 4
        // s. Other effects started in that window are quieter too.
        AudioController.SetCategoryVolume("SE", 0.5f);
        AudioController.Play("ship_04");
        last_ship3.SetActive(true);

        yield return new WaitForSeconds(4.0f);

        AudioController.SetCategoryVolume("SE", 1.0f);
        sc09_star[2].GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(2.0f);

        sc09_ship[0].gameObject.SetActive(true);
        sc09_ship[0].PlayForward();
        sc09_base.SetActive(true);
        AudioController.Play("ship_03");

        yield return new WaitForSeconds(5.0f);

        EventMode(false);
        FaceChange(SelectCharacter.Girl, "0N02");
        UpscreenShow("Sc00_Chara", "upscreen");
        TextShow("EndingRoute_03", 10);
    }

    private IEnumerator EndingRoute0303()
    {
        UpscreenClose();
        sc09_ship[0].from = new Vector3(0.0f, 0.0f, -0.05f);
        sc09_ship[0].to = new Vector3(-6.0f, 0.0f, -0.05f);
        sc09_ship[0].ResetToBeginning();
        EventMode(true);

        yield return new WaitForSeconds(1.0f);
        AudioController.Play("ship_03");
        sc09_ship[0].PlayForward();

        yield return new WaitForSeconds(4.0f);

        EventMode(false);
        UpscreenShow("TextUp", "upscreen");
        TextShow("EndingRoute_03", 20);
    }

    /// <summary>
    /// Result for ending 1: the last ship appears after 1 s, then result_obj after 4 s more, and
    /// the middle layer fades. The thanks, review and share panels follow in turn.
    /// </summary>
    private IEnumerator ResultShow01()
    {
        yield return new WaitForSeconds(1.0f);
        AudioController.Play("ship_04");
        last_ship.SetActive(true);

        yield return new WaitForSeconds(4.0f);
        
        // Every result sequence sets "CheckEnding" to the string "true" just before result_obj is
        // shown.
        PlayerPrefs.SetString("CheckEnding", "true");
        result_obj.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(ui.mid_fade.FadeOut(2.0f, 1.0f));

        result_thanks.SetActive(true);

        yield return new WaitForSeconds(2.0f);

        result_review.SetActive(true);
        result_sns.SetActive(true);

        btn_frame.SetActive(true);
        ending_frame.SetActive(true);
        // Uses z = -0.01 instead of the -0.05 the routes use. It then rewinds and plays the ship
        // from x = 6 to x = 0.
        sc09_ship[0].from = new Vector3(6.0f, 0.0f, -0.01f);
        sc09_ship[0].to = new Vector3(0.0f, 0.0f, -0.01f);
        sc09_ship[0].ResetToBeginning();
        sc09_ship[0].PlayForward();
    }

    /// <summary>
    /// Same panel order as ResultShow01 but without the first 5 s ship lead-in; last_ship2 appears
    /// only after all panels are showing.
    /// </summary>
    private IEnumerator ResultShow02()
    {
        PlayerPrefs.SetString("CheckEnding", "true");
        result_obj.SetActive(true);
        
        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(ui.mid_fade.FadeOut(2.0f, 1.0f));

        result_thanks.SetActive(true);

        yield return new WaitForSeconds(2.0f);

        result_review.SetActive(true);
        result_sns.SetActive(true);

        btn_frame.SetActive(true);
        ending_frame.SetActive(true);

        last_ship2.SetActive(true);
    }

    /// <summary>
    /// Adds three stars after the fade and four extra objects at the end, so the thanks panel
    /// appears 2 s later than in the other two results.
    /// </summary>
    private IEnumerator ResultShow03()
    {
        PlayerPrefs.SetString("CheckEnding", "true");
        result_obj.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(ui.mid_fade.FadeOut(2.0f, 1.0f));

        sc09_laststars[0].SetActive(true);
        sc09_laststars[1].SetActive(true);
        sc09_laststars[2].SetActive(true);

        yield return new WaitForSeconds(2.0f);

        result_thanks.SetActive(true);

        yield return new WaitForSeconds(2.0f);

        result_review.SetActive(true);
        result_sns.SetActive(true);

        btn_frame.SetActive(true);
        ending_frame.SetActive(true);
        sc09_lastkira[0].SetActive(true);
        sc09_lastkira[1].SetActive(true);
        sc09_lastkira[2].SetActive(true);
        sc09_lastkira[3].SetActive(true);

        last_ship4.SetActive(true);
    }
}
