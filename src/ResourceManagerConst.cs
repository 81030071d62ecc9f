public static class ResourceManagerConst {
    
    public const string spr_DiamondIcon = "Icon_Diamond";
    public const string spr_EnergyIcon = "icon_topbar_hearts";
    /// <summary>
    /// This differs from the energy icon only by the trailing space and 1, so trimming it would
    /// point both fields at one sprite.
    /// </summary>
    public const string spr_ReviveIcon = "icon_topbar_hearts 1";

    public const string spr_SoundOff = "icon_off";
    public const string spr_SoundON = "icon_ON";

    public const string spr_IconCrown = "icon_list_crown_hover";

    public const string spr_stageCrownDisabled = "spr_stageCrownDisabled";
    public const string spr_stageCrown = "spr_stageCrown";

    public const string spr_bar_homeOpen = "icon_Bottom bar_home@2x";
    public const string spr_bar_homeClose = "icon_Bottom bar_home02@2x";

    public const string spr_bar_StoreOpen = "icon_Bottom bar_store@2x";
    public const string spr_bar_StoreClose = "icon_Bottom bar_store02@2x";

    public const string spr_bar_SettingOpen = "icon_Bottom bar_setting@2x";
    public const string spr_bar_SettingClose = "icon_Bottom bar_setting02@2x";


    /// <summary>
    /// The field is spelled normol, but its value is icon_normal.
    /// </summary>
    public const string spr_icon_normol = "icon_normal";
    public const string spr_icon_select = "icon_select";

    public const string spr_StageStartButton = "spr_StageStartButton";

    public const string spr_IconDisableCrown = "icon_list_crown_normal";

    public const string spr_IconCrownBig = "icon_crown_big";
    public const string spr_ManyDiamonds = "Group 6";
    public const string spr_ManyEnergies = "Group 3(2)";
    public const string spr_ManyRevives = "Group 3(1)";
    public const string spr_Locked = "icon_clock";

    public const string spr_Equip = "icon_btn_bg";
    public const string spr_Equiped = "Rectangle 8";

    public const string spr_SoundOpen = "icon_set_se";
    public const string spr_SoundClose = "icon_set_se02@2x";

    /// <summary>
    /// All seven tap-color values begin with a space before Combined Shape; removing that space
    /// changes the name that is looked up.
    /// </summary>
    public const string spr_TapColorBg0 = " Combined Shape00";
    public const string spr_TapColorBg1 = " Combined Shape01";
    public const string spr_TapColorBg2 = " Combined Shape02";
    public const string spr_TapColorBg3 = " Combined Shape03";
    public const string spr_TapColorBg4 = " Combined Shape04";
    public const string spr_TapColorBg5 = " Combined Shape05";
    public const string spr_TapColorBg6 = " Combined Shape06";

    public const string spr_StageDiamond = "spr_StageDiamond";

    public const string spr_HomeTryListenPlay = "icon_home_player";
    public const string spr_HomeTryListenPause = "icon_home_player02";
    
}
