/*
 * Controls the three-tab hint panel; hint_tab, hint_view and hint_label are parallel arrays
 * indexed by tab. Tab 0 always opens. Tabs 1 and 2 open only when the PlayerPrefs key "Hint" plus
 * the stage number holds "unlock"; otherwise the ad window appears. HintAds either plays an
 * interstitial or unlocks straight away. The static ad event, subscribed in Init and removed in
 * OnDestroy, unlocks through AnswerActive when a movie finishes or closes. AnswerActive saves the
 * unlock, re-shows the selected tab's panel and relays out its label through HintLabelMolding.
 */
using System.Collections;
using UnityEngine;
using AdExtension;

/// <summary>
/// ヒントとスキップの制御
/// </summary>
public class UI_Hint : MonoBehaviour
{

    public GameObject obj;
    public GameObject hint_frame;                   //ヒント画面
    public GameObject[] hint_view;                  //ヒントパネル
    public GameObject[] hint_tab;                   //ヒントタブボタン
    public UILabel[] hint_label;                    //ヒントの文言

    public GameObject movie_window;                 //広告視聴画面

    /// <summary>
    /// One flag per tab. TabChange only sets these to true, so its label layout pass runs only the
    /// first time each tab is opened.
    /// </summary>
    public bool[] OnceMolding = new bool[3];

    /// <summary>
    /// 初期設定
    /// </summary>
    public void Init()
    {
        //ヒント・アンサーの使用履歴を全消去
        ResetHintFlag();

        //広告を破棄
        AdInterstitial.Instance.MovieDispose();
        // The event is static: a second Init must not add the handler twice.
        AdInterstitial.OnMovieEvent -= MovieAdsEvents;
        AdInterstitial.OnMovieEvent += MovieAdsEvents;
    }

    /// <summary>
    /// 破棄時に動画広告コールバックを外す
    /// </summary>
    void OnDestroy()
    {
        // The event is static, so without this it would keep calling into a destroyed instance.
        AdInterstitial.OnMovieEvent -= MovieAdsEvents;
    }

    /// <summary>
    /// ヒントとアンサーをセット
    /// </summary>
    /// <param name="hint_text"></param>
    /// <param name="answer_text"></param>
    public void SetHintText(string hint_text, string answer_text, string hint_text2)
    {
        // Labels are filled in tab order: hint_text goes to 0, hint_text2 to 1 and answer_text to
        // 2, which differs from the parameter order. Each label grows vertically to fit its text,
        // and its scroll view is moved back to the start.
        hint_label[0].text = hint_text;
        hint_label[0].overflowMethod = UILabel.Overflow.ResizeHeight;
        hint_label[0].ResizeCollider();
        hint_view[0].GetComponent<UIScrollView>().ResetPosition();

        hint_label[1].text = hint_text2;
        hint_label[1].overflowMethod = UILabel.Overflow.ResizeHeight;
        hint_label[1].ResizeCollider();
        hint_view[1].GetComponent<UIScrollView>().ResetPosition();

        hint_label[2].text = answer_text;
        hint_label[2].overflowMethod = UILabel.Overflow.ResizeHeight;
        hint_label[2].ResizeCollider();
        hint_view[2].GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// ヒントのタブを変更
    /// </summary>
    /// <param name="tab_num">タブ番号</param>
    public void TabChange(int tab_num)
    {
        // The loop runs over hint_tab.Length but also indexes hint_view, so hint_view must be at
        // least as long. The active hint_tab entry is how other methods find the selected tab.
        for (int i = 0; i < hint_tab.Length; i++)
        {
            hint_tab[i].SetActive(false);
            hint_view[i].SetActive(false);
        }
        hint_tab[tab_num].SetActive(true);

        //アンサー選択時の広告ウィンドウを閉じる
        movie_window.SetActive(false);

        //既に開放済みの場合は、そのままヒントを表示 or ヒント選択時は、ヒントを表示
        if(tab_num == 0|| (PlayerPrefs.GetString("Hint" + SingletonMonoBehaviour<GameManager>.Instance.stage_num, "lock")) =="unlock")
        {
            // This is reached for tab 0, or for any tab once the stage is unlocked; for example,
            // stage 5 with "Hint5" = "unlock".
            hint_view[tab_num].SetActive(true);

            //2重生成を防ぐ
            if(OnceMolding[tab_num] == false)
            {
                OnceMolding[tab_num] = true;

                //終了時にラベル配置
                StartCoroutine(HintLabelMolding());
            }
            
        }
        else
        {
            //広告ウィンドウを表示
            movie_window.SetActive(true);
        }
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void HintAds()
    {
        //クールタイムが一定の時間、空いているときは
        if (AdInterstitial.IsMovie == true)
        {
            // When "hint_mode" is 0, only the ad plays and the unlock comes later from the ad
            // callback. Any other value also unlocks immediately.
            if (Act.ActData.GetInt("hint_mode") == 0)
            {
                MovieAds();
            }
            else
            {
                MovieAds();
                AnswerActive();
            }
        }
        else
        {
            // When no movie is available, the answer is unlocked without an ad.
            AnswerActive();
        }
    }

    /// <summary>
    /// ヒントアンサーの広告をキャンセル
    /// </summary>
    public void HintAdsCansel()
    {
        //ウィンドウを閉じる
        movie_window.SetActive(false);
        
        //ヒントに戻る
        TabChange(0);
    }

    /// <summary>
    /// 配列を作成して、改行を行う
    /// </summary>
    /// <returns></returns>
    public IEnumerator HintLabelMolding()
    {
        // Short waits, of at least one frame, let the newly activated panel and label settle
        // before the collider resize and the scroll reset.
        yield return new WaitForSeconds(0.01f);

        // Only the first active tab, checked in order 0, 1, 2, is laid out.
        if (hint_tab[0].activeSelf)
        {
            hint_label[0].overflowMethod = UILabel.Overflow.ResizeHeight;
            hint_label[0].ResizeCollider();

            yield return new WaitForSeconds(0.01f);

            hint_view[0].GetComponent<UIScrollView>().ResetPosition();
        }
        else if (hint_tab[1].activeSelf)
        {
            hint_label[1].overflowMethod = UILabel.Overflow.ResizeHeight;
            hint_label[1].ResizeCollider();

            yield return new WaitForSeconds(0.01f);

            hint_view[1].GetComponent<UIScrollView>().ResetPosition();
        }
        else if (hint_tab[2].activeSelf)
        {
            hint_label[2].overflowMethod = UILabel.Overflow.ResizeHeight;
            hint_label[2].ResizeCollider();

            yield return new WaitForSeconds(0.01f);

            hint_view[2].GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// インタースティシャルを再生
    /// </summary>
    void MovieAds()
    {
        // If there is no ad instance, nothing happens and the tab stays locked.
        if (AdInterstitial.Instance != null)
        {
            if (AdInterstitial.IsMovie == true)
            {
                AdInterstitial.Instance.MovieShow();
                AdInterstitial.IsExclusion = true;
            }
            else
            {
                AnswerActive();
            }
        }
    }

    /// <summary>
    /// 動画広告コールバック
    /// </summary>
    /// <param name="movietype"></param>
    /// <param name="state"></param>
    /// <param name="log"></param>
    void MovieAdsEvents(string movietype, MovieState state, object log)
    {
        // Closing the ad early unlocks just as finishing it does; every other state is ignored.
        if (state == MovieState.FINISH)
        {
            AnswerActive();
        }
        else if (state == MovieState.CLOSE)
        {
            AnswerActive();
        }
    }

    /// <summary>
    /// アンサーのコンポーネントをアクティブにする
    /// </summary>
    void AnswerActive()
    {
        //アンサーを解除
        PlayerPrefs.SetString("Hint" + SingletonMonoBehaviour<GameManager>.Instance.stage_num, "unlock");

        // 各タブを非アクティブに変更
        for (int i = 0; i < hint_tab.Length; i++)
        {
            // All panels are hidden first, and then only the panel for a selected tab 1 or 2 is
            // shown again.
            hint_view[i].SetActive(false);
        }
        movie_window.SetActive(false);

        //アンサーの時
        if (hint_tab[1].activeSelf)
        {
            hint_view[1].SetActive(true);
        }
        else if (hint_tab[2].activeSelf)
        {
            hint_view[2].SetActive(true);
        }

        // The layout pass runs here every time, regardless of OnceMolding.
        StartCoroutine(HintLabelMolding());
    }

    /// <summary>
    /// ヒント・アンサーの使用履歴を全消去
    /// </summary>
    void ResetHintFlag()
    {
        // Every pass writes the same key, "Hint" plus the current stage, so each Init relocks tabs
        // 1 and 2 for this stage only.
        for (int count = 0; count < 8; count++)
        {
            PlayerPrefs.SetString("Hint" + SingletonMonoBehaviour<GameManager>.Instance.stage_num, "lock");
        }
    }
}
