/*
 * Runs one stage's puzzle flow by turning taps on scene objects, dialogue tags and back presses
 * into item pickups, lighting changes, screen swaps and scripted coroutines. Gimmic routes touched
 * 3D objects by name, TapBtnAction routes the current dialogue tag (ui.text.text_gimmic), and
 * LocationEvent reacts to arrival at a screen number. These handlers share progress counters
 * (event_flg here, intro_flg and clear_flg from the base class) that only ever step forward, so
 * the same tap or arrival behaves differently as the story advances. The intended order runs from
 * the intro, through collecting the controller, cleaner, lens, tweezers and data chip, to the code
 * entry on the control device and two clear sequences that end in StageClear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manager04.cs     ゲームマネージャー：ステージ04
/// </summary>
public class Manager04 : GameManager
{
    #region 変数

    #region UI関連
    //** top,bottomフェイド用 **//
    private UI_Fade top_fade;
    /// <summary>
    /// Fade helpers for the top and bottom tool bars; Start fades them in and ClearEvent01 fades
    /// them out and back.
    /// </summary>
    private UI_Fade bottom_fade;
    #endregion
    
    #region キャラ・仕掛け
    //** キャラクター **//
    public Sc00_CharaSet sc00_chara;            //キャラ02差し替え関連（Scene01）
    public GameObject sc03_up_chara;            //キャラ判定用（Scene03）
    public GameObject chara_00;                 //キャラ表示関連
    public GameObject chara_03;                 //キャラ表示関連（Scene03）
    
    //** 実験室**//
    public GameObject st04_light;               //実験室照明（仕掛け用）
    public GameObject[] st04_lamp;              //実験室照明表示関連
    public GameObject[] st04_lamp_dummy;        //実験室照明表示関連
    public GameObject[] st04_use_light;         //仕掛け使用時　制御盤照明表示
    public GameObject[] st04_up_cleaner;        //ハイドアップ演出（照明オン時）
    public GameObject st04_use_cleaner;         //水流生成機使用演出（照明オン時）
    /// <summary>
    /// Story progress: 0 at start, 1 after first reaching screen 2, 2 when the move_01 tag is
    /// tapped, 3 on reaching screen 4 after that, 4 after the next back press; each step checks the
    /// exact previous value.
    /// </summary>
    private int event_flg;                      //イベント進度判定

    //** 個体判明室 **//
    public GameObject st04_cleaner;             //手に入る水流生成機のオブジェクト
    public GameObject st04_get_items;           //手に入るアイテムのオブジェクト（レンズ・ピンセット）
    public GameObject st04_chip;                //オブジェクトに配置されたデータチップのオブジェクト
    
    //** 制御盤 **//
    public GameObject[] st04_cleaner_open;      //制御盤カバー開閉制御用オブジェクト
    public St07_Input_01 st04_input;               //デバイス入力用スクリプト
    /// <summary>
    /// Holds the pending delayed answer check so a newer input can cancel it before it fires.
    /// </summary>
    private IEnumerator invoke_check;           //入力判定用コルーチン
    #endregion
    #endregion

    #region 初期処理
    /// <summary>
    /// The fade components are fetched and set to their starting state here so they are ready
    /// before Start plays any fade.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
        bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();
        top_fade.Init(0);
        bottom_fade.Init(0);
    }

    /// <summary>
    /// Waits for the base start-up to finish, then plays audio, runs the opening fades and shows
    /// the intro character screen and first dialogue.
    /// </summary>
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());         //基底クラス

        //シーン開始
        //BGM関係
        AudioController.PlayMusic("stage");                 //BGM再生（ステージ）
        AudioController.Play("bgs_forest");                 //BGS再生

        //演出
        yield return StartCoroutine(ui.top_fade.FadeOut(2.0f));   //画面リセット演出
        ui.tool.top.obj.SetActive(true);                    //Topトグルオン
        ui.tool.bottom.obj.SetActive(true);                 //Bottomトグルオン
        // The top fade is not awaited, so it runs alongside the bottom fade and only the bottom
        // fade gates the lines below.
        StartCoroutine(top_fade.FadeIn(1.0f));              //Topオブジェクトの点滅演出
        yield return StartCoroutine(bottom_fade.FadeIn());  //Bottomオブジェクトの点滅演出
        AdsBanner(true);
        ScreenActive(true);

        //画面表示
        UpscreenShow("Sc03_Chara", "upscreen");
        TextShow("Intro_01", 0);
    }
    #endregion

    #region 更新
    protected override void StageUpdate() { base.StageUpdate(); }
    #endregion

    #region 各機能
    
    #region ギミック判定関係
    /// <summary>
    /// Dispatches a touched 3D object by its GameObject name, so renaming a scene object silently
    /// disconnects its case; unknown names and Move do nothing here.
    /// </summary>
    protected override void Gimmic(Transform obj3d = null, Transform obj2d = null)
    {
        base.Gimmic(obj3d, obj2d);     //基底クラス

        //初期化
        string obj_name = string.Empty;
        string tag_name = string.Empty;

        //3Dオブジェクトの判定
        if (obj3d != null)
        {
            obj_name = obj3d.name;      //オブジェクトの名前を代入
            
            switch (obj_name)
            {
            case "Move":                //移動用オブジェクト
                break;
            case "St04_Cleaner_Open":   //制御盤のカバーを開くオブジェクト
                St04_Cleaner_Open(false);
                break;
            case "St04_Cleaner_Close":  //制御盤を開いた状態からのカバーを開くオブジェクト
                TextClose();
                St04_Cleaner_Open(true);
                break;
            case "Sc02_Up_Fall":        //スクリーン02　仕掛け使用判定オブジェクト
                UseCtrl01();
                break;
            case "St04_Cleaner":        //手に入る水流生成機のオブジェクト
                GetCleaner();
                break;
            case "St04_Input":          //制御盤デバイス入力判定オブジェクト
                TextClose();
                break;
            case "Up_Controller_01":    //スクリーン01　ハイドフーク
                TextClose();
                // The controller hood opens the normal top screen until event_flg reaches 3; after
                // that it opens the input screen only when the chip sprite is shown, otherwise it
                // shows dialogue 20.
                if(event_flg < 3)
                    UpscreenShow("St04_Ctrl_Top", "upscreen");
                else if(!st04_chip.GetComponent<SpriteRenderer>().enabled)
                    TextShow("Stage", 20);
                else
                {
                    TextClose();
                    UpscreenShow("St04_Input", "upscreen");
                }
                break;
            case "Sc03_Up_Furnace":     //スクリーン03　仕掛け使用判定オブジェクト
                UseCtrl02();
                break;
            case "St04_Get_Items":      //手に入るアイテムのオブジェクト
                GetItems();
                break;
            case "St04_Cleaner_Top":    //水流生成機見出しのオブジェクト
                TextClose();
                break;
            case "St04_Chip":           //オブジェクトに配置されているデータチップのオブジェクト
                UseItems01();
                break;
            case "Up_Chip_01":          //データチップハイドフード
                TextShow("Stage", 10);
                break;
            case "Sc03_Up_Microscope":  //画面03　アイテム使用判定オブジェクト
                UseItems02();
                break;
            case "Sc03_Up_Chara":       //キャラのオブジェクト
                FaceChange(SelectCharacter.Girl, "0N02");
                TextShow("Event_01", 20);
                break;
            default:
                break;
            }   //switchの終点
        }   //if文の終点（obj3d）

        //2Dオブジェクトの判定
        if (obj2d != null)
        {
            // The 2D branch has only a default case, so 2D hits are read but cause nothing in this
            // stage.
            tag_name = obj2d.name;

            switch (tag_name)
            {
            default:    //なにもなし用
                break;
            }   //switchの終点
        }   //if文の終点（obj2d）
    }
    #endregion

    #region Tap, Back

    //決定ボタン
    public override void TapBtnAction()
    {
        base.TapBtnAction();
        // Expects a face tag laid out as ff_ followed by four characters at the start, for example
        // ff_1N0N gives 1N0N; the tag must be at least seven characters long for Substring(3, 4).
        if (ui.text.text_gimmic.Contains("ff_"))
        {
            string face_num = ui.text.text_gimmic.Substring(3, 4);
            FaceChange(SelectCharacter.Girl, face_num);
        }

        // The tag is also matched in full below, so an ff_ tag only changes the face and falls to
        // the default case.
        switch (ui.text.text_gimmic)
        {
        case "chara":           //説明画面の移動先（キャラ）
            UpscreenChange("Sc03_Chara", "upscreen");
            break;
        case "chara_reset":     //説明画面の移動先（キャラ）
            UpscreenChange("Sc03_Chara", "upscreen");
            FaceChange(SelectCharacter.Girl, "0N0N");
            // Hides every arm variant, including the one IntroEvent01 leaves active.
            for (int i = 0; i < sc00_chara.arm.Count; i++)
                sc00_chara.arm[i].SetActive(false);
            break;
        case "intro_01":        //イントロイベント01（シーン02　キャラガール2）
            StartCoroutine(IntroEvent01());
            break;
        case "get_ctrl":        //スクリーン02シーン付近のアイテム
            GetCtrl();
            break;
        case "light_on":        //照明をオン（イベント）
            AudioController.Play("ctrl_01");
            UpscreenChange("item_controller_01", "upscreen");
            st04_light.SetActive(true);
            break;
        case "chara_hide":      //キャラの幽霊を非表示にする
            UpscreenChange("TextUp", "upscreen");
            chara_00.SetActive(false);
            break;
        case "move_01":         //移動用イベント
            // Setting 2 before the fade makes the later arrival at screen 4 run the failure
            // dialogue in LocationEvent.
            event_flg = 2;
            UpscreenClose();
            StartCoroutine(LocationFade(4, 0.8f));
            break;
        case "clear_01":        //クリアイベント01
            StartCoroutine(LocationFade(4, 0.8f));
            break;
        case "clear_02":        //クリアイベント02
            StartCoroutine(ClearEvent02());
            break;
        case "up_top":          //スクリーン01：ハイドフーク：説明の誘導先
            UpscreenChange("St04_Ctrl_Top", "upscreen");
            break;
        default:
            break;
        }
    }

    //戻るボタン
    public override void BackBtnAction()
    {
        base.BackBtnAction();

        //進行関連
        if (intro_flg == 0)                                 //説明一回目
        {
            // The first back press after the intro enables the character collider, so the
            // character cannot be tapped before the intro has been dismissed.
            intro_flg = 1;
            sc03_up_chara.GetComponent<Collider>().enabled = true;
        }
        else if (clear_flg == 2)                            //クリアイベント終了
        {
            // Because this is an else branch, the clear check is skipped on the press that also
            // finishes the intro; clear_flg must already be 2, which only LocationEvent sets.
            clear_flg = 3;
            StartCoroutine(StageClear());            //ステージクリア
        }

        //キャラクター
        FaceChange(SelectCharacter.Girl, "0N0N");
        // Every back press resets the face and arms, whatever was on screen.
        for (int i = 0; i < sc00_chara.arm.Count; i++)
        {
            sc00_chara.arm[i].SetActive(false);             //キャラの右腕を元に戻す
        }

        //実験室
        if(st04_use_light[0].activeSelf)        //仕掛け使用照明オフ
            st04_use_light[0].SetActive(false);
        if (st04_use_light[1].activeSelf)       //仕掛け使用照明オフ
            st04_use_light[1].SetActive(false);
        // Only a value of exactly 3 moves the story on, so the ghost character and its new sprite
        // appear once, on the first back press after the failure dialogue.
        if(event_flg == 3)                      //イベントに失敗(戻るボタン) 2回目
        {
            event_flg = 4;                      //イベントの表示のために進度変更
            chara_03.SetActive(true);           //幽霊キャラを表示
            sc03_up_chara.GetComponent<SpriteController>().ChangeNum(1);    //表情変更
        }
        
        //制御盤
        if(st04_cleaner_open[0].activeSelf)
            St04_Cleaner_Open(false, false);
    }

    //移動先での共通処理
    public override void LocationEvent(int screen_num)
    {
        base.LocationEvent(screen_num);

        // Lamp sprites and dummies are switched as pairs; screen 4 leaves them as they were, and
        // any screen other than 2 or 4 resets them to the first pair.
        switch(screen_num)
        {
        case 2:                             //Event_01, Clear_01
                                            //照明点灯イベント
            if (event_flg < 2)              //Event下用：イベントによって表示を切り替えている
            {
                st04_lamp[0].SetActive(false);
                st04_lamp[1].SetActive(true);
                st04_lamp_dummy[0].SetActive(false);
                st04_lamp_dummy[1].SetActive(true);
            }

            // LightSign starts only on the first visit, because event_flg is moved to 1 at the
            // same time.
            if (event_flg == 0)
            {
                event_flg = 1;
                StartCoroutine(LightSign());
            }
            break;
        case 4:                             //Event_01, Clear_02
            // Arriving at screen 4 shows the failure dialogue only after the move_01 tag; other
            // arrivals skip it.
            if (event_flg == 2)             //移動演出完了後（ゲームとして失敗）
            {
                event_flg = 3;              //失敗イベント
                UpscreenShow("TextUp", "upscreen");
                TextShow("Event_01", 0);
            }

            // Runs once after ClearEvent01 has set clear_flg to 1, moving it to 2 so the next back
            // press can finish the stage.
            if (clear_flg == 1)             //クリアイベント前
            {
                clear_flg = 2;              //クリアイベント判定
                UpscreenShow("TextUp", "upscreen");
                TextShow("Clear", 10);
            }
            break;
        // Reached for every screen number other than 2 and 4.
        default:                            //Event上下用：イベントによって表示を切り替えている
            st04_lamp[0].SetActive(true);
            st04_lamp[1].SetActive(false);
            st04_lamp_dummy[0].SetActive(true);
            st04_lamp_dummy[1].SetActive(false);
            break;
        }
    }
    #endregion
    
    #region 仕掛け関連

    //アイテム・ハイドアップ共通①
    //--------------------------------------------------------------------
    // 　仕掛けギミックの共通処理
    //--------------------------------------------------------------------
    public void GetCtrl()
    {
        // Stops the tap sound so it does not overlap the item pickup.
        AudioController.Stop("btn_tap");                                //SEを停止

        //アイテム処理
        ItemGet("item_controller_01");                                  //アイテム取得
        
        //スプライト
        UpscreenChange("item_controller_01", "item");                    //アイテムのスプライト
    }

    /// <summary>
    /// Hides the scene cleaner object; UseCtrl01 reads its active state to choose between hints 2
    /// and 4.
    /// </summary>
    public void GetCleaner()
    {
        st04_cleaner.SetActive(false);                      //オブジェクトをオフに
        ItemGet("item_cleaner_01");                         //アイテム取得
        UpscreenClose();
        UpscreenShow("item_cleaner_01", "item");            //入手演出用処理
        TextShow("Item_01", 0);                             //入手時会話
    }

    /// <summary>
    /// Hides the scene object; UseCtrl02 reads its active state to choose between hints 6 and 4.
    /// </summary>
    public void GetItems()
    {
        st04_get_items.SetActive(false);                    //オブジェクトをオフに
        // The lens is added with false and the tweezers with the default, so both items come from
        // one tap.
        ItemGet("item_lens_01", false);                     //アイテム取得（レンズ）
        ItemGet("item_pinset_01");                          //アイテム取得（ピンセット）
        UpscreenClose();
        UpscreenShow("St04_Get_Items", "item");             //入手演出用処理
        TextShow("Item", 0);                                //入手時会話
    }

    /// <summary>
    /// Turning off the chip sprite, not the object, keeps it touchable; the Up_Controller_01 case
    /// and UseItems01 read this renderer flag.
    /// </summary>
    public void GetChip()
    {
        st04_chip.GetComponent<SpriteRenderer>().enabled = false;   //オブジェクトセット（表示判定オフ）
        ItemGet("item_chip_01");                                    //アイテム取得（データチップ）
        UpscreenClose();
        UpscreenShow("St04_Get_Chip", "item");                      //入手演出用処理
        TextShow("Item", 2);                                        //入手時会話
    }

    /// <summary>
    /// Needs the controller item; without it the touch does nothing. The light turned on here stays
    /// on until the next back press.
    /// </summary>
    public void UseCtrl01()
    {
        if(item.item_state.Contains("item_controller_01"))
        {
            st04_use_light[0].SetActive(true);      //照明のオブジェクトをオン

            //ヒント用会話
            if (st04_cleaner.activeSelf)
                TextShow("Stage", 2);               //通常用（まだ制御盤から照明装置出してなかったので見たヒント）
            else
                TextShow("Stage", 4);               //誘導用（ヒントの先）
        }
    }

    /// <summary>
    /// Same as UseCtrl01 but for the second light, with the hint chosen by whether the lens and
    /// tweezers are still in the scene.
    /// </summary>
    public void UseCtrl02()
    {
        if (item.item_state.Contains("item_controller_01"))
        {
            st04_use_light[1].SetActive(true);      //照明のオブジェクトをオン

            //ヒント用会話
            if (st04_get_items.activeSelf)
                TextShow("Stage", 6);               //通常用（まだ水流生成機を羽織物のオブジェクトから手に入れていない判定で表示）
            else
                TextShow("Stage", 4);               //誘導用（ヒントの先）
        }
    }

    /// <summary>
    /// Branches are tried in order, so holding the tweezers always means taking the chip; only
    /// without tweezers can a held chip be placed, which hands the tweezers back.
    /// </summary>
    public void UseItems01()
    {
        //データチップの解析
        if (item.item_state.Contains("item_pinset_01"))
        {
            // The tweezers are used up here, so the next branch can be reached once the chip is
            // held.
            ItemUse("item_pinset_01");                      //アイテム使用判定
            GetChip();                                      //データチップ入手演出
        }
        //ハイドアップ台の上に配置したデータチップ
        else if (item.item_state.Contains("item_chip_01"))
        {
            // Showing the sprite marks the chip as placed; the controller hood then opens the
            // input screen instead of dialogue 20.
            st04_chip.GetComponent<SpriteRenderer>().enabled = true;    //オブジェクトセット（表示判定オン）
            ItemUse("item_chip_01");                        //アイテム使用判定
            ItemGet("item_pinset_01", false);               //ピンセットを戻す
            TextShow("Stage", 18);                          //配置時会話（入力方法を教える）
        }

        //ヒント用会話
        else if (st04_chip.GetComponent<SpriteRenderer>().enabled)
            TextShow("Stage", 8);                           //データチップのヒント
    }

    public void UseItems02()
    {
        //レンズのセット
        if (item.item_state.Contains("item_lens_01"))
        {
            // The lens branch comes first, so the chip hint needs the lens already set and no lens
            // left in the inventory.
            AudioController.Play("set_01");                 //アイテムセット
            ItemUse("item_lens_01");                        //アイテム使用判定
            screen.sc03_lens.SetActive(true);               //オブジェクトセット（表示判定オン）
            up_screen.sc03_lens[0].SetActive(true);             //セット演出オブジェクト01
            up_screen.sc03_lens[1].SetActive(true);             //セット演出オブジェクト02
            TextShow("Stage", 12);                          //セット時会話
        }
        else if (screen.sc03_lens.activeSelf && item.item_state.Contains("item_chip_01"))
        {
            // Reached once the lens is set and the chip is held, showing the magnified chip hint.
            UpscreenClose();
            UpscreenShow("St04_Chip_Hint", "upscreen");
            TextShow("Stage", 14);                          //顕微鏡レンズを通したデータチップ
        }

        //誘導用のヒント
        else if (screen.sc03_lens.activeSelf)
            TextShow("Stage", 16);                          //データチップのヒント
    }   //UseItems02の終点
    #endregion

    #region 入力判定関連

    //決定ボタンをだとデバイスの入力ボタンで使われる
    //--------------------------------------------------------------------
    // 　Input01：制御盤デバイスのセレクトボタン
    //--------------------------------------------------------------------
    // param. 	int num             :   入力番号
    //--------------------------------------------------------------------
    public void InputAction01(int num)
    {
        // Each input cancels the pending check and starts a new one, so the answer is checked only
        // 0.5 seconds after the last press; for example three presses 0.2 seconds apart give one
        // check 0.5 seconds after the third.
        AudioController.Play("input_03");           //再生
        if (invoke_check != null)
            StopCoroutine(invoke_check);
        invoke_check = CheckInvoke();               //正解判定
        
        //各判定（インスペクタ）を使用不可に
        btn.top_limiter = true;
        // Both bars stay locked from here until InputClear01 or InputFaild01 runs.
        btn.bottom_limiter = true;

        // The press is handed to the device before the new check starts.
        st04_input.ToggleInput(num);                //表示の切り替え
        StartCoroutine(invoke_check);
    }

    //正解の時の処理
    public void InputClear01()
    {
        //各判定を戻す
        btn.top_limiter = false;
        btn.bottom_limiter = false;

        // ClearEvent01 locks both bars again as soon as it starts, so this unlock does not last.
        StartCoroutine(ClearEvent01());             //クリアイベント
    }

    //失敗の時の処理
    public void InputFaild01()
    {
        //各判定を戻す
        btn.top_limiter = false;
        btn.bottom_limiter = false;
    }

    //入力後の遅延判定
    private IEnumerator CheckInvoke()
    {
        // This delay is the window in which another input can still cancel the check.
        yield return new WaitForSeconds(0.5f);

        st04_input.ToggleCheck();                   //正解判定
    }
    #endregion

    #region イベント処理

    //キャラの表情変更の共通部分
    //--------------------------------------------------------------------
    // 　表情変更の共通処理
    //--------------------------------------------------------------------
    // param. 	SelectCharacter　chara  :   キャラクター指定
    // param.   string face_num         :   連結する表情番号
    //--------------------------------------------------------------------
    public void FaceChange(SelectCharacter chara, string face_num = "0N0N")
    {
        //キャラクター毎の分岐
        switch (chara)
        {
        case SelectCharacter.Girl:  //キャラ02
            // Only the girl character has faces; other values do nothing.
            sc00_chara.FaceChange(face_num);
            break;
        default:
            break;
        }   //switchの終点
    }

    //--------------------------------------------------------------------
    // 　制御盤カバーの開閉
    //--------------------------------------------------------------------
    // param. 	bool open           :   開閉判定
    // param. 	bool sound          :   SE再生判定
    //--------------------------------------------------------------------
    public void St04_Cleaner_Open(bool open, bool sound = true)
    {
        //SE処理
        if (sound)
            AudioController.Play("open_03");                        //制御盤カバーの開くSE

        // The two sprites are always opposite: true shows the first and hides the second.
        // BackBtnAction closes a shown first sprite without sound.
        st04_cleaner_open[0].SetActive(open);						//スプライト01
        st04_cleaner_open[1].SetActive(!open);						//スプライト02
    }

    //**     **//
    // 演出処理 //
    //**     **//

    private IEnumerator IntroEvent01()
    {
        // EventMode brackets the scripted part; it is switched off before the next screen and
        // dialogue are shown.
        EventMode(true);                    //イベント時の共通処理を行う
        sc00_chara.arm[1].SetActive(true);  //ペンを持つ右腕に切り替え

        //画面の表情変更
        FaceChange(SelectCharacter.Girl, "1N0N");

        AudioController.Play("pen_01");     //ペンのSE

        yield return new WaitForSeconds(2.0f);

        //表情変更
        FaceChange(SelectCharacter.Girl, "0N0N");
        sc00_chara.arm[1].SetActive(false);                 //ペンを持つ右腕オフ
        // This arm stays on after the coroutine ends until a back press or the chara_reset tag
        // hides every arm; arm must hold at least three entries.
        sc00_chara.arm[2].SetActive(true);                  //消しカスを持く時の右腕オン

        yield return new WaitForSeconds(1.0f);

        EventMode(false);                   //一時処理終了

        //画面表示
        UpscreenChange("St04_Hint", "upscreen");
        TextShow("Intro_02", 0);
    }

    private IEnumerator LightSign()
    {
        EventMode(true);                    //イベント時の共通処理を行う

        AudioController.Play("sign_01");    //照明を点灯させる前

        yield return new WaitForSeconds(2.0f);

        EventMode(false);                   //一時処理終了

        //画面表示
        UpscreenShow("St04_Ctrl_Top", "upscreen");
        TextShow("Stage", 0);
    }

    private IEnumerator ClearEvent01()
    {
        // Set first, so arrival at screen 4 after this sequence runs the second clear dialogue.
        clear_flg = 1;                      //クリアイベント判定

        //ボタンを使用不可
        btn.top_limiter = true;
        btn.bottom_limiter = true;

        //演出
        ScreenActive(false);                //操作判定一時停止
        // Both bars fade over 1.5 seconds, but only the bottom fade is awaited.
        StartCoroutine(top_fade.FadeOut(1.5f));   //フェイドアウト
        yield return StartCoroutine(bottom_fade.FadeOut(1.5f));

        EventMode(true);                    //イベント時の共通処理を行う
        UpscreenClose();

        //演出
        UpscreenShow("item_cleaner_01", "upscreen");

        yield return new WaitForSeconds(1.0f);

        AudioController.Play("cleaner_01"); //ポンプ動作SE

        //アップ演出
        st04_up_cleaner[0].GetComponent<TweenAlpha>().PlayForward();
        st04_up_cleaner[1].GetComponent<TweenAlpha>().PlayForward();
        
        //演出処理終了

        yield return new WaitForSeconds(3.0f);

        //画面表示
        UpscreenClose();
        UpscreenShow("TextUp", "upscreen");

        EventMode(false);                   //一時処理終了

        // Only the bottom bar is faded back and unlocked; the top bar stays faded out and locked.
        yield return StartCoroutine(bottom_fade.FadeIn(0.01f, 0));

        //ボタンを使用
        btn.bottom_limiter = false;

        // Runs once the bottom bar is usable again, so the dialogue can be advanced.
        TextShow("Clear", 0);         //会話表示
    }

    private IEnumerator ClearEvent02()
    {
        // The sounds are spaced by 2 seconds each, and the river and cleaner fades start together
        // with the third sound.
        EventMode(true);                    //イベント時の共通処理を行う

        AudioController.Play("drop_01");    //水が溢れて落ちる用効果音

        yield return new WaitForSeconds(2.0f);

        AudioController.Play("ctrl_01");    //レバー入れ停止用効果音

        yield return new WaitForSeconds(2.0f);

        AudioController.Play("cleaner_02");    //水が流れる用効果音

        //演出
        screen.sc04_river[0].GetComponent<TweenAlpha>().PlayForward();
        // After 3 more seconds the event ends and the final clear dialogue is shown; the next back
        // press, with clear_flg at 2, calls StageClear.
        st04_use_cleaner.GetComponent<TweenAlpha>().PlayForward();

        yield return new WaitForSeconds(3.0f);

        EventMode(false);                   //一時処理終了

        //画面表示
        UpscreenShow("TextUp", "upscreen");
        TextShow("Clear", 20);        //会話表示  
    }    
    #endregion
    
    #endregion
}
