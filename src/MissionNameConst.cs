/// <summary>
/// Mission name strings; LoginReward is the only entry.
/// </summary>
public static class MissionNameConst {
    public const string LoginReward = "LoginReward";
}
