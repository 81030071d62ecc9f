/// <summary>
/// Score hint grades in the order PERFECT, GREAT, NORMAL, NOT_BAD.
/// </summary>
public enum ScoreHintType
{
    PERFECT,
    GREAT,
    NORMAL,
    NOT_BAD
}
