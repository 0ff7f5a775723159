/*
 * Shows, hides and places the toolbars and buttons of the play screen. Init first runs
 * ToolderSetting, which sets the bars' anchor offsets from Act.ActData values and the device type
 * saved in PlayerPrefs. It then hides the top bar, bottom bar, both button groups and the bottom
 * text frame. ChangeBtnMode switches between the move and action button groups, while
 * ChangeBtnAction and ChangeBtnMove hide every button in their group and then show only those
 * allowed for the given name or screen number. RePosition puts both bars back at fixed anchors.
 */
using System;
using UnityEngine;

public class UI_Toolbar : MonoBehaviour
{
    public GameObject obj;
    public TopToolbar top;
    public BottomToolbar bottom;
    public BtnMove move;
    public BtnAction action;

    /*!
     * @brief 起動時にトップバーとボトムバー、移動ボタンとアクションボタンを非表示にする
     */
    public void Init(){
        // Placement runs before hiding; hiding does not undo the anchors, so the bars appear in
        // place when they are shown later.
        ToolderSetting();
        top.obj.SetActive(false);
        bottom.obj.SetActive(false);

        move.obj.SetActive(false);
        action.obj.SetActive(false);
        
        bottom.text_frame.SetActive(false);
        
    }

    /*!
     * @brief 画面サイズから「表示位置」を決める
     */
    public void ToolderSetting(){
        int top_ofs = Act.ActData.GetInt("tool_top");
        int bottom_ofs = Act.ActData.GetInt("tool_bottom");
        UI2DSprite now_top = top.obj.GetComponent<UI2DSprite>();
        UI2DSprite now_bottom = bottom.obj.GetComponent<UI2DSprite>();

        // Stage -1 gets the base anchors with no offsets: top bar 0 and -192, bottom bar 320 and
        // 0; the device branch below can still override them.
        if(GameManager.Instance.stage_num == -1){
            now_top.topAnchor.absolute = 0;
            now_top.bottomAnchor.absolute = -192;
            
            now_bottom.topAnchor.absolute = 320;
            now_bottom.bottomAnchor.absolute = 0;
        }
        
        // The device type defaults to "smartphone" when none was saved. Smartphone and Android
        // tablet get the same layout: the top bar moves down by tool_top and the bottom bar up by
        // tool_bottom, keeping spans of 192 and 320. E.g. tool_top 40 gives top anchors -40 and
        // -232.
        if(PlayerPrefs.GetString("use_terminal", "smartphone") == "smartphone"){
            now_top.topAnchor.absolute = -1 * top_ofs;
            now_top.bottomAnchor.absolute = -192 + -1 * top_ofs;
            
            now_bottom.topAnchor.absolute = 320 + bottom_ofs;
            now_bottom.bottomAnchor.absolute = bottom_ofs;
        }else if(PlayerPrefs.GetString("use_terminal", "smartphone") == "and_tablet"){
            now_top.topAnchor.absolute = -1 * top_ofs;
            now_top.bottomAnchor.absolute = -192 + -1 * top_ofs;

            now_bottom.topAnchor.absolute = 320 + bottom_ofs;
            now_bottom.bottomAnchor.absolute = bottom_ofs;
        }else if(PlayerPrefs.GetString("use_terminal", "smartphone") == "ios_tablet"){
            bottom_ofs = Act.ActData.GetInt("tool_bottom_ipad");
            now_bottom.topAnchor.absolute = 320 + bottom_ofs;
            now_bottom.bottomAnchor.absolute = bottom_ofs;
        }
    }

    /*!
     * @brief イベントが始まった場合、動かすか決定かの状態を変える
     * @param mode 変更したいモード選択
     */
    public void ChangeBtnMode(string mode){
        // A mode other than "action" or "move" leaves both groups as they were.
        if(mode == "action"){
            move.obj.SetActive(false);
            action.obj.SetActive(true);
        }else if(mode == "move"){
            move.obj.SetActive(true);
            action.obj.SetActive(false);
        }
    }

    /*!
     * @brief イベントが始まった場合、イベントの決定かキャンセルかの状態を変える
     * @param btn_name 変更したいボタン名前
     */
    public void ChangeBtnAction(string btn_name){
        // All three buttons are hidden first, so at most one shows, and an unknown name leaves
        // none.
        action.btn_tap.SetActive(false);
        action.btn_back.SetActive(false);
        action.btn_close.SetActive(false);
        
        if(btn_name == "tap"){
            action.btn_tap.SetActive(true);
        }else if(btn_name == "back"){
            action.btn_back.SetActive(true);
        }else if(btn_name == "close"){
            action.btn_close.SetActive(true);
        }
    }

    /*!
     * @brief ボタンの表示状態を変える。
     * @param screen_num 現在のスクリーン番号
     */
    public void ChangeBtnMove(int screen_num){
        move.btn_left.SetActive(false);
        move.btn_right.SetActive(false);
        move.btn_center.SetActive(false);
        
        // Arrows per screen: 0 shows left, and right past stage 2; 1 shows right, and left past
        // stage 1; 2 shows right; 3 shows both; 4 shows left, and right past stage 4; 5 shows
        // left; 6 and 7 show centre only; 8 to 10 and any other number show none.
        switch(screen_num){
            case 0:
                move.btn_left.SetActive(true);
                if(GameManager.Instance.stage_num > 2)
                    move.btn_right.SetActive(true);

                break;
            case 1:
                    move.btn_right.SetActive(true);
                    if(GameManager.Instance.stage_num > 1)
                        move.btn_left.SetActive(true);
                    break;

                case 2:
                    move.btn_right.SetActive(true);
                break;
            case 3:
                    move.btn_left.SetActive(true);
                    move.btn_right.SetActive(true);
                break;
            case 4:
                    move.btn_left.SetActive(true);
                    if(GameManager.Instance.stage_num > 4)
                        move.btn_right.SetActive(true);
                break;
            case 5:
                    move.btn_left.SetActive(true);
                break;
            case 6:
                move.btn_center.SetActive(true);
                break;
            case 7:
                move.btn_center.SetActive(true);
                break;
            case 8:
                break;
            case 9:
                break;
            case 10:
                break;
        }
    }
    
    /*!
     * @brief 現在の場所の表記を変える
     * @param name 現在の場所
     */
    public void ChangeLocationLabel(string name){
        top.location_label.text = name;
    }
    
    /*!
     * @brief 現在の場所の画像を変える
     * @param num 画像のスプライト番号
     */
    public void ChangeLocationText(int num){
        // num goes straight to UI_SpriteController.ChangeNum, which indexes its list without a
        // check, so it must be a valid sprite index.
        top.location_text.ChangeNum(num);
    }
    
    /*!
     * @brief 終了時に位置を戻す(表示がおかしいのが時々あるので)
     */
    public void RePosition(){
        UI2DSprite now_top = top.obj.GetComponent<UI2DSprite>();
        UI2DSprite now_bottom = bottom.obj.GetComponent<UI2DSprite>();

        // These fixed anchors ignore the device offsets; ToolderSetting must run again to restore
        // the device layout.
        now_top.topAnchor.absolute = 0;
        now_top.bottomAnchor.absolute = -256;
        
        now_bottom.topAnchor.absolute = 256;
        now_bottom.bottomAnchor.absolute = 0;
    }
    
    
    [System.Serializable]
    public struct TopToolbar{
        public GameObject obj;              //!< トップバーのオブジェクト 
        public GameObject menu;             //!< トップバーのオブジェクト 
        public GameObject hint;             //!< トップバーのオブジェクト 
        public GameObject location_frame;   //!< トップバーのオブジェクト 
        public UILabel location_label;      //!< トップバーのオブジェクト 
        public UI_SpriteController location_text;    //!< トップバーのオブジェクト 
    }
    
    [System.Serializable]
    public struct BottomToolbar{
        public GameObject obj;          //!< ボトムバーオブジェクト 
        public GameObject text_frame;   //!< ボトムバー・テキストオブジェクト 
        public GameObject chara_frame;  //!< ボトムバー・キャラオブジェクト 
    }
    
    /// <summary>
    /// Parent object and the three buttons that ChangeBtnAction chooses among.
    /// </summary>
    [System.Serializable]
    public struct BtnAction{
        public GameObject obj;      
        public GameObject btn_tap;
        public GameObject btn_back;
        public GameObject btn_close;
    }
    
    /// <summary>
    /// Parent object and the arrows that ChangeBtnMove shows per screen.
    /// </summary>
    [System.Serializable]
    public struct BtnMove{
        public GameObject obj;
        public GameObject btn_left;
        public GameObject btn_right;
        public GameObject btn_center;
    }
}
