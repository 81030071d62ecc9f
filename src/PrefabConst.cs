/// <summary>
/// Prefab names, both with the pfb_ prefix: a star and a color transition animation.
/// </summary>
public static class PrefabConst
{

    public const string star = "pfb_star";
    public const string colorTransitionAnim = "pfb_ColorTransitionAnim";
    
}
