/*
 * Loads and saves two JSON files in the persistent data folder with LitJson: game progress in
 * game_Data.json and owned-skin data in storeData.json. Init reads both once. If a file is
 * missing, a default object is created and written straight away, and the store default takes its
 * cardInfo from the bin-data reader's store config list. Callers change data or storeData in
 * place, then call the matching save method to persist it.
 */
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// 数据管理类
/// </summary>
public class StackBall_DataManager : Singleton<StackBall_DataManager>
{

    /// <summary>
    /// 当前关数
    /// </summary>
    public int currentCount;

    /// <summary>
    /// 游戏数据对象
    /// </summary>
    public StackBall_GameData data;

    /// <summary>
    /// 玩家拥有的皮肤数据
    /// </summary>
    public StackBall_StoreData storeData;


    /// <summary>
    /// Must be set before ReadJsonData runs, because the missing-file branch calls SaveByJson,
    /// which writes to this path.
    /// </summary>
    private string defaultJsonPath;
    protected override void Init()
    {
        //初始化数据管理对象
        this.defaultJsonPath = Application.persistentDataPath + "/game_Data.json";
        Debug.Log(this.defaultJsonPath);
        this.data = this.ReadJsonData();
        this.storeData = this.ReadStoreData();
    }

    protected override void UnInit()
    {

    }

    /// <summary>
    /// 保存游戏数据
    /// </summary>
    public void SaveByJson()
    {
        string dataJson = JsonMapper.ToJson(this.data);
        //创建一个写入数据的文件，将数据写入上面的路径
        StreamWriter sw = new StreamWriter(this.defaultJsonPath);
        sw.Write(dataJson);
        sw.Close();

    }

    /// <summary>
    /// 读取游戏数据
    /// </summary>
    public StackBall_GameData ReadJsonData()
    {
        // 判断文件是否存在
        if (File.Exists(this.defaultJsonPath))
        {
            StreamReader sr = new StreamReader(this.defaultJsonPath);
            string dataJson = sr.ReadToEnd();
            sr.Close();
            // 将其序列化成对象
            return JsonMapper.ToObject<StackBall_GameData>(dataJson);
        }

        // Writes a default object to disk, then returns a second new default instance. Init
        // assigns that second instance to data; both carry the same field defaults.
        this.data = new StackBall_GameData();
        this.SaveByJson();
        return new StackBall_GameData();
    }

    /// <summary>
    /// 保存玩家拥有的皮肤数据
    /// </summary>
    public void SaveStorerData()
    {
        string dataJson = JsonMapper.ToJson(Instance.storeData);
        //创建一个写入数据的文件，将数据写入上面的路径
        StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/storeData.json");
        sw.Write(dataJson);
        sw.Close();
    }

    /// <summary>
    /// 读取玩家拥有的皮肤数据
    /// </summary>
    public StackBall_StoreData ReadStoreData()
    {
        // 判断文件是否存在
        if (File.Exists(Application.persistentDataPath + "/storeData.json"))
        {
            StreamReader sr = new StreamReader(Application.persistentDataPath + "/storeData.json");
            string dataJson = sr.ReadToEnd();
            sr.Close();
            // 将其序列化成对象
            return JsonMapper.ToObject<StackBall_StoreData>(dataJson);
        }

        this.storeData = new StackBall_StoreData();
        // The default store data is built from config and saved before it is returned, so the file
        // exists on the next launch.
        this.storeData.cardInfo = Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigList();
        SaveStorerData();
        return this.storeData;
    }
}
