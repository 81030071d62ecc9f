/// <summary>
/// Contract with one method that returns all found beat points as an array.
/// </summary>
public interface IBeatPointFinder {
    BeatPoint[] FindBeatPoints();
}
