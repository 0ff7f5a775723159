using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Close-ups, shown by name over the room. One step back is kept.
/// </summary>
public class UpscreenManager : MonoBehaviour
{
    public GameObject blocker;                              // stops taps on the close-up
    public List<GameObject> objects = new List<GameObject>();  // the close-ups, by name

    public GameObject sc01_box_unlock;
    public GameObject sc01_box_unlock2;
    public GameObject sc05_hole;
    public GameObject[] sc01_drawer_open;
    public GameObject[] sc01_box_open;
    public GameObject[] sc01_left_open;
    public GameObject[] sc01_right_open;
    public GameObject[] sc01_toolbox_open;
    public GameObject[] sc01_sketchbook;
    public GameObject[] sc01_page;
    public GameObject[] sc01_gear;
    public GameObject[] sc01_lever;
    public GameObject[] sc03_button;
    public GameObject[] sc03_drawer_open;
    public GameObject[] sc03_pull_open;
    public GameObject[] sc03_box_open;
    public GameObject[] sc03_furnace_open;
    public GameObject[] sc03_lens;

    public string now_up { get; set; }
    public string prev_up { get; set; }

    public void InitUpscreen()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            objects[i].SetActive(false);
        }
        now_up = string.Empty;
        prev_up = string.Empty;
        blocker.SetActive(false);
    }

    /// <summary>
    /// Opens a close-up; one already open becomes the one to go back to.
    /// </summary>
    public void Show(string up_name)
    {
        if (now_up != string.Empty)
        {
            prev_up = now_up;
            Active(now_up, false);
        }
        now_up = up_name;
        Active(now_up, true);
    }

    /// <summary>
    /// Puts another close-up in place of the open one.
    /// </summary>
    public void Change(string up_name)
    {
        Active(now_up, false);
        now_up = up_name;
        Active(now_up, true);
    }

    public void Back()
    {
        Active(now_up, false);
        now_up = prev_up;
        prev_up = string.Empty;
        Active(now_up, true);
    }

    public void Close()
    {
        Active(now_up, false);
        now_up = string.Empty;
        prev_up = string.Empty;
    }

    private void Active(string up_name, bool active)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            if (objects[i].name == up_name)
            {
                objects[i].SetActive(active);
            }
        }
    }
}
