/*
 * Holds six int counters for one level's saved results, with no behaviour.
 */
using UnityEngine;

public struct LevelData {
    public int stars;
    public int hints;
    public int undos;
    public int wilds;
    public int prfct;
    public int combo;
}
