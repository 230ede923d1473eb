/*
 * Holds one serializable ball definition record; Coins, BasicCoins and StoreUnlockID start at 5,
 * 100 and 1, and every string field starts empty rather than null.
 */
namespace DataBase
{
    [System.Serializable]
    public class BallConfigDefine
    {
        public int ID;
        public int BasicDia;
        public ulong Coins = 5;
        public ulong BasicCoins = 100;
        public int StoreUnlockID = 1;
        public string PrefabPath = "";
        public string UIPrefabPath = "";
        public string BallName = "";
        public string BallInfo = "";
        public string BallSkin = "";
        public string WaterStain = "";
    }
}
