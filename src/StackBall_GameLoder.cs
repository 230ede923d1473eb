/*
 * Boot object that forces portrait, persists across scenes, starts the SDK and leaderboard setup,
 * and fetches a remote switch. It loads the main scene 0.3 seconds later. Because the object
 * survives the scene load, the switch request and any leaderboard retries keep running after the
 * load. The switch result is stored in the static data field and in the HongBao PlayerPrefs key,
 * which StackBall_GameManager reads.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class StackBall_GameLoder : MonoBehaviour
{
    /// <summary>
    /// Stays "0" until the switch request returns "1". A response with any other value leaves it
    /// unchanged.
    /// </summary>
    public static string data = "0";

    float delaty = 0.3f;

    static string projectID;

    static string _url = "";

    void Awake()
    {
        Screen.orientation = ScreenOrientation.Portrait;

        DontDestroyOnLoad(this);

        // Init runs in both branches; a failed check only adds a toast.
        if (welvabex.GaltaBex.checkSignature())
        {
            Init();
            print("SDK 初始化");
        }
        else
        {
            Init();
            welvabex.GaltaBex.showToast("签名无效");
        }

        // Started before the scene switch. Both the request and the delayed load depend on
        // DontDestroyOnLoad above.
        StartCoroutine("SendGet");
        Invoke("LoadNextScence", delaty);
    }

    void Start()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        //加载sdk模块
        welvabex.SdkLoader.init();

        projectID = welvabex.GaltaBex.getPrjectId();

        // Built from the project id, so SendGet must start after Init, which is the order Awake
        // uses.
        _url = "https://gameswitch.example/api/get_game_switch?game=" + projectID;

        // With vSyncCount at 0, Unity honours targetFrameRate.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 120;
        //初始化排行榜数据
        InitRank();
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    void LoadNextScence()
    {
        Debug.Log("跳转场景");
        SceneManager.LoadScene("StackBall_MainScence");
    }

    /// <summary>
    /// 初始化排行榜
    /// </summary>
    void InitRank()
    {
        // Random.Range with int arguments excludes the upper bound, so the guest number runs from
        // 1000 to 9998.
        welvabex.UserInfo userInfo = new welvabex.UserInfo()
        {
            userName = "游客" + Random.Range(1000, 9999),
            sex = 1,
            headImgUrl = "" + 1,
            score_all = "" + 0,
            score_week = "" + 0
        };
        welvabex.GameRank.setDefaultUserInfo(Singleton<Const>.Instance.modeId, userInfo);
        welvabex.GameRank.updateRankInfo(Singleton<Const>.Instance.modeId, "all", (retCode) =>
        {
            Debug.Log("UpdateRankInfo retCode: " + retCode);
            if (retCode != 0)
            {
                // Any non-zero code reruns the whole setup after 60 seconds, repeating until a
                // call returns 0.
                StartCoroutine(UpdateRankInfoDelay());
            }
        });
    }
    IEnumerator UpdateRankInfoDelay()
    {
        yield return new WaitForSeconds(60);
        InitRank();
    }

    IEnumerator SendGet()
    {
        WWW getData = new WWW(_url);
        yield return getData;
        // On a network error nothing is written, so the HongBao key keeps its last stored value.
        if (getData.error!=null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            ResultObj retObj = JsonConvert.DeserializeObject<ResultObj>(getData.text);
            Debug.Log(retObj.data);
            if (retObj.data == "0")
            {
                data = "0";
                PlayerPrefs.SetInt("HongBao", 0);
                Debug.Log(data+"_0_"+ PlayerPrefs.GetInt("HongBao"));
            }
            else if (retObj.data == "1")
            {
                data = "1";
                PlayerPrefs.SetInt("HongBao", 1);
                Debug.Log(data + "_1_" + PlayerPrefs.GetInt("HongBao"));
            }
            else
            {
                // An unexpected value turns HongBao off in PlayerPrefs but leaves the static data
                // as it was.
                PlayerPrefs.SetInt("HongBao", 0);
                Debug.Log(data + "_2_" + PlayerPrefs.GetInt("HongBao"));
            }
        }
        getData.Dispose();
    }

    IEnumerator GetText()
    {
        UnityWebRequest request = UnityWebRequest.Get(_url);
        yield return request.Send();
        if (request.isNetworkError)
        {
            Debug.Log(request.error);
        }
        else
        {
            ResultObj retObj = JsonConvert.DeserializeObject<ResultObj>(request.downloadHandler.text);
            Debug.Log(retObj.data);
            if (retObj.data == "0")
            {
                data = "0";
                PlayerPrefs.SetInt("HongBao", 0);
            }
            else if (retObj.data == "1")
            {
                data = "1";
                PlayerPrefs.SetInt("HongBao", 1);
            }
            else
            {
                PlayerPrefs.SetInt("HongBao", 0);
            }
        }
    }
}
