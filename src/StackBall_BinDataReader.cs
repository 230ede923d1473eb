using System.Collections.Generic;
using DataBase;
using tabtoy;
using UnityEngine;

/// <summary>
/// Config table reader: loads the ball, experience and store tables (tabtoy binary,
/// Resources/Config/*.bytes) once, and answers lookups by ID.
/// </summary>
public class StackBall_BinDataReader : Singleton<StackBall_BinDataReader>
{
    private DataConfig_BallConfig ballConfig;
    private DataConfig_ExperienceConfig experienceConfig;
    private DataConfig_StoreConfig storeConfig;

    protected override void Init()
    {
        this.ballConfig = new DataConfig_BallConfig();
        this.experienceConfig = new DataConfig_ExperienceConfig();
        this.storeConfig = new DataConfig_StoreConfig();
        DataConfig_BallConfig.Deserialize(this.ballConfig, OpenTable("Config/BallConfig"));
        DataConfig_ExperienceConfig.Deserialize(this.experienceConfig, OpenTable("Config/ExperienceConfig"));
        DataConfig_StoreConfig.Deserialize(this.storeConfig, OpenTable("Config/StoreConfig"));
    }

    protected override void UnInit()
    {

    }

    /// <summary>
    /// A reader placed after the header of the table at this Resources path.
    /// </summary>
    private DataReader OpenTable(string path)
    {
        DataReader reader = new DataReader(Resources.Load<TextAsset>(path).bytes);
        reader.ReadHeader();
        return reader;
    }

    /// <summary>Ball config; null (after a logged error) for an unknown ID</summary>
    public BallConfigDefine GetBallConfigData(int id)
    {
        return this.ballConfig.GetBallConfigByID(id);
    }

    /// <summary>All ball rows in ID order (30 balls, then the two eggs)</summary>
    public List<BallConfigDefine> GetBallConfigList()
    {
        return new List<BallConfigDefine>(this.ballConfig.BallConfig);
    }

    /// <summary>Level config: the need and reward for reaching player level id</summary>
    public ExperienceConfigDefine GetExperienceConfigData(int id)
    {
        return this.experienceConfig.GetExperienceConfigByID(id);
    }

    /// <summary>卡牌配置</summary>
    public StoreConfigDefine GetStoreConfigData(int id)
    {
        return this.storeConfig.GetStoreConfigByID(id);
    }

    /// <summary>
    /// Copies of the card rows in table order: the caller keeps and changes them as the player's
    /// card shop (storeData.cardInfo), so the table itself stays as loaded.
    /// </summary>
    public List<StoreConfigDefine> GetStoreConfigList()
    {
        List<StoreConfigDefine> list = new List<StoreConfigDefine>();
        foreach (StoreConfigDefine row in this.storeConfig.StoreConfig)
        {
            list.Add(new StoreConfigDefine
            {
                ID = row.ID,
                CardName = row.CardName,
                Price = row.Price,
                Effect = row.Effect,
                NextLvID = row.NextLvID,
                CardType = row.CardType,
                Income = row.Income,
                isCanBuy = row.isCanBuy
            });
        }
        return list;
    }
}
