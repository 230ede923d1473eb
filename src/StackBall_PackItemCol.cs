/*
 * Controls one pack slot that shows a ball, an egg or nothing, depending on BallLv. Levels 1 to 30
 * are balls, 31 and 32 are two egg kinds, and any other value leaves the slot empty. While
 * dragging, the ball image is lifted out of the slot to the panel root. On release, DragEnd picks
 * the nearest active slot or the recycle button, asks the main panel to sell, swap or merge, and
 * then puts the image back. Tapping an egg turns it into a ball whose level GetBallLvID rolls from
 * the player level.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using Timers;
using UnityEngine.UI;

public class StackBall_PackItemCol : MonoBehaviour
{
    public int BallLv;
    public int BallIndex;

    private Transform imgBall;
    private Transform imgEgg;

    private Transform parent;
    private Transform pack;
    private Text txtLv;

    private Transform btnRecycle;
    /// <summary>
    /// Touch-to-ball offset captured when a touch begins. Drag subtracts it so the ball keeps its
    /// grip point instead of snapping its center to the finger.
    /// </summary>
    private Vector3 offect;
    private RectTransform imgBallRT;
    private StackBall_GameData data;

    private GameObject huangDanParticle;
    private GameObject ziDanParticle;
    private GameObject dianWo;
    private Vector3 offset;
    private Vector3 v3;

    private void Awake()
    {
        parent = GameObject.Find("Canvas/MainPanel/Panel").transform;
        pack = parent.Find("imgKnapsack");
        // Children are found by index: child 1 is the egg image, child 2 the ball image, and child
        // 3's first child holds the level text. The slot prefab must keep this order.
        imgBall = transform.GetChild(2);
        imgEgg = transform.GetChild(1);
        imgBallRT = imgBall.GetComponent<RectTransform>();
        txtLv = transform.GetChild(3).GetChild(0).GetComponent<Text>();
        txtLv.text = BallLv + "";
        btnRecycle = parent.Find("btnRecycle");

        huangDanParticle = transform.Find("huangdang").gameObject;
        ziDanParticle = transform.Find("zidang").gameObject;
        dianWo = transform.Find("sz").gameObject;

    }

    private void OnEnable()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
    }

    private void Update()
    {
    }

    /// <summary>
    /// 根据等级改变
    /// </summary>
    public void ChangeInfo()
    {
        // Ball levels 1 to 30 show the level label and an income label. The sprite list is indexed
        // directly by level, so it needs entries up to 32.
        if (BallLv > 0 && BallLv < 31)
        {
            imgBall.transform.localScale = Vector3.one;
            imgBall.transform.localRotation = Quaternion.Euler(0, 0, 0);
            imgBall.gameObject.SetActive(true);
            imgBall.GetComponent<Animator>().SetBool("isEgg", false);

            huangDanParticle.SetActive(false);
            ziDanParticle.SetActive(false);
            dianWo.SetActive(false);

            txtLv.transform.parent.gameObject.SetActive(true);
            txtLv.text = BallLv + "";
            imgBall.GetComponent<Image>().overrideSprite = Singleton<StackBall_ResManager>.Instance.LoadBallSprits()[BallLv];
            // Shown income is the config coin value times four multipliers: the stored income and
            // speed multipliers and their display counterparts. With Coins 100, stored income 2
            // and the rest 1, the label shows the formatted form of 200; the ulong cast drops any
            // fraction.
            double jinyuanbi =
            1.0 *
            Singleton<StackBall_DataManager>.Instance.data.IncomeBeiShu *
            GameDataCol.Instance.IncomeBeiShu_XianShi *
            Singleton<StackBall_DataManager>.Instance.data.JiaSuBeiShu *
            GameDataCol.Instance.JiaSuBeiShu_XianShi;
            imgBall.GetChild(0).GetComponent<Text>().text =
                "+" + Singleton<NumberCol>.Instance.NumberFormat((ulong)(Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(BallLv).Coins * jinyuanbi));
        }
        else if (BallLv > 30 && BallLv < 33)
        {
            // Levels 31 and 32 are eggs: the animator plays its egg state, the level label is
            // hidden, and one of two particle objects marks which egg it is.
            imgBall.transform.localScale = Vector3.one;
            imgBall.gameObject.SetActive(true);
            imgBall.GetComponent<Animator>().SetBool("isEgg", true);
            txtLv.transform.parent.gameObject.SetActive(false);
            if (BallLv == 31)
            {
                huangDanParticle.SetActive(true);
                ziDanParticle.SetActive(false);

            }
            else
            {
                huangDanParticle.SetActive(false);
                ziDanParticle.SetActive(true);
            }

            dianWo.SetActive(true);
            imgBall.GetComponent<Image>().overrideSprite = Singleton<StackBall_ResManager>.Instance.LoadBallSprits()[BallLv];
            imgBall.GetChild(0).GetComponent<Text>().text = " ";
        }
        else
        {
            // Any other level, including 0 after a merge, hides the ball, its effects and its
            // label.
            imgBall.transform.localRotation = Quaternion.Euler(0, 0, 0);
            imgBall.gameObject.SetActive(false);
            huangDanParticle.SetActive(false);
            ziDanParticle.SetActive(false);
            dianWo.SetActive(false);
            txtLv.transform.parent.gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// 开始拖拽
    /// </summary>
    public void DragStart()
    {
        // The main panel's mask also acts as a drag lock. A drag starts only while the mask is
        // inactive; it is activated here and cleared in DragEnd.
        if (!MonoSingleton<StackBall_MainPanel>.Instance.maskImg.activeInHierarchy)
        {
            MonoSingleton<StackBall_MainPanel>.Instance.maskImg.SetActive(true);


            // The offset is refreshed only on a single touch in its Began phase; otherwise the
            // value from an earlier drag is kept.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {

                    offect = Camera.main.ScreenToWorldPoint(Input.mousePosition) - imgBall.transform.position;
                }
            }
            // Turning off raycasts lets pointer hits pass through the dragged image. Moving it to
            // the panel root as last sibling draws it above every slot.
            imgBall.GetComponent<Image>().raycastTarget = false;
            offset = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            imgBall.SetParent(parent);
            imgBall.transform.SetAsLastSibling();
        }

    }

    /// <summary>
    /// 拖拽
    /// </summary>
    public void Drag()
    {
        dianWo.SetActive(false);
        // The ball follows only a single touch in its Moved phase. Its local z is then reset to 0
        // so it stays in the canvas plane.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                imgBall.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) - offect;
                v3 = imgBallRT.anchoredPosition3D;
                imgBallRT.anchoredPosition3D = new Vector3(v3.x, v3.y, 0);
            }
        }


    }
    /// <summary>
    /// 获取球球
    /// </summary>
    public void UpdateBallInfo(int balllv)
    {
        this.BallLv = balllv;
        ChangeInfo();
    }

    /// <summary>
    /// 获取彩蛋
    /// </summary>
    public void UpdateEggInfo(int balllv)
    {
        // Shows the egg image for 0.7 seconds. The timer then swaps it for the ball image with the
        // same level's sprite, hides the level label and blanks the income text. The timer is
        // registered with this slot as owner.
        BallLv = balllv;
        imgBall.GetComponent<Animator>().SetBool("isEgg", true);
        imgBall.transform.localScale = Vector3.one;
        imgEgg.gameObject.SetActive(true);

        imgEgg.GetComponent<Image>().overrideSprite = Singleton<StackBall_ResManager>.Instance.LoadBallSprits()[BallLv];
        TimersManager.Instance.SetTimer(this, 0.7f, () => {
            imgEgg.gameObject.SetActive(false);
            imgBall.gameObject.SetActive(true);
            txtLv.transform.parent.gameObject.SetActive(false);
            imgBall.GetComponent<Image>().overrideSprite = Singleton<StackBall_ResManager>.Instance.LoadBallSprits()[BallLv];
            imgBall.GetChild(0).GetComponent<Text>().text = " ";
        });
    }

    /// <summary>
    /// Largest distance a drop may be from a slot and still count; reset on every DragEnd.
    /// </summary>
    float minValue = 20000;
    Transform minDicItem;
    /// <summary>
    /// 拖拽结束
    /// </summary>
    public void DragEnd()
    {
        MonoSingleton<StackBall_MainPanel>.Instance.maskImg.SetActive(false);
        imgBall.GetComponent<Image>().raycastTarget = true;

        // Starting with the slot itself means a drop farther than 20000 from every slot returns
        // the ball home.
        minDicItem = transform;
        minValue = 20000;
        // Only active slots take part. With a drop 50 units from slot A and 120 from slot B, A
        // wins.
        foreach (Transform item in pack)
        {
            if (Vector3.Distance(imgBall.position, item.position) < minValue && item.gameObject.activeInHierarchy)
            {
                minValue = Vector3.Distance(imgBall.position, item.position);
                minDicItem = item;
            }

        }
        // The recycle button wins only if it is strictly closer than the nearest slot, and only
        // balls up to level 30 can be sold, so eggs never are.
        if (Vector3.Distance(imgBall.position, btnRecycle.position) < minValue && BallLv <= 30)
        {
            print("出售球球");
            minDicItem = btnRecycle;
            MonoSingleton<StackBall_MainPanel>.Instance.SellBall(BallLv, BallIndex);
            Transform instantiateTip = PathologicalGames.PoolManager.Pools["Tips"].Spawn("Tip");
            instantiateTip.GetComponent<UITipCol>().TxtInfo(5);
        }
        else if (minDicItem.GetComponent<StackBall_PackItemCol>().BallIndex == BallIndex)
        {
            // A matching index means the drop landed back on its own slot, so nothing changes. The
            // nearest object must carry StackBall_PackItemCol for this test.
            print("回到原位置");
        }
        else
        {
            //判断是否能融合
            if (minDicItem.GetComponent<StackBall_PackItemCol>().BallLv != BallLv)
            {
                // Different levels swap places. Equal levels merge, except that level 30 pairs
                // stay as they are.
                print("两球等级不相等  换位置 ");
                MonoSingleton<StackBall_MainPanel>.Instance.ChangePos(BallLv, minDicItem.GetComponent<StackBall_PackItemCol>().BallLv, BallIndex, minDicItem.GetComponent<StackBall_PackItemCol>().BallIndex);
            }
            else
            {
                print("两球等级===  融合 ");
                if (BallLv < 30)
                {
                    MonoSingleton<StackBall_MainPanel>.Instance.RongHeBalls(BallLv, BallIndex, minDicItem.GetComponent<StackBall_PackItemCol>().BallIndex);
                    // The slot is marked empty locally once the main panel has been told to merge
                    // the pair.
                    BallLv = 0;
                }
                else
                {
                    print("达到最大等级  不能融合");
                }


            }
        }
        // In every outcome the image returns to this slot at its local origin. The main panel
        // calls above decide what the slot shows next.
        imgBall.SetParent(transform);
        imgBall.localPosition = Vector3.zero;
    }


    public void EggsEventClick()
    {
        // Only eggs respond; tapping a ball or an empty slot does nothing.
        if (BallLv >30)
        {
            AudioManager.Instance.PlaySound(21);
            imgBall.GetComponent<Animator>().SetBool("isEgg", false);
            imgBall.transform.localRotation = Quaternion.Euler(0, 0, 0);


            huangDanParticle.SetActive(false);
            ziDanParticle.SetActive(false);
            dianWo.SetActive(false);
            if (BallLv == 31)
            {


                // Player levels 4 and below always yield a level 1 ball; above that, GetBallLvID
                // rolls the level.
                if (data.currentPlayerLV > 4)
                {
                    BallLv = GetBallLvID(data.currentPlayerLV);
                }
                else
                {
                    BallLv = 1;
                }
                // A level 31 egg converts straight away through the main panel.
                MonoSingleton<StackBall_MainPanel>.Instance.GetBall(BallLv, BallIndex);
            }
            else if (BallLv == 32)
            {
                //打开彩蛋
                if (data.currentPlayerLV > 4)
                {
                    BallLv = GetBallLvID(data.currentPlayerLV);
                }
                else
                {
                    BallLv = 1;
                }
                // A level 32 egg only hands the rolled level and this slot's index to the colour
                // egg panel and opens it; GetBall is not called here.
                MonoSingleton<StackBall_MainPanel>.Instance.ColorEggPanel.GetComponent<StackBall_ColorEggPanel>().BallLv = BallLv;
                MonoSingleton<StackBall_MainPanel>.Instance.ColorEggPanel.GetComponent<StackBall_ColorEggPanel>().BallIndex = BallIndex;
                MonoSingleton<StackBall_MainPanel>.Instance.ColorEggPanel.SetActive(true);

            }

        }

    }

    /// <summary>
    /// Maps a player level to a ball level using a ten-entry table and a uniform index from
    /// Random.Range(0, 10), whose upper bound is exclusive. Each table puts its higher value at
    /// indices 0 and 7, so that value comes up 20% of the time.
    /// </summary>
    public int GetBallLvID(int ballLv)
    {
        int id = 0;

        if (ballLv == 5)
        {
            // Player level 5 gives level 2 at 20% and level 1 at 80%.
            int[] weitiuPro = { 1, 2, 1, 1, 1, 1, 1, 2, 1, 1 };
            id = weitiuPro[UnityEngine.Random.Range(0, 10)];
        }
        else if (ballLv == 6)
        {
            id = 2;
        }
        else if (ballLv >= 7 && ballLv <= 9)
        {
            // Player level 7 gives 3 at 20% and 2 at 80%; level 9 gives 5 or 4 at the same odds.
            // Level 8 is fixed at 3.
            if (ballLv != 8)
            {
                int[] weitiuPro = { ballLv - 6 + 2, ballLv - 6 + 1, ballLv - 6 + 1, ballLv - 6 + 1, ballLv - 6 + 1, ballLv - 6 + 1, ballLv - 6 + 1, ballLv - 6 + 2, ballLv - 6 + 1, ballLv - 6 + 1 };
                id = weitiuPro[UnityEngine.Random.Range(0, 10)];
            }
            else
            {
                id = 3;
            }
        }
        else if (ballLv >= 10 && ballLv <= 12)
        {
            id = 5;
        }
        else if (ballLv == 13)
        {
            int[] weitiuPro = { 6, 5, 5, 5, 5, 5, 5, 6, 5, 5 };
            int counts = UnityEngine.Random.Range(0, 10);
            Debug.Log(counts);
            id = weitiuPro[counts];
        }
        else if (ballLv == 14)
        {
            id = 6;
        }
        else
        {
            // Level 15 and above land here: level 20 gives 12 at 20% and 11 at 80%. Callers in
            // this class only pass player levels above 4, but lower inputs would also reach this
            // branch.
            int[] weitiuPro = { ballLv - 8, ballLv - 8 - 1, ballLv - 8 - 1, ballLv - 8 - 1, ballLv - 8 - 1, ballLv - 8 - 1, ballLv - 8 - 1, ballLv - 8, ballLv - 8 - 1, ballLv - 8 - 1 };
            id = weitiuPro[UnityEngine.Random.Range(0, 10)];
        }
        Debug.Log(id);
        return id;
    }
}
