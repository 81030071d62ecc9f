/*
 * Serializable pair of an item kind (diamond, energy or revive) and an integer amount.
 */
using System;

[Serializable]
public struct ItemGetData {
    public ItemType type;
    public int value;
}

public enum ItemType {
    Diamond,
    Energy,
    Revive
}
