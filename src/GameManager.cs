/*
 * Runs one scene of a point-and-click stage: it reads the stage number from the scene name,
 * initialises the UI, item, screen and close-up managers, shows the start location, then loads
 * hint texts and applies stage-specific object visibility. Each click goes from Update to Gimmic,
 * which opens matching close-ups and passes the object name to CommonGimmic's table of stage
 * reactions. Dialogue state lives in text_pointer and ui.text.now_event: TextShow starts an event,
 * TextChange advances or skips it, and TextRun draws each line. Close-ups, menus, the hint menu
 * and event mode each switch the screen blockers and the ad placements together. ads_limiter
 * decides whether ad calls are made.
 */
using System.Collections;
using System.Collections.Generic;
using AdExtension;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake, Start, StageUpdate, LocationEvent, Gimmic, TapBtnAction and BackBtnAction are virtual, so
/// a derived stage class can replace them. The base StageUpdate and LocationEvent do nothing.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager> {

    // オブジェクトマネジメント
    public UIManager            ui;
    /// <summary>
    /// Used here only to lock every button in SceneMove and to clear system_limiter in ShowJoint.
    /// </summary>
    public BtnManager           btn;
    /// <summary>
    /// now_screen is the current location index that LocationMove and LocationFade read. Its
    /// blocker is switched on while a close-up, menu, hint menu, event or stage clear is showing.
    /// </summary>
    public ScreenManager        screen;
    /// <summary>
    /// now_up and prev_up hold close-up names, and the empty string means none. Its blocker is on
    /// while dialogue is advancing and off on the last line, after an item close-up opens, or when
    /// a menu closes.
    /// </summary>
    public UpscreenManager      up_screen;
    public ItemManager          item;

    // テキストデータ
    public List<TextEvent>      stage_text;                //ステージテキストの中から選ばれたイベントテキスト

    /// <summary>
    /// Start passes this number to LocationMove as text, so it takes the default branch there: for
    /// example, 3 becomes "3", then ScreenMove(3), with no fade and no move sound.
    /// </summary>
    public int                  start_location;                 // ステージ開始時のいる場所
    public GameObject           main_camera;        // メインのカメラ
    public GameObject           ui_camera;          // UIのカメラ
    public GameObject           up_camera;          // Upカメラ

    /// <summary>
    /// The hint-related strings are filled one after another by HintTextInit and are then handed
    /// together to ui.hint.SetHintText.
    /// </summary>
    public string               hint_dl               { get; set; }               // ヒント部分のテキスト
    public string               answer_dl             { get; set; }               // 答え部分のテキスト
    public string               hint2_dl              { get; set; }             // 追加ヒント部分のテキスト
    
    /// <summary>
    /// It is -1 in any scene whose name lacks "Stage". That value passes every "less than" check in
    /// InitStage and CommonGimmic, and it skips StageUpdate and the resume interstitial.
    /// </summary>
    public int                  stage_num             { get; set; }            // ステージ番号
    public TextEvent            temp_text_deta        { get; set; }      // 各ステージの共通テキスト
    /// <summary>
    /// This is an index into the current event's parameters. TextShow sets it, TextChange
    /// increments it, and TextClose resets it to 0.
    /// </summary>
    public int                  text_pointer          { get; set; }        // テキストのポインタ
    
    /// <summary>
    /// GimmicLimiter holds this true for 0.05 seconds after each 3D hit, and Gimmic returns at once
    /// while it is set. A second click inside that window is therefore dropped.
    /// </summary>
    public bool                 gimmic_limiter        { get; set; }       // ギミック制限用
    /// <summary>
    /// When true, the methods for close-ups, menus, hints and event mode skip their banner and
    /// rectangle calls, and the resume interstitial is skipped. AdsBanner itself does not check it,
    /// and StageClear sets it back to false.
    /// </summary>
    public bool                 ads_limiter           { get; set; }          // 広告非表示専用
    
    public int                  intro_flg             { get; set; }             // イントロの開始フラグ
    public int                  clear_flg             { get; set; }             // クリアの表示フラグ

    /// <summary>
    /// スクリプトのインスタンスがロードされた時に呼ばれる関数
    /// </summary>
    protected virtual void Awake() {
        // The number is parsed from everything after the first five characters. For example,
        // "Stage05" gives "05", which is 5, and "Stage12" gives 12. This is the same two-digit
        // form that Next_Retry builds.
        if (SceneManager.GetActiveScene().name.Contains("Stage")) {
            stage_num = int.Parse(SceneManager.GetActiveScene().name.Substring(5)); // ステージ番号を取得
        }
        else {
            // 指定ステージ以外はー１を代入
            stage_num = -1;
        }
        // Awake runs before any Start, so the black screen is already in place before the managers
        // are initialised below.
        ui.SetBlackScreen();
    }

    /// <summary>
    /// 最初のフレーム更新の前に呼ばれる関数
    /// </summary>
    protected virtual IEnumerator Start() {
        // The managers are initialised before LocationMove runs, because it reads
        // screen.now_screen and updates ui.tool.
        ui.InitUI();
        item.InitItem();
        screen.InitScreen();
        up_screen.InitUpscreen();

        // シーン開始時も暗転
        screen.blocker.SetActive(true);

        // 最初の表示場所を表記
        LocationMove(start_location + "");

        // ちょっと待機
        yield return new WaitForSeconds(1f);

        // 広告の初期化
        StartCoroutine(AdsInit());
        // テキストDLの初期化
        yield return StartCoroutine(HintTextInit(stage_num));

        // 各ステージの初期化
        InitStage();
    }

    /// <summary>
    /// フレーム更新時に呼ばれる関数
    /// </summary>
    private void Update() {

        //マウスがクリックされたら
        if (Input.GetMouseButtonDown(0)) {
            //マウスクリックした場所からRayを飛ばす
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // UI用のカメラ
            Camera ui_cam = ui_camera.GetComponent<Camera>();

            //Rayの情報を格納する
            RaycastHit hit;

            // The 2D overlap test uses the UI camera's world point, while the 3D ray above comes
            // from Camera.main. The two hit tests therefore see different cameras.
            Vector3 tapPoint = ui_cam.ScreenToWorldPoint(Input.mousePosition);

            // 当たり判定用情報を取得
            Collider2D collition2d = Physics2D.OverlapPoint(tapPoint);

            //Rayがオブジェクトにhitしたか判定する 2D
            if (collition2d) {
                // A 2D collider takes priority: when one is under the tap, no 3D raycast is made.
                // The base Gimmic only records the 2D object's name.
                Gimmic(null, collition2d.transform);
            }
            // Rayの位置、方向、RaycastHit型変数で当たったものの情報格納、Rayの長さの指定 3D
            else if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
                // This is reached only when no 2D collider is under the tap. The first 3D object
                // the ray hits at any distance is passed on as obj3d.
                Gimmic(hit.transform);
            }
        }

        // ステージ番号が0以上であれば通る
        if (stage_num != -1) {
            // The base StageUpdate is empty, so per-frame stage logic exists only in an override.
            StageUpdate();
        }
    }

    // ステージ毎の更新
    protected virtual void StageUpdate() {
        // 各ステージの更新
    }


    /// <summary>
    /// アイテム入手
    /// </summary>
    public void ItemGet(string item_name, bool use = true) {
        // Any tap sound is stopped first. The pickup sound plays only when use is true, and use is
        // passed on to ItemEnable either way.
        AudioController.Stop("btn_tap");
        
        // アイテム入手音再生
        if (use == true) {
            AudioController.Play("item_get");
        }
        item.ItemEnable(item_name, use);
    }

    /// <summary>
    /// アイテムとの組み合わせ関数
    /// </summary>
    public void ItemSelect(int item_num) {
        // ChangeItemState updates item.item_state. Only a state containing "_up" goes on to open
        // the item as a close-up.
        item.ChangeItemState(item_num, string.Empty);
        // アイテム選択音再生
        AudioController.Play("btn_item");
        
        if (item.item_state.Contains("_up")) {
            // アップスクリーンのオブジェクト名を取得
            string up_name = item.item_sprite[item_num].GetAtlasSprite().name;

            // アイテムのアップスクリーンを開いていたら直接遷移
            if (up_screen.now_up.Contains("item")) {
                // When an item close-up is already open, going Back avoids closing the whole view.
                // Otherwise UpscreenClose runs, which also clears any dialogue, before the item is
                // shown.
                UpscreenBack();
                // "soundoff" makes UpscreenSituation play nothing, because the item sound was
                // already played above.
                UpscreenShow(up_name, "soundoff");
            }
            else {
                // 通常のアップスクリーンだったらアップスクを閉じて開く
                UpscreenClose();
                UpscreenShow(up_name, "soundoff");
            }

            // 開いたアップスクリーンにテキストをセットする
            UILabel label = ui.text.text_labels;
            ItemDataList item_data = item.item_setting.data;
            string temp = string.Empty;

            // This finds the description whose sprite_name matches the slot's box_state. The first
            // match wins, and with no match the label is left empty.
            for (int i = 0; i <item_data.Count; i++) {
                
                if (item_data[i].sprite_name == item.box_state[item_num]) {
                    temp = item_data[i].text;
                    break;
                }
            }
            

            ui.text.StopScroll();
            // The scroll is stopped and the close-up is unblocked, so the item view stays usable
            // while its description is shown as static text.
            up_screen.blocker.SetActive(false);
            label.color = Color.white;
            label.text = string.Empty;
            label.text = temp;
            label.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;

            ui.tool.bottom.text_frame.SetActive(true);
            ui.tool.bottom.chara_frame.SetActive(true);
            // Only the back action is offered, so the next button press closes the item view
            // instead of advancing text.
            ui.tool.ChangeBtnAction("back");
        }
    }

    public void ItemUse(string item_name) {
        // This is the counterpart of ItemGet: it plays no sound and only disables the named item.
        item.ItemDisable(item_name);
    }

    /// <summary>
    /// テキスト関連の関数
    /// </summary>
    public void TextShow(string text_name, int text_num = -1) {

        // もしイベントテキスト番号が-1のままだったら
        if (text_num == -1) {
            // The default of -1 starts the event at its first line. Any other value starts from
            // that line, for example CommonGimmic opening "Common_02" at 18.
            text_pointer = 0; // 最初から始める
        }
        else {
            // text_pointerに番号を代入
            text_pointer = text_num;
        }

        // The frames are shown and the button is switched to "tap" even when no event matches the
        // name below.
        ui.tool.bottom.text_frame.SetActive(true);
        ui.tool.bottom.chara_frame.SetActive(true);
        ui.tool.ChangeBtnAction("tap");

        if (up_screen != null) {
            // The close-up is blocked so taps advance dialogue. TextRun lifts the block again on
            // the event's last line.
            up_screen.blocker.SetActive(true);
        }

        for (int i = 0; i < stage_text.Count; i++) {

            // 引数で指定されたテキスト名で一致するものを見つけたらそのステージテキストを代入
            if (stage_text[i].event_name == text_name) {

                temp_text_deta = stage_text[i]; // ステージテキストを取得

                // The coroutine is started and not awaited, so TextShow returns before the first
                // line finishes scrolling.
                StartCoroutine(TextRun(stage_text[i], text_pointer, "scroll"));
                break;
            }
        }
    }

    /// <summary>
    /// When the line is finished, this moves to the next one with scrolling. When it is still
    /// scrolling, the same line is redrawn in full with "skip".
    /// </summary>
    public void TextChange() {
        TextEvent now_event = ui.text.now_event; // 現在のイベント

        // 今のテキストが終わっていたら
        if (ui.text.text_completed) {

            // No upper bound is checked here. The event data must end with an End entry so that
            // TextRun switches the button to back before the pointer runs past the list.
            text_pointer++; // ポインタを増やす

            // スクロール表示
            StartCoroutine(TextRun(now_event, text_pointer, "scroll"));
        }
        // テキストが終わっていなかったら
        else if (ui.text.text_completed == false) {

            // スキップ表示
            StartCoroutine(TextRun(now_event, text_pointer, "skip"));
        }
    }

    /// <summary>
    /// Only the text state and frames are reset. The blockers and button actions are left to the
    /// caller, for example UpscreenClose.
    /// </summary>
    public void TextClose() {

        text_pointer = 0; // ポインダーリセット
        temp_text_deta = null; // テキスト代入していたものも削除

        ui.tool.bottom.text_frame.SetActive(false);
        ui.tool.bottom.chara_frame.SetActive(false);

        ui.text.now_event = null;
        ui.chara.CharacterHide("all"); // キャラを消す
        
    }

    // 共通関数
    public void CommonText(string obj_name) {
        // The "TextUp" close-up exists only to show text, so it is closed entirely, and
        // UpscreenClose also runs TextClose. For any other close-up, only the dialogue closes.
        switch (obj_name) {
            // UPスクリーン共通
            case "TextUp":
                UpscreenClose();
                break;

            default:
                TextClose();
                break;
        }
    }

    // テキストの表示
    private IEnumerator TextRun(TextEvent text_event, int text_num, string mode) {

        // テキスト初期化
        UILabel     label           = ui.text.text_labels;

        // All values come from the entry at text_num. The next entry is also read, so every
        // displayed line must be followed by another entry.
        SelectCharacter chara       = text_event.parameters[text_num].character;
        int         pos             = text_event.parameters[text_num].text_position;
        SelectSituation situ        = text_event.parameters[text_num].situation;
        Color       text_color      = text_event.parameters[text_num].text_color;
        // Take parameters [A, B, End]: at text_num 1 the next entry is End, so this line is the
        // last one and endmode is true.
        bool        endmode         = text_event.parameters[text_num + 1].character == SelectCharacter.End;
        Color       chara_color     = ui.chara.GetCharacterColor(chara); // エンブレム色キャラの色を変更

        // キャラを表示
        TextCharacter(chara, situ);

        // イベントテキストの代入
        ui.text.now_event = text_event;

        // キャラ別色変更機能
        label.color = text_color;

        // エンブレム色キャラの色を変更
        if (chara_color != Color.white) {
            // A character colour other than white overrides the per-line text colour set just
            // above.
            label.color = chara_color;
        }

        // A face sprite is optional. When it is null, the character keeps its current face.
        if (text_event.parameters[text_num].face != null) {
            Sprite face = text_event.parameters[text_num].face;
            ui.chara.CharacterFace(chara, face);
        }

        // 会話終了時はアイテムブロック解除
        if (endmode) {
            // Item buttons work only while the last line is showing, and they are disabled for
            // every earlier line.
            item.ItemBtnActive(true);
        }
        else {
            item.ItemBtnActive(false);
        }

        // テキストの表示位置変更
        switch (pos) {
            // Only 0, 1 and 2 are mapped. Any other position leaves the pivot from the previous
            // line.
            case 0:
                label.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;
                break;
            case 1:
                label.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
                break;
            case 2:
                label.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Right;
                break;
        }

        // テキストを表示
        if (mode == "scroll") {
            // スクロール表示
            yield return StartCoroutine(ui.text.TextScrollShow(label, text_event, text_num));
        }
        else if (mode == "skip") {
            // スキップ表示
            ui.text.TextSkipShow(label, text_event, text_num);
        }

        // 終了モードならブロック
        if (endmode) {
            // In scroll mode this runs after the scroll has finished. The close-up is unblocked
            // and the button becomes back, so the next press leaves the dialogue.
            if (up_screen != null) {
                up_screen.blocker.SetActive(false);
            }
            ui.tool.ChangeBtnAction("back");
        }
    }
    // キャラクターの処理
    private void TextCharacter(SelectCharacter select_chara, SelectSituation select_situ) {

        // The name is looked up even when no name label exists, in which case it is not shown
        // anywhere.
        string text = ui.chara.CharacterName(select_chara);

        // 名前を変更
        if (ui.chara.name_labels != null) {
            ui.chara.name_labels.text = text;
        }

        // キャラ表示
        switch (select_situ) {
            // None shows the character without hiding anyone, so earlier characters stay on
            // screen.
            case SelectSituation.None:
                ui.chara.CharacterShow(select_chara, "None");
                break;
            // The Single cases clear every character first, so only the speaker remains.
            case SelectSituation.Single_Left:
                ui.chara.CharacterHide("all");
                ui.chara.CharacterShow(select_chara, "Left");
                break;
            case SelectSituation.Single_Right:
                ui.chara.CharacterHide("all");
                ui.chara.CharacterShow(select_chara, "Right");
                break;
            case SelectSituation.Single_Center:
                ui.chara.CharacterHide("all");
                ui.chara.CharacterShow(select_chara, "Center");
                break;
            // The Multi cases hide only the same side before showing, so characters on the other
            // sides stay visible.
            case SelectSituation.Multi_Left:
                ui.chara.CharacterHide("left");
                ui.chara.CharacterShow(select_chara, "Left");
                break;
            case SelectSituation.Multi_Right:
                ui.chara.CharacterHide("right");
                ui.chara.CharacterShow(select_chara, "Right");
                break;
            case SelectSituation.Multi_Center:
                ui.chara.CharacterHide("center");
                ui.chara.CharacterShow(select_chara, "Center");
                break;
            // TextOnly also hides everyone, then passes "TextOnly" as the placement to
            // CharacterShow.
            case SelectSituation.TextOnly:
                ui.chara.CharacterHide("all");
                ui.chara.CharacterShow(select_chara, "TextOnly");
                break;
        }
    }

    // アップスクリーン関連の関数
    public void UpscreenShow(string upscreen_name, string situation = "upscreen") {
        // アップスクリーンを開く
        if (screen != null) {
            // The main location is blocked while a close-up is open. UpscreenClose and the
            // menu-close methods undo this.
            screen.blocker.SetActive(true);
        }

        ui.tool.ChangeBtnMode("action");
        ui.tool.ChangeBtnAction("back");
        up_screen.Show(upscreen_name);
        
        // The situation string only decides the opening sound; see UpscreenSituation.
        UpscreenSituation(situation);

        // 広告移動
        if (!ads_limiter) {
            // The lower banner is swapped for its close-up placement. UpscreenClose swaps it back.
            AdsUpBanner(true);
        }

        // 場所表記を消す
        if (ui.tool.top.location_frame != null) {
            // The location label is hidden for as long as the close-up is open.
            ui.tool.top.location_frame.SetActive(false);
        }
    }

    // アップスクリーン変更（章替えの時使う）
    public void UpscreenChange(string upscreen_name, string situation = "upscreen") {
        // カレントが空だったらShowに飛ばす
        if (up_screen.now_up == string.Empty) {
            // With no close-up open, the full Show path runs, including blockers, buttons and ads.
            // With one open, only the content is swapped and that state is kept.
            UpscreenShow(upscreen_name, situation);
        }
        else {
            up_screen.Change(upscreen_name);
        }
    }

    public void UpscreenBack() {
        // When prev_up is empty there is nothing to return to, so the close-up closes as a whole.
        if (up_screen.prev_up != string.Empty) {
            up_screen.Back();
        }
        else {
            // パスが空だったら閉じるだけ
            UpscreenClose();
        }
    }

    /// <summary>
    /// This mirrors UpscreenShow step by step and also ends any dialogue through TextClose.
    /// </summary>
    public void UpscreenClose() {
        // アップスクリーンを閉じる

        if (screen != null) {
            screen.blocker.SetActive(false);
        }

        // もどるボタン以外を有効化
        ui.tool.ChangeBtnAction("all");
        ui.tool.ChangeBtnMode("move");
        up_screen.Close();
        TextClose();
        
        // 広告移動
        if (!ads_limiter) {
            // The close-up banner placement is swapped back to the normal lower banner unless ads
            // are limited.
            AdsUpBanner(false);
        }
        
        // 場所表記を戻す
        if (ui.tool.top.location_frame != null) {
            ui.tool.top.location_frame.SetActive(true);
        }
    }

    // アップスクリーンの状況に応じて実行
    private void UpscreenSituation(string situation) {
        // Only "upscreen" plays a sound. "item", "soundoff" and any unknown value play nothing.
        switch (situation) {
            case "upscreen":
                // アップスクリーンを開く音
                AudioController.Play("upscreen");
                break;

            case "item":

                break;

            case "soundoff":
                break;
        }
    }

    // ロケーション移動
    public void LocationMove(string move) {

        // The location read here is used only by the directional cases. After the switch it is
        // read again, because the default branch moves instantly.
        int now_location = screen.now_screen;



        // The direction cases link locations in a row 2–1–0–3–4–5, where "left" moves toward 2 and
        // "right" toward 5. "center" steps 7 to 6 to 5. Each match starts a fade and returns, and
        // LocationFade later updates the label and buttons itself.
        switch (move) {
            case "left":
                switch (now_location) {
                    case 0:
                        AudioController.Play("btn_move_long");

                        StartCoroutine(LocationFade(1, 0.6f, true));
                        return;
                    case 1:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(2, 0.6f, true));
                        return;
                    case 3:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(0, 0.6f, true));
                        return;
                    case 4:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(3, 0.6f, true));
                        return;
                    case 5:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(4, 0.6f, true));
                        return;

                }
                // A direction with no target, such as right from 5, ends the switch without
                // moving. The label, buttons and LocationEvent are then refreshed for the same
                // screen.
                break;

            case "right":
                switch (now_location) {
                    case 0:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(3, 0.6f, true));
                        return;
                    case 1:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(0, 0.6f, true));
                        return;
                    case 2:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(1, 0.6f, true));
                        return;
                    case 3:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(4, 0.6f, true));
                        return;
                    case 4:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(5, 0.6f, true));
                        return;
                }
                break;

            case "center": // ロケットルーム専用
                switch (now_location) {
                    case 6:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(5, 0.6f, true));
                        return;
                    case 7:
                        AudioController.Play("btn_move_long");
                        StartCoroutine(LocationFade(6, 0.6f, true));
                        return;
                }
                break;

            default:
                // Any non-direction string must be an integer, and int.Parse throws a
                // FormatException otherwise. The move is instant, with no fade or sound.
                int num = int.Parse(move);
                screen.ScreenMove(num);
                break;
        }

        // 現在の場所取得
        now_location = screen.now_screen;

        // ロケーション名を変更
        ui.tool.ChangeLocationLabel(screen.GetLocationName());
        // 移動ボタンの画像変更
        ui.tool.ChangeBtnMove(screen.now_screen);
        // ロケーションイベント
        LocationEvent(now_location);
    }

    // ロケーション移動時のフェーティング演出
    public IEnumerator LocationFade(int move, float time = 0.6f, bool bgs = true) {

        // Both toolbars stay hidden during the whole fade, so no button can be pressed mid-move.
        ui.tool.top.obj.SetActive(false);
        ui.tool.bottom.obj.SetActive(false);
        // The ambient sound is stopped using the same time value as the darkening fade.
        AudioController.StopCategory("BGS", time);

        // 一度暗転
        yield return StartCoroutine(ui.top_fade.FadeIn(time, 0f));

        // 移動先を表記
        screen.ScreenMove(move);
        // The screen changes while the view is dark. Its index is kept for the LocationEvent call
        // at the end.
        int now_location = screen.now_screen;

        // 画像の読み込み時間分まつ
        yield return new WaitForSeconds(time - 0.1f);

        // 暗転中にBGS変更
        if (bgs) {
            switch (move) {
                case 0:
        // Each case sets the first sub-item's FadeIn to time before playing, so the new ambient
        // sound rises alongside the fade back.
        AudioController.GetAudioItem("bgs_forest").subItems[0].FadeIn = time;
        AudioController.Play("bgs_forest");
                    break;
                case 1:
        // Location 1, location 8 and any other unlisted index start no ambient sound, so the view
        // stays silent after the stop above.
        break;
                case 2:
        AudioController.GetAudioItem("bgs_fall").subItems[0].FadeIn = time;
        AudioController.Play("bgs_fall");
                    break;
                case 3:
        AudioController.GetAudioItem("bgs_forest").subItems[0].FadeIn = time;
        AudioController.Play("bgs_forest");
        break;
                case 4:
        AudioController.GetAudioItem("bgs_river").subItems[0].FadeIn = time;
        AudioController.Play("bgs_river");
                    break;
                case 5:
        AudioController.GetAudioItem("bgs_forest").subItems[0].FadeIn = time;
        AudioController.Play("bgs_forest");
        break;
                case 6:
        AudioController.GetAudioItem("bgs_cave").subItems[0].FadeIn = time;
        AudioController.Play("bgs_cave");
                    break;
                case 7:
        AudioController.GetAudioItem("bgs_cave2").subItems[0].FadeIn = time;
        AudioController.Play("bgs_cave2");
                    break;
                case 9:
        AudioController.GetAudioItem("bgs_space").subItems[0].FadeIn = time;
        AudioController.Play("bgs_space");
        break;
            }
        }

        // 場所表記変更後、明るくする
        yield return StartCoroutine(ui.top_fade.FadeOut(time, 1f));
        // With the default time of 0.6, the toolbars return after about 0.6 + 0.5 + 0.6, which is
        // 1.7 seconds.
        ui.tool.top.obj.SetActive(true);
        ui.tool.bottom.obj.SetActive(true);

        // ロケーション名を変更
        ui.tool.ChangeLocationLabel(screen.GetLocationName());
        // 移動ボタンの画像変更
        ui.tool.ChangeBtnMove(screen.now_screen);
        // LocationEvent runs with the destination index only after the view has fully returned.
        LocationEvent(now_location);
    }

    // ロケーション移動時のイベント（ロケーション移動が終わる直前に実行される）
    public virtual void LocationEvent(int screen_num) {
        // The base version has no cases, so it reacts to no location.
        switch (screen_num) {
            // ステージ別で
        }
    }

    // シーン遷移用関数
    public IEnumerator SceneMove(string scene_name, IEnumerator fade = null) {
        // Every button is locked before any fade or load, so nothing can be pressed during the
        // transition.
        btn.AllBtnLimiter(true);

        // クロスプロモ用
        if (Singleton<AdManager>.Instance != null) {
            // These are hidden only when an AdManager instance exists.
            Singleton<AdManager>.Instance.RectangleHide("レクタングル");
            Singleton<AdManager>.Instance.RectangleHide("上段レクタングル");
        }

        // When a fade is given, it runs to completion before the scene is loaded.
        if (fade != null) {
            // フェード待機
            yield return StartCoroutine(fade);
        }

        // ステージの場合だけ文字列で検査
        if (scene_name.Contains("Stage")) {
            // Any name containing "Stage" loads as given, before the fixed names below are
            // checked.
            SceneManager.LoadScene(scene_name);
        }
        else {
            switch (scene_name) {
                case "Title":
                    SceneManager.LoadScene("Title");
                    break;

                case "Select":
                    SceneManager.LoadScene("Select");
                    break;

                case "Next":
                    // ステージをクリアして次に行く前にステージが最終章だった場合、リザルトに飛ばす
                    if (stage_num == 8) {
                        SceneManager.LoadScene("Result");
                    }
                    else {
                        Next_Retry("next");
                    }
                    break;

                case "Retry":
                    Next_Retry("retry");
                    break;

                case "Result":
                    SceneManager.LoadScene("Result");
                    break;

                case "Ending":
                    SceneManager.LoadScene("Ending");
                    break;

                // "Start" maps to the Opening scene. Any name not listed here loads nothing.
                case "Start":
                    SceneManager.LoadScene("Opening");
                    break;

                case "Stage01":
                    SceneManager.LoadScene("Stage01");
                    break;
            }
        }
    }

    /// <summary>
    /// This builds "Stage" plus a tens digit and a units digit. For example, next from stage 5
    /// gives 6, which yields "Stage06", and next from 19 gives 20, which yields "Stage20".
    /// </summary>
    private void Next_Retry(string mode) {
        int next_retry = 0;
        int chapter = 0;

        // ネクストの時
        if (mode == "next") {
            // Both digits are taken from stage_num + 1. The % 10 keeps each one a single digit,
            // which covers stages 0 to 99.
            chapter = (stage_num + 1) / 10 % 10;
            next_retry = (stage_num + 1) % 10;
        }
        else if (mode == "retry") {
            // Retry reuses the current number, so stage 12 gives chapter 1 and digit 2, which
            // loads "Stage12" again.
            chapter = (stage_num) / 10 % 10;
            next_retry = stage_num % 10;
        }

        // リトライの場合はstage_numをそのまま代入する
        SceneManager.LoadScene("Stage" + chapter + "" + next_retry);
    }

    /// <summary>
    /// アプリケーションが終了または復帰された時に呼ばれる関数
    /// </summary>
    /// <param name="Pause"></param>
    private void OnApplicationPause(bool Pause) {
        // Nothing happens on pause or resume unless AdUtility.IsAd is true.
        if (AdUtility.IsAd) {
            // ポーズ解除(ホームアプリから復帰時)
            if (Pause == false) {
                // サウンドが残っていたら環境音をフェードイン
                if (SingletonMonoBehaviour<AudioController>.Instance != null) {
                    // Audio is resumed only if an AudioController instance exists.
                    AudioController.UnpauseAll(0);
                }
                // 最初と最後の章以外は通す
                if (stage_num > 0) {
                    // インタースティシャル広告の表示
                    if (ads_limiter == false) {
                        // Because the check is stage_num > 0, stage 0 and non-stage scenes at -1
                        // never show the resume interstitial.
                        Singleton<AdInterstitial>.Instance.InterstitialShow();
                    }
                }
            }
            // ポーズ設定(ホームアプリに戻る前)
            else {
                if (SingletonMonoBehaviour<AudioController>.Instance != null) {
                    // On leaving the app, all audio is paused under the same existence check.
                    AudioController.PauseAll(0);
                }
            }

        }
    }


    /// <summary>
    /// ポーズ時の関数
    /// </summary>
    public void MenuShow() {
        // 広告移動
        if (!ads_limiter) {
            // While the menu is open, the banners give way to the rectangle ad.
            AdsBanner(false);
            AdsRectangle(true);
        }
        // Both views are blocked while the menu is up.
        screen.blocker.SetActive(true);
        up_screen.blocker.SetActive(true);
        ui.menu.MenuChange(true);
    }
    public void MenuClose() {

        // 広告移動
        if (!ads_limiter) {
            AdsBanner(true);
            AdsRectangle(false);
            // An open close-up keeps the lower banner in its close-up placement.
            if (up_screen.now_up != string.Empty) {
                AdsUpBanner(true);
            }
        }
        up_screen.blocker.SetActive(false);
        // When a close-up is still open, the main screen stays blocked, matching what UpscreenShow
        // set.
        if (up_screen.now_up == string.Empty) {
            screen.blocker.SetActive(false);
        }
        ui.menu.MenuChange(false);
    }


    // ジャンクション時の処理
    public IEnumerator ShowJoint() {
        // クリア動画を見てないなら表示
        if (PlayerPrefs.GetInt("clear_mode", 0) == 0) {
            // The key defaults to 0, so the clear animation is awaited until clear_mode is stored
            // as something other than 0.
            yield return StartCoroutine(ui.clear.ClearHide_A(-1));
        }

        // Only system_limiter is cleared here. The joint panel and the rectangle ad follow.
        btn.system_limiter = false;
        ui.joint.obj.SetActive(true);

        if (!ads_limiter) {
            AdsBanner(false);
            AdsRectangle(true);
        }
    }

    /// <summary>
    /// ヒントメニュー関連
    /// </summary>
    public void HintMenuShow() {

        // The hint menu uses the upper rectangle instead of the banners. HintMenuClose reverses
        // this.
        if (!ads_limiter) {
            AdsBanner(false);
            AdsHint(true);
        }
        screen.blocker.SetActive(true);
        up_screen.blocker.SetActive(true);
        ui.hint.obj.SetActive(true);

        // 初回を表示したら
        if (!ui.hint.OnceMolding[0]) {

            // The flag is set before the coroutine starts, so later opens skip HintLabelMolding
            // for as long as this ui.hint keeps the flag.
            ui.hint.OnceMolding[0] = true;

            // ラベル数が少ないので、初回のみラベルモリング
            StartCoroutine(ui.hint.HintLabelMolding());
        }

        // 画面をロックして、ズレを修正
        ScreenActive(false);
    }

    public void HintMenuClose() {

        if (!ads_limiter) {
            AdsBanner(true);
            AdsHint(false);
            if (up_screen.now_up != string.Empty) {
                AdsUpBanner(true);
            }
        }
        up_screen.blocker.SetActive(false);
        // This mirrors MenuClose: a close-up that is still open keeps the main screen blocked.
        if (up_screen.now_up == string.Empty) {
            screen.blocker.SetActive(false);
        }
        ui.hint.obj.SetActive(false);
    }

    public void HintTabChange(int tab_num) {
        ui.hint.TabChange(tab_num);
    }

    /// <summary>
    /// 章クリア
    /// </summary>
    public IEnumerator StageClear() {
        // BGMと環境音停止
        AudioController.StopCategory("BGS", 1f);
        // Music, ambient sound and the ending song are each stopped over one second.
        AudioController.StopMusic(1f);

        // エンディング曲が鳴っていたら止める
        if (AudioController.IsPlaying("ending")) {
            AudioController.Stop("ending", 1f);
        }

        // Any close-up is closed first. This also closes dialogue and unblocks the main screen.
        UpscreenClose(); // アップスクリーンが残っていたら閉じる

        // This must follow UpscreenClose, which had just unblocked the main screen. It blocks both
        // views again for the clear sequence.
        ScreenActive(false); // 画面移動をロック
        ui.tool.bottom.obj.SetActive(false); // ツールバー下半分を非表示にする
        AdsBanner(false); // バナー広告を非表示

        // The send runs alongside the rest and is not awaited. The save happens right away.
        StartCoroutine(ui.clear.ServerSend());
        ui.clear.StageSave(); // クリアしたステージのセーブ

        // The ad limit is lifted before ClearShow runs, so ad calls made during the clear sequence
        // are not skipped.
        ads_limiter = false; // クリア時はすべての広告を解放

        // StageClear finishes only when ClearShow does.
        yield return StartCoroutine(ui.clear.ClearShow(-1));
    }

    public void ScreenActive(bool enable) {
        // This sets both blockers to the opposite of enable, so ScreenActive(false) locks both the
        // main screen and the close-up.
        screen.blocker.SetActive(!enable);
        up_screen.blocker.SetActive(!enable);
    }

    public void AdsBanner(bool show) {
        if (show) {
            // The upper banner is skipped when use_terminal is "ios_tablet". With the key missing,
            // the default empty string still shows it.
            if (PlayerPrefs.GetString("use_terminal", string.Empty) != "ios_tablet") {
                Singleton<AdManager>.Instance.BannerShow("上段バナー");
            }
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
        }
        else {
            if (PlayerPrefs.GetString("use_terminal", string.Empty) != "ios_tablet") {
                Singleton<AdManager>.Instance.BannerHide("上段バナー");
            }
            Singleton<AdManager>.Instance.BannerHide("下段バナー");
            // Hiding also removes the close-up placement of the lower banner, so no lower banner
            // stays visible.
            Singleton<AdManager>.Instance.BannerHide("下段バナーUP");
        }
    }

    public void AdsUpBanner(bool show) {
        if (show) {
            // Exactly one lower-banner placement is shown at a time: the close-up one while true,
            // the normal one while false.
            Singleton<AdManager>.Instance.BannerHide("下段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナーUP");
        }
        else {
            Singleton<AdManager>.Instance.BannerHide("下段バナーUP");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
        }
    }

    public void AdsRectangle(bool show) {
        if (show) {
            // This pairs with AdsBanner in MenuShow, MenuClose and ShowJoint.
            Singleton<AdManager>.Instance.RectanShow("レクタングル");
        }
        else {
            Singleton<AdManager>.Instance.RectangleHide("レクタングル");
        }
    }

    public void AdsHint(bool show) {
        if (show) {
            // The hint menu's rectangle uses its own key, separate from the menu rectangle.
            Singleton<AdManager>.Instance.RectanShow("上段レクタングル");
        }
        else {
            Singleton<AdManager>.Instance.RectangleHide("上段レクタングル");
        }
    }

    /// <summary>
    /// そのステージ限定の初期化
    /// </summary>
    protected void InitStage() {
        // 第一章用

        if (stage_num < 5) {
            // Stages below 5, including -1 for non-stage scenes, hide these objects.
            screen.sc00_ship.SetActive(false);
            up_screen.sc05_hole.SetActive(false);
        }

        // 第二章用
        if (stage_num < 7) {
            // Stages below 7 get this state, so stage 5 skips the first block and still applies
            // this one.
            up_screen.sc01_box_unlock.SetActive(false);
            screen.sc06_bigstone.SetActive(true);
            up_screen.sc03_button[0].SetActive(false);
            up_screen.sc03_button[1].SetActive(false);
        }
    }

    /// <summary>
    /// 広告の初期化
    /// </summary>
    protected IEnumerator AdsInit() {
        // Ad initialisation is skipped when no AdManager instance exists.
        if (Singleton<AdManager>.Instance != null) {
            Singleton<AdManager>.Instance.Init();
        }
        // The single yield lets this run as a coroutine. Start does not await it, so the hint
        // download begins right after.
        yield return null;
    }

    /// <summary>
    /// テキストデータ初期化用
    /// </summary>
    protected IEnumerator HintTextInit(int num) {

        // テキストシートからテキストを降ろす
        yield return ui.text_dl.Init(num, new string[] { "hint01" });     // 降ろすシートを指定
        // Each Init points text_dl at one sheet, and GetData reads from it. Every read must follow
        // its own Init before the next Init replaces the sheet.
        hint_dl = ui.text_dl.GetData("hint");                        // テキストを指定

        yield return ui.text_dl.Init(num, new string[] { "answer" });     // 降ろすシートを指定
        answer_dl = ui.text_dl.GetData("answer");                        // テキストを指定

        yield return ui.text_dl.Init(num, new string[] { "hint02" });     // 降ろすシートを指定
        // hint02 is read with the same "hint" key as hint01, but from the sheet just loaded.
        hint2_dl = ui.text_dl.GetData("hint");                        // テキストを指定

        // The hint UI is updated only after all three sheets have been read.
        ui.hint.SetHintText(hint_dl, answer_dl, hint2_dl);                    // ヒントテキスト更新
    }

    protected virtual void Gimmic(Transform obj3d = null, Transform obj2d = null) {

        string new_obj_name = string.Empty;
        string collision_name = string.Empty;

        // This drops clicks during the 0.05-second window set by GimmicLimiter.
        if (gimmic_limiter) {
            return;
        }

        if (obj3d != null) {
            new_obj_name = obj3d.name;

            // 3Dステージに行く場合
            for (int i = 0; i < up_screen.objects.Count; i++) {
                // Every close-up object whose name equals the clicked object's name opens a
                // close-up. The loop does not stop at the first match.
                if (up_screen.objects[i].transform.name == new_obj_name) {
                    AudioController.Play("upscreen");
                    // The sound is played here, and "soundoff" stops UpscreenShow from playing it
                    // a second time.
                    UpscreenShow(new_obj_name, "soundoff");
                }
            }
            // CommonGimmic runs for every 3D hit, whether or not a close-up opened.
            CommonGimmic(new_obj_name);

            // The limiter starts only after a 3D hit, so 2D hits never set it.
            StartCoroutine(GimmicLimiter());
        }

        if (obj2d != null) {
            // Only the name is stored. The base version takes no action for 2D objects.
            collision_name = obj2d.name;
        }
    }

    public void CommonGimmic(string obj_name) {
        // Names not listed here do nothing. Some cases depend on stage_num thresholds that unlock
        // an object as stages advance.
        switch (obj_name) {

            // SC01
            // ship -> rocketroom
            case "Sc05_Move":
                AudioController.Play("btn_move_long");
                // This move bypasses LocationMove's table and fades straight to location 6.
                StartCoroutine(LocationFade(6, 0.6f, true));
                break;

            // mistress -> globe
            case "Sc06_Move":
                if (stage_num < 7) {
                    UpscreenShow("TextUp");
                    TextShow("Common_02", 18);
                }
                else {
                    AudioController.Play("btn_move_long");
                    StartCoroutine(LocationFade(7, 0.6f, true));
                }
                break;

            // 引き出し
            case "Sc01_Drawer_Open":
                // The "_Open" object calls with false, showing element [1] of the pair. The
                // "_Close" object calls with true, showing element [0].
                Sc01_Drawer_Open(false);
                break;

            case "Sc01_Drawer_Close":
                TextClose();
                Sc01_Drawer_Open(true);
                break;

            // BOX
            case "Sc01_Box_Open":
                Sc01_Box_Open(false);
                break;

            case "Sc01_Box_Close":
                if (stage_num < 2) {
                    TextShow("Common_02", 2);
                }
                else {
                    TextClose();
                    Sc01_Box_Open(true);
                }
                break;

            // 左棚の扉を開ける(小窓を開ける)
            case "Sc01_ShelfDoor_OpenLeft":
                Sc01_ShelfDoor_OpenLeft(false);
                break;

            case "Sc01_ShelfDoor_CloseLeft":
                TextClose();
                Sc01_ShelfDoor_OpenLeft(true);
                break;

            // 右棚の扉を開ける(風車部屋行く)
            case "Sc01_ShelfDoor_OpenRight":
                Sc01_ShelfDoor_OpenRight(false);
                break;

            case "Sc01_ShelfDoor_CloseRight":
                if (stage_num < 2) {
                    UpscreenShow("Sc01_ShelfLock");
                    TextShow("Common_02", 4);
                }
                else {
                    TextClose();
                    Sc01_ShelfDoor_OpenRight(true);
                }
                break;

            case "Sc01_Toolbox_Open":
                Sc01_Toolbox_Open(false);
                break;

            case "Sc01_Toolbox_Close":
                // Below stage 6 the toolbox shows its lock close-up. The case's TextClose runs
                // before either branch.
                if (stage_num < 6) {
                    TextClose();
                    UpscreenShow("Sc01_Lock");
                }
                else {
                    TextClose();
                    Sc01_Toolbox_Open(true);
                }
                break;

            // SC03
            case "Sc03_Drawer_Open":
                Sc03_Drawer_Open(false);
                break;

            case "Sc03_Drawer_Close":
                TextClose();
                Sc03_Drawer_Open(true);
                break;

            case "Sc03_Pull_Open":
                TextClose();
                Sc03_Pull_Open(false);
                break;

            case "Sc03_Pull_Close":
                // Text is shown before the pull state changes, and the open state is set without
                // closing the text first.
                TextShow("Common_02", 26);
                Sc03_Pull_Open(true);
                break;

            case "Sc03_Box_Open":
                Sc03_Box_Open(false);
                break;

            case "Sc03_Box_Close":
                if (stage_num < 6) {
                    UpscreenShow("Sc03_Lock");
                    TextShow("Common_02", 16);
                }
                else {
                    TextClose();
                    Sc03_Box_Open(true);
                }
                break;

            case "Sc03_Furnace_Open":
                Sc03_Furnace_Open(false);
                break;

            case "Sc03_Furnace_Close":
                TextClose();
                Sc03_Furnace_Open(true);
                break;

            // 各種ヒント
            case "Sc01_Hint":
                TextClose();
                break;

            case "Sc01_SketchBook":
                TextShow("Common_02", 6);
                break;

            case "Sc01_Up_Lock":
                // ToolLock runs as a coroutine, so this returns at once while the blinking plays.
                StartCoroutine(ToolLock());
                break;

            case "Sc02_Up_Fall":
                TextShow("Common_02", 10);
                break;

            case "Sc00_Up_Ship":
                TextShow("Common_02", 24);
                break;

            // 設計図Aの表示
            case "Sc01_Sketchbook_01":
                TextClose();
                // The page number picks the drawing: 1 and 2 for the two pages, 0 to go back to
                // the first.
                StartCoroutine(SketchBookPage(1));
                break;

            // 設計図2の表示
            case "Sc01_Sketchbook_02":
                TextClose();
                StartCoroutine(SketchBookPage(2));
                break;


            case "Sc01_Sketchbook_03":
                TextClose();
                StartCoroutine(SketchBookPage(0));
                break;


            // SC03 各種物
            case "Sc03_Up_Microscope":
                // From stage 5 on, clicking the microscope does nothing here.
                if (stage_num < 5) {
                    TextShow("Common_02", 12);
                }
                break;

            case "Sc03_Up_Furnace":
                if (stage_num < 5) {
                    TextShow("Common_02", 14);
                }
                break;

            case "Sc03_Up_Lock":
                TextShow("Common_02", 22);
                break;

            // 溶鉱炉
            case "Sc03_Furnace":
                // From stage 5 on, the furnace opens at its door close-up, and before that at the
                // under view.
                if (stage_num > 4) {
                    UpscreenShow("Sc03_Furnace_Door");
                }
                else {
                    UpscreenShow("Sc03_Furnace_Under");
                }
                break;

            // SC04
            case "Sc04_Shack":
                // From stage 5 on, the shack opens the room. Before that it shows the door and
                // starts "Common_01" from its first line.
                if (stage_num > 4) {
                    UpscreenShow("Sc04_Room");
            }
                else {
                    UpscreenShow("Sc04_Door");
                    TextShow("Common_01");

                }
                break;

            case "Sc05_Up_Fill":
                TextShow("Common_02", 20);
                break;
        }
    }

    private IEnumerator GimmicLimiter() {
        // While set, Gimmic ignores new clicks. It is cleared again after 0.05 seconds.
        gimmic_limiter = true;
        yield return new WaitForSeconds(0.05f);
        gimmic_limiter = false;
    }

    /// <summary>
    /// 共通ボタンの動作
    /// </summary>
    public virtual void TapBtnAction() {
        
        // Once the line is complete, any pending text gimmick is cleared, so the switch below only
        // acts mid-line.
        if (ui.text.text_completed) {
            ui.text.text_gimmic = string.Empty;
        }

        switch (ui.text.text_gimmic) {
            
            // テキストのみ使用
            case "text_only":
                // With nothing open this opens "TextUp" through UpscreenShow. Otherwise the
                // current close-up's contents are swapped.
                UpscreenChange("TextUp");
                break;

            // アイテムブロック
            case "item_block":
                // Item buttons are turned off. TextRun's last line turns them back on.
                item.ItemBtnActive(false);
                break;
        }
    }
    public virtual void BackBtnAction() {

        // 表示しているアップスクが閲覧用テキストアップスクリーンだったら
        if (ui.text.text_completed) {
            // Dialogue is closed only once its line has finished. For "TextUp" the close-up itself
            // closes.
            CommonText(up_screen.now_up);
        }
        
        // 開いた時に閉じる条件で起動するものだったら
        if (up_screen.sc01_drawer_open[0].activeSelf) {
            // Each open/close pair whose element [0] is active is put back to element [1],
            // silently, so close-ups reopen in their default state.
            Sc01_Drawer_Open(false, false);
        }
        if (up_screen.sc01_box_open[0].activeSelf) {
            Sc01_Box_Open(false, false);
        }
        if (up_screen.sc01_left_open[0].activeSelf) {
            Sc01_ShelfDoor_OpenLeft(false, false);
        }
        if (up_screen.sc01_right_open[0].activeSelf) {
            Sc01_ShelfDoor_OpenRight(false, false);
        }
        if (up_screen.sc01_toolbox_open[0].activeSelf) {
            Sc01_Toolbox_Open(false, false);
        }
        // 設計図
        if (!up_screen.sc01_sketchbook[0].activeSelf) {
            // When any drawing other than the first is showing, all drawings are hidden and the
            // first is shown again.
            for (int i = 0; i < up_screen.sc01_sketchbook.Length; i++) {
                up_screen.sc01_sketchbook[i].SetActive(false);
            }
            up_screen.sc01_sketchbook[0].SetActive(true);
        }

        // Sc03
        if (up_screen.sc03_drawer_open[0].activeSelf) {
            Sc03_Drawer_Open(false, false);
        }
        if (up_screen.sc03_pull_open[0].activeSelf) {
            Sc03_Pull_Open(false, false);
        }
        if (up_screen.sc03_furnace_open[0].activeSelf) {
            Sc03_Furnace_Open(false, false);
        }
    }
    /// <summary>
    /// Every open/close method below shows element [0] when open is true and element [1] otherwise,
    /// so each array needs at least two objects. BackBtnAction calls them with sound false.
    /// </summary>
    public void Sc01_Drawer_Open(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("drawer_01");
        }

        // 開ける処理
        up_screen.sc01_drawer_open[0].SetActive(open);
        up_screen.sc01_drawer_open[1].SetActive(!open);
    }
    /// <summary>
    /// Same two-state switch as the drawer, with the box sound.
    /// </summary>
    public void Sc01_Box_Open(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("open_06");
        }


        up_screen.sc01_box_open[0].SetActive(open);
        up_screen.sc01_box_open[1].SetActive(!open);
    }

    public void Sc01_ShelfDoor_OpenLeft(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("open_01");
        }

        up_screen.sc01_left_open[0].SetActive(open);
        up_screen.sc01_left_open[1].SetActive(!open);
    }

    public void Sc01_ShelfDoor_OpenRight(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("open_01");
        }

        up_screen.sc01_right_open[0].SetActive(open);
        up_screen.sc01_right_open[1].SetActive(!open);
    }
    /// <summary>
    /// Same two-state switch, for the toolbox pair.
    /// </summary>
    public void Sc01_Toolbox_Open(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("open_07");
        }

        up_screen.sc01_toolbox_open[0].SetActive(open);
        up_screen.sc01_toolbox_open[1].SetActive(!open);
    }
    public void Sc03_Drawer_Open(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("drawer_01");
        }

        up_screen.sc03_drawer_open[0].SetActive(open);
        up_screen.sc03_drawer_open[1].SetActive(!open);
    }
    /// <summary>
    /// Same two-state switch, for the pull pair.
    /// </summary>
    public void Sc03_Pull_Open(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("open_08");
        }

        up_screen.sc03_pull_open[0].SetActive(open);
        up_screen.sc03_pull_open[1].SetActive(!open);
    }
    public void Sc03_Box_Open(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("open_06");
        }

        up_screen.sc03_box_open[0].SetActive(open);
        up_screen.sc03_box_open[1].SetActive(!open);
    }
    /// <summary>
    /// Same two-state switch, for the furnace pair.
    /// </summary>
    public void Sc03_Furnace_Open(bool open, bool sound = true) {

        if (sound) {
            AudioController.Play("open_05");
        }

        up_screen.sc03_furnace_open[0].SetActive(open);
        up_screen.sc03_furnace_open[1].SetActive(!open);
    }

    // 演出で使うやつ
    public void EventMode(bool enabled) {

        // Banner changes are skipped when ads are limited. Ending event mode shows the normal
        // lower banner, not the close-up placement.
        if (!ads_limiter) {
            if (enabled) {
                if (PlayerPrefs.GetString("use_terminal", string.Empty) != "ios_tablet") {
                    Singleton<AdManager>.Instance.BannerHide("上段バナー");
                }
                Singleton<AdManager>.Instance.BannerHide("下段バナー");
                Singleton<AdManager>.Instance.BannerHide("下段バナーUP");
            }
            else {
                if (PlayerPrefs.GetString("use_terminal", string.Empty) != "ios_tablet") {
                    Singleton<AdManager>.Instance.BannerShow("上段バナー");
                }
                Singleton<AdManager>.Instance.BannerShow("下段バナー");
            }
        }

        // Toolbars are hidden and both views are blocked while enabled is true, and all of this is
        // reversed when it is false.
        ui.tool.top.obj.SetActive(!enabled);
        ui.tool.bottom.obj.SetActive(!enabled);
        ScreenActive(!enabled);
        // An open close-up keeps the main screen blocked even after event mode ends, matching
        // UpscreenShow.
        if (up_screen.now_up != string.Empty) {
            screen.blocker.SetActive(true);
        }
    }

    // 設計図演出
    private IEnumerator SketchBookPage(int num) {

        // 対象の手書き、本物の設定
        GameObject[] sketchbooks = up_screen.sc01_sketchbook;
        // pages holds the two page-turn overlays, and sketchbooks holds the drawings indexed 0, 1
        // and 2.
        GameObject[] pages = up_screen.sc01_page;

        // 演出スタート
        AudioController.Play("paper_01");
        // Event mode hides the toolbars and blocks both views, so input is locked for the whole
        // animation.
        EventMode(true);

        // 1枚目をめくる
        if (num == 1) {
            // Page 1 uses the first overlay. Pages 0 and 2 both use the second one.
            pages[0].SetActive(true);
        }
        // 2枚目をめくる
        else {
            pages[1].SetActive(true);
        }

        // 0に戻す場合は特別待機
        if (num == 0) {
            // When returning to drawing 0, the wait comes before the drawing changes. For the
            // other pages it comes after, so each path waits 0.25 seconds once here.
            yield return new WaitForSeconds(0.25f);
        }

        // 描いてる最中を切り替える
        for (int i = 0; i < sketchbooks.Length; i++) {
            sketchbooks[i].SetActive(false);
        }

        // 指定したものを表示
        sketchbooks[num].SetActive(true);

        if (num != 0) {
            yield return new WaitForSeconds(0.25f);
        }

        // Both overlays are hidden whichever one was used, followed by a final 0.25-second hold.
        pages[0].SetActive(false);
        pages[1].SetActive(false);
        yield return new WaitForSeconds(0.25f);
        EventMode(false);

        // テキスト表示
        if (num == 2) {
            // Only drawing 2 is followed by dialogue.
            TextShow("Common_02", 0);
        }
    }

    public IEnumerator ToolLock() {
        EventMode(true);
        // The object ends inactive, so the blink leaves the close-up as it was.
        up_screen.sc01_box_unlock2.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        up_screen.sc01_box_unlock2.SetActive(false);
        yield return new WaitForSeconds(0.25f);
        up_screen.sc01_box_unlock2.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        up_screen.sc01_box_unlock2.SetActive(false);
        EventMode(false);
        // Text starts only after event mode has ended, so the dialogue frames appear with the
        // toolbars restored.
        TextShow("Common_02", 8);
    }
}
