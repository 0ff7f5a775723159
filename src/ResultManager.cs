/*
 * Shows the ending result screen. Start stores an ending flag in PlayerPrefs, initializes items
 * and the upper screen, hides the top and bottom tool objects, waits a second, plays the "bgs"
 * music and runs ResultShow to its end. ResultShow stores a second flag, opens the result panel
 * and reveals its parts in stages. ResultClose and ReviewClose are public methods that hide parts
 * of the panel; nothing in this class calls them. The back button does nothing here.
 */
using System.Collections;
using UnityEngine;

public class ResultManager : GameManager
{
    private UI_Fade top_fade;
    private UI_Fade bottom_fade;

    public GameObject end_obj;
    public GameObject result_obj;
    public GameObject result_thanks;
    public GameObject btn_home;
    public GameObject result_review;
    public GameObject result_sns;

    protected override void Awake()
    {
        base.Awake();
        top_fade = ui.tool.top.obj.GetComponent<UI_Fade>();
        bottom_fade = ui.tool.bottom.obj.GetComponent<UI_Fade>();

        top_fade.Init();
        bottom_fade.Init();
    }
    protected override IEnumerator Start()
    {
        // Stored as the string "true", not as an int or bool.
        PlayerPrefs.SetString("ending_flg", "true");

        item.InitItem();
        up_screen.InitUpscreen();

        // bottom_fade was taken from ui.tool.bottom.obj in Awake, so the bottom object hidden here
        // is the same one that is reactivated after the one-second wait.
        ui.tool.top.obj.SetActive(false);
        ui.tool.bottom.obj.SetActive(false);

        yield return new WaitForSeconds(1);
        AudioController.PlayMusic("bgs");

        bottom_fade.gameObject.SetActive(true);
        ads_limiter = true;
        yield return StartCoroutine(ResultShow());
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
    }

    public override void LocationEvent(int screen_num)
    {
        switch (screen_num)
        {
            default:
                break;
        }
    }

    public void ResultClose()
    {
        result_obj.SetActive(false);
    }
    /// <summary>
    /// Hides the thanks, review and sns parts but leaves the result panel and home button visible.
    /// </summary>
    public void ReviewClose()
    {
        result_review.SetActive(false);
        result_thanks.SetActive(false);
        result_sns.SetActive(false);
    }

    /// <summary>
    /// Timeline from its start: panel at 0s, top fade begins at 1s, thanks shown at about 3s,
    /// review, sns and home button at about 5s.
    /// </summary>
    IEnumerator ResultShow()
    {
        PlayerPrefs.SetString("CheckEnding", "true");

        result_obj.SetActive(true);

        yield return new WaitForSeconds(1);
        yield return StartCoroutine(ui.top_fade.FadeOut(2f));
        result_thanks.SetActive(true);

        yield return new WaitForSeconds(2);
        result_review.SetActive(true);
        result_sns.SetActive(true);
        btn_home.SetActive(true);

    }
}
