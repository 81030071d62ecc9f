/// <summary>
/// String keys for ads: reward-video placements such as free diamonds, hearts, revives, doubling,
/// free play and stage unlocking, one interstitial key, and reward-value keys r0 to r3. Each value
/// is the same as its field name, so the constant and the literal give the same key.
/// </summary>
public static class AdsConst {
    //Rewrad Video===================================start
    public const string r_free_diamonds = "r_free_diamonds";//免费领取钻石
    public const string r_free_heart = "r_free_heart";//免费领取爱心
    public const string r_free_revive = "r_free_revive";//免费领取复活次数
    public const string r_double = "r_double";//广告奖励翻倍
    public const string r_free_play = "r_free_play";//免费试听
    public const string r_unlock_stage = "r_unlock_stage";//解锁关卡
    //Rewrad Video===================================end

    //Interstitial===================================start
    public const string Interstitial = "Interstitial";
    //Interstitial===================================end

    //Rewrad value===================================start
    public const string r0 = "r0";
    public const string r1 = "r1";
    public const string r2 = "r2";
    public const string r3 = "r3";
    //Rewrad value===================================end
}
