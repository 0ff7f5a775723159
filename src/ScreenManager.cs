using UnityEngine;

/// <summary>
/// The rooms of a stage; one is shown at a time.
/// </summary>
public class ScreenManager : MonoBehaviour
{
    public GameObject blocker;          // stops taps on the room
    public GameObject[] screens;        // by room number
    public string[] location_names;     // by room number

    public GameObject sc00_ship;
    public GameObject sc01_gear;
    public GameObject sc03_lens;
    public GameObject sc06_bigstone;
    public GameObject[] sc04_river;

    public int now_screen { get; set; }

    public void InitScreen()
    {
        for (int i = 0; i < screens.Length; i++)
        {
            screens[i].SetActive(false);
        }
        blocker.SetActive(false);
    }

    public void ScreenMove(int num)
    {
        screens[now_screen].SetActive(false);
        now_screen = num;
        screens[now_screen].SetActive(true);
    }

    public string GetLocationName()
    {
        return location_names[now_screen];
    }
}
