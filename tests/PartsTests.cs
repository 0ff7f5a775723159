/*
 * Tests parts added to bare objects in the Title scene: dragging, pointer and contact triggers,
 * sprite switching and video control. Commands go through Play.Just, so nothing waits between them
 * unless a "wait" is given. Results are read from positions, from event names gathered by Listen,
 * from printed output and from the video's time.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;
using Xunit;

/// <summary>The scene parts no manager names, put on objects with add and driven by the pointer,
/// contacts and calls.</summary>
public class PartsTests
{
    /// <summary>Each of the component's events adds its name to the list when it fires.</summary>
    static List<string> Listen(Component c, params string[] events)
    {
        var fired = new List<string>();
        // Each name must match a non-public instance UnityEvent field, read by reflection. The
        // returned list keeps the order in which the events fire.
        foreach (var e in events)
            ((UnityEvent)c.GetType().GetField(e, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c)).AddListener(() => fired.Add(e));
        return fired;
    }

    /// <summary>
    /// Positions are compared in their string form, as "(2, 3, 0)".
    /// </summary>
    static string At(string name) => Engine.Find(name).transform.position.ToString();

    [Fact]
    public void DraggedObjectFollowsThePointerInsideItsLimitsUnlessPaused()
    {
        var play = new Play("Title").Just("add Box DragMoveObject", "drag Box 2 3");
        Assert.Equal("(2, 3, 0)", At("Box"));
        var drag = Engine.Find("Box").GetComponent<DragMoveObject>();
        drag.limit_on = true;
        drag.limit_min = new Vector3(-1, -1, 0);
        drag.limit_max = new Vector3(4, 4, 0);
        play.Just("drag Box 9 -5", "wait 0.1");
        // With limits on, the drag to (9, -5) is clamped per axis to max x 4 and min y -1, giving
        // (4, -1, 0).
        Assert.Equal("(4, -1, 0)", At("Box"));
        // While paused the drag is ignored and the box stays put.
        play.Just("call DragMoveObject.set_pause_flg True", "drag Box 0 0");
        Assert.Equal("(4, -1, 0)", At("Box"));
        play.NoErrors();
    }

    [Fact]
    public void PressTriggerHoldsWhileOverAndEndsOnLeaving()
    {
        var play = new Play("Title").Just("add Btn UnityEventTrigger");
        var fired = Listen(Engine.Find("Btn").GetComponent<UnityEventTrigger>(), "On_Press", "On_Release", "On_Hold", "On_Exit");
        play.Just("drag Btn 0 0", "tap Btn");
        // A press and release over the button gives press, two holds, then release.
        Assert.Equal("On_Press On_Hold On_Hold On_Release", string.Join(" ", fired));
        fired.Clear();
        play.Just("drag Btn 0 0", "drag Btn 5 5", "drag Btn 0 0", "wait 0.1");
        // Moving off to (5, 5) while pressed ends with exit instead of release.
        Assert.Equal("On_Press On_Hold On_Hold On_Exit", string.Join(" ", fired));
        play.NoErrors();
    }

    [Fact]
    public void ContactTriggerFiresOnlyForItsTargets()
    {
        var play = new Play("Title").Just("add Plate UnityPhysicsTrigger");
        var trigger = Engine.Find("Plate").GetComponent<UnityPhysicsTrigger>();
        // The target list is set by reflection to hold one object named Ball.
        typeof(UnityPhysicsTrigger).GetField("target", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(trigger, new List<GameObject> { new GameObject("Ball") });
        var fired = Listen(trigger, "Enter_Event", "Stay_Event", "Exit_Event");
        play.Just("touch Plate Ball", "wait 0.02", "part Plate Ball", "touch Plate Rock trigger", "wait 0.02", "part Plate Rock",
            "touch Ball Plate trigger", "wait 0.02", "part Ball Plate");
        // Ball fires enter, stay and exit, and Rock fires nothing. The contact given from Ball's
        // side fires the three events again.
        Assert.Equal("Enter_Event Stay_Event Exit_Event Enter_Event Stay_Event Exit_Event", string.Join(" ", fired));
        play.NoErrors();
    }

    [Fact]
    public void SpriteChangesByNumberAndNameAndSaysWhichShows()
    {
        var play = new Play("Title").Just("add Face SpriteController", "call SpriteController.ChangeNum 2", "call SpriteController.GetNowSpriteNum",
            "call SpriteController.Change Sprites_1", "call SpriteController.GetNowSprite");
        // Each Get call's name and result are printed, so the output holds the number 2 and then
        // the sprite name.
        Assert.Contains("GetNowSpriteNum\n2\n", play.output.ToString());
        Assert.Contains("GetNowSprite\nSprites_1\n", play.output.ToString());
        play.NoErrors();
    }

    [Fact]
    public void VideoMovesAsCalledAndStopsAtEitherEnd()
    {
        var play = new Play("Title").Just("add Screen VideoController", "wait 0.02", "call VideoController.Play", "wait 0.8");
        var video = Engine.Find("Unity_Video").GetComponent<VideoPlayer>();
        Assert.Equal(1, video.time, 3);
        play.Just("call VideoController.Pause", "wait 1");
        Assert.Equal(1, video.time, 3);
        play.Just("call VideoController.PlayReverse 0.5", "wait 0.8");
        // PlayReverse 0.5 brings the time from 1 down to 0.5 within the wait, and a further second
        // stops it at 0.
        Assert.Equal(0.5, video.time, 3);
        play.Just("wait 1");
        Assert.Equal(0, video.time);
        play.Just("call VideoController.PlayForward 5", "wait 3");
        // PlayForward stops at the end, 10, and Back then moves it to 9. Stop resets the time to
        // 0.
        Assert.Equal(10, video.time);
        play.Just("call VideoController.Back", "wait 0.8");
        Assert.Equal(9, video.time, 3);
        play.Just("call VideoController.Stop");
        Assert.Equal(0, video.time);
        play.NoErrors();
    }
}
