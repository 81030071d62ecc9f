/// <summary>
/// Key names for values saved through Unity's PlayerPrefs: energy, diamond, revive and crown
/// counts, scores, stage unlock and progress state, skins, missions, settings such as sound, music
/// and language, counters for plays, ads, days, purchases and pushes, and time keys for install,
/// expirations and pushes. Each value is the same as its field name, so saved data is tied to that
/// exact spelling.
/// </summary>
public static class PlayerPrefsConst {
    public const string Energy = "Energy";
    public const string Diamond = "Diamond";
    public const string Resurrection = "Resurrection";
    public const string Crown = "Crown";
    public const string TopScore = "TopScore";
    public const string ReplyEnergyTime = "ReplyEnergyTime";
    public const string StageTopDiamond = "StageTopDiamond";
    public const string StageUnlocked = "StageUnlocked";
    public const string StageProgress = "StageProgress";
    public const string Skin = "Skin";
    /// <summary>
    /// The value keeps the spelling MissionProssage; a corrected spelling would read a different
    /// PlayerPrefs key and miss the data already saved under this one.
    /// </summary>
    public const string MissionProssage = "MissionProssage";
    public const string FinalLogTime = "FinalLogTime";
    public const string MissionGot = "MissionGot";
    public const string SelectedSkin = "SelectedSkin";
    public const string Sound = "Sound";
    public const string RemovePopAds = "RemovePopAds";
    public const string LastMusicID = "LastMusicID";
    public const string NowBGColor = "NowBGColor";

    public const string PlayCount = "PlayCount";//游玩局数
    public const string RewardAdsCount = "RewardAdsCount";//观看广告次数
    public const string DayCount = "DayCount";//游玩天数
    public const string RewardCount4Day = "RewardCount4Day";//每天领取奖励次数

    public const string OpenGameCount = "OpenGameCount";//打开游戏次数

    public const string BGM = "BGM";//背景音乐

    public const string InstallTime = "InstallTime";//游戏开始时间

    /// <summary>
    /// Heart, revive and ad expirations each have their own key, so each one is stored and read on
    /// its own.
    /// </summary>
    public const string ExpirationTime4Heart = "ExpirationTime4Heart";
    public const string ExpirationTime4Revive = "ExpirationTime4Revive";
    public const string ExpirationTime4Ad = "ExpirationTime4Ad";

    public const string PurchaseCount = "PurchaseCount";//购买次数

    public const string PlayerReviveCount = "PlayerReviveCount";//玩家某一局复活次数

    public const string TopPlayBtn = "TopPlayBtn";

    public const string PushCount4Day = "PushCount4Day";//每天推送次数

    public const string PushTime = "PushTime";
    public const string PushFinishTime = "PushFinishTime";

    public const string Language = "Language";
    


    
}
