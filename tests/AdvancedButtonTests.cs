/*
 * Exercises AdvancedButton in its Button, FixedJoystick and FollowJoystick modes. The tests call
 * its pointer and drag handlers directly and step frames through Host. Button() builds an overlay
 * canvas and the button at (200, 150), with core radius 10, range radius 50 and five child images,
 * and wires every UnityEvent to append a short string to mEvents. The tests then assert on that
 * list and on which images are active and where they sit. In these tests the button counts as
 * enabled only after the first frame, and a missing halo image keeps it disabled.
 */
using System.Collections.Generic;
using Assets.Target.Common.Controllers.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class AdvancedButtonTests : SceneTest
{
    readonly List<string> mEvents = new List<string>();
    AdvancedButton mButton;

    // A button at (200, 150) under an overlay canvas; its own rect is the coordinate base, and its
    // images sit at its centre.
    AdvancedButton Button(AdvancedButton.ButtonMode mode, bool withHalo = true)
    {
        Transform canvas = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas)).transform;
        GameObject go = Make("Button", canvas, new Vector3(200, 150, 0), typeof(RectTransform));
        mButton = go.AddComponent<AdvancedButton>();
        mButton.Mode = mode;
        mButton.CoreRadius = 10;
        mButton.RangeRadius = 50;
        mButton.ParentRT = (RectTransform)go.transform;
        // (5, 5) is the resting place where the FollowJoystick test expects the images to start
        // and to return.
        mButton.OrginalUiPosition = new Vector2(5, 5);
        mButton.BgEnableRT = Image("BgEnable");
        mButton.BgDisableRT = Image("BgDisable");
        // Passing false leaves BgHaloRT null, the case the missing-background test checks.
        mButton.BgHaloRT = withHalo ? Image("BgHalo") : null;
        mButton.DragInsideRT = Image("DragInside");
        mButton.DragOutsideRT = Image("DragOutside");
        mButton.OnPointerDownEvent.AddListener(() => mEvents.Add("down"));
        mButton.OnPointerUpEvent.AddListener(() => mEvents.Add("up"));
        mButton.OnClickEvent.AddListener(() => mEvents.Add("click"));
        mButton.OnPressEvent.AddListener(() => mEvents.Add("press"));
        // Drag events log their Vector2 as "(x.xx, y.yy)"; axis events log the direction and then
        // the strength to two places.
        mButton.OnBeginDragEvent.AddListener(p => mEvents.Add("begin " + p));
        mButton.OnDragEvent.AddListener(p => mEvents.Add("drag " + p));
        mButton.OnEndDragEvent.AddListener(p => mEvents.Add("end " + p));
        mButton.OnAxisEvent.AddListener((axis, strength) => mEvents.Add("axis " + axis + " " + strength.ToString("0.00")));
        return mButton;
    }

    RectTransform Image(string name)
    {
        return (RectTransform)Make(name, mButton.ParentRT, mButton.ParentRT.position, typeof(RectTransform)).transform;
    }

    static PointerEventData Pointer(float x, float y, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        return new PointerEventData { button = button, position = new Vector2(x, y) };
    }

    /// <summary>
    /// activeSelf reflects only the image's own flag, not its parents'.
    /// </summary>
    static bool Shown(RectTransform image)
    {
        return image.gameObject.activeSelf;
    }

    [Fact]
    public void ButtonMode_RaisesPointerEventsAndShowsTheHalo()
    {
        AdvancedButton button = Button(AdvancedButton.ButtonMode.Button);
        Assert.False(button.IsEnable);
        // The button is not enabled until this first frame step.
        Host.Frame(0.02f);
        Assert.True(button.IsEnable);
        // At rest in Button mode only the enabled background is active, and the halo and both drag
        // images are hidden.
        Assert.True(Shown(button.BgEnableRT) && !Shown(button.BgDisableRT) && !Shown(button.BgHaloRT));
        Assert.False(Shown(button.DragInsideRT) || Shown(button.DragOutsideRT));

        // Down shows the halo and up hides it again.
        button.OnPointerDown(Pointer(200, 150));
        Assert.True(Shown(button.BgHaloRT));
        button.OnPointerUp(Pointer(200, 150));
        Assert.False(Shown(button.BgHaloRT));
        button.OnPointerClick(Pointer(200, 150));
        // A right-button down and click add nothing, so the list holds exactly down, up and click.
        button.OnPointerDown(Pointer(200, 150, PointerEventData.InputButton.Right));
        button.OnPointerClick(Pointer(200, 150, PointerEventData.InputButton.Right));
        Assert.Equal(new[] { "down", "up", "click" }, mEvents);
    }

    [Fact]
    public void ButtonMode_PressFiresAfterTheIntervalOnceOrRepeatedly()
    {
        AdvancedButton button = Button(AdvancedButton.ButtonMode.Button);
        Host.Frame(0.02f);
        button.OnPointerDown(Pointer(200, 150));
        // After 0.15 of holding there is no press yet; the next steps of 0.1, 0.25 and 0.25 still
        // give a single press, because PressOnce has not been turned off.
        Host.Frame(0.15f);
        Assert.DoesNotContain("press", mEvents);
        Host.Frame(0.1f);
        Host.Frame(0.25f);
        Host.Frame(0.25f);
        Assert.Single(mEvents.FindAll(e => e == "press"));
        button.OnPointerUp(Pointer(200, 150));

        mEvents.Clear();
        button.PressOnce = false;
        // With PressOnce off, steps of 0.25, 0.25 and 0.1 give two presses, and a further 0.25
        // after the release adds none.
        button.OnPointerDown(Pointer(200, 150));
        Host.Frame(0.25f);
        Host.Frame(0.25f);
        Host.Frame(0.1f);
        Assert.Equal(2, mEvents.FindAll(e => e == "press").Count);
        button.OnPointerUp(Pointer(200, 150));
        Host.Frame(0.25f);
        Assert.Equal(2, mEvents.FindAll(e => e == "press").Count);
    }

    [Fact]
    public void ButtonMode_DisabledSwapsBackgroundsAndIgnoresInput()
    {
        AdvancedButton button = Button(AdvancedButton.ButtonMode.Button);
        Host.Frame(0.02f);
        // Disabling swaps the two backgrounds and switches off the CanvasGroup on the button's
        // object; a down and a click then log nothing.
        button.IsEnable = false;
        Assert.True(!Shown(button.BgEnableRT) && Shown(button.BgDisableRT));
        CanvasGroup group = button.GetComponent<CanvasGroup>();
        Assert.False(group.interactable || group.blocksRaycasts);
        button.OnPointerDown(Pointer(200, 150));
        button.OnPointerClick(Pointer(200, 150));
        Assert.Empty(mEvents);

        // Enabling again restores both group flags and the enabled background.
        button.IsEnable = true;
        Assert.True(group.interactable && group.blocksRaycasts && Shown(button.BgEnableRT));

        // Disabled while held and dragged: the end of the drag and the release still count.
        button.PressOnce = false;
        button.OnPointerDown(Pointer(200, 150));
        button.OnBeginDrag(Pointer(200, 150));
        button.OnDrag(Pointer(240, 150));
        button.IsEnable = false;
        button.OnEndDrag(Pointer(240, 150));
        button.OnPointerUp(Pointer(240, 150));
        // The frame after the release adds no press to the list.
        Host.Frame(0.25f);
        Assert.Equal(new[] { "down", "begin (200.00, 150.00)", "drag (240.00, 150.00)", "end (240.00, 150.00)", "up" }, mEvents);
    }

    [Fact]
    public void ButtonMode_MissingBackgroundLogsAndStaysDisabled()
    {
        AdvancedButton button = Button(AdvancedButton.ButtonMode.Button, false);
        // The text Logged gives for the first frame must not be empty; IsEnable stays false and a
        // later down is ignored.
        Assert.NotEqual("", Logged(() => Host.Frame(0.02f)));
        Assert.False(button.IsEnable);
        button.OnPointerDown(Pointer(200, 150));
        Assert.Empty(mEvents);
    }

    [Fact]
    public void FixedJoystick_MovesTheStickWithinItsRange()
    {
        AdvancedButton button = Button(AdvancedButton.ButtonMode.FixedJoystick);
        Host.Frame(0.02f);
        // At rest the joystick hides its background, shows the inner stick and hides the outer
        // one.
        Assert.True(!Shown(button.BgEnableRT) && Shown(button.DragInsideRT) && !Shown(button.DragOutsideRT));

        // A press 20 right of the button's centre (200, 150) shows the background and puts the
        // stick at (20, 0), so positions are local to the button's rect.
        button.OnPointerDown(Pointer(220, 150));
        Assert.True(Shown(button.BgEnableRT));
        Assert.Equal(new Vector2(20, 0), button.DragInsideRT.anchoredPosition);

        button.OnBeginDrag(Pointer(220, 150));
        // Offset 30 inside range 50 gives the first axis, direction (1, 0) and strength 30 / 50 =
        // 0.60.
        button.OnDrag(Pointer(230, 150));
        Host.Frame(0.02f);
        Assert.Equal(new Vector2(30, 0), button.DragInsideRT.anchoredPosition);
        // Offset 5 lies inside CoreRadius 10, and that frame adds no axis event to the three
        // expected below.
        button.OnDrag(Pointer(205, 150));
        Host.Frame(0.02f);
        // Offset (0, 100) is past RangeRadius 50: the outer image takes over at (0, 50), and the
        // strength caps at 1.00 on each of the two frames.
        button.OnDrag(Pointer(200, 250));
        Host.Frame(0.02f);
        Host.Frame(0.02f);
        Assert.True(!Shown(button.DragInsideRT) && Shown(button.DragOutsideRT));
        Assert.Equal(new Vector2(0, 50), button.DragOutsideRT.anchoredPosition);
        Assert.Equal(new[] { "axis (1.00, 0.00) 0.60", "axis (0.00, 1.00) 1.00", "axis (0.00, 1.00) 1.00" }, mEvents.FindAll(e => e.StartsWith("axis")));

        // Ending the drag and releasing hide the background and send the stick back to (0, 0).
        button.OnEndDrag(Pointer(200, 250));
        button.OnPointerUp(Pointer(200, 250));
        Assert.True(!Shown(button.BgEnableRT) && Shown(button.DragInsideRT) && !Shown(button.DragOutsideRT));
        Assert.Equal(Vector2.zero, button.DragInsideRT.anchoredPosition);
    }

    [Fact]
    public void FollowJoystick_BackgroundFollowsTheFingerAndGoesBack()
    {
        AdvancedButton button = Button(AdvancedButton.ButtonMode.FollowJoystick);
        Host.Frame(0.02f);
        // Before any touch, the background and the stick both sit at (5, 5).
        Assert.Equal(new Vector2(5, 5), button.BgEnableRT.anchoredPosition);
        Assert.Equal(new Vector2(5, 5), button.DragInsideRT.anchoredPosition);

        // A press at (260, 130) is (60, -20) from the button's centre, and the background and the
        // stick both jump there.
        button.OnPointerDown(Pointer(260, 130));
        Assert.True(Shown(button.BgEnableRT));
        Assert.Equal(new Vector2(60, -20), button.BgEnableRT.anchoredPosition);
        Assert.Equal(new Vector2(60, -20), button.DragInsideRT.anchoredPosition);

        button.OnBeginDrag(Pointer(260, 130));
        // The finger goes 100 right of the background's centre: the stick follows it to (160,
        // -20), the background moves to 50 behind, at (110, -20), and the axis reads full strength
        // to the right.
        button.OnDrag(Pointer(360, 130));
        Host.Frame(0.02f);
        // Pulled along to RangeRadius behind the finger.
        Assert.Equal(new Vector2(110, -20), button.BgEnableRT.anchoredPosition);
        Assert.Equal(new Vector2(160, -20), button.DragInsideRT.anchoredPosition);
        Assert.Equal("axis (1.00, 0.00) 1.00", mEvents[mEvents.Count - 1]);

        button.OnEndDrag(Pointer(360, 130));
        // After the release, all three movable images return to (5, 5) and the background hides.
        button.OnPointerUp(Pointer(360, 130));
        Assert.False(Shown(button.BgEnableRT));
        Assert.Equal(new Vector2(5, 5), button.BgEnableRT.anchoredPosition);
        Assert.Equal(new Vector2(5, 5), button.DragInsideRT.anchoredPosition);
        Assert.Equal(new Vector2(5, 5), button.DragOutsideRT.anchoredPosition);
    }

    [Fact]
    public void DragEvents_CarryThePositionAndGateTheAxis()
    {
        AdvancedButton button = Button(AdvancedButton.ButtonMode.FixedJoystick);
        Host.Frame(0.02f);
        // A drag before any begin is still logged, but the next frame gives no axis.
        button.OnDrag(Pointer(240, 150));
        Host.Frame(0.02f);
        // The axis after the begin uses the earlier drag point 240: (240 - 200) / 50 = 0.80, not
        // the 0.60 that 230 would give.
        button.OnBeginDrag(Pointer(230, 150));
        Host.Frame(0.02f);
        // After the end of the drag, the next frame adds no axis event.
        button.OnEndDrag(Pointer(240, 150));
        Host.Frame(0.02f);
        Assert.Equal(new[] { "drag (240.00, 150.00)", "begin (230.00, 150.00)", "axis (1.00, 0.00) 0.80", "end (240.00, 150.00)" }, mEvents);
    }
}
