/*
 * Builds in code the main scene's object tree, for the game's panel scripts to run against in
 * tests. It adds a camera, three object pools and a canvas holding the main panel with a 12-slot
 * board, then creates each secondary panel and stores it in the main panel's fields. It also adds
 * the child objects and cross-links that the panel scripts read. Slot shapes one board cell, and
 * Store and List shape the shop's two scrolling lists. SlotDragEvents turns raw touches into the
 * slots' drag calls. The canvas is created with a false flag and is switched on with
 * SetActive(true) as Build's last step.
 */
using UnityEngine;
using UnityEngine.UI;
using static Scene;

/// <summary>
/// The objects of StackBall_MainScence, as the scene holds them: Canvas/MainPanel/Panel/imgKnapsack with
/// 12 slots and btnRecycle, the main panel's panels (inactive), the UFO, and the pools Tips, ExpPool, UITX.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Returns the main panel after every other panel is stored in its fields, so tests can reach
    /// any panel through it.
    /// </summary>
    public static StackBall_MainPanel Build()
    {
        // The MainCamera tag is what Unity's Camera.main looks for.
        Add<Camera>("Main Camera", null).gameObject.tag = "MainCamera";
        Pool("Tips", Tip());
        Pool("ExpPool", Prefab("Test/Exp"));
        Pool("UITX", Prefab("Test/hecheng-gx"));

        // The canvas is made with the false flag and only gets SetActive(true) at the very end,
        // after all panels, links and components below are in place.
        GameObject canvas = Obj("Canvas", null, false);
        StackBall_MainPanel main = Make<StackBall_MainPanel>("MainPanel", canvas.transform);
        Transform panel = Obj("Panel", main.transform).transform;
        // Knapsack must be set before the slots are added under it, because SlotDragEvents finds
        // slots by iterating the children of StackBall_MainPanel.Instance.Knapsack.
        main.Knapsack = Obj("imgKnapsack", panel).transform;
        // SetParent with false keeps the button's local values; the next lines then rename it and
        // set its world position, not its local one.
        main.btnRecycle.transform.SetParent(panel, false);
        main.btnRecycle.name = "btnRecycle";
        main.btnRecycle.transform.position = new Vector3(0, -500, 0);
        // Twelve slots laid out in rows of four, giving three rows (see Slot).
        for (int i = 0; i < 12; i++) Slot(main.Knapsack, i);
        Children(main.btnVideoAddDia.transform, 3);
        main.promoBtn1.gameObject.AddComponent<Image>();
        main.promoBtn2.gameObject.AddComponent<Image>();
        main.maskImg.SetActive(false);
        // Placed on the canvas so its Update runs once the canvas becomes active.
        canvas.AddComponent<SlotDragEvents>();

        Transform c = canvas.transform;
        StackBall_SetPanel set = Make<StackBall_SetPanel>("SetPanel", c);
        // Each toggle button gets an Image, because the settings tests read the shown sprite from
        // the Image's overrideSprite.
        foreach (Button b in new[] { set.btnMusicCol, set.btnSfxCol, set.btnShakeCol }) b.gameObject.AddComponent<Image>();
        // These two sprites are the ones SettingsTests compares each toggle button's sprite
        // against with Assert.Same.
        set.open = Resources.Load<Sprite>("Test/open");
        set.close = Resources.Load<Sprite>("Test/close");
        main.SetPanel = set.gameObject;
        main.StorePanel = Store(c).gameObject;
        main.ShouYiPanel = Make<StackBall_ShouYiPanel>("ShouYiPanel", c).gameObject;
        main.UpBallPanel = Make<StackBall_UpBallPanel>("UpBallPanel", c).gameObject;
        StackBall_ChangeSkinPanel skin = Make<StackBall_ChangeSkinPanel>("ChangeSkinPanel", c);
        // Three skin grids, each with bg, img and selected children.
        for (int i = 0; i < 3; i++)
        {
            Transform g = Obj("grid" + i, skin.Grids).transform;
            Obj("bg", g);
            Add<Image>("img", g);
            Obj("selected", g);
        }
        main.ChangeSkinPanel = skin.gameObject;
        main.ColorEggPanel = Make<StackBall_ColorEggPanel>("ColorEggPanel", c).gameObject;
        main.liXianPanl = Make<StackBall_LiXianPanel>("LiXianPanel", c).gameObject;
        StackBall_GetUpgradePrizePanel prize = Make<StackBall_GetUpgradePrizePanel>("GetUpgradePrizePanel", c);
        main.GetUpgradePrizePanel = prize.gameObject;
        StackBall_GetNewSkinPanel newSkin = Make<StackBall_GetNewSkinPanel>("GetNewSkinPanel", c);
        // The new-skin panel links to the same prize panel object as the main panel, so both open
        // one shared instance.
        newSkin.GetUpgradePrizePanel = prize.gameObject;
        main.GetNewSkinPanel = newSkin.gameObject;
        StackBall_SignPanel sign = Make<StackBall_SignPanel>("SignPanel", c);
        // Seven sign-in days named day1 to day7, each given six children.
        sign.items = new Transform[7];
        for (int i = 0; i < 7; i++)
        {
            sign.items[i] = Obj("day" + (i + 1), sign.transform).transform;
            Children(sign.items[i], 6);
        }
        main.SignPanel = sign.gameObject;
        StackBall_LotteryPanel lottery = Make<StackBall_LotteryPanel>("LotteryPanel", c);
        Children(lottery.lotteryByDiaBtn.transform, 2);
        lottery.balls.AddComponent<Animator>();
        // The existing getPanel object is destroyed first. It is then replaced by one carrying
        // StackBall_GetPrizePanel, so the lottery's getPanel field refers to an object with that
        // component.
        Object.DestroyImmediate(lottery.getPanel);
        lottery.getPanel = Make<StackBall_GetPrizePanel>("getPanel", lottery.transform).gameObject;
        main.LotteryPanel = lottery.gameObject;
        TiXianPanel tiXian = Make<TiXianPanel>("TiXianPanel", c);
        // Four money buttons, each given one child, plus four matching texts.
        tiXian.moneyBtns = Many<Button>("money", tiXian.transform, 4);
        foreach (Button b in tiXian.moneyBtns) Children(b.transform, 1);
        tiXian.moneyTxts = Many<Text>("moneyTxt", tiXian.transform, 4);
        main.TiXianUI = tiXian.gameObject;
        main.ShuoMingUI = Make<ShuoMingPanel>("ShuoMingPanel", c).gameObject;
        HongBaoPanel hongBao = Make<HongBaoPanel>("HongBaoPanel", c);
        hongBao.tips = new GameObject[3];
        for (int i = 0; i < 3; i++) hongBao.tips[i] = Obj("tip" + i, hongBao.transform);
        hongBao.openPanel.SetActive(false);
        main.HongBaoUI = hongBao.gameObject;
        StackBall_DoubleIncomePanel doubleIncome = Make<StackBall_DoubleIncomePanel>("DoubleIncomePanel", c);
        // The UFO is made with the false flag and only activated after it and the double-income
        // panel hold references to each other.
        StackBall_UFOCol ufo = Obj("UFO", c, false).AddComponent<StackBall_UFOCol>();
        Obj("body", ufo.transform);
        Add<Button>("btn", ufo.transform);
        ufo.chanChuPanel = doubleIncome.gameObject;
        doubleIncome.ufoBtn = ufo.gameObject;
        main.ufoBtn = ufo.gameObject;
        ufo.gameObject.SetActive(true);

        main.gameObject.SetActive(true);
        canvas.SetActive(true);
        return main;
    }

    static GameObject Tip()
    {
        GameObject tip = Prefab("Test/Tip");
        if (tip.GetComponent<UITipCol>() == null)
        {
            tip.AddComponent<Text>();
            tip.AddComponent<UITipCol>();
        }
        return tip;
    }

    /// <summary>A board slot: 0 base (its child 0 the model), 1 egg, 2 ball image (Animator, income text), 3 level badge (text).</summary>
    static void Slot(Transform knapsack, int index)
    {
        GameObject slot = Obj("item" + index, knapsack, false);
        // Four columns 200 apart, with rows going downwards. For example, index 5 gives column 1,
        // row 1 at (200, −200), and index 11 gives (600, −400).
        slot.transform.localPosition = new Vector3(index % 4 * 200, -(index / 4) * 200, 0);
        Obj("model", Obj("base", slot.transform).transform);
        Add<Image>("imgEgg", slot.transform);
        Image ball = Add<Image>("imgBall", slot.transform);
        ball.gameObject.AddComponent<Animator>();
        Add<Text>("txtIncome", ball.transform);
        Add<Text>("txtLv", Obj("badge", slot.transform).transform);
        Obj("huangdang", slot.transform);
        Obj("zidang", slot.transform);
        Obj("sz", slot.transform);
        // BallIndex ties the slot to its position in the board order. The component is added last,
        // just before the slot is switched on.
        slot.AddComponent<StackBall_PackItemCol>().BallIndex = index;
        slot.SetActive(true);
    }

    /// <summary>The shop: ballList and othersList, each List/A/ScrollView(ScrollRect)/Viewport/Content with 8 items in one
    /// column of 600×150 cells 20 apart (item i at y −75 − 170·i from the content's top), a 600×700 view.</summary>
    static StackBall_StorePanel Store(Transform canvas)
    {
        StackBall_StorePanel store = Make<StackBall_StorePanel>("StorePanel", canvas);
        Children(store.currentChoose, 2);
        // Each shop item gets the children its script reads: one under the ball image and four
        // button faces (coins, diamonds, ad, locked) under the buy button.
        store.ballListContent = List<StackBall_BallItemsCol>(store.ballList, item =>
        {
            Children(item.ballImg.transform, 1);
            Children(item.buyBallByCoin.transform, 4);
        });
        store.otherListContent = List<StackBall_OtherItemsCol>(store.othersList, item => Obj("mask", item.transform));
        return store;
    }

    static Transform List<T>(Transform list, System.Action<T> shape) where T : Component
    {
        // Builds the path A/ScrollView under the given list, then the Viewport below it.
        Transform scroll = Obj("ScrollView", Obj("A", list).transform).transform;
        ScrollRect scrollRect = scroll.gameObject.AddComponent<ScrollRect>();
        Transform viewport = Obj("Viewport", scroll).transform;
        ((RectTransform)scroll).sizeDelta = ((RectTransform)viewport).sizeDelta = new Vector2(600, 700);
        GameObject content = Obj("Content", viewport, false);
        GridLayoutGroup grid = content.AddComponent<GridLayoutGroup>();
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        grid.constraintCount = 1;
        grid.cellSize = new Vector2(600, 150);
        grid.spacing = new Vector2(0, 20);
        content.AddComponent<ContentSizeFitter>();
        ((RectTransform)content.transform).sizeDelta = new Vector2(600, 8 * 150 + 7 * 20);
        scrollRect.content = (RectTransform)content.transform;
        // minAmount is set to 8, matching the eight items created below.
        Set(content.AddComponent<InfinityGridLayoutGroupRank>(), "minAmount", 8);
        for (int i = 0; i < 8; i++)
        {
            T item = Make<T>("item" + i, content.transform);
            ((RectTransform)item.transform).anchoredPosition = new Vector2(0, -75 - 170 * i);
            // The caller's shape action adds item-specific children before the item is switched
            // on.
            shape(item);
            item.gameObject.SetActive(true);
        }
        content.SetActive(true);
        return content.transform;
    }
}

/// <summary>The slots' EventTriggers with the EventSystem's part: a single touch that begins on a slot drags it
/// (DragStart), each move calls Drag and the end DragEnd, in the frame the touch is seen.</summary>
public class SlotDragEvents : MonoBehaviour
{
    StackBall_PackItemCol dragged;

    void Update()
    {
        // While there is not exactly one touch, nothing happens, and the dragged slot is kept.
        if (Input.touchCount != 1) return;
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            dragged = null;
            // Every slot within 100 units of the touch is checked in turn, so when several are in
            // range the last child wins. The touch's screen position is compared with the slot's
            // position at z = 0.
            foreach (Transform slot in StackBall_MainPanel.Instance.Knapsack)
                if (Vector3.Distance(slot.position, new Vector3(touch.position.x, touch.position.y, 0)) < 100) dragged = slot.GetComponent<StackBall_PackItemCol>();
            if (dragged != null) dragged.DragStart();
        }
        else if (dragged != null && touch.phase == TouchPhase.Moved) dragged.Drag();
        else if (dragged != null && touch.phase == TouchPhase.Ended)
        {
            // The slot is cleared after DragEnd, so later moves without a new Began do nothing.
            dragged.DragEnd();
            dragged = null;
        }
    }
}
