/*
 * Stage-select screen. Awake reveals stage buttons and clear marks from PlayerPrefs keys; Start
 * may show an interstitial ad, waits one frame, plays music and fades out the top overlay.
 * BtnStage moves to the scene named by the pressed button and disables the buttons' colliders so
 * nothing else can be pressed during the transition.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using AdExtension;

public class SelectManager : GameManager
{
    public GameObject btn_home;
    public GameObject select_frame;
    public GameObject[] btn_stages;
    public GameObject[] btn_clear;

    protected override void Awake()
    {
        base.Awake();
        SelectInit();
    }

    protected override IEnumerator Start()
    {
        RandomSelectInst();
        yield return null;
        AudioController.PlayMusic("opening");
        yield return StartCoroutine(ui.top_fade.FadeOut(2f));
    }

    public void BtnStage(GameObject obj)
    {
        // Presses are ignored while btn.system_limiter is set.
        if (!btn.system_limiter)
        {
            AudioController.StopMusic(2f);
            AudioController.Play("btn_start");
            // For example "BtnStage03" gives "03", so the scene loaded is "Stage03".
            string stage_str = obj.name.Replace("BtnStage", string.Empty);
            StartCoroutine(SceneMove("Stage" + stage_str, ui.top_fade.FadeIn(2)));
            btn_home.GetComponent<Collider2D>().enabled = false;

            // Assumes btn_stages has at least seven entries.
            for (int i = 0; i < 7; i++)
            {
                btn_stages[i].GetComponent<Collider2D>().enabled = false;
            }
        }
    }
    void SelectInit()
    {
        btn_stages[0].SetActive(true);

        // If ClearStage1 and ClearStage2 exist, clear marks 0 and 1 and buttons 1 and 2 are shown,
        // opening stages 1 to 3; clearing stage 7 shows only its mark, since there is no eighth
        // button.
        for (int i = 0; i < 7; i++)
        {
            if (PlayerPrefs.HasKey("ClearStage" + (i + 1)))
            {
                btn_clear[i].SetActive(true);
                if (i < 6)
                {
                    btn_stages[i + 1].SetActive(true);
                }
            }
        }
    }

    void RandomSelectInst()
    {
        var rate = PlayerPrefs.GetInt("stselect_showrate", 100);
        // Random.Range with ints excludes the upper bound, giving 1 to 99: the default rate 100
        // always shows the ad, rate 50 shows it for 49 of 99 values, and rate 1 or below never
        // shows it.
        if (Random.Range(1, 100) < rate)
        {
            AdInterstitial.Instance.StageSelectAdShow();
        }
    }
}
