/*
 * Stages the clear screen. Init makes the frame and the "Clear" button sprites fully transparent.
 * ClearShow activates the root object, fades the frame in and then the button, and only then lets
 * the button take clicks. ClearHide_A fades the button out and deactivates the root again.
 * StageSave and ServerSend both read the stage number from the GameManager singleton: the first
 * records the clear locally and the second posts it to the logging server.
 */
using System.Collections;
using UnityEngine;
using ActTransmission;

/// <summary>
/// ステージクリア画面を演出
/// </summary>
public class UI_Clear : MonoBehaviour {

    public GameObject obj;
    public GameObject bases;
    public GameObject btn_clear;

    /// <summary>
    /// 初期設定
    /// </summary>
    public void Init()
    {
        //クリアーフレームの設定
        bases.GetComponent<UI2DSprite>().color = new Color(0, 0, 0, 0);

        //クリアーボタンを初期化
        btn_clear.GetComponent<UI2DSprite>().color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// ステージクリア画面を表示
    /// </summary>
    /// <param name="time">演出時間</param>
    /// <returns></returns>
    public IEnumerator ClearShow(float time = -1)
    {
        // Each tween's own duration is reused as the wait time, so the steps below follow one
        // another without fixed delays.
        TweenAlpha clear_base = bases.GetComponent<TweenAlpha>();
        TweenAlpha clear_tween = btn_clear.GetComponent<TweenAlpha>();

        obj.SetActive(true);

        //クリアーフレームを表示
        clear_base.PlayForward();
        // "Clear" starts fading in only after the frame's fade has fully elapsed.
        yield return new WaitForSeconds(clear_base.duration);

        //"Clear"を表示
        clear_tween.PlayForward();
        AudioController.Play("stage_clear");

        // The collider is enabled only after the fade ends, so the button cannot be pressed while
        // it is still appearing.
        yield return new WaitForSeconds(clear_tween.duration);

        //"Clear"に当たり判定を付ける
        btn_clear.GetComponent<Collider2D>().enabled = true;
    }

    /// <summary>
    /// ステージクリアー画面を非表示 in "Clear"
    /// </summary>
    /// <param name="time">演出時間</param>
    /// <returns></returns>
    public IEnumerator ClearHide_A(float time = -1)
    {

        // Fade length bounds come from PlayerPrefs and default to 1.4 and 2.0 seconds.
        float min = PlayerPrefs.GetFloat("fade_min", 1.4f);
        float max = PlayerPrefs.GetFloat("fade_max", 2.0f);

        // -1 means no duration was given. With the defaults, a random duration between 1.4 and 2.0
        // seconds is drawn, for example 1.7. Both branches write the duration into the tween so
        // that the wait below matches the fade.
        if (time == -1)
        {
            time = Random.Range(min, max);
            btn_clear.GetComponent<TweenAlpha>().duration = time;
        }
        else
        {
            btn_clear.GetComponent<TweenAlpha>().duration = time;
        }

        //FadeOut
        btn_clear.GetComponent<TweenAlpha>().from = 1;
        btn_clear.GetComponent<TweenAlpha>().to = 0;
        // The tween already played forward in ClearShow, so it is reset first and the fade
        // restarts from alpha 1.
        btn_clear.GetComponent<TweenAlpha>().ResetToBeginning();
        btn_clear.GetComponent<TweenAlpha>().PlayForward();
        yield return new WaitForSeconds(time);
        // The root is deactivated only after waiting the same time as the fade.
        obj.SetActive(false);
    }
    
    /// <summary>
    /// クリア状況をセーブ
    /// </summary>
    public void StageSave()
    {
        // For stage 3 this writes "ClearStage3" = "Clear" and overwrites "LastStage" with 3.
        PlayerPrefs.SetString("ClearStage" + SingletonMonoBehaviour<GameManager>.Instance.stage_num, "Clear");
        PlayerPrefs.SetInt("LastStage", SingletonMonoBehaviour<GameManager>.Instance.stage_num);
    }

    /// <summary>
    /// データをサーバーに送信
    /// </summary>
    /// <returns></returns>
    public IEnumerator ServerSend()
    {
        //--------------------------------
        // 管理用サーバーに情報を送信
        var clearstage = new ActTransmission.PostData("clearstage", SingletonMonoBehaviour<GameManager>.Instance.stage_num);

        // Waits until LogToServer has finished sending the single-entry array.
        yield return StartCoroutine(ActTransmission.DataTransmission.LogToServer(new ActTransmission.PostData[] { clearstage }));
        yield return null;
    }
}
