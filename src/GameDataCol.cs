/*
 * Runs a once-per-second economy tick for the whole session. Each tick sums the coin values of the
 * ball IDs in data.packList into data.currentIncome, adds that income times four multipliers to
 * data.coinsCount, stores the current Unix time as the exit time and saves. The object survives
 * scene loads and exposes itself through Instance. On Android the back key saves the exit time and
 * opens an exit dialog that can quit the app.
 */
using UnityEngine;



public class GameDataCol : MonoBehaviour
{
    StackBall_GameData data;

    /// <summary>
    /// Compared against GetTimeChuo, which is Time.time in seconds since startup, not against the
    /// Unix time stored for exits.
    /// </summary>
    public float JiaSuEndTime;//加速剩余时间
    public float ShouYiEndTime;//收益加速续剩余时间

    private static GameDataCol instance;
    public static GameDataCol Instance { get => instance; }

    /// <summary>
    /// Copied in Awake, before the first tick overwrites data.LastExitTimeChou, so it keeps the
    /// value saved by the previous session.
    /// </summary>
    public string LastLiXianTime;//离线退出的时间
    private void Awake()
    {
        data = Singleton<StackBall_DataManager>.Instance.data;
        LastLiXianTime = data.LastExitTimeChou;
        instance = this;
        // Repeats every second starting at once, which makes currentIncome the amount credited per
        // second.
        InvokeRepeating("UpdataData", 0.0f, 1f);
        print("hahh ");
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }



    /// <summary>
    /// Temporary multipliers where 1 means no boost; UpdataData resets each one to 1 once its end
    /// time has passed.
    /// </summary>
    public float IncomeBeiShu_XianShi = 1;

    public float JiaSuBeiShu_XianShi = 1;

    public bool isFirstLoad = true;

    public void UpdataData()
    {

        // Reset on each tick so the income is rebuilt from the current pack instead of piling up.
        data.currentIncome = "0";
        

        foreach (var ballCfgID in data.packList)
        {
            // Only config IDs 1 to 30 count; any other entry adds nothing.
            if (ballCfgID>0&&ballCfgID<=30)
            {
                data.currentIncome = ((System.Convert.ToUInt64(data.currentIncome)) + (Singleton<StackBall_BinDataReader>.Instance.GetBallConfigData(ballCfgID).Coins)).ToString();

            }
        }

        // Coins then grow by income times IncomeBeiShu, JiaSuBeiShu and both display multipliers:
        // an income of 100 with multipliers 2, 1, 1 and 1 adds 200 per tick.
        data.LastExitTimeChou = GetWorldTime().ToString();


        //金币暂时缓存
        data.coinsCount = ((System.Convert.ToUInt64(data.coinsCount)) + (System.Convert.ToUInt64(System.Convert.ToUInt64((data.currentIncome))*(data.IncomeBeiShu* data.JiaSuBeiShu* IncomeBeiShu_XianShi* JiaSuBeiShu_XianShi)))).ToString();

        Singleton<StackBall_DataManager>.Instance.SaveByJson();

        // Checked after the coins are credited, so the tick that detects expiry still pays at the
        // boosted rate.
        if (GetTimeChuo()>JiaSuEndTime)//加速剩余时间队尾
        {
            JiaSuBeiShu_XianShi = 1;
        }
        if (GetTimeChuo() > ShouYiEndTime)// 收益加速续剩余时间
        {
            IncomeBeiShu_XianShi = 1;
        }
    }


    /// <summary>
    /// Time.time follows Time.timeScale, so the boost timers stop while the game is paused at
    /// timeScale 0.
    /// </summary>
    public float GetTimeChuo()
    {
        return Time.time;
    }

    /// <summary>
    /// 获取1970年1月1日 到现在的秒数
    /// </summary>
    /// <returns></returns>
    public long GetWorldTime()
    {
        return System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }



    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)//按下返回键
        {
            if (Input.GetKeyDown(KeyCode.Escape)) // 检测是否点击了 Android 返回键
            {
                // The exit time is saved before the dialog opens, so it is stored even if the
                // player quits from the dialog.
                data.LastExitTimeChou = GetWorldTime().ToString();
                Singleton<StackBall_DataManager>.Instance.SaveByJson();
                OnGameExit();
            }
        }
    }

    public void OnGameExit()
    {
        welvabex.GaltaBex.openExitGame(delegate (bool isConfirmExit)       //打开互推弹窗
        {
            if (isConfirmExit)
            {
                Application.Quit();
            }
        });
    }
}
