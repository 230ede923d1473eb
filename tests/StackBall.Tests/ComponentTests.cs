/*
 * Tests scene components that the game's start-up does not set going. Each test calls Game.Reset
 * and builds only the objects it needs with Add and Obj, then advances time with Game.Run. The
 * three shake tests share the camera built by Camera and watch its local position return to zero
 * when a shake ends. The two scrollbar tests share the bar and grid built by Scrollbar and call
 * InfinityScrollbar's handlers directly. Every test ends by checking that Game.Errors is empty.
 */
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

/// <summary>Scene components no job starts: camera shakes, InfinityScrollbar, StackBall_FitSafeArea.</summary>
public class ComponentTests
{
    static Transform Camera()
    {
        Game.Reset();
        // The shakes move this transform's local position and rotation, which start at zero.
        return Add<CameraShaker>("Camera", null).transform;
    }

    [Fact]
    public void LeftShiftShakesTheCameraUntilTheShakeHasFaded()
    {
        Transform cam = Camera();
        ShakeOnKeyPress shake = Add<ShakeOnKeyPress>("Shaker", null);
        // A one-second fade, so the one second run after the shake is enough to bring the camera
        // to rest.
        shake.FadeOutTime = 1f;
        Game.Run(0.2f);
        Assert.Equal(Vector3.zero, cam.localPosition);

        Host.PressKey(KeyCode.LeftShift);
        Game.Run(0.2f);
        Assert.NotEqual(Vector3.zero, cam.localPosition);

        Game.Run(1f);
        Assert.Equal(Vector3.zero, cam.localPosition);
        Assert.Equal(Vector3.zero, cam.localEulerAngles);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void PlayerInTheTriggerShakesTheCameraAndLeavingFadesItBackToRest()
    {
        Transform cam = Camera();
        ShakeOnTrigger trigger = Add<ShakeOnTrigger>("Trigger", null);
        BoxCollider player = Add<BoxCollider>("Player", null);
        player.gameObject.tag = "Player";
        BoxCollider other = Add<BoxCollider>("Other", null);
        Game.Run(0.5f);
        Assert.Equal(Vector3.zero, cam.localPosition);

        // another tag does nothing
        trigger.SendMessage("OnTriggerEnter", other);
        Game.Run(1f);
        Assert.Equal(Vector3.zero, cam.localPosition);

        trigger.SendMessage("OnTriggerEnter", player);
        Game.Run(1f);
        Assert.NotEqual(Vector3.zero, cam.localPosition);
        // A non-player leaving does not stop the shake.
        trigger.SendMessage("OnTriggerExit", other);
        Game.Run(1f);
        Assert.NotEqual(Vector3.zero, cam.localPosition);

        trigger.SendMessage("OnTriggerExit", player);
        // After the player leaves, 3.1 s is long enough for the fade to end.
        Game.Run(3.1f);
        Assert.Equal(Vector3.zero, cam.localPosition);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void DistanceShakeScalesWithThePlayersDistance()
    {
        Transform cam = Camera();
        GameObject player = Obj("Player", null);
        player.transform.position = new Vector3(10, 0, 0);
        // Created inactive so Player is assigned before the component's start-up code runs when
        // the object is activated.
        GameObject source = Obj("Source", null, false);
        ShakeByDistance shake = source.AddComponent<ShakeByDistance>();
        shake.Player = player;
        source.SetActive(true);
        // Reads the component's private _shakeInstance to see its current scale.
        CameraShakeInstance instance() { return (CameraShakeInstance)Get(shake, "_shakeInstance"); }

        Game.Run(0.2f);
        Assert.Equal(0f, instance().ScaleMagnitude);
        Assert.Equal(Vector3.zero, cam.localPosition);

        player.transform.position = new Vector3(0, 4, 0);
        Game.Run(0.2f);
        // The three readings (distance 10 gives 0, 4 gives 0.6, 0 gives 1) fit 1 − distance/10; at
        // 25 the camera stays at rest.
        Assert.Equal(0.6f, instance().ScaleMagnitude, 5);
        Assert.NotEqual(Vector3.zero, cam.localPosition);

        player.transform.position = Vector3.zero;
        Game.Run(0.1f);
        Assert.Equal(1f, instance().ScaleMagnitude);

        player.transform.position = new Vector3(0, 0, -25);
        Game.Run(0.1f);
        Assert.Equal(Vector3.zero, cam.localPosition);
        Assert.Empty(Game.Errors);
    }

    /// <summary>A bar 200 high with its "Handle", over a grid of 50-high cells 10 apart.</summary>
    static InfinityScrollbar Scrollbar(out RectTransform handle)
    {
        Game.Reset();
        // Kept inactive until Grid_rect and ShowOnlyOnMove are set.
        GameObject bar = Obj("Scrollbar", null, false);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(20, 200);
        handle = (RectTransform)Obj("Handle", bar.transform).transform;
        // Height 0 until Init sizes it.
        handle.sizeDelta = new Vector2(20, 0);
        GridLayoutGroup grid = Add<GridLayoutGroup>("Grid", null);
        grid.cellSize = new Vector2(100, 50);
        grid.spacing = new Vector2(0, 10);
        InfinityScrollbar sb = bar.AddComponent<InfinityScrollbar>();
        sb.Grid_rect = (RectTransform)grid.transform;
        sb.ShowOnlyOnMove = true;
        bar.SetActive(true);
        return sb;
    }

    [Fact]
    public void ScrollbarHandleIsSizedPlacedMovedAndHiddenAfterItsDelay()
    {
        InfinityScrollbar sb = Scrollbar(out RectTransform handle);
        Assert.False(handle.gameObject.activeSelf);

        sb.Init(10);
        // Ten cells of 50 with 9 gaps of 10 make 590; 590 / 200 = 2.95, so the handle is the bar's
        // 200 times the visible share 200/590, about 67.8 high, with its centre h/2 below the top.
        float h = 200f / 2.95f;
        Assert.True(handle.gameObject.activeSelf);
        Assert.Equal(20f, handle.sizeDelta.x);
        Assert.Equal(h, handle.sizeDelta.y, 3);
        Assert.Equal(-h / 2, handle.anchoredPosition.y, 3);

        // Dragging the handle scrolls the grid by the handle's share of its travel, of the 390 the grid can scroll.
        sb.OnPointDown();
        Host.SetMousePosition(new Vector3(0, -80, 0));
        sb.OnDrag();
        // Travel from the top divided by the negative range h − 200 gives the dragged share,
        // positive for a downward drag.
        float share = (handle.anchoredPosition.y + h / 2) / (h - 200f);
        Assert.True(share > 0.1f);
        Assert.Equal(390f * share, sb.Grid_rect.anchoredPosition.y, 3);

        // Grid scrolled by half of what it can (390 = 590 - 200): handle at the bar's middle; fully: at its bottom.
        sb.OnInfinityGridMove(195f);
        // The midpoint of the handle's range: (−h/2 + h/2 − 200) / 2 = −100.
        Assert.Equal(-100f, handle.anchoredPosition.y, 3);
        sb.OnInfinityGridMove(390f);
        Assert.Equal(h / 2 - 200f, handle.anchoredPosition.y, 3);
        // Overscrolled past either end (an elastic drag): the handle stays at the bar's top or bottom.
        sb.OnInfinityGridMove(-50f);
        Assert.Equal(-h / 2, handle.anchoredPosition.y, 3);
        sb.OnInfinityGridMove(450f);
        Assert.Equal(h / 2 - 200f, handle.anchoredPosition.y, 3);

        sb.OnInfinityGridMove(0f);
        // At an end the hide waits: still shown at 0.7 s, hidden by 0.9 s.
        sb.SetMyHandle(0f);
        Game.Run(0.7f);
        Assert.True(handle.gameObject.activeSelf);
        Game.Run(0.2f);
        Assert.False(handle.gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ScrollbarHidesAtOnceMidwayAndStaysHiddenForAShortList()
    {
        InfinityScrollbar sb = Scrollbar(out RectTransform handle);
        sb.Init(10);

        // A move cancels a pending hide; away from both ends SetMyHandle hides at once.
        sb.SetMyHandle(0f);
        sb.OnInfinityGridMove(195f);
        Game.Run(1f);
        Assert.True(handle.gameObject.activeSelf);
        sb.SetMyHandle(195f);
        Assert.False(handle.gameObject.activeSelf);

        // 3 cells (170) fit in the bar: nothing to scroll, the handle stays hidden on moves.
        sb.Init(3);
        Assert.False(handle.gameObject.activeSelf);
        sb.OnInfinityGridMove(50f);
        Assert.False(handle.gameObject.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void SafeAreaTakesTheDevicesInsetsOffItsRect()
    {
        Game.Reset();
        GameObject area = Obj("SafeArea", null);
        RectTransform rect = (RectTransform)area.transform;
        rect.offsetMin = new Vector2(0, 0);
        rect.offsetMax = new Vector2(0, 0);
        area.AddComponent<StackBall_FitSafeArea>();

        Game.Run(0.1f);

        // Stand-in device: top 80, bottom 40, no side insets.
        Assert.Equal(new Vector2(0, -80), rect.offsetMax);
        Assert.Equal(new Vector2(0, 40), rect.offsetMin);
        Assert.Empty(Game.Errors);
    }
}
