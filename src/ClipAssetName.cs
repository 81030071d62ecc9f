/// <summary>
/// Fixed clip names used as lookup strings: first game-event names such as death, failure, locks
/// and endings, then a group of titled tracks. Several field names differ from their values, such
/// as GetMangDiamond holding ManyDiamond, so search by the string and not by the field name.
/// </summary>
public static class ClipAssetName {

    public const string die="Die";
    public const string GetMangDiamond = "ManyDiamond";
    public const string DiamondLock = "Lock";
    public const string CrownLock = "Crown";
    /// <summary>
    /// Crown3 and HighScore hold two different strings, HigherScore and HigherScore2, so they name
    /// separate clips.
    /// </summary>
    public const string Crown3 = "HigherScore";
    public const string HighScore = "HigherScore2";
    public const string AddEnergyOrRevive = "AddEnergyOrRevive";
    public const string Failed = "Failed";
    public const string EndingDiamond = "Ending-Diamond";
    public const string EndingCrown = "Ending-Crown";
    public const string Unity = "Unity";




        public const string beautiful_day = "Beautiful Day";
        public const string happy_corporate = "Happy Corporate";
        public const string Soft_Instrumental = "Soft Instrumental";
        public const string Summer_Dance = "Summer Dance";
        public const string Inspirabeat = "Inspirabeat";
        public const string Silent_Night_Disco = "Silent Night Disco";
        /// <summary>
        /// This value ends in Fairies, while Dance_of_the_Sugar_Plum_Fairy below ends in Fairy, so
        /// the two are distinct strings.
        /// </summary>
        public const string Dance_of_the_Sugar_Plum_Faires = "Dance of the Sugar Plum Fairies";
        public const string Acoustic_Pop_Background = "Acoustic Pop Background";
        public const string Club_zero = "Club Zero";
        public const string Dream_Song = "Dream Song";
        public const string Deep_House = "Deep House";
        public const string Fizzy = "Fizzy";
        public const string positive_pop = "Positive Pop";
        public const string Stars = "Stars";
        public const string Dance_of_the_Sugar_Plum_Fairy = "Dance of the Sugar Plum Fairy";
        public const string Winter = "Winter";


        public const string We_Wish_You = "We Wish You";
        public const string Up_On_a_Housetop = "Up On a Housetop";
}
