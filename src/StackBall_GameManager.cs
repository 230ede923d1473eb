/*
 * Ends, restarts and revives a round. GameOver records the best score and picks a panel from the
 * result, ad readiness, the saved HongBao flag, the money total and a random roll. It then saves
 * the game data and stops the ball. OnReStartGame rebuilds the floors and ball, OnRiviveGame
 * resumes the same round, and OnEndGame only records and clears the count. The data object is the
 * one StackBall_DataManager loaded, so changes made here are what its SaveByJson writes.
 */
using System;
using UnityEngine;

/// <summary>
/// 游戏管理类
/// </summary>
public class StackBall_GameManager : MonoSingleton<StackBall_GameManager>
{
    /// <summary>
    /// 游戏数据管理对象
    /// </summary>
    private StackBall_GameData data;

    public GameObject GamePanel; //游戏界面
    public GameObject RivivePanel; //复活界面
    public GameObject FailPanel; //失败界面
    public GameObject PassPanel; //胜利界面
    public GameObject CommentPanel; //评论界面

    public GameObject player_ball;

    public bool isAds;

    protected override void Init()
    {
        // Takes a reference to the same object as StackBall_DataManager.data, not a copy, so edits
        // here reach the saved file.
        this.data = Singleton<StackBall_DataManager>.Instance.data;

    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameOver(EndGameType type)
    {
        this.GamePanel.SetActive(false);
        // Keeps the higher of the stored best and this round's count. For example, a stored 12
        // with currentCount 9 stays 12.
        this.data.maxScore = Mathf.Max(this.data.maxScore, Singleton<StackBall_DataManager>.Instance.currentCount);
        switch (type)
        {
            case EndGameType.Win:
                // The HongBao overlay replaces the pass panel only when money is below 19.5, the
                // HongBao preference is 1 and the AdList entry at index 16 has an ad ready. The
                // pass panel is handed to OpenHongBao.
                if (data.currentMoney < 19.5 && PlayerPrefs.GetInt("HongBao") == 1 && welvabex.LyAds.isAdReady(Singleton<Const>.Instance.AdList[16]))
                {
                    MonoSingleton<StackBall_GamePanel>.Instance.OpenHongBao(HongBaoType.Game, 1, true, PassPanel);
                }
                else
                {
                    this.PassPanel.SetActive(true);
                }

                // Tested before the increment below, so it fires when level 1 is finished.
                if (this.data.currentLv == 1 && welvabex.GaltaBex.isComment())
                {
                    this.CommentPanel.SetActive(true);
                }

                this.data.currentLv += 1;
                Debug.Log(data.currentLv + "_1");
                break;
            case EndGameType.Fail:
                // The revive path needs the AdList entry at index 5 to be ready or a free
                // resurrection item; otherwise the round fails outright.
                if (welvabex.LyAds.isAdReady(Singleton<Const>.Instance.AdList[5]))
                {
                    // Random.Range(1, 101) on ints returns 1 to 100, so the roll passes 55 times
                    // in 100 when the other conditions hold.
                    if (data.currentMoney < 19.5 && PlayerPrefs.GetInt("HongBao") == 1 && welvabex.LyAds.isAdReady(Singleton<Const>.Instance.AdList[16]) &&
                        UnityEngine.Random.Range(1, 101) <= 55)
                    {
                        MonoSingleton<StackBall_GamePanel>.Instance.OpenHongBao(HongBaoType.Game, 2, true, RivivePanel);
                    }
                    else
                    {
                        this.RivivePanel.SetActive(true);
                    }
                }
                else if (this.data.resurrectionPropsCount > 0)
                {
                    if (data.currentMoney < 19.5 && PlayerPrefs.GetInt("HongBao") == 1 && welvabex.LyAds.isAdReady(Singleton<Const>.Instance.AdList[16]) &&
                        UnityEngine.Random.Range(1, 101) <= 55)
                    {
                        MonoSingleton<StackBall_GamePanel>.Instance.OpenHongBao(HongBaoType.Game, 2, true, RivivePanel);
                        // Freezes scaled time while the overlay is shown.
                        Time.timeScale = 0;

                    }
                    else
                    {
                        this.RivivePanel.SetActive(true);
                    }

                }
                else
                {
                    // With no revive available, a progress bar filled to a third or less restarts
                    // the round automatically instead of showing the fail panel.
                    if (MonoSingleton<StackBall_GamePanel>.Instance.imgLvSld.fillAmount <= 0.33f)
                    {
                        if (data.currentMoney < 19.5 && PlayerPrefs.GetInt("HongBao") == 1 && welvabex.LyAds.isAdReady(Singleton<Const>.Instance.AdList[16]) &&
                            UnityEngine.Random.Range(1, 101) <= 55)
                        {
                            MonoSingleton<StackBall_GamePanel>.Instance.OpenHongBao(HongBaoType.Game, 2, false, null);
                            Time.timeScale = 0;

                        }

                        // Invoke counts scaled time, so if timeScale was set to 0 just above, the
                        // restart waits until time resumes.
                        Invoke("ChongKai", 1);
                    }
                    else
                    {
                        if (data.currentMoney < 19.5 && PlayerPrefs.GetInt("HongBao") == 1 && welvabex.LyAds.isAdReady(Singleton<Const>.Instance.AdList[16]) &&
                            UnityEngine.Random.Range(1, 101) <= 55)
                        {
                            MonoSingleton<StackBall_GamePanel>.Instance.OpenHongBao(HongBaoType.Game, 2, true, FailPanel);
                        }
                        else
                        {
                            this.FailPanel.SetActive(true);
                        }

                        
                    }
                }

                
              
                break;
        }
        // Runs after every outcome, so the level increment on a win is saved too.
        Singleton<StackBall_DataManager>.Instance.SaveByJson();
        player_ball.GetComponent<BallControl>().isPlaying = false;
    }
    public void ChongKai()
    {
        MonoSingleton<StackBall_GameManager>.Instance.OnReStartGame(EndGameType.Fail);
    }
    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public void OnReStartGame(EndGameType type)
    {
        // On a win currentCount is kept and carries into the next round. On a fail it restarts at
        // 0 before the floors are rebuilt.
        MonoSingleton<GroundControl>.Instance.RecyclingFloors(); //对所有地砖资源进行回收
        switch (type)
        {
            case EndGameType.Win:
                break;
            case EndGameType.Fail:
                Singleton<StackBall_DataManager>.Instance.currentCount = 0;
                break;
        }
        MonoSingleton<GroundControl>.Instance.InitFoolrs();
        this.player_ball.GetComponent<BallControl>().InitData();
        this.GamePanel.SetActive(true);
    }
    /// <summary>
    /// 玩家复活
    /// </summary>
    public void OnRiviveGame()
    {
        // Unlike OnReStartGame, this leaves the floors and currentCount as they are, so play
        // continues in the same round.
        this.player_ball.GetComponent<BallControl>().ResetData();
        this.GamePanel.SetActive(true);
        this.RivivePanel.SetActive(false);
    }
    /// <summary>
    /// 结束游戏
    /// </summary>
    public void OnEndGame()
    {
      

        // Applies the same best-score rule as GameOver, then clears and saves the count without
        // touching panels or the ball.
        this.data.maxScore = Mathf.Max(this.data.maxScore, Singleton<StackBall_DataManager>.Instance.currentCount);
        Singleton<StackBall_DataManager>.Instance.currentCount = 0;
        Singleton<StackBall_DataManager>.Instance.SaveByJson();
        
    }

    protected override void UnInit()
    {

    }
}

/// <summary>
/// 游戏数据
/// </summary>
[Serializable]
public class StackBall_GameData
{ 
    /// <summary>
    /// 当前关卡
    /// </summary>
    public int currentLv = 1;

    /// <summary>
    /// 退出游戏时间存储
    /// </summary>
    public string LastExitTimeChou;

    /// <summary>
    /// 是否震动
    /// </summary>
    public bool isShake = true;

    /// <summary>
    /// 关卡最大分数
    /// </summary>
    public int maxScore;
     
    /// <summary>
    /// 主角当前等级
    /// </summary>
    public int currentPlayerLV = 1;

    /// <summary>
    /// 主角等级
    /// </summary>
    public int PlayerLV;

    /// <summary>
    /// 当前可以购买的小球型号
    /// </summary>
    public int currentCanBuyBallLv = 1;

    /// <summary>
    /// 金币总数
    /// </summary>
    public string coinsCount = 50000 + "";

    /// <summary>
    /// 钻石总数
    /// </summary>
    public int diamondCount;

    /// <summary>
    /// 掉落金币数量
    /// </summary>
    public string currentIncome = 0 + "";

    /// <summary>
    /// 主角经验
    /// </summary>
    public int expValue;

    /// <summary>
    /// 挂件
    /// </summary>
    public int skinID = 1;

    //产出倍数
    public double IncomeBeiShu = 1;

    //加速倍数
    public double JiaSuBeiShu = 1;

    /// <summary>
    /// 免费复活道具次数
    /// </summary>
    public int resurrectionPropsCount;

    /// <summary>
    /// 当前觅钱数量
    /// </summary>
    public double currentMoney;

    /// <summary>
    /// 免广告游戏小球次数
    /// </summary>
    public int indexByGame = 0;

    public int indexByHeCheng = 0;


    public bool isXinRen=true;

    /// <summary>
    /// Default for a new save: twelve slots holding 1, then three 0s, then eight -1s.
    /// </summary>
    public System.Collections.Generic.List<int> packList = new System.Collections.Generic.List<int>() { 1, 0, 0, 0, -1, -1, -1, -1, -1, -1, -1, -1 };

    /// <summary>
    /// Thirty prices held as strings. From 2238000000 onward they exceed the int range, though all
    /// of them fit in a long.
    /// </summary>
    public System.Collections.Generic.List<string> currentPriceList = new System.Collections.Generic.List<string>()
    {
     "100","1500","4800","14880","46130","143000",
     "443300","1374230","4398000","14512000","49340000",
     "172691000","621689000","2238000000","6937800000",
     "18800000000","52640000000","147392000000","412697600000",
     "1155553280000","3235549184000","9059537715200",
     "25366705602560","71026775687168","198874971924070",
     "556849921387397","1559179779884710","4365703383677190",
     "12223969474296100","34227114528029200"
     };
    /// <summary>
    /// Thirty entries, the same count as currentPriceList.
    /// </summary>
    public System.Collections.Generic.List<int> currentDiaPrice = new System.Collections.Generic.List<int>()
    {
     0,2,2,3,3,4,4,5,5,6,6,8,10,15,20,25,35,45,60,80,100,130,
     160,200,240,280,330,380,440,460

    };
}

/// <summary>
/// 皮肤数据
/// </summary>
[Serializable]
public class StackBall_StoreData
{
    /// <summary>
    /// 卡片信息
    /// </summary>
    public System.Collections.Generic.List<DataBase.StoreConfigDefine> cardInfo = new System.Collections.Generic.List<DataBase.StoreConfigDefine>();
}
