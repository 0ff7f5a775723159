/*
 * Wraps a VideoPlayer with play, reverse-from-end, fast-forward, rewind, pause and stop controls.
 * The public methods mostly set a mode string, a speed and the isplaying flag; FixedUpdate then
 * moves the video time by hand for "back", "forward" and "reverse", while "play" leaves playback
 * to the player. On each fixed step, a playing video whose time reaches 0 or the clip length is
 * put back into "stop" mode at speed 1, without calling the player's Stop.
 */
using UnityEngine;
using UnityEngine.Video;

[RequireComponent(typeof(VideoPlayer))]
public class VideoController : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer unity_video;

    private bool isplaying;
    private float play_speed = 1f;
    private string play_mode = "stop";

    private void Start()
    {
        // Starts and at once pauses the player, so the video is loaded but does not run on load.
        unity_video.Play();
        unity_video.Pause();
    }

    private void FixedUpdate()
    {
        switch (play_mode)
        {
            // "back" uses whatever play_speed was last set, which is 1 after Play, Stop or an end
            // reset.
            case "back":
                Reverse();
                break;
            case "forward":
                Forward();
                break;
            case "reverse":
                Reverse();
                break;
            default:
                break;
        }

        if (isplaying)
        {
            if (unity_video.time <= 0 || unity_video.time >= unity_video.clip.length)
            {
                isplaying = false;
                play_mode = "stop";
                play_speed = 1;
            }
        }
    }

    public void Play() //再生
    {
        play_speed = 1;
        isplaying = true;
        play_mode = "play";
        unity_video.Play();
    }
    public void Back() //逆再生
    {
        isplaying = true;
        // Jumps to the clip's end so reverse stepping runs down toward 0.
        unity_video.time = unity_video.clip.length;
        play_mode = "back";
    }
    public void PlayForward(float speed) //早送り
    {
        isplaying = true;
        play_speed = speed;
        play_mode = "forward";
    }
    public void PlayReverse(float speed) //巻き戻し
    {
        isplaying = true;
        play_speed = speed;
        play_mode = "reverse";
    }
    public void Pause() //一時停止
    {
        isplaying = false;
        play_mode = "pause";
        unity_video.Pause();
    }
    public void Stop() //停止
    {
        play_speed = 1;
        isplaying = false;
        play_mode = "stop";
        unity_video.Stop();
    }

    private void Forward() 
    {
        if (!isplaying) return;

        // Inside FixedUpdate deltaTime is the fixed step, so speed 2 with a 0.02s step advances
        // 0.04s per step.
        unity_video.time += Time.deltaTime * play_speed;
    }
    private void Reverse() 
    {
        if (!isplaying) return;

        unity_video.time -= Time.deltaTime * play_speed;
    }
}
