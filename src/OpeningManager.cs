/*
 * Runs the opening scene. Awake fetches and initializes fade components on the top and bottom tool
 * objects; Start initializes items and the upper screen, waits a second, plays the opening music,
 * waits for the top overlay to fade out, then enables the bottom fade and launches Opening_01. The
 * back button is the only way out, moving to Stage01 once. The gimmick, tap and location handlers
 * accept input but take no action.
 */
using System.Collections;
using UnityEngine;

public class OpeningManager : GameManager
{
    private UI_Fade top_fade;
    private UI_Fade bottom_fade;

    protected override void Awake()
    {
        // The base setup runs before ui is read on the next lines.
        base.Awake();
        top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
        bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();

        top_fade.Init();
        bottom_fade.Init();
    }
    protected override IEnumerator Start()
    {
        item.InitItem();
        up_screen.InitUpscreen();

        yield return new WaitForSeconds(1);
        AudioController.PlayMusic("opening");

        // The bottom fade is only enabled once this two-second fade has finished.
        yield return StartCoroutine(ui.top_fade.FadeOut(2f));
        bottom_fade.gameObject.SetActive(true);
        ads_limiter = true;
        StartCoroutine(Opening_01());
    }

    protected override void StageUpdate()
    {
    }

    protected override void Gimmic(Transform obj3d = null, Transform obj2d = null)
    {
        string gimmic_str = string.Empty;
        string upscreen_str = string.Empty;

        if (obj3d != null)
        {
            gimmic_str = obj3d.name;

            switch (gimmic_str)
            {
                default:
                    break;
            }
        }

        if (obj2d != null)
        {
            upscreen_str = obj2d.name;

            switch (upscreen_str)
            {
                default:
                    break;
            }
        }
    }

    public override void TapBtnAction()
    {
        switch (ui.text.text_gimmic)
        {
            default:
                break;
        }
    }

    public override void BackBtnAction()
    {
        // intro_flg is set to 1 and never reset here, so further presses during the transition do
        // nothing.
        if (intro_flg == 0)
        {
            intro_flg = 1;
            AudioController.StopMusic(2f);
            // Passes the target scene with a two-second fade-in of the top overlay.
            StartCoroutine(SceneMove("Stage01", ui.top_fade.FadeIn(2)));
        }
    }

    public override void LocationEvent(int screen_num)
    {
        switch (screen_num)
        {
            default:
                break;
        }
    }

    /// <summary>
    /// Each fade completes before the next step: the middle overlay fades out over three seconds,
    /// the bottom fades in almost instantly, then the texts appear.
    /// </summary>
    IEnumerator Opening_01()
    {
        yield return StartCoroutine(ui.mid_fade.FadeOut(3f));
        yield return StartCoroutine(bottom_fade.FadeIn(0.01f));
        UpscreenShow("TextUp", "upscreen");
        TextShow("Opening");
    }
}
