using UnityEngine;

/// <summary>
/// The handlers that the UI buttons call. Each is refused while its limiter is set:
/// top for the upper toolbar, bottom for the lower one, system for panels and scene buttons.
/// </summary>
public class BtnManager : MonoBehaviour
{
    public bool system_limiter { get; set; }
    public bool top_limiter { get; set; }
    public bool bottom_limiter { get; set; }

    private GameManager gm
    {
        get { return GameManager.Instance; }
    }

    public void AllBtnLimiter(bool limit)
    {
        system_limiter = limit;
        top_limiter = limit;
        bottom_limiter = limit;
    }

    // Lower toolbar
    public void BtnTap()
    {
        if (bottom_limiter) return;
        gm.TextChange();
        gm.TapBtnAction();
    }

    /// <summary>
    /// Closes the text, or with no text goes back from the close-up.
    /// </summary>
    public void BtnBack()
    {
        if (bottom_limiter) return;
        bool text_open = gm.ui.tool.bottom.text_frame.activeSelf;
        gm.BackBtnAction();
        if (!text_open)
        {
            gm.UpscreenBack();
        }
    }

    public void BtnMove(string move)
    {
        if (bottom_limiter) return;
        gm.LocationMove(move);
    }

    public void BtnItem(int item_num)
    {
        if (bottom_limiter || !gm.item.btn_active) return;
        gm.ItemSelect(item_num);
    }

    // Upper toolbar
    public void BtnMenu()
    {
        if (top_limiter) return;
        gm.MenuShow();
    }

    public void BtnHint()
    {
        if (top_limiter) return;
        gm.HintMenuShow();
    }

    // Panels
    public void BtnMenuClose()
    {
        if (system_limiter) return;
        gm.MenuClose();
    }

    public void BtnHintClose()
    {
        if (system_limiter) return;
        gm.HintMenuClose();
    }

    public void BtnHintTab(int tab_num)
    {
        if (system_limiter) return;
        gm.HintTabChange(tab_num);
    }

    public void BtnClear()
    {
        if (system_limiter) return;
        system_limiter = true;
        gm.StartCoroutine(gm.ShowJoint());
    }

    /// <summary>
    /// Title, Select, Start, Next, Retry...: SceneMove's names.
    /// </summary>
    public void BtnScene(string scene_name)
    {
        if (system_limiter) return;
        AudioController.Play("btn_start");
        gm.StartCoroutine(gm.SceneMove(scene_name, gm.ui.top_fade.FadeIn(1f)));
    }
}
