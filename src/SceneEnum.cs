/// <summary>
/// Three enums: HongBaoType kinds, CardsType effects, and EndGameType win or fail.
/// </summary>
public enum HongBaoType {
    XinRen,
    HeChengLv,
    Game,
    HeCheng
}

public enum CardsType {
    Accelerate,
    AddMoney,
    AddPosition
}

public enum EndGameType {
    Win,
    Fail,
}
