/// <summary>
/// Tag strings for game objects, one for stage transitions and one for crowns.
/// </summary>
public static class GameObjectTagConst {

    public const string StageTransition = "StageTransition";
    public const string Crown = "Crown";
}
