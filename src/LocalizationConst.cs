/// <summary>
/// Localization keys; UnlockedwithCrown holds the value Unlock With, which differs from its name.
/// </summary>
public static class LocalizationConst {

    public const string Required = "Required";
    public const string UnlockedwithCrown = "Unlock With";//解锁花费x个皇冠


}
