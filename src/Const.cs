/*
 * Singleton holding the leaderboard mode id, tip messages and ad placement names, all filled in
 * the constructor; Init and UnInit do nothing.
 */
using System.Collections.Generic;

public class Const : Singleton<Const>
{
    public string modeId= "ytdd2";
    public List<string> tipList;
    public List<string> AdList;
    protected override void Init()
    {

    }

    protected override void UnInit()
    {

    }

    public Const()
    {
        this.tipList = new List<string>
        {
            "金币不足！",
            "钻石不足！",
            "没有多余空位！",
            "解锁新位置",
            "升级，解锁新皮肤！",
            "出售成功！"
        };

        // Other code picks entries by position (StackBall_GameManager uses indices 5 and 16), so
        // inserting or reordering entries changes which placement those calls check.
        this.AdList = new List<string>
        {
            "banner",
            "main_hall",
            "level_finish",
            "sign_double",
            "game_quintuple",
            "game_review",
            "produce_up",
            "speed_up",
            "capsule_toys",
            "poke_quadruple",
            "poke_gain",
            "watch_video",
            "poke_up",
            "off_reward",
            "add_diamond",
            "buff_reward",
            "hongbao_game",
            "game_win",
        };
    }
}
