/*
 * Types dialogue text into a UILabel one character at a time, or all at once when skipped.
 * TextRebuild turns a TextParameter's tag list into inline markup, either [w...][/w] wait spans or
 * [c]...[-][/c] spans, and keeps a tag code without "[" as text_gimmic. TextLineSplit cuts the
 * result at newlines, and TextScrollShow runs the TextScroll coroutine on each line in turn.
 * text_completed is false while typing and true when finished. coroutine holds the running line's
 * coroutine so that TextSkipShow and StopScroll can halt it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class UI_Text : MonoBehaviour
{
    public UILabel text_labels;                 //!< 表示するテキストの中の文字を入れる子（通常テキストは親）
    public string text_gimmic { get; set; }     //!< テキスト表示時の特別な効果
    public TextEvent now_event{ get; set; }     //!< 現在表示しているイベントのデータ
    public IEnumerator coroutine{ get; set; }   //!< テキスト表示が完了した際に呼ぶ処理を格納

    private float default_wait = 0.01f;         //!< デフォルトの文字の表示間隔
    public bool text_completed = true;          //!< テキスト表示処理が終了したら、次のテキスト実行に受け渡す
    
    /*!
     * @brief テキストを一文字ずつ表示する
     * @param label　文字を表示する対象
     * @param text_event　表示するイベントのデータ
     * @param text_num　表示するテキスト番号
     */
    public IEnumerator TextScrollShow(UILabel label, TextEvent text_event, int text_num){
        List<string> temp_text = new List<string>();
        // Cleared before TextRebuild so a gimmick from the previous text does not carry over;
        // TextRebuild sets it only for a tag code without "[".
        text_gimmic = string.Empty;
        
        //ゲーム画面内で使うタグに対応したテキストにする
        string rebuild_text = TextRebuild(text_event.parameters[text_num]);
        //テキスト中のエンターで改行
        temp_text = TextLineSplit(rebuild_text);
        label.text = string.Empty;
        
        text_completed = false;

        //コルーチンがすでに一つ動いているかもしれないのでストップ
        if(coroutine != null)StopCoroutine(coroutine);  
        // Each line is typed to the end before the next starts, because yield return
        // StartCoroutine waits for the inner coroutine to finish.
        for(int i = 0; i < temp_text.Count; i++){
            coroutine = TextScroll(label, temp_text[i]); //動いているコルーチンを更新しつつ処理
            yield return StartCoroutine(coroutine);
            // The newline TextLineSplit removed is put back between lines but not after the last
            // one.
            if(i != temp_text.Count - 1)label.text += '\n';
        }
        text_completed = true;
    }

    /*!
     * @brief テキストをスキップ
     * @param label　文字を表示する対象
     * @param text_event　表示するイベントのデータ
     * @param text_num　表示するテキスト番号
     */
    public void TextSkipShow(UILabel label, TextEvent text_event, int text_num){
        text_gimmic = string.Empty;
        
        //ゲーム画面内で使うタグに対応したテキストにする、スキップの場合のタグ処理確認
        string rebuild_text = TextRebuild(text_event.parameters[text_num], true);
        
        label.text = string.Empty;
        
        text_completed = false;

        //コルーチンがすでに一つ動いているかもしれないのでストップ
        StopCoroutine(coroutine);  
        // The whole rebuilt text appears at once, with its newlines kept and without [w] markup.
        label.text = rebuild_text;

        text_completed = true;
    }
    
    /*!
     * @brief 一文字ずつ表示していくテキストのコルーチンを強制終了する
     */
    public void StopScroll(){
        StopCoroutine(coroutine);
    }
    
    
    /*!
     * @brief テキストを変更する
     * @param param 元からあるテキストからタグをゲーム画面内で使用するタグに変換する
     * @param skip　スキップモードの場合は静的文字にするスキップを追加する
     * @return 変更したテキスト
     */
    private string TextRebuild(TextParameter param, bool skip = false){
        string text = param.text;
        string enter_word = string.Empty;
        string temp_word = string.Empty;
        List<string> target_word_list = new List<string>();
        List<string> change_word_list = new List<string>();
        
        // A target "A/B" means: wrap A, and replace the text B, which contains A, with B where A
        // is wrapped; without "/" both are the same word. E.g. target "red/the red box" with code
        // [w0.5] turns "the red box" into "the [w0.5]red[/w] box".
        for(int i = 0; i < param.tags.Count; i++){
            //「/」が含まれている場合は「/」で区切った前後の二つの値ですので区切る
            if(param.tags[i].target.Contains("/")){
                int split_name = param.tags[i].target.IndexOf("/");
                enter_word = param.tags[i].target.Substring(0,split_name);
                temp_word  = param.tags[i].target.Substring(split_name + 1);
            }else{
                enter_word = param.tags[i].target;
                temp_word  = param.tags[i].target;
            }

            //tag_code内に「[」が入っていなかったらジミック確定
            if(!param.tags[i].tag_code.Contains("[")){
                text_gimmic = param.tags[i].tag_code;
            }else if(param.tags[i].tag_code.Contains("[w")){
                //指定された部分を囲った形で[w][/w]を挿入
                if(!skip){
                    string temp = enter_word.Insert(0, param.tags[i].tag_code);
                    temp = temp.Insert(temp.Length, "[/w]");

                    target_word_list.Add(temp_word);
                    change_word_list.Add(temp_word.Replace(enter_word, temp));
                }
            }else{
                //指定された部分を囲った形で[c] [-][/c]を挿入
                string temp = enter_word.Insert(0, "[c]" + param.tags[i].tag_code);
                    // Any other bracketed code wraps the word as [c]code word[-][/c], in both
                    // normal and skip mode.
                    temp = temp.Insert(temp.Length, "[-][/c]");
                temp_word.Replace(enter_word, temp);
                target_word_list.Add(temp_word);
                change_word_list.Add(temp_word.Replace(enter_word, temp));
            }
        }
        
        //指定した単語を置き換える
        for(int i = 0; i < change_word_list.Count; i++){
            // Replacements run in tag order over the whole text, and string.Replace changes every
            // occurrence, so a target that appears twice is wrapped twice.
            if(change_word_list.Count != 0)
                text = text.Replace(target_word_list[i], change_word_list[i]);
        }

        return text;
    }
    
    /*!
     * @brief 複数行のテキストを一行ずつリスト化する
     * @param sprit_text　単数または複数行のテキスト
     * @return 単数または複数行のテキストが格納されたリスト
     */
    private List<string> TextLineSplit(string sprit_text){
        List<string> text_list = new List<string>();
        // Splits on "\n" only; a trailing newline yields a final empty entry, and text with no
        // newline gives a one-item list.
        while(sprit_text.IndexOf("\n") != -1){
            int check_num = sprit_text.IndexOf("\n");
            text_list.Add(sprit_text.Substring(0,check_num));
            sprit_text = sprit_text.Remove(0, check_num + 1);
        }
        text_list.Add(sprit_text.Substring(0, sprit_text.Length));
    
        return text_list;
    }
    
    /*!
     * @brief テキスト一文字ずつ表示する部分のコルーチン
     * @param label　表示する部分
     * @param scroll_text 表示するテキスト
     */
    private IEnumerator TextScroll(UILabel label, string scroll_text){
        
        // Each line starts at the default 0.01 s per character; a [w] tag changes the delay until
        // a [/w] tag.
        float wait_time = default_wait;

        //ゲーム画面内で使う特殊タグ挿入(特殊タグはsc_mess_cong)
        for(int j = 0; j < scroll_text.Length; j++){
            // Typing stops at the next character once text_completed becomes true.
            if(!text_completed){
                //[の後に]が見つかったらタグとして処理(閉じていない[はそのまま表示)
                if(scroll_text[j] == '[' && scroll_text.IndexOf(']', j) != -1){
                    string temp = scroll_text.Remove(0, j);
                    string temp_tag = temp.Substring(0, temp.IndexOf("]") + 1);
                    j += temp_tag.Length - 1;
                    
                    //表示してから待機時間が生じるタグならば
                    if(temp_tag.Contains("[w")){
                        //数値のみの正規表現
                        System.Text.RegularExpressions.Regex regex =
                            new System.Text.RegularExpressions.Regex("[^0-9.]");
                        
                        //指定したタグから数値を抜き出して入れる
                        string number = regex.Replace(temp_tag, string.Empty);
                        // Every character except digits and dots is stripped, so "[w0.3]" gives
                        // "0.3"; if parsing fails, TryParse sets wait_time to 0 and the next
                        // characters follow with no added delay.
                        float.TryParse(number, out wait_time);
                    }else if(temp_tag.Contains("[/w")){
                        //待機時間終了
                        wait_time = default_wait;
                    }else{
                        //待機時間が関係なく、特殊文字ならタグの最後まで表示
                        label.text += temp_tag;
                    }    
                }else{
                    // Each plain character costs one wait, while other tags are appended whole
                    // just above, so the label never holds half a tag and tags add no delay.
                    label.text += scroll_text[j];
                    //指定された時間待機する
                    yield return new WaitForSeconds(wait_time);
                }
            }else{
                break;
            }
        }
    }
}
