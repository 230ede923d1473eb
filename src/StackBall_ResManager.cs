using UnityEngine;

/// <summary>
/// Resource loading: prefabs and sprites from Resources.
/// </summary>
public class StackBall_ResManager : Singleton<StackBall_ResManager>
{
    /// <summary>Ball levels 1..30, egg 31, colour egg 32.</summary>
    private const int BallSpriteCount = 32;

    protected override void Init()
    {

    }

    protected override void UnInit()
    {

    }

    /// <summary>A prefab by its Resources path (BallConfig.PrefabPath / BallSkin)</summary>
    public GameObject LoadeGameObjectPrefabs(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    /// <summary>A UI sprite by name, e.g. "wudi" or "store/Red1"</summary>
    public Sprite LoadSprits(string name)
    {
        return Resources.Load<Sprite>("Sprites/" + name);
    }

    /// <summary>Ball sprites indexed by ball level (1..32); index 0 is unused</summary>
    public Sprite[] LoadBallSprits()
    {
        Sprite[] sprites = new Sprite[BallSpriteCount + 1];
        for (int lv = 1; lv <= BallSpriteCount; lv++)
        {
            sprites[lv] = Resources.Load<Sprite>("Sprites/Balls/ball_" + lv);
        }
        return sprites;
    }

    /// <summary>Card sprites indexed by card ID - 1, up to the highest card ID</summary>
    public Sprite[] LoadCardsSprits()
    {
        int count = 0;
        foreach (DataBase.StoreConfigDefine card in Singleton<StackBall_BinDataReader>.Instance.GetStoreConfigList())
        {
            count = Mathf.Max(count, card.ID);
        }
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Resources.Load<Sprite>("Sprites/Cards/card_" + (i + 1));
        }
        return sprites;
    }
}
