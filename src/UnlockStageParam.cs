/*
 * Holds the data for a stage to unlock: name, author, id and sprite.
 */
using UnityEngine;

public struct UnlockStageParam {
    public string stageName;
    public string author;
    public int id;
    public Sprite sprite;
}
