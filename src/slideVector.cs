/// <summary>
/// Slide direction: none, up or down.
/// </summary>
enum slideVector{
    nullVector,
    up,
    down
}
